namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// The saved state of one unlockable, keyed by the definition's asset name.
	/// </summary>
	public class DataRoot
	{
		public string name = string.Empty;
		public bool isNew;
		public bool isLocked;
	}
}
