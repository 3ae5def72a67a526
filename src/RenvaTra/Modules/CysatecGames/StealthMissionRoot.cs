using System.Collections.Generic;
using RenvaTra.Modules.CysatecGames.States;

namespace RenvaTra.Modules.CysatecGames
{
	public class StealthMissionRoot : MissionRoot
	{
		#region Fields: Serialized

		public int StartingPoints = 100;
		public int PointsPerCheckpoint = 10;
		// Seconds of detection over which a deduction grows to its band's full pointDeduction.
		public float ScoreLossIncrementRate = 1f;
		public List<StealthGameMode.AltitudeInfo> altitudeInfos = new List<StealthGameMode.AltitudeInfo>();

		#endregion
	}
}
