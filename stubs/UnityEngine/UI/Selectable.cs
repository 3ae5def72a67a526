// Stand-in for Unity's UnityEngine.UI.Selectable (base of the controls): interactable, also through parent CanvasGroups.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        // As Unity: false when a CanvasGroup above (up to one that ignores its parents) is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            Transform t = transform;
            while (t != null)
            {
                CanvasGroup[] groups = t.GetComponents<CanvasGroup>();
                bool stop = false;
                for (int i = 0; i < groups.Length; i++)
                {
                    if (!groups[i].enabled)
                        continue;
                    if (!groups[i].interactable)
                        return false;
                    if (groups[i].ignoreParentGroups)
                        stop = true;
                }
                if (stop)
                    break;
                t = t.parent;
            }
            return true;
        }
    }
}
