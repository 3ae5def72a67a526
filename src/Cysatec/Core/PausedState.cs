/*
 * Pause menu state that pauses the game on entry and offers settings, restart, resume and quit.
 * Every action plays a sound and acts in the view's hide callback. Restart and quit set
 * Time.timeScale back to 1 before hiding. Restart resets the mission in place without leaving this
 * state, resume enters PlayingState, and quit goes to UnloadState.
 */
using UnityEngine;
using RenvaTra.Applications;
using RenvaTra.ViewCollections;

namespace Cysatec.Core
{
	public class PausedState : MainBaseState
	{
		private const string viewName = "Pause";

		private PauseView view;
		
		public PausedState()
		{
		}

		public override void Begin()
		{
			base.Begin();

			view = (PauseView) guiModule.root.GetView(viewName);

			if(view == null)
			{
				Debug.LogError("Could not retrieve menu: " + viewName);
				// With no view the game is not paused and no buttons are wired.
				return;
			}

			gameModule.root.Pause();

			InitializeView();
			view.Show(false, OnViewReady);
		}

		private void InitializeView()
		{
			view.InitializeText(saveData, unlockableCollection, gameModule.root.currentMission.missionDefinition, gameModule.root.currentMission.levelIndex);
			view.AssignSettingsButton(OnSettingsButton);
			view.AssignRestartButton(OnRestartButton);
			view.AssignResumeButton(OnResumeButton);
			view.AssignQuitButton(OnQuitButton);
		}

		private void OnViewReady()
		{
		}

		public void OnSettingsButton()
		{
			Debug.Log("OnSettingsButton");
			view.selectButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new SettingsState(SettingsState.EntryState.Pause));});
		}

		public void OnRestartButton()
		{
			view.selectButtonSFX.Play();
			Time.timeScale = 1.0f;
			// Restart runs Play(false) and resets the mission but makes no state change.
			view.Hide(false, delegate{gameModule.root.Play(false);gameModule.ResetMission();});
		}

		public void OnResumeButton()
		{
			view.selectButtonSFX.Play();
			view.Hide(false, delegate{
				// Pause() is called again here, just before switching to PlayingState.
				gameModule.root.Pause();
				ChangeState(new PlayingState());
			});
		}

		public void OnQuitButton()
		{
			view.navButtonSFX.Play();
			Time.timeScale = 1.0f;
			view.Hide(false, delegate{gameModule.root.Play(false); ChangeState(new UnloadState());});
		}
	}
}
