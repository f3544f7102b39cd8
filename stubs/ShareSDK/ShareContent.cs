// Stand-in for ShareSDK's Unity plugin (cn.sharesdk.unity3d): what is to be shared, kept as its parameters.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        Hashtable shareParams = new Hashtable();

        public void SetTitle(string title) { shareParams["title"] = title; }
        public void SetText(string text) { shareParams["text"] = text; }
        public void SetUrl(string url) { shareParams["url"] = url; }
        public void SetTitleUrl(string url) { shareParams["titleUrl"] = url; }
        public void SetImageUrl(string url) { shareParams["imageUrl"] = url; }
        public void SetImagePath(string path) { shareParams["imagePath"] = path; }
        public void SetComment(string comment) { shareParams["comment"] = comment; }
        public void SetShareType(int type) { shareParams["shareType"] = type; }
        public void SetRecipients(string recipients) { shareParams["recipients"] = recipients; }
        public void SetCCRecipients(string recipients) { shareParams["ccRecipients"] = recipients; }
        public void SetBCCRecipients(string recipients) { shareParams["bccRecipients"] = recipients; }

        public Hashtable GetShareParamsHashtable()
        {
            return shareParams;
        }
    }
}
