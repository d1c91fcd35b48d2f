// Stand-in of Unity's player loop: the host's entry (frames, the app going to the background and back, reset, registered prefabs and scenes) plus the engine's internal bookkeeping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine stand-in. The example program and the tests call it; nothing in src/ does.
    /// One frame (Step) runs, in order: the mouse as the host set it, Start of new scripts, FixedUpdate, the 2D physics step, Update, due Invokes, coroutines,
    /// LateUpdate, WaitForEndOfFrame coroutines, then the destructions requested during the frame.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Default frame length: 1/60 s.</summary>
        public const float DefaultDelta = 1f / 60f;

        /// <summary>Real milliseconds to sleep after each frame, so that work on other threads (HTTP) can progress while frames run. 0 = none.</summary>
        public static int FrameSleepMilliseconds = 0;

        /// <summary>When false, Debug.Log and friends don't write to the console (log callbacks still run).</summary>
        public static bool LogToConsole = true;

        /// <summary>Exceptions thrown by scripts (messages, coroutines, invokes). Unity logs and goes on; so does this, and keeps them here.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>URLs passed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Set by Application.Quit (which first sends OnApplicationQuit to every active script).</summary>
        public static bool QuitRequested;

        /// <summary>Folder of the data files that Resources.Load reads. Default: the nearest "Resources" folder next to MelriRia.csproj above the working or base directory.</summary>
        public static string ResourcesFolder
        {
            get { return s_ResourcesFolder ?? (s_ResourcesFolder = FindResourcesFolder()); }
            set { s_ResourcesFolder = value; }
        }

        /// <summary>Application.persistentDataPath; created on first use. Default: a folder per process under the temp folder. Setting it makes PlayerPrefs reload from its file there.</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (s_DataPath == null) s_DataPath = Path.Combine(Path.GetTempPath(), "MelriRia_" + Environment.ProcessId);
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set { s_DataPath = value; PlayerPrefs.Unload(); }
        }

        public static int FrameCount { get { return Time.frameCount; } }

        /// <summary>Runs one frame of deltaSeconds (scaled by Time.timeScale for Time.deltaTime).</summary>
        public static void Step(float deltaSeconds = DefaultDelta)
        {
            Time.Advance(deltaSeconds);
            Input.NextFrame();
            foreach (var mb in Snapshot()) if (mb.IsRunnable && !mb.m_Started) { mb.m_Started = true; Send(mb, "Start"); }
            foreach (var mb in Snapshot()) if (mb.IsRunnable && mb.m_Started) Send(mb, "FixedUpdate");
            Physics.Simulate();
            Physics2D.Simulate(Time.deltaTime);
            Coroutines.Run(Coroutines.Phase.Fixed);
            foreach (var mb in Snapshot()) if (mb.IsRunnable && mb.m_Started) Send(mb, "Update");
            MonoBehaviour.RunInvokes();
            Coroutines.Run(Coroutines.Phase.Frame);
            foreach (var mb in Snapshot()) if (mb.IsRunnable && mb.m_Started) Send(mb, "LateUpdate");
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            Object.ProcessPendingDestroys();
            if (FrameSleepMilliseconds > 0) System.Threading.Thread.Sleep(FrameSleepMilliseconds);
        }

        public static void RunFrames(int n, float deltaSeconds = DefaultDelta)
        {
            for (int i = 0; i < n; i++) Step(deltaSeconds);
        }

        /// <summary>Runs frames until at least the given simulated (unscaled) seconds have passed.</summary>
        public static void RunSeconds(float seconds, float deltaSeconds = DefaultDelta)
        {
            float end = Time.realtimeSinceStartup + seconds - deltaSeconds * 0.001f;
            while (Time.realtimeSinceStartup < end) Step(deltaSeconds);
        }

        /// <summary>Runs frames until cond() is true (checked before each frame) or maxSeconds of simulated time pass. Returns cond's last answer.</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds, float deltaSeconds = DefaultDelta)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!cond())
            {
                if (Time.realtimeSinceStartup >= end) return false;
                Step(deltaSeconds);
            }
            return true;
        }

        /// <summary>
        /// Puts the application in the background (true) or brings it back (false), as a phone does: every active script gets
        /// OnApplicationFocus(false) then OnApplicationPause(true), or OnApplicationPause(false) then OnApplicationFocus(true).
        /// </summary>
        public static void SetInBackground(bool inBackground)
        {
            SendToAll(inBackground ? "OnApplicationFocus" : "OnApplicationPause", false, true);
            SendToAll(inBackground ? "OnApplicationPause" : "OnApplicationFocus", true, true);
        }

        /// <summary>Destroys every object at once (OnDisable/OnDestroy are sent), and clears coroutines, invokes, time, the mouse, prefabs, scenes, PlayerPrefs (memory only) and the lists above. Log callbacks stay.</summary>
        public static void Reset()
        {
            foreach (var go in new List<GameObject>(s_Objects)) if (go.transform.parent == null) Object.DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            Coroutines.Clear();
            Physics.Reset();
            Physics2D.Reset();
            MonoBehaviour.ClearInvokes();
            Object.ClearPendingDestroys();
            Time.Reset();
            Input.Reset();
            s_Prefabs.Clear();
            s_Scenes.Clear();
            PlayerPrefs.Clear();
            Caching.Clear();
            Exceptions.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
        }

        /// <summary>
        /// Makes prefab loadable by Resources.Load(resourcesPath) (and AssetBundle.LoadAsset by its last path part).
        /// A GameObject becomes an asset: it leaves the scene (no messages, not found by Find) and its activeSelf is set
        /// without messages, so clones start active. Build it inactive (SetActive(false) before AddComponent) so that
        /// no Awake runs on the prefab itself.
        /// </summary>
        public static void RegisterPrefab(string resourcesPath, Object prefab)
        {
            var go = prefab as GameObject;
            if (go != null) { go.MakeAsset(); go.m_ActiveSelf = true; }
            s_Prefabs[Normalize(resourcesPath)] = prefab;
        }

        /// <summary>Registers the code that builds the objects of a scene; Application.LoadLevelAdditiveAsync(name) runs it.</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            s_Scenes[sceneName] = build;
        }

        // ---- internal bookkeeping ----

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static string s_ResourcesFolder, s_DataPath;

        internal static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

        internal static Object FindPrefab(string path)
        {
            Object o;
            if (s_Prefabs.TryGetValue(Normalize(path), out o) && o != null) return o;
            return null;
        }

        static List<MonoBehaviour> Snapshot() { return new List<MonoBehaviour>(s_Behaviours); }

        internal static void SendToAll(string name, object arg = null, bool withArg = false)
        {
            foreach (var mb in Snapshot()) if (mb.IsRunnable) Send(mb, name, arg, withArg);
        }

        static string FindResourcesFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "MelriRia.csproj")))
                        return Path.Combine(d.FullName, "Resources");
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        internal static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- messages, found by name on the script's class and its bases (any access), as Unity does ----

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type t, string name, int argCount = 0)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((t, name, argCount), out found)) return found;
            for (var c = t; c != null && c != typeof(MonoBehaviour) && found == null; c = c.BaseType)
            {
                foreach (var m in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
            }
            s_Methods[(t, name, argCount)] = found;
            return found;
        }

        /// <summary>Calls a message method if the script has it; an IEnumerator result (e.g. IEnumerator Start) runs as a coroutine.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(mb.GetType(), name, withArg ? 1 : 0);
            if (m == null && withArg) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                var e = r as System.Collections.IEnumerator;
                if (e != null) mb.StartCoroutine(e);
            }
            catch (Exception e) { ReportException(e); }
            return true;
        }
    }
}
