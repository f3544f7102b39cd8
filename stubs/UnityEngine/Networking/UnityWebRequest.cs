// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest and its handlers, over the same transfers as WWW.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        Task<Fetch> m_Task;
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest req = new UnityWebRequest(uri, "POST");
            req.uploadHandler = new UploadHandlerRaw(formData.data);
            req.downloadHandler = new DownloadHandlerBuffer();
            foreach (KeyValuePair<string, string> h in formData.headers) req.SetRequestHeader(h.Key, h.Value);
            return req;
        }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Only a POST sends a body in this stub, so an uploadHandler on PUT or another method
            // is ignored; Unity sends it for any method.
            m_Task = Fetch.Start(url, method == "POST" ? uploadHandler?.data ?? new byte[0] : null, m_Headers);
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            m_Task.ContinueWith(t => { if (downloadHandler != null) downloadHandler.m_Data = t.Result.data; op.m_Done = true; }, TaskContinuationOptions.ExecuteSynchronously);
            return op;
        }

        public bool isDone { get { return m_Task != null && m_Task.IsCompleted && (downloadHandler == null || downloadHandler.m_Data != null); } }
        public string error { get { return isDone ? m_Task.Result.error : null; } }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose releases the request and, by default, its
        /// handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        /// <summary>
        /// Always decodes UTF-8 here; Unity takes the charset from the response's Content-Type
        /// first.
        /// </summary>
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }
}
