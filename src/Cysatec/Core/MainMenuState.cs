/*
 * Main menu state that gets the "MainMenu" view, wires its buttons and shows it, with a boot
 * presentation only the first time the PlayerPrefs flag is missing. On entry it also passes the
 * current accelerometer readings to the vehicle input calibration and starts menu music if nothing
 * is playing. Each button plays a sound, hides the view and only changes state from the hide
 * callback, so the next state begins after the transition finishes.
 */
using RenvaTra.Applications;
using RenvaTra.ViewCollections;
using Cysatec.Core.SaveSystem;

namespace Cysatec.Core
{
	public class MainMenuState : MainBaseState
	{
		private const string viewName = "MainMenu";

		private MainMenuView view;

		/// <summary>
		/// Static count of constructions, incremented in each constructor call.
		/// </summary>
		public static int InstanceCount;

		public MainMenuState()
		{
			InstanceCount++;
		}



		public override void Begin()
		{
			base.Begin();

			view = (MainMenuView) guiModule.root.GetView(viewName);

			if(view == null)
			{
				UnityEngine.Debug.LogError("Could not retrieve menu: " + viewName);
			}
			else
			{
				InitializeView();

				// The flag is written before the boot view is shown, so the boot sequence appears
				// only once per PlayerPrefs store.
				if(UnityEngine.PlayerPrefs.HasKey("bFirstStart") == false)
				{
					UnityEngine.PlayerPrefs.SetInt("bFirstStart", 1);
					view.ShowBoot(OnViewReady);
				}
				else
				{
					view.Show(false, OnViewReady);
				}
			}

			// Passes the device's z and y acceleration as read on entering the menu.
			gameModule.root.vehicle.inputInterface.SetCalibration(UnityEngine.Input.acceleration.z, UnityEngine.Input.acceleration.y);

			if(!gameModule.root.IsMusicPlaying())
			{
				gameModule.root.PlayMenuMusic(1f, true, 0.5f);
			}
		}

		private void InitializeView()
		{
			view.Initialize(saveData, unlockableCollection);
			view.AssignPlayButton(OnPlayButton);
			view.AssignFreePlayButton(OnFreePlayButton);
			view.AssignSettingsButton(OnSettingsButton);
			view.AssignDecalsButton(OnDecalsButton);
			view.AssignSkinsButton(OnSkinsButton);
			view.AssignCallSignButton(OnCallSignsButton);
			view.AssignWingDecalButton(OnWingDecalsButton);
		}

		private void OnViewReady()
		{
		}

		public override void Update()
		{
			base.Update();
		}

		public void OnPlayButton()
		{
			view.selectButtonSFX.Play();

			// On a first play, mission select is skipped: the vehicle flies off and the first
			// entry in missionItems loads directly at index 0.
			if(SaveUtilities.isFirstPlay() == false)
			{
				view.Hide(false, delegate{ChangeState(new MissionSelectState());});
			}
			else
			{
				gameModule.root.vehicle.MenuFlyOff(null);
				view.Hide(false, delegate{ChangeState(new LoadLevelState(unlockableCollection.missionItems[0], 0));});
			}
		}
		
		public void OnFreePlayButton()
		{
			view.selectButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new FreePlayMenuState());});
		}

		public void OnSettingsButton()
		{
			view.navButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new SettingsState(SettingsState.EntryState.MainMenu));});
		}

		public void OnDecalsButton()
		{
			view.navButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new DecalSelectState());});
		}

		public void OnSkinsButton()
		{
			view.navButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new SkinSelectState());});
		}

		public void OnCallSignsButton()
		{
			view.navButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new CallSignSelectState());});
		}

		public void OnWingDecalsButton()
		{
			view.navButtonSFX.Play();
			view.Hide(false, delegate{ChangeState(new WingDecalSelectState());});
		}
	}
}
