/*
 * Declares a generic lookup whose bool result tells whether the out dependency was found.
 */
using RenvaTra.DependencyInjection;

namespace RenvaTra.Applications
{
	public interface ITryGetDependency
	{
		bool TryGetDependency<TDependency> (out TDependency dependency);
	}
}
