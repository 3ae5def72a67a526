/*
 * Drives a free-play mission briefing screen. Validation looks up its buttons, texts, select sound
 * and bottom-bar animator, InitializeText fills the texts from a mission definition, and the
 * Assign methods wire the button clicks. Validation has to run before any other method, since
 * every field it sets stays unset until then.
 */
namespace RenvaTra.ViewCollections
{
	using RenvaTra.InCommon;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using static Cysatec.Core.MissionBriefingState;
	using Cysatec.Core.SaveSystem;
	using Cysatec.Core.Unlockables;

	public class FreePlayMissionBriefingView : View, IMissionBriefingView
	{
		private Button startButton;
        private Button skipButton;
        private Text missionTitleText;
        private Text missionObjectiveText;
        private Text climateText;
        private Animator bottomBarAnimator;
        public AudioSource selectButtonSFX { get; private set; }

		protected override void OnValidateView (OperationResultHandler resultHandler)
		{
			startButton = GetElement<Button>("*/StartButton");
            missionTitleText = GetElement<Text>("*/Title");
            missionObjectiveText = GetElement<Text>("*/MissionInformation");
            climateText = GetElement<Text>("*/ClimateType");
            skipButton = GetElement<Button>("*/ButtonSkip");
            selectButtonSFX = GetElement<AudioSource>("*/SelectButtonSFX");
            bottomBarAnimator = GetElement<Animator>("*/BottomBar");
            base.OnValidateView (resultHandler);
		}

        public void InitializeText(SaveData saveData, UnlockableMasterCollection unlocks,
            MissionDefinition missionDefinition, int levelIndex)
        {
            missionTitleText.text = missionDefinition.Title;
            // missionDesc is used as a format string, so a {0} placeholder receives the call sign
            // resolved from the name the save data marks as equipped.
            missionObjectiveText.text = string.Format (missionDefinition.missionDesc, unlocks.GetCallSignFromName (saveData.GetEquippedCallSignName ()));
            climateText.text = missionDefinition.climateText;

        }

        public void OnSkip()
        {
            // One skip drives both the view's own state machine and the bottom bar with the same
            // "#skip" key.
            animatorStateMachine.SetState ("#skip");
            bottomBarAnimator.SetTrigger ("#skip");
        }

        public void ShowBottom()
        {
            bottomBarAnimator.SetTrigger ("#show");
        }

        public void AssignSkipButton()
        {
            // Clearing first means repeated calls leave a single OnSkip handler instead of
            // stacking duplicates.
            skipButton.onClick.RemoveAllListeners ();
            skipButton.onClick.AddListener (OnSkip);
        }

        public void AssignStartButton(UnityAction action)
        {
            // Same replace-not-append rule as the skip button: only the latest action runs on
            // click.
            startButton.onClick.RemoveAllListeners ();
            startButton.onClick.AddListener (action);
        }

        public void PlayButtonSFX()
        {
            selectButtonSFX.Play ();
        }
	}
}
