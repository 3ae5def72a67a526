using System.Collections.Generic;
using System.Linq;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.ViewCollections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static StartTests;

// The mission flow (play, mission select, briefing, playing, pause, success, failure), each started through Main
// and the Boot scene and driven by taps on buttons by name, drags on the mission list and tilts.
public class MissionFlowTests
{
	[Fact]
	public void Play_goes_first_to_the_mission_1_briefing_and_after_a_return_to_mission_select()
	{
		World.Reset();
		Boot();
		List<string> seen = TapSeeing("PlayButton");
		Assert.True(seen.IndexOf("Loading") >= 0 && seen.IndexOf("Loading") < seen.IndexOf("MissionBriefing"));

		// the briefing: title, number, description with the call sign, targets, best score, no badge yet
		Assert.Equal(new[] { "MissionBriefing" }, OpenScreens());
		Assert.Equal("FIRST FLIGHT", TextOn("MissionBriefing", "Title"));
		Assert.Equal("MISSION #1", TextOn("MissionBriefing", "MissionNumber"));
		Assert.Contains("FALCON", TextOn("MissionBriefing", "MissionInformation"));
		Assert.Equal(new[] { "0", "150", "300" }, new[] { "TargetScore1", "TargetScore2", "TargetScore3" }.Select(t => TextOn("MissionBriefing", t)));
		Assert.Equal("0", TextOn("MissionBriefing", "BestScoreValue"));
		Assert.False(Shown("bestBadgeBronze") || Shown("bestBadgeSilver") || Shown("bestBadgeGold"));
		Tap("ButtonSkip");
		Tap("StartButton");
		Assert.Equal(new[] { "Calibration" }, OpenScreens());

		// a climb after the first gate misses the second: the missed-gate popup stays up a while; the segment flown
		// again ends in the good-job popup
		Tap("Failplane");
		FlyUntil("FeedbackMessage");
		Input.SetAcceleration(new Vector3(0f, -0.5f, -0.87f));
		World.Seconds(0.6f);
		Input.SetAcceleration(new Vector3(0f, 0f, -1f));
		FlyUntil("CheckpointMissed");
		Assert.InRange(FramesOpen("CheckpointMissed"), 60, 100);
		FlyUntil("GoodJob");
		Assert.InRange(FramesOpen("GoodJob"), 60, 100);

		// the first return (from Pause's Quit) goes to the main menu; Play then opens Mission select
		FlyUntil("HUD");
		Tap("PauseButton");
		Assert.Equal(new[] { "Loading", "MainMenu" }, TapSeeing("QuitButton"));
		Tap("PlayButton");
		Assert.Equal(new[] { "MissionSelect" }, OpenScreens());
	}

	[Fact]
	public void Mission_select_shows_locks_clears_new_marks_keeps_the_selection_and_goes_back()
	{
		Returning("{\"playerXP\":2500,\"playerLevel\":3,\"missions\":[{\"name\":\"Mission03_Accuracy\",\"isNew\":true}]}");
		Tap("PlayButton");
		Tap("BackButton");
		Assert.Equal(new[] { "MainMenu" }, OpenScreens());
		Tap("PlayButton");
		Assert.True(Item("#3").newIcon.activeSelf);

		Swipe(-2);
		Assert.False(Item("#3").newIcon.activeSelf);
		Assert.True(Shown("SelectButton"));
		Swipe(-1);
		Assert.Equal("Reach level 6 to unlock.", TextOn("MissionSelect", "DescText"));
		Assert.False(Shown("SelectButton"));
		Assert.True(Shown("LockedButton"));
		Swipe(1);
		Tap("SelectButton");
		Assert.Equal("MISSION #3", TextOn("MissionBriefing", "MissionNumber"));

		// after a restart: the mark stays cleared and the last selected mission is preselected
		Application.Quit();
		Boot();
		Tap("PlayButton");
		Assert.False(Item("#3").newIcon.activeSelf);
		Tap("SelectButton");
		Assert.Equal("MISSION #3", TextOn("MissionBriefing", "MissionNumber"));
	}

