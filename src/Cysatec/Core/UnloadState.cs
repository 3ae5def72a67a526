/*
 * Fades the music out over 0.2 seconds, shows the loading view if it is found, and asks the game
 * module to unload the game. When unloading completes, it moves to LoadMenuState: it passes its
 * target name when one was given, such as "main" from a quit, and uses the default constructor
 * otherwise.
 */
using RenvaTra.UI;
using UnityEngine;
using RenvaTra.ViewCollections;
using UnityEngine.UI;

namespace Cysatec.Core
{
	public class UnloadState : MainBaseState
	{
		const string viewName = "Loading";

		string targetState = string.Empty;

		LoadingView view;

		public UnloadState()
		{
			
		}

		public UnloadState(string targetState)
		{
			this.targetState = targetState;
		}

		public override void Begin()
		{
			base.Begin();
			gameModule.root.FadeOutMusic( 0.2f );

			view = (LoadingView)guiModule.root.GetView( viewName );

			if (view == null) {
				Debug.LogError( "Could not retrieve menu: Loading" );
			} else {
				InitializeView();

				view.Show( false, OnViewReady );
			}

			// Unloading starts whether or not the loading view was found.
			gameModule.UnloadGame( OnUnloadComplete );
		}

		void InitializeView()
		{
		}

		void OnViewReady()
		{
			
		}

		public void OnUnloadComplete()
		{
			if (targetState != string.Empty)
			{
				ChangeState( new LoadMenuState(targetState) );
			}
			else
			{
				ChangeState( new LoadMenuState() );
			}
		}
	}
}
