/*
 * Lets the player browse skins. Each selection change previews the skin's material on the vehicle,
 * clears its new marker, and enables or locks the equip button depending on whether the skin is
 * unlocked. Equipping saves the selected name and then leaves the same way the back button does,
 * which refits the vehicle from save data and returns to MainMenuState after the view hides.
 */
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.UI;
using UnityEngine;
using RenvaTra.ViewCollections;
using UnityEngine.UI;

namespace Cysatec.Core
{
	public class SkinSelectState : MainBaseState
	{
		const string viewName = "SkinSelect";

		SkinSelectView view;

		/// <summary>
		/// Set by OnSelectionChanged and used by OnEquipButton, so it holds whichever skin was
		/// selected last.
		/// </summary>
		string selectedName;

		public SkinSelectState()
		{
			
		}

		public override void Begin()
		{
			base.Begin();

			view = (SkinSelectView)guiModule.root.GetView( viewName );

			if (view == null)
			{
				Debug.LogError( "Could not retrieve menu: SkinSelect" );
				return;
			}

			InitializeView();

			view.Show( false, OnViewReady );
		}

		void InitializeView()
		{
			view.Initialize( saveData, unlockableCollection, languageSettings );

			view.AssignBackButton( OnBackButton );
			view.AssignSelectButton( OnEquipButton );
			view.AssignOnSelectionChanged( OnSelectionChanged );
			view.AssignOnScrolling( OnScrolling );
		}

		void OnViewReady()
		{
		}

		public void OnEquipButton()
		{
			saveData.EquipItem( selectedName );

			OnBackButton();


		}

		public void OnSelectionChanged( string unlockName )
		{
			selectedName = unlockName;

			view.selectionChangedSFX.Play();

			if( saveData.GetUnlockDataFromName(selectedName).isNew )
			{
				view.HideNewIcon( selectedName );
				saveData.ClearNew( selectedName );
			}

			gameModule.root.vehicle.BaseMesh.material = unlockableCollection.GetMaterialFromSkin( selectedName );

			if( !saveData.GetUnlockDataFromName(selectedName).isLocked )
			{
				view.EnableSelectButton();
			}
			else
			{
				view.LockSelectButton( unlockableCollection.GetUnlockDescriptionFromName(UnlockType.SKIN, selectedName ) );
			}
		}

		/// <summary>
		/// The equip button stays locked while the list scrolls, until the next selection change
		/// decides its state again.
		/// </summary>
		public void OnScrolling()
		{
			view.LockSelectButton();
		}

		public void OnBackButton()
		{
			view.navButtonSFX.Play();

			SaveUtilities.FurninshCysatec( saveData, unlockableCollection, gameModule.root.vehicle );

			view.Hide( false, delegate {
				view.ClearNewIcons( saveData, unlockableCollection );
				view.ClearButtons();
				ChangeState(new MainMenuState());
				} );
		}


	}
}
