/*
 * A view that adds nothing beyond base validation.
 */
namespace RenvaTra.ViewCollections
{
	using RenvaTra.InCommon;

	public class GoodJobView : View
	{
		protected override void OnValidation (OperationResultHandler resultHandler)
		{
			base.OnValidation (resultHandler);
		}
	}
}
