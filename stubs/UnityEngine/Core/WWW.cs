// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (and file://) requests through HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A web request started by the constructor (GET, or POST with a form or data) and run in the background;
    /// yield it (or poll isDone) to wait. error is null on success, else "404 Not Found" and the like.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

        readonly string m_Url;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        readonly object m_Lock = new object();
        volatile bool m_IsDone;
        float m_Progress;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        bool m_Disposed;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            Task.Run(() => Fetch(url, postData, headers));
        }

        /// <summary>Downloads url (no asset-bundle cache headless).</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }

        /// <summary>
        /// The version number is ignored and nothing is cached, so each call downloads again,
        /// unlike Unity, which reuses a cached bundle of the same version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        /// <summary>
        /// The hash and crc are ignored, so a download is never checked against its CRC, unlike
        /// Unity, which fails a bundle whose CRC does not match.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                    byte[] data = await File.ReadAllBytesAsync(path, m_Cancel.Token).ConfigureAwait(false);
                    lock (m_Lock) m_Bytes = data;
                    return;
                }
                using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    string contentType = null;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
                    {
                        Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        rh["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        foreach (var h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        long? length = resp.Content.Headers.ContentLength;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = await resp.Content.ReadAsStreamAsync(m_Cancel.Token).ConfigureAwait(false))
                        {
                            byte[] buffer = new byte[81920];
                            int n;
                            while ((n = await s.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token).ConfigureAwait(false)) > 0)
                            {
                                ms.Write(buffer, 0, n);
                                if (length.HasValue && length.Value > 0)
                                    lock (m_Lock) m_Progress = Math.Min(0.99f, (float)ms.Length / length.Value);
                            }
                        }
                        lock (m_Lock)
                        {
                            m_Bytes = ms.ToArray();
                            m_ResponseHeaders = rh;
                            if ((int)resp.StatusCode >= 400) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                lock (m_Lock) m_Error = m_Disposed ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                lock (m_Lock) m_Error = e is HttpRequestException ? "Cannot connect to destination host (" + inner.Message + ")" : inner.Message;
            }
            finally
            {
                lock (m_Lock) m_Progress = 1f;
                m_IsDone = true;
            }
        }

        public string url { get { return m_Url; } }

        public bool isDone { get { return m_IsDone; } }

        /// <summary>Download progress 0..1.</summary>
        public float progress { get { lock (m_Lock) return m_IsDone ? 1f : m_Progress; } }

        /// <summary>
        /// Upload progress stays 0 until the request is done and then jumps to 1, unlike Unity,
        /// which reports progress during the upload.
        /// </summary>
        public float uploadProgress { get { return m_IsDone ? 1f : 0f; } }

        /// <summary>Null while running or on success; the failure text otherwise.</summary>
        public string error { get { lock (m_Lock) return m_Error; } }

        public byte[] bytes { get { lock (m_Lock) return m_Bytes; } }

        /// <summary>
        /// The body is stored only once the download ends, so this stays 0 while the request runs,
        /// unlike Unity, which counts the bytes received so far.
        /// </summary>
        public int bytesDownloaded { get { lock (m_Lock) return m_Bytes.Length; } }

        /// <summary>The response as UTF-8 text (without a byte order mark).</summary>
        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public Dictionary<string, string> responseHeaders { get { lock (m_Lock) return m_ResponseHeaders; } }

        /// <summary>The downloaded image as a texture.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>
        /// Unity asset bundles cannot be read headless: always null (callers treat that as a failed download).
        /// </summary>
        public AssetBundle assetBundle { get { return null; } }

        public override bool keepWaiting { get { return !m_IsDone; } }

        /// <summary>Aborts the request if it is still running.</summary>
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!m_IsDone) m_Cancel.Cancel();
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }

    /// <summary>Form fields for a WWW POST (url-encoded, or multipart when binary data is added).</summary>
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
        bool m_Multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
            m_FileNames.Add(null);
            m_Types.Add(null);
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
            m_FileNames.Add(fileName);
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                if (!m_Multipart)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < m_Fields.Count; i++)
                    {
                        if (i > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(m_Fields[i].Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(m_Fields[i].Value)));
                    }
                    byte[] b = Encoding.UTF8.GetBytes(sb.ToString());
                    ms.Write(b, 0, b.Length);
                    return ms.ToArray();
                }
                for (int i = 0; i < m_Fields.Count; i++)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(m_Boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(m_Fields[i].Key).Append('"');
                    if (m_FileNames[i] != null) head.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
                    head.Append("\r\n");
                    if (m_Types[i] != null) head.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
                    head.Append("\r\n");
                    byte[] hb = Encoding.UTF8.GetBytes(head.ToString());
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] tail = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
                ms.Write(tail, 0, tail.Length);
                return ms.ToArray();
            }
        }
    }
}
