// Stand-in for UnityEngine.Application: scene loading through the host, data folders from settings.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }
        public static int loadedLevel { get { return EngineHost.loadedLevel; } }
        public static bool isLoadingLevel { get { return EngineHost.isLoadingLevel; } }

        /// <summary>The setting GAME_DATA_DIR, or a folder under the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity picks a per-platform folder, but this stub reads GAME_DATA_DIR or falls
                // back to a temp subfolder, and creates the folder on every read.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static void LoadLevel(string name) { EngineHost.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { EngineHost.LoadLevel(name, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.LoadLevel(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadLevel(name, false); }

        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Unlike Unity, where Quit ends the player, this stub keeps running and only saves the
        /// prefs, sets HasQuit and logs.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            HasQuit = true;
            Debug.Log("Application.Quit");
        }
    }
}
