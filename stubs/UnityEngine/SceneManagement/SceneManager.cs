// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: loads scenes from Assets/Scenes/<Name>.json;
// LoadScene is immediate, LoadSceneAsync/UnloadSceneAsync are carried out at the start of the next frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Not Unity's: what the stand-in keeps for one scene.
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public string path;
            public bool isLoaded;
        }

        // Not Unity's: a load or unload waiting for the next frame.
        private sealed class PendingOperation
        {
            public AsyncOperation operation;
            public string loadName;
            public LoadSceneMode mode;
            public SceneData unload;
        }

        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<PendingOperation> s_Pending = new List<PendingOperation>();
        private static SceneData s_Active;
        // The scene whose file is being read: objects created meanwhile belong to it.
        private static SceneData s_Loading;
        private static int s_NextHandle = 1;

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = Find(scene.handle);
            if (data == null || !data.isLoaded)
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            s_Active = data;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count)
                throw new ArgumentException("Invalid scene index " + index);
            return new Scene(s_Loaded[index].handle);
        }

        // The first loaded scene of that name (or path); an invalid Scene when there is none.
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData data in s_Loaded)
            {
                if (data.name == name || data.path == name)
                    return new Scene(data.handle);
            }
            return new Scene();
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            string file = SceneFilePath(sceneName);
            Load(sceneName, file, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            SceneFilePath(sceneName);
            PendingOperation pending = new PendingOperation { operation = new AsyncOperation(), loadName = sceneName, mode = mode };
            s_Pending.Add(pending);
            return pending.operation;
        }

        // As Unity: null (with a warning) for a scene that is not loaded or is the last one loaded.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = Find(scene.handle);
            if (data == null || !data.isLoaded)
            {
                Debug.LogWarning("Scene to unload is invalid");
                return null;
            }
            if (s_Loaded.Count == 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + data.path + " is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
                return null;
            }
            PendingOperation pending = new PendingOperation { operation = new AsyncOperation(), unload = data };
            s_Pending.Add(pending);
            return pending.operation;
        }

        // Not Unity's: run by the frame loop first thing in a frame; carries out the loads and unloads asked for before
        // this frame, in order.
        internal static void ProcessPending()
        {
            int count = s_Pending.Count;
            int done = 0;
            for (; done < count; done++)
            {
                PendingOperation pending = s_Pending[done];
                if (pending.loadName != null)
                {
                    Load(pending.loadName, SceneFilePath(pending.loadName), pending.mode);
                }
                else if (pending.unload.isLoaded)
                {
                    Unload(pending.unload);
                }
                pending.operation.SetDone();
            }
            s_Pending.RemoveRange(0, done);
        }

        // Not Unity's: for Application.Quit; destroys what is left in every scene and forgets the scenes.
        internal static void ResetAll()
        {
            s_Pending.Clear();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go != null && go.transform.parent == null)
                    Object.DestroyImmediate(go);
            }
            foreach (SceneData data in s_Loaded)
                data.isLoaded = false;
            s_Loaded.Clear();
            s_Active = null;
            s_Loading = null;
            Physics.ResetTriggers();
        }

        // Not Unity's: the scene data behind a Scene handle, or null.
        internal static SceneData Find(int handle)
        {
            if (handle == 0)
                return null;
            foreach (SceneData data in s_Loaded)
            {
                if (data.handle == handle)
                    return data;
            }
            return null;
        }

        // Not Unity's: the scene a new GameObject belongs to (the one being read from file, else the active one).
        internal static SceneData SceneForNewObject()
        {
            return s_Loading ?? ActiveData();
        }

        // Not Unity's: the live root objects of a scene, in creation order.
        internal static List<GameObject> RootsOf(SceneData data)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (go != null && go.transform.parent == null && go.m_SceneData == data)
                    roots.Add(go);
            }
            return roots;
        }

        // Not Unity's: Assets/Scenes/<Name>.json next to the binaries; a missing file is an error at once.
        private static string SceneFilePath(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
                throw new ArgumentException("Scene name is empty");
            string file = Path.Combine(Application.dataPath, "Scenes", sceneName + ".json");
            if (!File.Exists(file))
                throw new FileNotFoundException("Scene '" + sceneName + "' couldn't be loaded: there is no file " + file, file);
            return file;
        }

        // Before any scene is loaded, objects belong to an empty untitled scene (as in Unity's editor).
        private static SceneData ActiveData()
        {
            if (s_Active == null)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : NewScene("", "");
            }
            return s_Active;
        }

        private static SceneData NewScene(string name, string path)
        {
            SceneData data = new SceneData { handle = s_NextHandle++, name = name, path = path, isLoaded = true };
            s_Loaded.Add(data);
            return data;
        }

        private static void Load(string sceneName, string file, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                    Unload(old);
            }
            SceneData data = NewScene(sceneName, "Assets/Scenes/" + sceneName + ".json");
            if (mode == LoadSceneMode.Single)
                s_Active = data;
            SceneData outer = s_Loading;
            s_Loading = data;
            List<GameObject> roots;
            try
            {
                roots = SceneFile.Build(file);
            }
            catch
            {
                Unload(data);
                throw;
            }
            finally
            {
                s_Loading = outer;
            }
            GameObject.AwakeAll(roots);
        }

        // Destroys the scene's root objects (and so all of its objects) at once and forgets the scene.
        private static void Unload(SceneData data)
        {
            foreach (GameObject root in RootsOf(data))
                Object.DestroyImmediate(root);
            data.isLoaded = false;
            s_Loaded.Remove(data);
            if (s_Active == data)
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
        }
    }
}
