using System.Collections.Generic;
using System.Linq;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.Globalization;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.StoryTellers;
using UnityEngine;
using Xunit;

// The game content in Assets/Resources, read as Main reads it.
public class ContentTests
{
	// Keys the code looks up by literal, the failure keys the MissionFailure view is given and the keys
	// of the GUI's fixed labels.
	static readonly string[] codeKeys = {
		"Mission.Scoring.Points", "Mission.Scoring.Time", "Mission.Scoring.Accuracy", "Mission.XP.Max",
		"DecalMenu.Title2", "SkinMenu.Title2", "CallsignMenu.Title2", "WingDecalMenu.Title2", "MissionMenu.Title2",
		"HUD.ScoreType.Points", "HUD.ScoreType.Accuracy", "HUD.ScoreType.Time",
		"Info.DetectionLevel0", "Info.DetectionLevel1", "Info.DetectionLevel2", "Info.DetectionLevel3",
		"Info.FeedbackLevel0", "Info.FeedbackLevel1", "Info.FeedbackLevel2", "Info.FeedbackLevel3", "Info.FeedbackLevel4",
		"Info.WrongWay", "Info.OutOfBounds", "Mission.Failure.Stealth", "Mission.Failure.Waypoint",
		"Info.Loading", "Info.TapToStart", "Info.CheckpointMissed", "Info.GoodJob", "Mission.Scoring.Bonus" };

	[Fact]
	public void Every_key_of_the_code_and_the_resources_has_an_English_text()
	{
		World.Reset();
		LanguageSettings lang = Resources.Load<LanguageSettings>("LanguageSettings");
		List<string> keys = new List<string>(codeKeys);
		CollectionHolder holder = Resources.LoadAll<CollectionHolder>("")[0];
		foreach (UnlockableCollection collection in new[] { holder.MissionCollection, holder.FreePlayMissionCollection,
			holder.DecalCollection, holder.SkinCollection, holder.CallSignCollection, holder.WingDecalCollection })
		{
			foreach (UnlockableDefinition def in collection.Unlockables)
			{
				keys.Add(def.UnlockReq);
				if (!(def is CallSignDefinition))
					keys.Add(def.Title);
				MissionDefinition mission = def as MissionDefinition;
				if (mission != null)
					keys.AddRange(new[] { mission.climateText, mission.pointType, mission.missionDesc });
			}
		}
		foreach (MissionObjectiveData objectives in Resources.LoadAll<MissionObjectiveData>(""))
			keys.AddRange(objectives.Objectives.Select(o => o.Message));

		Assert.Empty(keys.Where(k => lang.stringDatabase.GetFirstMatch(k, lang.language) == k));
	}
}
