// Stand-in for Unity's UnityEngine.Application; RunFrame is the host's (not Unity's).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static bool s_QuitRequested;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        public static void OpenURL(string url)
        {
            Console.Error.WriteLine("[Application.OpenURL] " + url);
        }

        // Not Unity's: the host runs one frame (scenes pending, Time, Start, FixedUpdate steps, Update,
        // coroutines, LateUpdate, deferred Destroy).
        public static void RunFrame(float unscaledDeltaTime)
        {
            Lifecycle.RunFrame(unscaledDeltaTime);
            if (s_QuitRequested)
            {
                s_QuitRequested = false;
                QuitNow();
            }
        }

        // Ends the program run: OnApplicationQuit, every object and scene destroyed, Time reset, cached resources
        // and PlayerPrefs' in-memory copy dropped (its file stays). Called during a frame, it happens at its end.
        public static void Quit()
        {
            if (Lifecycle.s_InFrame)
                s_QuitRequested = true;
            else
                QuitNow();
        }

        private static void QuitNow()
        {
            Lifecycle.QuitAll();
            SceneManagement.SceneManager.ResetAll();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DropCache();
        }
    }
}
