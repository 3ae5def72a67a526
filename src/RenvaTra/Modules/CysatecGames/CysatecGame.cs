/*
 * Application module that forwards each mission lifecycle call to the GameRoot found at the first
 * scene root, keeping no state of its own.
 */
using RenvaTra.Applications;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGames.States;
using System;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public class CysatecGame : ApplicationModule
	{
		public GameRoot root
		{
			get
			{
				// The as-cast gives null when the first scene root is not a GameRoot, so
				// sceneRoots[0] must hold one before any call below.
				return this.sceneRoots[0] as GameRoot;
			}
		}

		public void ResetMission()
		{
			root.InitializeGameMode();
		}

		public void RestartMission()
		{
			root.IdleBriefing();
		}

		public void EndPlaying(bool bSuccess)
		{
			root.GameConcluded(bSuccess);
		}

        public void UnloadGame(Action onUnload)
        {
            root.UnloadGame(onUnload);
        }

		public void LoadMainMenuScene(Action onLoaded)
		{
			root.LoadMainMenuScene(onLoaded);
		}
	}
}
