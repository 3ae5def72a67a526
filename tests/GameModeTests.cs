using System;
using System.Collections.Generic;
using System.Reflection;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using ProceduralMotions;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGames.States;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// Each game mode played to its end on a small mission built here: a straight path along +Z at height H, and gates
// (PlaneCheckpoints) on it. With no tilt the jet flies level down the path at Speed, so a gate on the path is hit
// dead centre and a gate set aside by x is hit with accuracy 1 - x/8 (missed beyond 8).
public class GameModeTests
{
	const float Speed = 200f, H = 37.5f;

	class Flight
	{
		public GameRoot root;
		public MissionRoot mission;
		public List<MissionCompleteData> completed = new List<MissionCompleteData>();
		public int failed;
		public List<int> lives = new List<int>();
		public PlayerVehicle vehicle { get { return root.vehicle; } }
		public bool over { get { return completed.Count > 0 || failed > 0; } }

		public void Until(Func<bool> done, float seconds)
		{
			for (int i = 0; i < seconds * 60 && !done(); i++)
				World.Frames(1);
		}
	}

	// Raises Main's frame tick, as Main does each frame (Main itself would start the whole application).
	public class Ticker : MonoBehaviour
	{
		static readonly MethodInfo raise = typeof(Cysatec.Core.Main).GetMethod("RaiseUpdateTick", BindingFlags.Static | BindingFlags.NonPublic);

		void Update()
		{
			raise.Invoke(null, new object[] { Time.deltaTime });
		}
	}

