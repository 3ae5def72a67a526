using System.Collections.Generic;
using System.Reflection;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.Modules.CysatecGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The mission levels: each mission's environment and mission scene, loaded into the CysatecGame module as
// GameLoadLevelState loads them, briefed, and flown along the path until the mode ends: with no tilt to the goal, or
// tilted to miss gates, crash or climb into the radar.
public class LevelTests
{
	// Raises Main's frame tick (the entities' Tick), as Main does each frame.
	public class Ticker : MonoBehaviour
	{
		static readonly MethodInfo raise = typeof(Cysatec.Core.Main).GetMethod("RaiseUpdateTick", BindingFlags.Static | BindingFlags.NonPublic);

		void Update()
		{
			raise.Invoke(null, new object[] { Time.deltaTime });
		}
	}

	static GameRoot Load(string definition)
	{
		World.Reset();
		SceneManager.LoadScene("CysatecGame");
		new GameObject("Ticker").AddComponent<Ticker>();
		World.Frames(2);
		GameRoot root = Object.FindObjectOfType<GameRoot>();
		root.vehicle.saveSettings = new SaveDataSettings();
		root.vehicle.onBoostUpdated = (tank, boosting) => { };
		MissionDefinition mission = Resources.Load<MissionDefinition>(definition);
		bool loaded = false;
		root.StartLevel(mission, 0, () => loaded = true);
		for (int i = 0; i < 60 && !loaded; i++)
			World.Frames(1);

		Assert.True(loaded);
		Assert.Equal(mission.LevelInfo.environmentScene, root.currentEnvironment.gameObject.scene.name);
		Assert.Equal(mission.LevelInfo.missionScene, root.currentMission.gameObject.scene.name);
		Assert.Equal(mission.missionType, root.currentMission.type);
		root.IdleBriefing();
		World.Frames(10);
		return root;
	}

	// Plays the mode with the tilt read as PlayingState and the calibration tap set it up, the device held level.
	static void PlayTilted(GameRoot root)
	{
		root.InitializeGameMode();
		root.Play();
		root.vehicle.UpdateSensitivity();
		root.vehicle.inputInterface.SetCalibration(-1f, 0f);
	}

	// Each flight beats the target time, so it gets the definition's time bonus (none in the race and Formation); the
	// badge is earned on the score with that bonus (on the time in the race).
	[Theory]
	[InlineData("Mission01_Tutorial", 250f, 250f, 3)]       // five gates dead centre; the Goal scores nothing
	[InlineData("Mission02_Checkpoints", 27.5f, 28.5f, 1, 2)] // seconds: 2 laps of 2000 m at 200 m/s, and 7 corners overshot until the wrong-way reset
	[InlineData("Mission03_Accuracy", 300f, 300f, 2)]       // gates set aside are worth less
	[InlineData("Mission04_Formation", 0.95f, 1f, 3)]       // mean accuracy of the gates made along the path
	[InlineData("Mission05_Stealth", 750f, 750f, 3)]        // under the radar: 300 + 9 pillars × 50
	public void Each_mission_level_is_flown_to_its_goal(string definition, float minScore, float maxScore, int badge, int laps = 1)
	{
		GameRoot root = Load(definition);
		MissionRoot mission = root.currentMission;
		var completed = new List<MissionCompleteData>();
		mission.onMissionCompleted += data => completed.Add(data);
		int lap = 1; // the HUD's LapCurrent: the lap after the last one timed before the Goal
		mission.onLapUpdate += (done, time) => { if (done > 0 && time > 0f && mission.hitCheckpoints < mission.missionCheckpoints.Count) lap = done + 1; };

		root.InitializeGameMode();
		root.Play();
		for (int i = 0; i < 60 * 60 && completed.Count == 0; i++)
			World.Frames(1);

		Assert.Single(completed);
		Assert.InRange(completed[0].score, minScore, maxScore);
		Assert.Equal(mission.missionDefinition.timeBonus, completed[0].bonus);
		Assert.Equal(badge, completed[0].badgeLevel);
		Assert.Equal(mission.missionCheckpoints.Count, mission.hitCheckpoints);
		Assert.Equal(Checkpoint.ID.Goal, mission.missionCheckpoints[mission.missionCheckpoints.Count - 1].id);
		Assert.Null(mission.activeCheckpoint);
		Assert.Equal(laps, lap);
	}

	// Stealth: the jet pitched up climbs through the level's radar bands, seen one by one, until the radar has drained
	// the points and the mission fails.
	[Fact]
	public void A_climb_through_the_stealth_radar_bands_drains_the_points_until_the_mission_fails()
	{
		GameRoot root = Load("Mission05_Stealth");
		MissionRoot mission = root.currentMission;
		var bands = new List<int>();
		var scores = new List<float>();
		bool failed = false;
		mission.onAltitudeUpdate += (band, ratio) => { if (!bands.Contains(band)) bands.Add(band); };
		mission.onScoreUpdated += score => scores.Add(score);
		mission.onMissionFailed += () => failed = true;

		PlayTilted(root);
		Input.SetAcceleration(new Vector3(0f, -0.6f, -0.8f));
		for (int i = 0; i < 60 * 60 && !failed; i++)
			World.Frames(1);

		Assert.True(failed);
		Assert.Equal(new[] { 0, 1, 2, 3 }, bands);
		Assert.Contains(0f, scores);
	}

