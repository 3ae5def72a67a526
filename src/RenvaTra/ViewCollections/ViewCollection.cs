using System.Collections.Generic;
using UnityEngine;
using RenvaTra.InCommon;
using RenvaTra.Applications;

namespace RenvaTra.ViewCollections
{
    /// <summary>
    /// Root of a GUI scene: holds the views under it, found by their GameObject name,
    /// and the camera that renders them.
    /// </summary>
    public class ViewCollection : SceneRoot
    {
        public Camera camera { get; private set; }

        private Dictionary<string, View> views;

        protected override void OnValidateSceneRoot(OperationResultHandler resultHandler)
        {
            camera = GetComponentInChildren<Camera>(true);
            CollectViews();

            // views start hidden: the states show them
            foreach (View view in views.Values)
            {
                view.gameObject.SetActive(false);
            }
        }

        protected override void OnDisposeSceneRoot()
        {
            views = null;
        }

        /// <summary>
        /// The view on the object of that name, or null when there is none.
        /// </summary>
        public View GetView(string name)
        {
            if (views == null)
            {
                CollectViews();
            }
            View view;
            if (name != null && views.TryGetValue(name, out view) && view != null)
            {
                return view;
            }
            return null;
        }

        private void CollectViews()
        {
            views = new Dictionary<string, View>();
            View[] found = GetComponentsInChildren<View>(true);
            for (int i = 0; i < found.Length; i++)
            {
                if (views.ContainsKey(found[i].name))
                {
                    Debug.LogErrorFormat("Two views are named {0}", found[i].name);
                    continue;
                }
                views.Add(found[i].name, found[i]);
            }
        }
    }
}
