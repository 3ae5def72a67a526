/*
 * Shows the settings view with the current saved settings. On OK it writes the toggles and sliders
 * back, saves them and hides the view. The entry state then decides what follows: MainMenu goes to
 * MainMenuState, Pause changes nothing, and None throws.
 */
using RenvaTra.UI;
using UnityEngine;
using RenvaTra.ViewCollections;
using UnityEngine.UI;

namespace Cysatec.Core
{
	public class SettingsState : MainBaseState
	{
		const string viewName = "Settings";

		SettingsView view;

		EntryState entryState;

		public enum EntryState
		{
			None,
			MainMenu,
			Pause
		}

		public SettingsState( EntryState entryState )
		{
			this.entryState = entryState;
		}

		public override void Begin()
		{
			base.Begin();

			view = (SettingsView)guiModule.root.GetView( viewName );

			if (view == null)
			{
				Debug.LogError( "Could not retrieve menu: Settings" );
				return;
			}

			view.Initialize( saveSettings );
			
			view.SetOnOk( OnOk );

			view.Show();

		}

		void OnOk()
		{
			saveSettings.SetInvert( view.invertToggle.isOn );
			// Sensitivity is rounded to a whole number; for example, a slider value of 3.6 is
			// stored as 4.
			saveSettings.SetSensitivity( Mathf.RoundToInt( view.sensitivitySlider.value ) );
			saveSettings.SetAutomaticQuality( view.automaticQualityToggle.isOn );
			saveSettings.SetQuality( view.qualitySlider.value );
			saveSettings.Save();

			view.Hide( false, delegate {
				if (entryState == EntryState.MainMenu)
				{
					ChangeState( new MainMenuState() );
				}
				else if (entryState != EntryState.Pause)
				{
					throw new UnityException("No state to return to");
				}
			} );
		}



	}
}