	[Fact]
	public void Playing_starts_on_the_calibration_tap_with_the_HUD_boost_roll_and_tilt()
	{
		StartMission(null, 1);
		PlayerVehicle jet = Object.FindObjectOfType<PlayerVehicle>();
		World.Seconds(1f);
		Assert.Equal(new[] { "Calibration" }, OpenScreens());
		Assert.Equal(0f, jet.speed);

		Tap("Failplane");
		FlyUntil("HUD");
		World.Seconds(1f);
		Assert.Equal("37", TextOn("HUD", "AltText"));
		Assert.Equal("1", TextOn("HUD", "LapCurrent"));
		Assert.Equal("TIME", TextOn("HUD", "Score"));
		Assert.NotEqual("0", TextOn("HUD", "AirSpeedText"));

		// gates fill the boost tank; the boost button then speeds the jet up
		for (int i = 0; i < 600 && jet.boostTank < 1f; i++)
			World.Frames(1);
		Tap("BoostButton");
		Assert.True(jet.isBoosting);
		Assert.True(jet.speed > 250f);

		// the untilted jet overshoots the corner: the wrong-way reset puts it on the next leg, its tank empty, until a gate
		for (int i = 0; i < 600 && (jet.isBoosting || jet.boostTank == 0f); i++)
			World.Frames(1);

		// the roll button banks the jet hard; a sideways tilt turns it
		Transform model = jet.transform.Find("Model");
		Get<PointerListener>("RightRoll").OnPointerDown(new PointerEventData(EventSystem.current));
		World.Seconds(0.5f);
		Assert.InRange(model.localEulerAngles.z, 45f, 315f);
		Get<PointerListener>("RightRoll").OnPointerUp(new PointerEventData(EventSystem.current));
		float x = jet.transform.position.x;
		Input.SetAcceleration(new Vector3(0.5f, 0f, -1f));
		World.Seconds(1f);
		Assert.True(Mathf.Abs(jet.transform.position.x - x) > 5f);

		// a slow second tap on a roll button begins a new double tap, which a quick third one completes
		HUDView hud = Object.FindObjectOfType<HUDView>();
		HUDView.RollUp rollUp = hud.rollRightUp;
		List<bool> doubles = new List<bool>();
		hud.rollRightUp = isDouble => { doubles.Add(isDouble); rollUp(isDouble); };
		for (int tap = 0; tap < 2; tap++)
		{
			Get<PointerListener>("RightRoll").OnPointerDown(new PointerEventData(EventSystem.current));
			World.Frames(6);
			Get<PointerListener>("RightRoll").OnPointerUp(new PointerEventData(EventSystem.current));
		}
		Assert.Equal(new[] { false, true }, doubles);
	}

	// the accuracy mission's missile lock, from its fourth gate, shows on the HUD
	[Fact]
	public void The_HUD_shows_the_missile_lock()
	{
		StartMission("{\"playerXP\":2500,\"playerLevel\":3}", 2);
		Tap("Failplane");
		FlyUntil("HUD");
		for (int i = 0; i < 60 * 60 && !Shown("MissileLockElements"); i++)
			World.Frames(1);
		Assert.True(Shown("MissileLockElements"));
	}

	[Fact]
	public void Pause_resumes_through_calibration_restarts_opens_settings_and_quits_to_mission_select()
	{
		StartMission(null, 1);
		PlayerVehicle jet = Object.FindObjectOfType<PlayerVehicle>();
		Tap("Failplane");
		FlyUntil("HUD");
		World.Seconds(2f);
		Tap("PauseButton");
		Assert.Equal(new[] { "Pause" }, OpenScreens());
		Assert.Equal("CANYON RACE", TextOn("Pause", "Title"));
		float z = jet.transform.position.z;
		World.Seconds(1f);
		Assert.Equal(z, jet.transform.position.z);

		Tap("SettingsButton");
		Assert.Equal(new[] { "Settings" }, OpenScreens());
		Tap("OkButton");
		Assert.Equal(new[] { "Pause" }, OpenScreens());

		Tap("ResumeButton");
		Assert.Equal(new[] { "Calibration" }, OpenScreens());
		Tap("Failplane");
		Assert.Contains("HUD", OpenScreens());
		Assert.True(jet.transform.position.z > z);

		Tap("PauseButton");
		Tap("RestartButton");
		Assert.True(jet.transform.position.z < z);
		FlyUntil("HUD");

		Tap("PauseButton");
		Assert.Equal(new[] { "Loading", "MissionSelect" }, TapSeeing("QuitButton"));
	}

	[Fact]
	public void Mission_success_saves_score_and_badge_tallies_XP_levels_up_unlocks_and_offers_retry_and_mission_select()
	{
		StartMission("{\"playerXP\":900}", 1);
		Tap("Failplane");
		FlyUntil("MissionSuccess");
		Assert.Equal("#2", TextOn("MissionSuccess", "MissionNumber"));
		Assert.Equal("TIME", TextOn("MissionSuccess", "ScoreType"));
		Assert.True(Shown("BadgeBronze"));
		Assert.Equal("+129", TextOn("MissionSuccess", "ExperienceEarnedText"));
		string time = TextOn("MissionSuccess", "ScoreText");

		// the tally reaches level 2: the level-up popup stays up until its skip goes on with the tally, and the star
		// decal's unlock pops up
		List<string> popups = new List<string>();
		bool skipped = false;
		for (int i = 0; i < 600; i++)
		{
			World.Frames(1);
			if (OpenScreens().Contains("Unlock") && !popups.Contains(TextOn("Unlock", "UnlockName")))
				popups.Add(TextOn("Unlock", "UnlockName"));
			if (OpenScreens().Contains("LevelUp") && !skipped)
			{
				Assert.Equal("2", TextOn("LevelUp", "LevelText"));
				World.Seconds(1f);
				Object.FindObjectOfType<LevelUpView>().GetComponentInChildren<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
				Assert.DoesNotContain("LevelUp", OpenScreens());
				skipped = true;
			}
		}
		Assert.True(skipped);
		Assert.Equal("2", TextOn("MissionSuccess", "LevelText"));
		Assert.Equal("29 / 1500", TextOn("MissionSuccess", "ExperienceText"));
		Assert.Equal(new[] { "STAR" }, popups);

		// Retry: the briefing shows the saved best time and badge
		Tap("RetryButton");
		Assert.Equal(time, TextOn("MissionBriefing", "BestScoreValue"));
		Assert.True(Shown("bestBadgeBronze"));

		// Skip ends the tally at once
		Tap("StartButton");
		Tap("Failplane");
		FlyUntil("MissionSuccess");
		Assert.NotEqual("158 / 1500", TextOn("MissionSuccess", "ExperienceText"));
		Get<Button>("ButtonSkip").OnPointerClick(new PointerEventData(EventSystem.current));
		World.Frames(3);
		Assert.Equal("158 / 1500", TextOn("MissionSuccess", "ExperienceText"));
		Assert.Equal(new[] { "Loading", "MissionSelect" }, TapSeeing("MissionSelectButton"));
	}