	static GameObject Node(string name, GameObject parent, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static readonly string[] Inputs = { "Roll", "PitchDelta", "RollDelta", "Speed", "MetaDelta" };

	static GameObject Jet(string name, GameObject parent)
	{
		var jet = Node(name, parent);
		jet.AddComponent<ProceduralAnimator>().inputs = Inputs;
		Node("Model", jet, typeof(CollisionTrigger)).GetComponent<CollisionTrigger>().raycastLayers = ~0;
		return jet;
	}

	// The game module's root and the player's jet, as the CysatecGame scene holds them.
	static Flight Game()
	{
		World.Reset();
		var game = Node("Game", null, typeof(Ticker));
		game.SetActive(false);
		Node("Camera", game, typeof(Camera));
		Node("Backdrop Camera", game, typeof(Camera));
		Node("Music", game, typeof(CysatecMusic));
		var effect = Node("Effect", game, typeof(PooledEffect)).GetComponent<PooledEffect>();

		var jet = Jet("Vehicle", game);
		jet.AddComponent<AccelInput>();
		foreach (var point in new[] { "Menu Observation Point", "Mission Camera Start Point", "Respawn Camera Point" })
			Node(point, jet);
		Node("Point", Node("Action Camera Points", jet));
		Node("Afterburner", jet, typeof(ParticleSystem));
		Node("Pickup Particles", jet, typeof(ParticleSystem));
		var camera = Node("Camera", jet, typeof(Camera), typeof(Animator), typeof(ProceduralAnimatorTarget));
		foreach (var sound in new[] { "Boost Start SFX", "WarningBeep_SFX", "Pickup SFX" })
			Node(sound, jet, typeof(AudioSource));
		Node("Animation Node", jet, typeof(AnimatorStateMachine));
		var vehicle = jet.AddComponent<PlayerVehicle>();
		vehicle.gameCamera = camera.GetComponent<Camera>();
		vehicle.controlDef = ScriptableObject.CreateInstance<ControlDefinition>();
		vehicle.controlDef.speedBase = Speed;
		vehicle.controlDef.speedBoost = 1.5f * Speed;
		vehicle.controlDef.boostDuration = 2f;
		vehicle.cameraDef = ScriptableObject.CreateInstance<CameraDefinition>();
		vehicle.saveSettings = new SaveDataSettings();
		vehicle.onBoostUpdated = (tank, boosting) => { };

		var root = game.AddComponent<GameRoot>();
		root.vehicle = vehicle;
		root.explosionPrefab = root.checkpointDingPrefab = root.checkpointDingPerfectPrefab = effect;
		root.checkpointMissPrefab = root.checkpointGoalPrefab = effect;
		root.menuSnapshot = root.playingSnapshot = root.pausedSnapshot = (AudioMixerSnapshot)Activator.CreateInstance(typeof(AudioMixerSnapshot), true);
		game.SetActive(true);
		World.Frames(1);
		return new Flight { root = root };
	}

	// A mission scene: the path, gates at (x, z) (the last one is the Goal), and what the mode looks up.
	static T Mission<T>(Flight f, MissionType type, float length, float[,] gates, Action<T, GameObject> extra = null) where T : MissionRoot
	{
		var scene = Node("Mission", null);
		scene.SetActive(false);
		var curve = Node("Curve", scene, typeof(BezierCurve)).GetComponent<BezierCurve>();
		curve.points = new[] { new Vector3(0, H, 0), new Vector3(0, H, length / 3), new Vector3(0, H, 2 * length / 3), new Vector3(0, H, length) };
		for (int i = 0; i < gates.GetLength(0); i++)
			Gate("Gate " + i, scene, gates[i, 0], gates[i, 1]);
		var mission = scene.AddComponent<T>();
		mission.type = type;
		mission.curve = curve;
		if (extra != null)
			extra(mission, scene);
		scene.SetActive(true);

		var definition = ScriptableObject.CreateInstance<MissionDefinition>();
		definition.missionType = type;
		definition.timeToBeat = 60f;
		definition.timeBonus = 100;
		mission.missionDefinition = definition;
		mission.player = f.vehicle;
		f.vehicle.AssignMission(mission);
		f.root.currentMission = mission;
		mission.onMissionCompleted += data => f.completed.Add(data);
		mission.onMissionFailed += () => f.failed++;
		mission.onSendLivesUpdate += l => f.lives.Add(l);
		f.mission = mission;
		return mission;
	}

	static PlaneCheckpoint Gate(string name, GameObject parent, float x, float z)
	{
		var gate = Node(name, parent, typeof(AnimatorStateMachine));
		gate.transform.position = new Vector3(x, H, z);
		return gate.AddComponent<PlaneCheckpoint>();
	}

	static AutoVehicle Racer(GameObject scene)
	{
		var racer = Jet("Racer", scene).AddComponent<AutoVehicle>();
		racer.rollCurve = new AnimationCurve(new Keyframe { time = 0, value = 0 }, new Keyframe { time = 1, value = 1 });
		return racer;
	}

	static void Play(Flight f, float seconds)
	{
		f.root.InitializeGameMode();
		f.root.Play();
		f.Until(() => f.over, seconds);
	}

	[Fact]
	public void CheckpointsRaceIsTimedAndBadgedAgainstTheRacers()
	{
		var f = Game();
		var m = Mission<MissionRoot>(f, MissionType.Checkpoints, 1200, new float[,] { { 0, 0 }, { 0, 400 }, { 0, 800 }, { 0, 1200 } }, (mission, scene) =>
		{
			mission.autoVehiclePrefab = Racer(scene);
			mission.autoVehicleOffsets = new List<Vector3> { new Vector3(-20, 0, 0), new Vector3(20, 0, 0), new Vector3(0, 10, 0) };
		});
		var laps = new List<int>();
		m.onLapUpdate += (lap, time) => laps.Add(lap);
		m.missionDefinition.bronzeScore = 12;
		m.missionDefinition.silverScore = 8;
		m.missionDefinition.goldScore = 4;

		Play(f, 20);

		Assert.Single(f.completed);
		Assert.InRange(f.completed[0].score, 5.5f, 6.5f); // 1200 m at 200 m/s after the runway
		Assert.Equal(2, f.completed[0].badgeLevel);
		Assert.Equal(4, m.hitCheckpoints);
		Assert.Equal(1, laps[laps.Count - 1]);
		Assert.Null(m.activeCheckpoint);
	}

	[Fact]
	public void AccuracyScoresEachGateByItsBandAndAddsTheTimeBonus()
	{
		var f = Game();
		var m = Mission<MissionRoot>(f, MissionType.Accuracy, 1600, new float[,] { { 0, 0 }, { 3, 400 }, { 5, 800 }, { 7, 1200 }, { 0, 1600 } });
		m.missionDefinition.goldScore = 225;
		Play(f, 20);

		Assert.Single(f.completed);
		Assert.Equal(50 + 35 + 25 + 15, f.completed[0].score);
		Assert.Equal(100, f.completed[0].bonus);
		Assert.Equal(3, f.completed[0].badgeLevel);
	}

	[Fact]
	public void AccuracyFailsAfterTheFourthMissedGate()
	{
		var f = Game();
		Mission<MissionRoot>(f, MissionType.Accuracy, 2000, new float[,] { { 20, 0 }, { 20, 300 }, { 20, 600 }, { 20, 900 }, { 0, 2000 } });
		Play(f, 20);

		Assert.Equal(1, f.failed);
		Assert.Empty(f.completed);
		Assert.Equal(new[] { 3, 2, 1, 0, -1 }, f.lives);
	}

	[Fact]
	public void ACrashRespawnsAtTheLastCheckpoint()
	{
		var f = Game();
		GameObject wall = null;
		Mission<MissionRoot>(f, MissionType.Accuracy, 1200, new float[,] { { 0, 0 }, { 0, 400 }, { 0, 1200 } }, (mission, scene) =>
		{
			wall = Node("Wall", scene, typeof(BoxCollider));
			wall.transform.position = new Vector3(0, H, 700);
			wall.GetComponent<BoxCollider>().size = new Vector3(200, 200, 1);
		});
		float respawnZ = float.NaN;
		f.mission.onPlaying += playing =>
		{
			if (playing && f.lives.Count == 2)
				respawnZ = f.vehicle.transform.position.z;
		};
		f.root.InitializeGameMode();
		f.root.Play();
		f.Until(() => f.lives.Count == 2, 15);
		UnityEngine.Object.Destroy(wall);
		f.Until(() => f.over, 15);

		Assert.Equal(new[] { 3, 2 }, f.lives);
		Assert.InRange(respawnZ, 399f, 401f);
		Assert.Single(f.completed);
	}

	[Fact]
	public void FormationMakesGatesAlongThePathAndScoresTheMeanAccuracy()
	{
		var f = Game();
		var m = Mission<MissionRoot>(f, MissionType.Formation, 600, new float[0, 2], (mission, scene) =>
		{
			mission.checkpointPrefab = Gate("Gate Prefab", scene, 0, -5000);
			mission.autoVehiclePrefab = mission.ghostVehiclePrefab = Racer(scene);
			mission.autoVehicleOffsets = new List<Vector3> { new Vector3(-20, 0, -10), new Vector3(20, 0, -10), new Vector3(0, 10, -20), new Vector3(0, -10, 0) };
		});
		m.missionDefinition.bronzeScore = 0.5f;
		m.missionDefinition.silverScore = 0.8f;
		m.missionDefinition.goldScore = 0.95f;
		Play(f, 20);

		Assert.Single(f.completed);
		Assert.True(m.missionCheckpoints.Count > 100); // one every 5 m
		Assert.Equal(Checkpoint.ID.Goal, m.missionCheckpoints[m.missionCheckpoints.Count - 1].id);
		Assert.InRange(f.completed[0].score, 0.95f, 1f);
		Assert.Equal(3, f.completed[0].badgeLevel);
	}

	static void StealthData(StealthMissionRoot m, int points, float lossRate, StealthGameMode.AltitudeInfo band)
	{
		m.StartingPoints = points;
		m.PointsPerCheckpoint = 10;
		m.ScoreLossIncrementRate = lossRate;
		m.altitudeInfos = new List<StealthGameMode.AltitudeInfo> { band };
	}

	[Fact]
	public void StealthBelowTheRadarEndsWithPointsForEveryGate()
	{
		var f = Game();
		Mission<StealthMissionRoot>(f, MissionType.Stealth, 1200, new float[,] { { 0, 0 }, { 0, 600 }, { 0, 1200 } },
			(m, scene) => StealthData(m, 100, 1, new StealthGameMode.AltitudeInfo { minAltitude = 1000, maxAltitude = 2000, pointDeduction = 10 }));
		Play(f, 20);

		Assert.Single(f.completed);
		Assert.Equal(130, f.completed[0].score);
		Assert.Equal(100, f.completed[0].bonus);
	}

	[Fact]
	public void TutorialRunsItsSegmentsToTheGoal()
	{
		var f = Game();
		var shown = new List<string>();
		int goodJobs = 0;
		var m = Mission<TutorialMissionRoot>(f, MissionType.Tutorial, 1600, new float[,] { { 0, 0 }, { 0, 400 }, { 0, 800 }, { 0, 1600 } }, (mission, scene) =>
		{
			mission.tutorialData.Tutorials.Add(new TutorialMissionRoot.Tutorial { checkpointCount = 2, TutorialPrefabName = "Pitch" });
			mission.tutorialData.Tutorials.Add(new TutorialMissionRoot.Tutorial { checkpointCount = 99, TutorialPrefabName = "Roll" });
		});
		m.showTutorial += (prefab, title, info) => shown.Add(prefab);
		m.showGoodJob += () => goodJobs++;
		m.missionDefinition.silverScore = 100;
		m.missionDefinition.goldScore = 300; // 150 + the time bonus (always granted in Tutorial)
		Play(f, 30);

		Assert.Single(f.completed);
		Assert.Equal(new[] { "Pitch", "Roll" }, shown);
		Assert.Equal(1, goodJobs);
		Assert.Equal(150, f.completed[0].score);
		Assert.Equal(2, f.completed[0].badgeLevel);
	}

	[Fact]
	public void FreePlayCountsThePickupsFlownThroughAndNeverEnds()
	{
		var f = Game();
		var pickups = new List<Collectable>();
		var m = Mission<MissionRoot>(f, MissionType.FreePlay, 2000, new float[0, 2], (mission, scene) =>
		{
			var settings = ScriptableObject.CreateInstance<CollectableSettings>();
			foreach (var x in new[] { 0f, 0f, 100f })
			{
				var pickup = Node("Pickup", scene);
				pickup.transform.position = new Vector3(x, H, 300 + 300 * pickups.Count);
				Node("Collectable", pickup);
				Node("Ghost", pickup);
				var collectable = pickup.AddComponent<Collectable>();
				collectable.settings = settings;
				pickups.Add(collectable);
			}
		});
		int collected = 0;
		foreach (var pickup in pickups) // as PlayingState wires them
		{
			pickup.Initialize();
			Set(pickup, "mission", m);
			typeof(Collectable).GetMethod("SetCollected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pickup, new object[] { false });
			pickup.onCollect += c => collected++;
		}
		Play(f, 12);

		Assert.False(f.over);
		Assert.Equal(2, collected);
		Assert.True(f.vehicle.transform.position.z > 1500);
	}
}
