/*
 * Declares an event with begin, update and end steps, a completion check and a time source.
 */
namespace RenvaTra.ChainReactions
{
	public interface IChainReactionEvent
	{
		ITimeProvider timeProvider {set;get;}
		void Begin();
		void Update();
		void End();
		bool CheckComplete();
	}
}
