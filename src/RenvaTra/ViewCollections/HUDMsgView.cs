/*
 * Shows a localized HUD message that hides itself after a duration or stays until hidden. When
 * bOptional is set, it also shows a score line and can drive a panel animation.
 */
namespace RenvaTra.ViewCollections
{
	using RenvaTra.InCommon;
	using RenvaTra.AnimatorStateMachines;
	using RenvaTra.StoryTellers;
	using static RenvaTra.Modules.CysatecGames.MissionRoot;
	using UnityEngine;
	using UnityEngine.UI;

	public class HUDMsgView : View
	{
		public bool bShowingMsg {get; private set;}
		public bool bHidingMsg {get; private set;}

		private Text msgText;
		private Text optionalText;
		private AnimatorStateMachine optionalAnimator;

		public bool bOptional;

		private float msgTime;
		private bool bInfinite;



		/// <summary>
		/// bOptional must be set before validation, otherwise the optional text and animator stay
		/// null.
		/// </summary>
		protected override void OnValidation (OperationResultHandler resultHandler)
		{
			base.OnValidation(resultHandler);
			msgText = GetElement<Text> ("*/MsgText");
            if (bOptional)
            { 
			    optionalText = GetElement<Text> ("*/ScoreText");
			    optionalAnimator = GetElement<AnimatorStateMachine> ("*/Panel");
            }
		}

		void Update()
		{
			if (bShowingMsg)
			{
				// A duration of -1 means infinite. A duration of 0 never counts down, so that
				// message stays until HideMessage.
				if (msgTime > 0 && !bInfinite) {
					msgTime -= Time.deltaTime;
					if (msgTime < 0) {
						HideMessage ();
					}
				}
			}
		}

		public void ShowMessage (string msg, float duration, LanguageSettings langSettings, OptionalMessageInfo optional = null)
		{
			// A message already showing is cut off instantly before the new text appears.
			if (bShowingMsg)
			{
				QuickHide ();
				bShowingMsg = false;
			}
			msgText.text = langSettings.stringDatabase.GetFirstMatch (msg, langSettings.language);
			if (bOptional && optional != null) {
				optionalText.text = optional.pointString;
			}
			if (duration == -1f) {
				bInfinite = true;
			} else {
				bInfinite = false;
				msgTime = duration;
			}

			bShowingMsg = true;
			bHidingMsg = false;
			Show(false, delegate
				{
				});
			if (bOptional && optional != null && optional.animatorTag != string.Empty) {
				optionalAnimator.SetState (optional.animatorTag);
			}
		}

		public void HideMessage()
		{
			// The flag stops a second fade-out from starting, and both flags clear only in Hide's
			// completion callback.
			if (!bHidingMsg) {
				bHidingMsg = true;
				bInfinite = false;
				Hide (false, delegate {
					bShowingMsg = false;
					bHidingMsg =false;
				});
			}
		}

		public void QuickHide()
		{
			Hide (true, delegate {
			});
		}
	}
}
