using System;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;
using UnityEngine;

namespace RenvaTra.AnimatorStateMachines
{
	/// <summary>
	/// Drives the Animator on this object by state tags: the trigger named after a tag
	/// leads to the state carrying that tag. ChangeState calls back once that state has
	/// played to its end; where the Animator has no such state it completes at once.
	/// Runs on unscaled time, so it keeps going while the game is paused.
	/// </summary>
	public class AnimatorStateMachine : PVMonoBehaviour
	{
		private const int LAYER = 0;

		private Animator animator;
		private string pendingTag;
		private Action pendingCallback;
		private int framesWithoutState;

		protected override void OnValidation(OperationResultHandler pHandler)
		{
			FindAnimator();
		}

		public bool HasStateTag(string pTag)
		{
			FindAnimator();
			if (animator == null || string.IsNullOrEmpty(pTag))
			{
				return false;
			}
			return animator.HasParameter(AnimatorControllerParameterType.Trigger, pTag);
		}

		/// <summary>
		/// Goes to the state tagged pTag and calls pOnComplete once it has played.
		/// A request for the tag already under way keeps it going and only takes the new callback.
		/// </summary>
		public void ChangeState(string pTag, Action pOnComplete = null)
		{
			if (!CanPlay(pTag))
			{
				pendingTag = null;
				pendingCallback = null;
				if (pOnComplete != null)
				{
					pOnComplete();
				}
				return;
			}

			if (pendingTag == pTag)
			{
				pendingCallback = pOnComplete;
				return;
			}

			pendingTag = pTag;
			pendingCallback = pOnComplete;
			framesWithoutState = 0;
			animator.SetTrigger(pTag);
		}

		/// <summary>
		/// Goes to the state tagged pTag without waiting for it (a ChangeState under way keeps its callback).
		/// </summary>
		public void SetState(string pTag)
		{
			if (pendingTag == pTag)
			{
				return;
			}
			if (HasStateTag(pTag))
			{
				animator.SetTrigger(pTag);
			}
		}

		private void FindAnimator()
		{
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}
			if (animator != null)
			{
				animator.updateMode = AnimatorUpdateMode.UnscaledTime;
			}
		}

		// The tag must lead somewhere, and the Animator must be playing and in some state:
		// an Animator whose controller has no states completes at once.
		private bool CanPlay(string pTag)
		{
			if (!HasStateTag(pTag) || !animator.isActiveAndEnabled)
			{
				return false;
			}
			return !animator.isInitialized || animator.GetCurrentAnimatorStateInfo(LAYER).shortNameHash != 0;
		}

		private void Update()
		{
			if (pendingTag == null)
			{
				return;
			}

			if (animator == null || !animator.isActiveAndEnabled)
			{
				Complete();
				return;
			}

			if (animator.IsInTransition(LAYER))
			{
				framesWithoutState = 0;
				return;
			}

			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(LAYER);
			if (!info.IsTag(pendingTag))
			{
				// the trigger has had two Animator updates and led to no state with this tag
				framesWithoutState++;
				if (framesWithoutState > 2)
				{
					Complete();
				}
				return;
			}
			framesWithoutState = 0;

			if (info.normalizedTime >= 1f)
			{
				Complete();
			}
		}

		private void Complete()
		{
			Action callback = pendingCallback;
			pendingTag = null;
			pendingCallback = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
