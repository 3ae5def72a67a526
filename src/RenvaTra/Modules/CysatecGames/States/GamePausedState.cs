/*
 * State with no behaviour of its own beyond what BaseState provides.
 */
using Cysatec.DataStructures;
using RenvaTra.ChainReactions;
using RenvaTra.Modules.CysatecGames.States;

namespace RenvaTra.Modules.CysatecGames.States
{
	public class GamePausedState : BaseState
	{
		public GamePausedState()
		{

		}
	}
}
