/*
 * Mission briefing state that picks a free-play or normal briefing view by the current mission
 * type. Both views are driven through IMissionBriefingView. On entry it fills the view from save
 * data and the current mission, and switches audio to the paused snapshot with game music and an
 * idle briefing. Start hides the view and enters PlayingState.
 */
using System;
using RenvaTra.Applications;
using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;
using RenvaTra.Modules.CysatecGames;

namespace Cysatec.Core
{
	public class MissionBriefingState : MainBaseState
	{
		private IMissionBriefingView view;

		public MissionBriefingState()
		{
		}

		public override void Begin()
		{
			base.Begin();

			if(gameModule.root.currentMission.missionDefinition.missionType == MissionType.FreePlay)
			{
				// The cast throws InvalidCastException if the view does not implement the
				// interface; a null view only logs the error.
				view = (IMissionBriefingView) guiModule.root.GetView("FreePlayMissionBriefing");
			}
			else
			{
				view = (IMissionBriefingView) guiModule.root.GetView("MissionBriefing");
			}

			if(view == null)
			{
				UnityEngine.Debug.LogError("Could not retrieve menu");
			}
			else
			{
				InitializeView();
				view.Show(false, OnViewReady);
			}

			// Switches to the paused mixer snapshot with zero transition time.
			gameModule.root.pausedSnapshot.TransitionTo(0f);
			gameModule.root.PlayGameMusic(1f, true, 0.4f);
			gameModule.root.IdleBriefing();
		}

		private void InitializeView()
		{
			int mission = gameModule.root.currentMission.levelIndex;

			view.InitializeText(saveData, unlockableCollection, gameModule.root.currentMission.missionDefinition, mission);

			view.AssignSkipButton();
			view.AssignStartButton(OnStartButton);
		}

		/// <summary>
		/// Runs after the show transition completes; it then reveals the bottom part of the
		/// briefing.
		/// </summary>
		private void OnViewReady()
		{
			view.ShowBottom();
		}

		public void OnStartButton()
		{
			view.PlayButtonSFX();
			view.Hide(false, delegate{ChangeState(new PlayingState());});
		}

		/// <summary>
		/// Lets the free-play and normal briefing views share one state.
		/// </summary>
		public interface IMissionBriefingView
		{
			void Show(bool instantTransition, Action onComplete);
			void InitializeText(SaveData saveData, UnlockableMasterCollection unlocks, MissionDefinition missionDefinition, int levelIndex);
			void AssignSkipButton();
			void AssignStartButton(UnityEngine.Events.UnityAction action);
			void ShowBottom();
			void Hide(bool instantTransition, Action onComplete);
			void PlayButtonSFX();
		}
	}
}
