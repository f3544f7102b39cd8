// Stand-in for ShareSDK's Unity plugin (cn.sharesdk.unity3d): sign-in and share answer locally, on the next frame, through the handlers the real service calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;

        // The local account that every sign-in gives (settings SHARESDK_USER_ID, SHARESDK_TOKEN).
        static readonly string userId = Environment.GetEnvironmentVariable("SHARESDK_USER_ID") ?? "local-user";
        static readonly string token = Environment.GetEnvironmentVariable("SHARESDK_TOKEN") ?? "local-token";

        int mReqID;
        HashSet<PlatformType> mAuthorized = new HashSet<PlatformType>();

        // The platform apps count as installed.
        public bool IsClientValid(PlatformType type)
        {
            return true;
        }

        public int Authorize(PlatformType type)
        {
            mAuthorized.Add(type);
            return Answer(false, type, GetAuthInfo(type));
        }

        public Hashtable GetAuthInfo(PlatformType type)
        {
            Hashtable info = new Hashtable();
            if (mAuthorized.Contains(type))
            {
                info["userID"] = userId;
                info["token"] = token;
            }
            return info;
        }

        public int ShareContent(PlatformType type, ShareContent content)
        {
            return Answer(true, type, content.GetShareParamsHashtable());
        }

        int Answer(bool share, PlatformType type, Hashtable data)
        {
            int reqID = ++mReqID;
            StartCoroutine(AnswerLater(share, reqID, type, data));
            return reqID;
        }

        // The real service answers after the user comes back from the platform's app.
        IEnumerator AnswerLater(bool share, int reqID, PlatformType type, Hashtable data)
        {
            yield return null;
            EventHandler h = share ? shareHandler : authHandler;
            if (h != null)
                h(reqID, ResponseState.Success, type, data);
        }
    }
}
