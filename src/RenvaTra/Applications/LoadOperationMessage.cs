/*
 * Lists load operation messages; there is one, asking for a state to be preloaded.
 */
namespace RenvaTra.Applications
{
	public enum LoadOperationMessage
	{
		DO_PRELOAD_STATE
	}
}
