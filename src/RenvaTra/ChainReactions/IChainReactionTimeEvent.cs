/*
 * Extends the chain reaction event with a settable, readable reference to its ChainReaction.
 */
namespace RenvaTra.ChainReactions
{
	public interface IChainReactionTimeEvent : IChainReactionEvent
	{
		ChainReaction chainReaction{set;get;}
	}
}
