// Stand-in for the engine's web requests (WWW, WWWForm and the UnityWebRequest under them): real HTTP, sent to
// BACKEND_URL in place of the scheme and host that the script names; path and query stay.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : Networking.UnityWebRequest
    {
        public WWW(string url) : base(url, null) { }
        public WWW(string url, WWWForm form) : base(url, form) { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    // A GET, or a POST of the form's fields; a coroutine that yields it resumes once the answer is in.
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;

        protected UnityWebRequest(string url, WWWForm form) => Send(url, form);

        public string text { get; private set; } = "";
        // Null once an answer with a success status is in; else what failed.
        public string error { get; private set; }
        public bool isDone => done;

        async void Send(string url, WWWForm form)
        {
            string target = (Environment.GetEnvironmentVariable("BACKEND_URL") ?? "http://127.0.0.1:8080").TrimEnd('/') + new Uri(url).PathAndQuery;
            try
            {
                HttpResponseMessage answer = form == null ? await client.GetAsync(target) : await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
                text = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode)
                    error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                error = e.Message;
            }
            done = true;
        }
    }
}
