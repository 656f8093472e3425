// Headless stand-in for the Unity engine (not the real engine): Debug, Application, Network and
// Input, as plain services the host can read and set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);

        static void Write(string line) {
            lock (EngineHost.Log) EngineHost.Log.Add(line);
            Console.Error.WriteLine(line);
        }
    }

    public enum SystemLanguage {
        Arabic, Catalan, Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian,
        Spanish, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Always English here; Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath {
            get {
                string path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints and records the URL; Unity opens it in the browser or handling app.
        /// </summary>
        public static void OpenURL(string url) {
            Console.WriteLine("OpenURL: " + url);
            EngineHost.OpenedUrls.Add(url);
        }
    }

    public struct NetworkPlayer {
        public string externalIP => "127.0.0.1";
    }

    public static class Network {
        public static NetworkPlayer player => new NetworkPlayer();
    }

    public static class Input {
        internal static readonly Dictionary<int, int> downFrame = new();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => downFrame.TryGetValue(button, out int f) && f == EngineHost.frameCount;
    }
}
