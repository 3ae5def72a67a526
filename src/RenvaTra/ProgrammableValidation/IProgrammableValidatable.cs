/*
 * Declares an object that validates itself and reports through the OperationResultHandler it is
 * given.
 */
using RenvaTra.InCommon;

namespace RenvaTra.ProgrammableValidation
{
	public interface IProgrammableValidatable
	{
		void Validate(OperationResultHandler pHandler);
	}
}
