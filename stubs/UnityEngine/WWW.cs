// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net on a background thread, so the
// standard http_proxy setting reaches it. A coroutine that yields a WWW resumes once it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>A multipart form of files, as the game posts its uploads.</summary>
    public class WWWForm
    {
        readonly string boundary = "----standin" + Guid.NewGuid().ToString("N");
        readonly List<object[]> files = new List<object[]>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(new object[] { fieldName, contents, fileName, mimeType });
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=\"" + boundary + "\"" } }; }
        }

        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
                foreach (object[] f in files)
                {
                    write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f[0] + "\"; filename=\"" + f[2] + "\"\r\nContent-Type: " + f[3] + "\r\n\r\n");
                    body.Write((byte[])f[1], 0, ((byte[])f[1]).Length);
                    write("\r\n");
                }
                write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }

    public class WWW
    {
        volatile bool done;
        byte[] result = new byte[0];
        string errorText;

        public readonly string url;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            new Thread(() => Fetch(postData, headers)) { IsBackground = true }.Start();
        }

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // Headers are applied only inside this branch, so a request made with null
                // postData and some headers is sent as a GET without any of them; Unity's WWW
                // sends the headers on a GET too.
                if (postData != null)
                {
                    request.Method = "POST";
                    if (headers != null)
                        foreach (var h in headers)
                            if (h.Key == "Content-Type") request.ContentType = h.Value; else request.Headers[h.Key] = h.Value;
                    using (Stream s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var body = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(body);
                    result = body.ToArray();
                }
            }
            catch (WebException e)
            {
                var response = e.Response as HttpWebResponse;
                errorText = response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message;
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
            done = true;
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? errorText : null; } }
        public byte[] bytes { get { return result; } }
        public string text { get { return Encoding.UTF8.GetString(result); } }
    }
}
