using System;
using System.Collections.Generic;

namespace RenvaTra.Modules.CysatecGames
{
	public class TutorialMissionRoot : MissionRoot
	{
		#region Classes

		[Serializable]
		public class Tutorial
		{
			public EInputMode input = EInputMode.BOTH;
			// Good checkpoints that complete this segment.
			public int checkpointCount;
			public string TutorialPrefabName;
			// String database keys.
			public string title;
			public string infoText;
		}

		[Serializable]
		public class TutorialData
		{
			public List<Tutorial> Tutorials = new List<Tutorial>();
		}

		#endregion

		#region Fields: Serialized

		public TutorialData tutorialData = new TutorialData();

		#endregion

		#region Notifications (raised by TutorialGameMode)

		public Action onShowMissedCheckpoint = delegate { };
		public Action showGoodJob = delegate { };
		public Action<string, string, string> showTutorial = delegate { };

		#endregion

		#region Methods: Public - MissionRoot

		public override void ResetNotifications()
		{
			base.ResetNotifications();

			onShowMissedCheckpoint = delegate { };
			showGoodJob = delegate { };
			showTutorial = delegate { };
		}

		#endregion
	}
}
