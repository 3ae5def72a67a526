using System;
using UnityEngine;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;
using RenvaTra.AnimatorStateMachines;

namespace RenvaTra.ViewCollections
{
    /// <summary>
    /// Base of every screen. A view is shown and hidden through the state tags of the
    /// AnimatorStateMachine on its own object ("#show", "#hide", or a custom tag).
    /// </summary>
    public abstract class View : PVMonoBehaviour
    {
        private const string SHOW_STATE = "#show";
        private const string HIDE_STATE = "#hide";

        protected AnimatorStateMachine animatorStateMachine;

        // The transition in progress: its target tag, whether it hides, and the callback to run when it ends.
        private string pendingTag;
        private bool pendingHide;
        private Action pendingComplete;
        private int transitionId;

        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            animatorStateMachine = GetComponent<AnimatorStateMachine>();
            OnValidateView(resultHandler);
        }

        protected virtual void OnValidateView(OperationResultHandler resultHandler)
        {
        }

        public void Show(bool instantTransition = false, Action onComplete = null)
        {
            ShowCustom(SHOW_STATE, instantTransition, onComplete);
        }

        public void Hide(bool instantTransition = false, Action onComplete = null)
        {
            HideCustom(HIDE_STATE, instantTransition, onComplete);
        }

        public void ShowCustom(string stateTag, bool instantTransition, Action onComplete)
        {
            if (!instantTransition && pendingTag == stateTag && !pendingHide && gameObject.activeInHierarchy)
            {
                // already on its way there: keep the animation, the latest callback wins
                pendingComplete = onComplete;
                return;
            }
            CancelTransition();

            gameObject.SetActive(true);
            OnShow();

            if (instantTransition || !CanAnimate(stateTag))
            {
                if (animatorStateMachine != null && animatorStateMachine.HasStateTag(stateTag))
                {
                    animatorStateMachine.SetState(stateTag);
                }
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            BeginTransition(stateTag, false, onComplete);
        }

        public void HideCustom(string stateTag, bool instantTransition, Action onComplete)
        {
            if (!instantTransition && pendingTag == stateTag && pendingHide && gameObject.activeInHierarchy)
            {
                pendingComplete = onComplete;
                return;
            }
            CancelTransition();

            if (!gameObject.activeSelf)
            {
                // already hidden
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            if (instantTransition || !CanAnimate(stateTag))
            {
                gameObject.SetActive(false);
                OnHide();
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            BeginTransition(stateTag, true, onComplete);
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        private bool CanAnimate(string stateTag)
        {
            return animatorStateMachine != null && gameObject.activeInHierarchy && animatorStateMachine.HasStateTag(stateTag);
        }

        private void CancelTransition()
        {
            transitionId++;
            pendingTag = null;
            pendingHide = false;
            pendingComplete = null;
        }

        private void BeginTransition(string stateTag, bool hide, Action onComplete)
        {
            int id = transitionId;
            pendingTag = stateTag;
            pendingHide = hide;
            pendingComplete = onComplete;
            animatorStateMachine.ChangeState(stateTag, delegate
            {
                if (id != transitionId || pendingTag != stateTag)
                {
                    return; // replaced by a transition to another target
                }
                Action complete = pendingComplete;
                CancelTransition();
                if (hide)
                {
                    gameObject.SetActive(false);
                    OnHide();
                }
                if (complete != null)
                {
                    complete();
                }
            });
        }
    }
}
