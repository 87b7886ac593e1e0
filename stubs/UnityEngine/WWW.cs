// Stand-in for the Unity engine: WWW (real HTTP through one HttpClient, polled by isDone without blocking the frame loop)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The request starts at construction and runs as a Task; isDone turns true when it has ended, and then
    /// text, bytes and error are filled. A failure or a non-2xx status sets error.
    /// </summary>
    public sealed class WWW
    {
        private static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(20)
        };

        private sealed class Result
        {
            public byte[] Bytes = new byte[0];
            public string Error;
        }

        /// <summary>Requests not yet answered: the host's waits keep to the clock while there are any.</summary>
        internal static int s_inFlight;

        private readonly Task<Result> m_task;
        private Result m_result;
        private Texture2D m_texture;

        public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }

        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_task = Send(url, postData, headers);
        }

        private static Dictionary<string, string> ToDictionary(Hashtable headers)
        {
            if (headers == null) return null;
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (DictionaryEntry e in headers)
                if (e.Key != null) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
            return d;
        }

        private static async Task<Result> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Result r = new Result();
            System.Threading.Interlocked.Increment(ref s_inFlight);
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
                        {
                            req.Content.Headers.Remove("Content-Type");
                            req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                        }
                        else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage resp = await s_client.SendAsync(req).ConfigureAwait(false))
                {
                    r.Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) r.Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                r.Error = inner.Message;
                if (string.IsNullOrEmpty(r.Error)) r.Error = e.GetType().Name;
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref s_inFlight);
            }
            return r;
        }

        private Result Done
        {
            get
            {
                if (m_result == null && m_task.IsCompleted) m_result = m_task.Result;
                return m_result;
            }
        }

        public bool isDone { get { return Done != null; } }

        public string error { get { Result r = Done; return r == null ? null : r.Error; } }

        public byte[] bytes { get { Result r = Done; return r == null ? new byte[0] : r.Bytes; } }

        public string text
        {
            get
            {
                Result r = Done;
                if (r == null) return "";
                byte[] b = r.Bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        /// <summary>A texture of the image's size (PNG, GIF or JPEG header), else 8x8.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    Texture2D t = new Texture2D(8, 8);
                    // Only the image size comes from the downloaded bytes, and no pixels are
                    // decoded, unlike Unity, whose texture property holds the decoded image.
                    if (isDone) t.LoadImage(bytes);
                    if (!isDone) return t;
                    m_texture = t;
                }
                return m_texture;
            }
        }

        /// <summary>Form-style escaping: spaces become '+', everything but letters, digits and -_.* becomes %XX.</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                    sb.Append(c);
                else if (c == ' ')
                    sb.Append('+');
                else
                    sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
