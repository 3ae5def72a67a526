using Cysatec.Core.Unlockables;

namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// The saved state of a cosmetic item; one item per category is equipped.
	/// </summary>
	public class EquippableData : DataRoot
	{
		public UnlockType type = UnlockType.UNDEFINED;
		public bool isEquipped;
	}
}
