/*
 * Shows a popup with the given text, and when its close button is pressed and the view has hidden,
 * switches to the state passed to the constructor. If the Popup view is missing, Begin logs an
 * error and returns, so no close button is bound.
 */
using RenvaTra.UI;
using UnityEngine;
using RenvaTra.ViewCollections;
using UnityEngine.UI;

namespace Cysatec.Core
{
	public class PopupState : MainBaseState
	{
		const string viewName = "Popup";

		PopupView view;

		MainBaseState targetState;

		string popupText;

		public PopupState(MainBaseState state, string text)
		{
			targetState = state;
			popupText = text;
		}

		public override void Begin()
		{
			base.Begin();

			view = (PopupView)guiModule.root.GetView( viewName );

			if (view == null) {
				Debug.LogError( "Could not retrieve menu: Popup" );
				return;
			}

			InitializeView();

			view.Show( false, OnViewReady );
		}

		void InitializeView()
		{
			view.AssignCloseButton( OnCloseButton );
			view.AssignPopupText( popupText );

		}

		void OnViewReady()
		{
			
		}

		public void OnCloseButton()
		{
			view.Hide( false, delegate { ChangeState( targetState ); } );
		}

	}
}
