/*
 * Declares an owner that exposes a settable and readable internal SignalObject property.
 */
namespace RenvaTra.Signals
{
	public interface ISignalOwner
	{
		SignalObject internalSignal{set;get;}
	}
}
