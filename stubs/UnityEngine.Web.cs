// Stand-in for the Unity engine's web requests, events and UI (see UnityEngine.cs).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal Task task;
        internal static readonly HttpClient http = new();
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new();
        public void AddField(string fieldName, string value) => fields.Add(new(fieldName, value));
    }

    // A real HTTP GET; a coroutine that yields it resumes when it is done.
    public class WWW : AsyncOperation
    {
        public string text, error;
        public WWW(string url) { task = Task.Run(() => Get(url)); }

        async Task Get(string url)
        {
            try { text = await http.GetStringAsync(url); }
            catch (Exception e) { error = e.Message; }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler { public string text; }

    // A real url-encoded HTTP POST.
    public class UnityWebRequest : IDisposable
    {
        string url;
        WWWForm form;
        public long responseCode;
        public readonly DownloadHandler downloadHandler = new();
        public bool isNetworkError, isHttpError;
        public string error;

        public static UnityWebRequest Post(string uri, WWWForm formData) => new() { url = uri, form = formData };

        public AsyncOperation SendWebRequest() => new() { task = Task.Run(Send) };

        async Task Send()
        {
            try
            {
                HttpResponseMessage answer = await AsyncOperation.http.PostAsync(url, new FormUrlEncodedContent(form.fields));
                responseCode = (long)answer.StatusCode;
                downloadHandler.text = await answer.Content.ReadAsStringAsync();
                isHttpError = !answer.IsSuccessStatusCode;
                if (isHttpError) error = "HTTP " + responseCode;
            }
            catch (Exception e) { isNetworkError = true; error = e.Message; }
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { public readonly Events.UnityEvent onClick = new(); }
    public class Text : Component { public string text; }
}
