// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET (System.Net.Http) that runs in the background;
// a coroutine that yields it resumes once isDone, as for an AsyncOperation.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        readonly Task m_Task;
        readonly string m_Url;
        byte[] m_Bytes;
        string m_Error;
        long m_Received;
        long m_Length = -1;

        public WWW(string url)
        {
            m_Url = url;
            m_Task = Task.Run(Get);
        }

        async Task Get()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(m_Url, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    m_Length = response.Content.Headers.ContentLength ?? -1;
                    using (Stream stream = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
                    {
                        MemoryStream data = new MemoryStream();
                        byte[] buffer = new byte[81920];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
                        {
                            data.Write(buffer, 0, n);
                            Interlocked.Add(ref m_Received, n);
                        }
                        m_Bytes = data.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }

        public float progress
        {
            get
            {
                if (isDone) return 1f;
                long length = Interlocked.Read(ref m_Length);
                return length > 0 ? (float)Interlocked.Read(ref m_Received) / length : 0f;
            }
        }

        public string error { get { return isDone ? m_Error : null; } }

        public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        /// <summary>
        /// Always UTF-8; Unity uses the charset from the response headers when present.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public void Dispose()
        {
            m_Cancel.Cancel();
        }
    }
}
