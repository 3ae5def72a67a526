/*
 * Mission failure state that records the current mission's type and level index, shows the failure
 * view with the equipped call sign, and ends play as a failure. Mission Select goes to
 * UnloadState; Retry restarts the mission inside the hide callback and returns to the briefing.
 */
using UnityEngine;
using RenvaTra.Applications;
using RenvaTra.ViewCollections;
using Cysatec.Core.SaveSystem;
using RenvaTra.Modules.CysatecGames;

namespace Cysatec.Core
{
	public class MissionFailureState : MainBaseState
	{
		private const string viewName = "MissionFailure";

		private MissionFailureView view;
		private MissionType missionType;
		private int missionNum;

		public MissionFailureState()
		{
		}

		public override void Begin()
		{
			base.Begin();

			view = (MissionFailureView) guiModule.root.GetView(viewName);
			// Read before EndPlaying(false) below, while the current mission is still set.
			missionType = gameModule.root.currentMission.missionDefinition.missionType;
			missionNum = gameModule.root.currentMission.levelIndex;
			if(view == null)
			{
				Debug.LogError("Could not retrieve menu: " + viewName);
			}
			else
			{
				InitializeView();
				view.Show(false, OnViewReady);
			}

			gameModule.EndPlaying(false);
		}

		private void InitializeView()
		{
			view.InitializeText(unlockableCollection.GetCallSignFromName(saveData.GetEquippedCallSignName()), languageSettings, missionType, missionNum);
			view.AssignMissionSelectButton(OnMissionSelectButton);
			view.AssignRetryButton(OnRetryButton);
		}

		private void OnViewReady()
		{

		}

		public void OnMissionSelectButton()
		{
			// Cleanup Unload (!)
			view.Hide(false, delegate{
				ChangeState(new UnloadState());
			});
		}

		public void OnRetryButton()
		{
			view.Hide(false, delegate{
				// The restart happens before the state change, so the briefing reads the restarted
				// mission.
				gameModule.RestartMission();
				ChangeState(new MissionBriefingState());
			});
		}
	}
}
