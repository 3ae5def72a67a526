/*
 * Scene root for the main menu whose validation and disposal hooks are both empty, doing nothing.
 */
using RenvaTra.Applications;
using RenvaTra.InCommon;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public class MainMenuRoot : SceneRoot
	{
		public MainMenuRoot()
		{
		}

		protected override void OnValidateSceneRoot(OperationResultHandler resultHandler)
		{
        }

		protected override void OnDisposeSceneRoot()
		{
		}
	}
}
