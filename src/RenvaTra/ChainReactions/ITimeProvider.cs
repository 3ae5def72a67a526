/*
 * Declares one method that returns the current time as a float.
 */
namespace RenvaTra.ChainReactions
{
	public interface ITimeProvider
	{
		float Now();
	}
}
