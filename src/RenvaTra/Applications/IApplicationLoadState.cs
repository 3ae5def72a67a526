/*
 * Declares a loader that begins loading with a chain reaction, given the state to enter next.
 */
using RenvaTra.ChainReactions;

namespace RenvaTra.Applications
{
	public interface IApplicationLoadState
	{
		void BeginLoad(ChainReaction pChainReaction, IApplicationState pNextState);
	}
}
