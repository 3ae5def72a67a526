/*
 * Declares an object that can be disposed and reports whether it already has been.
 */
namespace RenvaTra.InCommon
{
	public interface IDisposableObject
	{
		void Dispose();
		bool isDisposed{get;}
	}
}
