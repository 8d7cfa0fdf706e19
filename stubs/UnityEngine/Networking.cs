// Stand-in for UnityEngine.Networking.UnityWebRequest, handing on to HttpClient. A yielded
// SendWebRequest() resumes its coroutine once the request is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandlerRaw
    {
        internal byte[] data;
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandlerBuffer
    {
        public byte[] data;
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request shares one client with a fixed 10-second timeout. A Unity request has no
        /// timeout unless its timeout field is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage message;
        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public string error;
        public long responseCode;

        public UnityWebRequest(string url, string method)
        {
            message = new HttpRequestMessage(new HttpMethod(method), url);
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public bool isNetworkError { get { return error != null && responseCode == 0; } }
        public bool isHttpError { get { return responseCode >= 400; } }

        public void SetRequestHeader(string name, string value)
        {
            if (!message.Headers.TryAddWithoutValidation(name, value))
            {
                if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                message.Content.Headers.Remove(name);
                message.Content.Headers.TryAddWithoutValidation(name, value);
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (uploadHandler != null)
            {
                ByteArrayContent body = new ByteArrayContent(uploadHandler.data);
                if (message.Content != null)
                    foreach (var h in message.Content.Headers) body.Headers.TryAddWithoutValidation(h.Key, h.Value);
                message.Content = body;
            }
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        async Task Send()
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                byte[] data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (downloadHandler != null) downloadHandler.data = data;
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
