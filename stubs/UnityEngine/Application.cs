// Stand-in of Unity's Application and SystemInfo: a desktop player with a real persistent data folder; scene loads run the host's registered builders; Quit sends OnApplicationQuit.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_Callback;
        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return EngineLoop.PersistentDataPath; } }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>Recorded in EngineLoop.OpenedUrls; nothing is opened.</summary>
        public static void OpenURL(string url) { EngineLoop.OpenedUrls.Add(url); }

        /// <summary>Sends OnApplicationQuit to every active script, as Unity does when the application quits, and sets EngineLoop.QuitRequested; the host decides what to do.</summary>
        public static void Quit() { EngineLoop.SendToAll("OnApplicationQuit"); EngineLoop.QuitRequested = true; }

        /// <summary>Replaces the one log handler (Unity's older API).</summary>
        public static void RegisterLogCallback(LogCallback handler) { s_Callback = handler; }

        /// <summary>Runs the builder that the host registered for the scene (if any); the operation is done at once.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            Action build;
            if (levelName != null && EngineLoop.s_Scenes.TryGetValue(levelName, out build)) build();
            else Debug.LogWarning("Scene '" + levelName + "' is not registered; nothing loaded.");
            return new AsyncOperation();
        }

        static bool s_Sending;
        internal static void SendLog(string text, string stack, LogType type)
        {
            if (s_Sending) return;
            s_Sending = true;
            try
            {
                if (s_Callback != null) s_Callback(text, stack, type);
                if (logMessageReceived != null) logMessageReceived(text, stack, type);
            }
            catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
            finally { s_Sending = false; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.ToLowerInvariant(); } }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }
}
