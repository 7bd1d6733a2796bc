// Stand-in for the Unity engine (not Unity's code): scenes, events, JSON (handed on to
// System.Text.Json) and web requests (handed on to HttpClient).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Serializes public fields and public properties through System.Text.Json, unlike Unity's
        /// JsonUtility, which also writes private fields marked SerializeField and skips
        /// properties.
        /// </summary>
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, plain);
        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        internal static string pending;

        /// <summary>The host's part: what builds each scene; a scene with none loads empty.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void Load()
        {
            string name = pending;
            pending = null;
            foreach (var gameObject in Engine.objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Engine.Kill(gameObject);
            active = new Scene { name = name };
            // A scene name with no builder loads here as an empty scene, whereas Unity refuses to
            // load a scene that is not in the build and logs an error.
            Engine.Build(() => { if (builders.TryGetValue(name, out var build)) build(); });
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = default;
            pending = null;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>A listener whose target object was destroyed is passed over, as in Unity.</summary>
    public abstract class UnityEventBase<TCall> where TCall : Delegate
    {
        readonly List<TCall> calls = new List<TCall>();
        public void AddListener(TCall call) => calls.Add(call);
        public void RemoveListener(TCall call) => calls.Remove(call);
        protected IEnumerable<TCall> Live => calls.ToList().Where(c => !(c.Target is Object target) || target != null);
    }

    public class UnityEvent : UnityEventBase<Action>
    {
        public void Invoke() { foreach (var call in Live) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase<Action<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in Live) call(arg0); }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Requests time out after 30 seconds in this stub, while Unity's default timeout of zero
        /// sets no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        string url;
        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        /// <summary>Nothing native to release here.</summary>
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Send(operation);
            return operation;
        }

        /// <summary>A failed request ends with an error result, never an exception.</summary>
        async void Send(AsyncOperation operation)
        {
            try
            {
                using var response = await client.GetAsync(url);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
            operation.done = true;
        }
    }
}
