namespace RenvaTra.ProgrammableResource
{
	/// <summary>
	/// A resource that brings its own inspector hook.
	/// </summary>
	public interface IProgrammableResource
	{
	}
}
