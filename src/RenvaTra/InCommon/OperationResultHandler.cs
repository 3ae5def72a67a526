/*
 * Declares a void callback taking one OperationResultMessage, the handler type that Validate
 * accepts.
 */
namespace RenvaTra.InCommon
{
	public delegate void OperationResultHandler(OperationResultMessage pMessage);
}
