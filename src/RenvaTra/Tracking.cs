using UnityEngine;

namespace RenvaTra
{
	/// <summary>
	/// Analytics. The analytics service is not part of this build: this stand-in writes
	/// each event to the log.
	/// </summary>
	public static class Tracking
	{
		public enum MissionResult
		{
			Successful,
			Failed
		}

		public static void Click(string pButton)
		{
			Debug.Log(string.Format("[Tracking] Click {0}", pButton));
		}

		public static void MissionBegin(int pLevelIndex)
		{
			Debug.Log(string.Format("[Tracking] MissionBegin level={0}", pLevelIndex));
		}

		public static void MissionEnd(int pLevelIndex, MissionResult pResult, int pCrashes, int pWrongWays, int pCheckpointHits, int pCheckpointMisses)
		{
			Debug.Log(string.Format("[Tracking] MissionEnd level={0} result={1} crashes={2} wrongWays={3} checkpointHits={4} checkpointMisses={5}",
				pLevelIndex, pResult, pCrashes, pWrongWays, pCheckpointHits, pCheckpointMisses));
		}
	}
}