	// Accuracy: the jet pitched up after the first gate levels off above the gates (their radius is 8 m), misses the
	// next four for a life each, and the mission fails at the fourth.
	[Fact]
	public void Four_gates_missed_in_accuracy_cost_the_lives_and_fail_the_mission()
	{
		GameRoot root = Load("Mission03_Accuracy");
		MissionRoot mission = root.currentMission;
		var lives = new List<int>();
		var missed = new List<string>();
		bool failed = false, completed = false;
		mission.onSendLivesUpdate += left => lives.Add(left);
		mission.onCheckpointMiss += gate => missed.Add(gate.name);
		mission.onMissionFailed += () => failed = true;
		mission.onMissionCompleted += data => completed = true;

		PlayTilted(root);
		for (int i = 0; i < 60 * 60 && !failed; i++)
		{
			bool climb = mission.hitCheckpoints == 1 && root.vehicle.transform.position.y < 50f;
			Input.SetAcceleration(climb ? new Vector3(0f, -0.6f, -0.8f) : new Vector3(0f, 0f, -1f));
			World.Frames(1);
		}

		Assert.True(failed);
		Assert.False(completed);
		Assert.Equal(new[] { 3, 2, 1, 0, -1 }, lives);
		Assert.Equal(new[] { "Gate 2", "Gate 3", "Gate 4", "Gate 5" }, missed);
	}

	// Accuracy: the jet pitched down after the first gate crashes into the ground, loses a life, is put back at that
	// gate and flies on level to the Goal.
	[Fact]
	public void A_crash_in_accuracy_costs_a_life_and_respawns_the_jet_at_the_last_gate_hit()
	{
		GameRoot root = Load("Mission03_Accuracy");
		MissionRoot mission = root.currentMission;
		var lives = new List<int>();
		float respawnZ = float.NaN;
		bool completed = false;
		mission.onSendLivesUpdate += left => lives.Add(left);
		mission.onPlaying += playing => { if (playing && lives.Count == 2) respawnZ = root.vehicle.transform.position.z; };
		mission.onMissionCompleted += data => completed = true;

		PlayTilted(root);
		for (int i = 0; i < 60 * 60 && !completed; i++)
		{
			bool dive = mission.hitCheckpoints == 1 && lives.Count == 1;
			Input.SetAcceleration(dive ? new Vector3(0f, 0.6f, -0.8f) : new Vector3(0f, 0f, -1f));
			World.Frames(1);
		}

		Assert.Equal(new[] { 3, 2 }, lives);
		Assert.InRange(respawnZ, 199f, 201f); // Gate 1
		Assert.True(completed);
	}

	// Accuracy and Stealth: a crash whose respawn runs past the target time loses the time bonus, as the clock does.
	[Theory]
	[InlineData("Mission03_Accuracy")]
	[InlineData("Mission05_Stealth")]
	public void A_crash_that_runs_past_the_target_time_loses_the_time_bonus(string definition)
	{
		GameRoot root = Load(definition);
		MissionRoot mission = root.currentMission;
		float timeLeft = 0f;
		bool crashed = false, expired = false;
		var completed = new List<MissionCompleteData>();
		mission.onTargetTimeUpdated += left => timeLeft = left;
		mission.onPlaying += playing => { if (!playing && timeLeft > 0f && !crashed) { crashed = true; mission.missionDefinition.timeToBeat -= timeLeft - 0.5f; } };
		mission.onTargetTimeExpired += () => expired = true;
		mission.onMissionCompleted += data => completed.Add(data);

		PlayTilted(root);
		for (int i = 0; i < 60 * 60 && completed.Count == 0; i++)
		{
			Input.SetAcceleration(crashed ? new Vector3(0f, 0f, -1f) : new Vector3(0f, 0.6f, -0.8f));
			World.Frames(1);
		}

		Assert.True(crashed);
		Assert.True(expired);
		Assert.Single(completed);
		Assert.Equal(0, completed[0].bonus);
	}

	// Tutorial: a last lesson done at its last gate before the Goal leaves the flight to go on to the Goal.
	[Fact]
	public void The_tutorial_goes_on_to_the_goal_after_its_last_lesson_is_done()
	{
		GameRoot root = Load("Mission01_Tutorial");
		TutorialMissionRoot mission = (TutorialMissionRoot)root.currentMission;
		mission.tutorialData.Tutorials[mission.tutorialData.Tutorials.Count - 1].checkpointCount = 1;
		bool completed = false;
		mission.onMissionCompleted += data => completed = true;

		root.InitializeGameMode();
		root.Play();
		for (int i = 0; i < 60 * 60 && !completed; i++)
			World.Frames(1);

		Assert.True(completed);
		Assert.Equal(mission.missionCheckpoints.Count, mission.hitCheckpoints);
	}
}
