// Stand-in for Unity's WWW: a real HTTP GET through HttpClient, which follows the http_proxy setting.
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;
        string failure;

        /// <summary>Starts the request; a URL without a scheme gets http://, an empty one is done at once with an error.</summary>
        public WWW(string url)
        {
            if (string.IsNullOrEmpty(url)) { failure = "Empty URL"; return; }
            request = Get(url.Contains("://") ? url : "http://" + url);
        }

        async Task<string> Get(string url)
        {
            using (HttpResponseMessage response = await client.GetAsync(url))
            {
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                return await response.Content.ReadAsStringAsync();
            }
        }

        public bool isDone => request == null || request.IsCompleted;

        public string error => request != null && request.IsFaulted ? request.Exception.GetBaseException().Message : isDone ? failure : null;

        public string text => request != null && request.IsCompletedSuccessfully ? request.Result : string.Empty;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
