// Stand-in for Unity's UnityEngine.Application: an Android player; scenes load from the scene lists (see SceneLoader).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string m_LoadedLevelName = "";
        internal static int m_LoadedLevel = -1;

        /// <summary>
        /// Fixed in this stub; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // Stand-in extra: set by Quit, read by the host.
        public static bool quitRequested { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(EngineLoop.ResourcesRoot).TrimEnd(Path.DirectorySeparatorChar)); } }

        public static string loadedLevelName { get { return m_LoadedLevelName; } }
        public static int loadedLevel { get { return m_LoadedLevel; } }

        public static void LoadLevel(string name) { SceneLoader.Request(name, false); }
        public static void LoadLevelAdditive(string name) { SceneLoader.Request(name, true); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneLoader.RequestAsync(levelName, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return SceneLoader.RequestAsync(levelName, true); }

        /// <summary>
        /// Only flags the request and saves prefs here; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
        }

        internal static void Reset()
        {
            m_LoadedLevelName = "";
            m_LoadedLevel = -1;
            quitRequested = false;
        }
    }
}
