namespace Cysatec.Core.SaveSystem
{
	/// <summary>
	/// The saved state of a mission: its best score (for Checkpoints the lowest time, 0 = none yet) and best badge.
	/// </summary>
	public class MissionData : DataRoot
	{
		public float highScore;
		/// <summary>0 none, 1 bronze, 2 silver, 3 gold.</summary>
		public int badgeRank;
	}
}
