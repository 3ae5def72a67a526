// Stand-in for Unity's UnityEngine.GameObject (the scene part: which scene an object belongs to).
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public partial class GameObject
    {
        // Not Unity's: the scene this object was created in; what counts for an object is the scene of its root.
        internal SceneManager.SceneData m_SceneData;

        // A root created at run time belongs to the active scene; objects read from a scene file belong to that scene.
        partial void OnCreated()
        {
            m_SceneData = SceneManager.SceneForNewObject();
        }

        public Scene scene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                    t = t.parent;
                SceneManager.SceneData data = t.gameObject.m_SceneData;
                return data != null && data.isLoaded ? new Scene(data.handle) : new Scene();
            }
        }
    }
}
