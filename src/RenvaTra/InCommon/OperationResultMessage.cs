namespace RenvaTra.InCommon
{
	/// <summary>
	/// The outcome of an operation (a validation step, a resource check ...),
	/// handed to an OperationResultHandler.
	/// </summary>
	public class OperationResultMessage
	{
		public bool success;
		public string message;
		public UnityEngine.Object source;
	}
}
