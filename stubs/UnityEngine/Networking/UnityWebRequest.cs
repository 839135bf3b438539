// Stand-in for UnityEngine.Networking's web requests: http(s) through HttpClient, plain paths and file:// read from disk; the answer comes on a frame.
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();

        internal byte[] Data;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Send(operation);
            return operation;
        }

        public void Dispose() { Data = null; }

        async void Send(UnityWebRequestAsyncOperation operation)
        {
            await Download();
            isDone = true;
            operation.Complete();
        }

        async Task Download()
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile)
                {
                    Data = await File.ReadAllBytesAsync(uri != null ? uri.LocalPath : url).ConfigureAwait(false);
                    return;
                }
                using (var response = await Client.GetAsync(uri).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    Data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    isHttpError = !response.IsSuccessStatusCode;
                    if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri); }
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            // Unity's GetContent throws for a request that has not finished; this stub checks
            // nothing and loads whatever bytes Data holds.
            var texture = new Texture2D(2, 2);
            texture.LoadImage(www.Data);
            return texture;
        }
    }
}
