using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// The free-play boost button: boosts while it is held down.
    /// </summary>
    public class BoostFreePlay : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private UnityAction onBoost;
        private UnityAction onCancel;
        private bool pressed;

        public void Assign(UnityAction boost, UnityAction cancel)
        {
            onBoost = boost;
            onCancel = cancel;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            if (onBoost != null)
            {
                onBoost();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        void OnDisable()
        {
            Release();
        }

        private void Release()
        {
            if (!pressed)
            {
                return;
            }
            pressed = false;
            if (onCancel != null)
            {
                onCancel();
            }
        }
    }
}
