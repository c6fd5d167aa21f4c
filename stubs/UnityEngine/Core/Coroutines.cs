// Stand-in for Unity's yield instructions and WWW (the engine is not rebuilt): what a coroutine can wait for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        internal bool additive;
        internal int steps;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // file:// reads the file at once; http(s):// is fetched with HttpClient, and a coroutine waiting on it resumes
    // the frame after it yielded (the fetch is awaited then, so frame counts stay deterministic).
    public sealed class WWW
    {
        static HttpClient http;
        readonly Task task;
        byte[] data;
        string err;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else err = "Couldn't open file " + path;
            }
            else task = Fetch(url);
        }

        async Task Fetch(string url)
        {
            try
            {
                http = http ?? new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
                HttpResponseMessage r = await http.GetAsync(url);
                data = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { err = e.Message; }
        }

        internal void Finish()
        {
            if (task != null && !task.Wait(TimeSpan.FromSeconds(40))) err = "timeout";
        }

        public bool isDone => task == null || task.IsCompleted || err != null;
        public string error => isDone ? err : null;
        public byte[] bytes => isDone && data != null ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }
}
