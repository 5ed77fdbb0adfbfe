// Stand-in for Unity's Application: save folder, quit request, frame rate, system language.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Belarusian = 3,
        English = 10,
        Russian = 30,
        Ukrainian = 37,
        Unknown = 42
    }

    public static class Application
    {
        // Set by Quit; the host stops when it sees it.
        public static bool isQuitRequested;

        // From GAME_SAVE_DIR, else ./save under the current directory.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "save" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static void Quit()
        {
            if (isQuitRequested)
            {
                return;
            }
            isQuitRequested = true;
            EngineHost.SendToAll("OnApplicationQuit", null);
            // Then every object is destroyed (OnDisable, OnDestroy), as when the player quits.
            foreach (var go in GameObject._all.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null && !go._isAsset)
                {
                    EngineHost.DestroyNow(go);
                }
            }
            PlayerPrefs.Save();
        }
    }
}
