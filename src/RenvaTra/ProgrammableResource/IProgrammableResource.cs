namespace RenvaTra.ProgrammableResource
{
	/// <summary>
	/// Marks a programmable resource (see PRScriptableObject).
	/// </summary>
	public interface IProgrammableResource
	{
	}
}
