// Headless stand-in for the Unity engine (not the real engine): WWW fetches http/https (with a
// time-out) or file: addresses for real, in the background.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task task;
        byte[] data = new byte[0];
        string failure;

        public string url { get; }

        public WWW(string url) {
            this.url = url;
            task = Task.Run(Fetch);
        }

        async Task Fetch() {
            try {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) {
                    data = await System.IO.File.ReadAllBytesAsync(new Uri(url).LocalPath);
                } else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
                    using HttpResponseMessage r = await http.GetAsync(url);
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                } else {
                    failure = "Unsupported URL: " + url;
                }
            } catch (Exception e) {
                failure = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        internal void Wait() => task.Wait();

        public bool isDone => task.IsCompleted;
        /// <summary>
        /// Jumps from 0 to 1 on completion, unlike Unity's WWW, which reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? failure : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => Texture2D.FromPng(bytes);
    }
}
