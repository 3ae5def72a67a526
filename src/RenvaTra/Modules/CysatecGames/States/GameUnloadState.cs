/*
 * One-step sequential state that disposes the current mission and environment, then invokes the
 * callback given at construction.
 */
using Cysatec.DataStructures;
using RenvaTra.ChainReactions;
using RenvaTra.Modules.CysatecGames.States;
using System;
using System.Collections;

namespace RenvaTra.Modules.CysatecGames.States
{
	public class GameUnloadState : SequentialBaseState
	{
		private Action OnUnload;

		public GameUnloadState(Action onUnload)
		{
			OnUnload = onUnload;
		}

		protected override IEnumerable Sequence()
		{
			root.currentMission.Dispose();
			root.currentEnvironment.Dispose();
			// Runs only after both disposals have returned.
			OnUnload();
            yield break;
        }
    }
}
