// Stand-in for the Unity engine (UnityEngine): WWW, WWWForm and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<Fetch> m_Task;
        AssetBundle m_Bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Task = Fetch.Start(url, postData, headers);
        }

        // No local cache: the bundle is read where it lies.
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public bool isDone { get { return m_Task.IsCompleted; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the fetch finishes, unlike Unity, which reports
        /// the fraction downloaded so far.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Task.Result.error : null; } }
        public byte[] bytes { get { return isDone ? m_Task.Result.data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && isDone && error == null) m_Bundle = AssetBundle.LoadFromMemory(bytes);
                return m_Bundle;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>
        /// Does nothing here, whereas Unity's Dispose aborts a download still in progress and frees
        /// the request.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> m_Fields = new List<(string, byte[], string, string)>();
        readonly string m_Boundary = "----form" + Guid.NewGuid().ToString("N");
        bool m_Binary;

        public void AddField(string fieldName, string value) { m_Fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Binary = true;
            m_Fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        // Fields only: url-encoded; with binary data: multipart.
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", m_Binary ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                if (!m_Binary)
                {
                    for (int i = 0; i < m_Fields.Count; i++)
                    {
                        string pair = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_Fields[i].name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Fields[i].data));
                        ms.Write(Encoding.UTF8.GetBytes(pair));
                    }
                    return ms.ToArray();
                }
                foreach (var f in m_Fields)
                {
                    string head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime : "") + "\r\n\r\n";
                    ms.Write(Encoding.UTF8.GetBytes(head));
                    ms.Write(f.data);
                    ms.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                ms.Write(Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n"));
                return ms.ToArray();
            }
        }
    }

    public static class Caching
    {
        // Nothing is cached (LoadFromCacheOrDownload reads the source), so there is nothing to clear.
        public static bool ClearCache() { return true; }
    }
}
