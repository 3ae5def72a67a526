/*
 * Mission selection state that shows the mission list and tracks the selected mission name. It
 * clears "new" marks as missions are viewed, and enables or locks the select button by the save
 * data's lock flag. Play looks the name up in the collection's mission items and loads the level
 * only when it is found and unlocked. Back returns to the main menu.
 */
using System;
using UnityEngine;
using RenvaTra.Applications;
using RenvaTra.ViewCollections;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;

namespace Cysatec.Core
{
	public class MissionSelectState : MainBaseState
	{
		private const string viewName = "MissionSelect";

		private MissionSelectView view;
		private string selectedName;
		private UnlockableCollection missionCollection;

		static Action io;
		
		public MissionSelectState()
		{
		}

		public override void Begin()
		{
			base.Begin();

			// Menu music starts only if nothing is playing, so music carried over from the main
			// menu continues.
			if(gameModule.root.IsMusicPlaying() == false)
			{
				gameModule.root.PlayMenuMusic(1f, true, 0.5f);
			}

			view = (MissionSelectView) guiModule.root.GetView(viewName);

			if(view == null)
			{
				Debug.LogError("Could not retrieve menu: " + viewName);
				// With no view, Begin stops before wiring or showing anything.
				return;
			}

			InitializeView();
			missionCollection = view.unlockCollection;
			view.Show(false, OnViewReady);
		}

		private void InitializeView()
		{
			view.Initialize(saveData, unlockableCollection, languageSettings);
			view.AssignSelectButton(OnPlayButton);
			view.AssignBackButton(OnBackButton);
		}

		private void OnViewReady()
		{
			// Selection and scroll handlers are attached only once the show transition has
			// completed.
			view.AssignOnSelectionChanged(OnSelectionChanged);
			view.AssignOnScrolling(OnScrolling);
		}

		public void OnSelectionChanged(string unlockName)
		{
			selectedName = unlockName;
			view.selectionChangedSFX.Play();

			// The new flag is cleared in both the view and the save data the first time a mission
			// is selected.
			if (saveData.GetUnlockDataFromName(selectedName).isNew)
			{
				view.HideNewIcon(selectedName);
				saveData.ClearNew(selectedName);
			}

			bool bLocked = saveData.GetUnlockDataFromName(unlockName).isLocked;

			if(bLocked == false)
			{
				view.EnableSelectButton();
			}
			else
			{
				// Locked missions show their unlock description in place of an enabled select
				// button.
				view.LockSelectButton(unlockableCollection.GetUnlockDescriptionFromName(UnlockType.MISSION, selectedName));
			}
		}
		
		public void OnScrolling()
		{
			view.HideOnScrolling();
		}

		public void OnBackButton()
		{
			view.navButtonSFX.Play();
			view.Hide(false, delegate{
				view.ClearButtons();
				ChangeState(new MainMenuState());
			});
		}

		public void OnPlayButton()
		{
			MissionDefinition missionItem = null;
			int searchIndex = 0;
			view.selectButtonSFX.Play();

			// The selection is stored in save data even if the mission turns out to be locked or
			// missing.
			saveData.SetSelectedMission(selectedName);

			for(int i = 0; i < unlockableCollection.missionItems.Count; i++)
			{
				if(unlockableCollection.missionItems[i].name == selectedName)
				{
					// Found it
					missionItem = unlockableCollection.missionItems[i];
					searchIndex = i;
					// Setting i to Count ends the loop, so the first item with a matching name
					// wins and its index goes to LoadLevelState.
					i = unlockableCollection.missionItems.Count;
				}
			}

			// If nothing has been selected or the mission is locked, the button only plays its
			// sound.
			if(missionItem != null && saveData.GetUnlockDataFromName(selectedName).isLocked == false)
			{
				gameModule.root.FadeOutMusic(1.0f);
				gameModule.root.vehicle.MenuFlyOff(delegate{});
				view.Hide(false, delegate{
					ChangeState(new LoadLevelState(missionItem, searchIndex));
					view.ClearButtons();
				});
			}
		}
	}
}
