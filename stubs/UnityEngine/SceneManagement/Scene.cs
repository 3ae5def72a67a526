// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a handle to a scene loaded by SceneManager.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private int m_Handle;

        // Not Unity's: made by SceneManager for one of its scenes.
        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Find(m_Handle);
                return data != null ? data.name : null;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Find(m_Handle);
                return data != null && data.isLoaded;
            }
        }

        public bool IsValid()
        {
            return SceneManager.Find(m_Handle) != null;
        }

        // The root objects of the scene in hierarchy order (as Unity, only while it is loaded).
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            GetRootGameObjects(roots);
            return roots.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            SceneManager.SceneData data = SceneManager.Find(m_Handle);
            if (data == null || !data.isLoaded)
                return;
            rootGameObjects.AddRange(SceneManager.RootsOf(data));
        }
    }
}