	// Retry after a won run flies the mission again: the jet's model, parked when the run ended, passes no gate of
	// the new run before it is flown.
	[Fact]
	public void Retry_after_a_won_accuracy_run_starts_with_no_gate_passed()
	{
		StartMission("{\"playerXP\":2500,\"playerLevel\":3}", 2);
		Tap("Failplane");
		FlyUntil("MissionSuccess");
		Tap("RetryButton");
		Tap("StartButton");
		Tap("Failplane");
		FlyUntil("HUD");
		Assert.Equal("0", TextOn("HUD", "ScoreText"));
		Assert.DoesNotContain("MissionSuccess", OpenScreens());
	}

	[Fact]
	public void Mission_failure_shows_the_call_sign_and_offers_retry_and_mission_select()
	{
		StartMission("{\"playerXP\":2500,\"playerLevel\":3}", 2);
		for (int run = 0; run < 2; run++)
		{
			Input.SetAcceleration(new Vector3(0f, 0f, -1f));
			Tap("Failplane");
			Input.SetAcceleration(new Vector3(0f, 0.6f, -0.8f)); // dives into the ground until the tries are used up
			FlyUntil("MissionFailure");
			Assert.Equal("#3", TextOn("MissionFailure", "MissionNumber"));
			Assert.Contains("FALCON", TextOn("MissionFailure", "Description"));
			if (run == 0)
			{
				Tap("RetryButton");
				Assert.Equal("MISSION #3", TextOn("MissionBriefing", "MissionNumber"));
				Tap("StartButton");
			}
		}
		Assert.Equal(new[] { "Loading", "MissionSelect" }, TapSeeing("MissionSelectButton"));
	}

	// A returning player (back from a mission once) with this saved progress (or a new player's), booted.
	static void Returning(string save)
	{
		World.Reset();
		PlayerPrefs.SetInt("FirstReturn", 1);
		if (save != null)
			PlayerPrefs.SetString("SaveData", save);
		PlayerPrefs.Save();
		Boot();
	}

	// Returning, then Play, the mission that many items down the list, Select and Start: the calibration screen.
	static void StartMission(string save, int index)
	{
		Returning(save);
		Tap("PlayButton");
		Swipe(-index);
		Tap("SelectButton");
		Tap("StartButton");
		Input.SetAcceleration(new Vector3(0f, 0f, -1f));
	}

	// Runs the game until the screen opens (at most two minutes), tapping the tutorial's overlays away.
	static void FlyUntil(string screen)
	{
		for (int i = 0; i < 7200 && !OpenScreens().Contains(screen); i++)
		{
			if (OpenScreens().Contains("Tutorial"))
				Tap("ButtonSkip");
			World.Frames(1);
		}
		Assert.Contains(screen, OpenScreens());
	}

	// Runs the game while the screen stays open (at most ten seconds); returns for how many frames.
	static int FramesOpen(string screen)
	{
		int frames = 0;
		for (; frames < 600 && OpenScreens().Contains(screen); frames++)
			World.Frames(1);
		return frames;
	}

	// A tap; returns the screens open over the next two seconds, in the order they opened.
	static List<string> TapSeeing(string name)
	{
		Get<Button>(name).OnPointerClick(new PointerEventData(EventSystem.current));
		List<string> seen = new List<string>();
		for (int i = 0; i < 120; i++)
		{
			World.Frames(1);
			seen.AddRange(OpenScreens().Where(s => !seen.Contains(s)));
		}
		return seen;
	}

	static bool Shown(string name)
	{
		return Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
	}

	static UnlockableUIMission Item(string number)
	{
		return Object.FindObjectsOfType<UnlockableUIMission>().Single(m => m.numberText.text == number);
	}
}
