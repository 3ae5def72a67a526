using System;
using System.Collections.Generic;
using Cysatec.Core.Unlockables;
using RenvaTra.Applications;
using RenvaTra.InCommon;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	/// <summary>
	///     The root of a mission scene: the flight path, the checkpoint chain, the NPC data, and the notifications
	///     that the game modes, the vehicles and the game root send to the UI (PlayingState).
	/// </summary>
	public class MissionRoot : SceneRoot
	{
		#region Classes

		public enum GameMessageTypes
		{
			Information,
			Warning,
			Alert,
			Feedback
		}

		public class OptionalMessageInfo
		{
			public string pointString;
			public string animatorTag;

			public OptionalMessageInfo(string pointString, string animatorTag)
			{
				this.pointString = pointString;
				this.animatorTag = animatorTag;
			}
		}

		[Serializable]
		public class CheckpointInfo
		{
			// Place on the curve, 0..1.
			public float position;
		}

		private class Pulse
		{
			public Transform transform;
			public float position;
			public float speed;
			public float endTime;
		}

		#endregion

		#region Delegates

		public delegate void MissionCompletedDelegate(MissionCompleteData data);
		public delegate void SendGameMessageDelegate(string message, GameMessageTypes type, float duration, OptionalMessageInfo optional);
		public delegate void RemoveGameMessageDelegate(GameMessageTypes type);
		public delegate void ShowHUDDelegate(bool show, float boost, bool boosting);
		public delegate void RacingPositionDelegate(int racer, Vector3 viewportPosition, float distance);

		#endregion

		#region Notifications (plain fields: the modes, the vehicles and the game root raise them)

		public MissionCompletedDelegate onMissionCompleted = delegate { };
		public Action onMissionFailed = delegate { };
		public SendGameMessageDelegate sendGameMessageDelegate = delegate { };
		public RemoveGameMessageDelegate removeGameMessageDelegate = delegate { };
		public Action<float> onScoreUpdated = delegate { };
		public Action<float> onTargetTimeUpdated = delegate { };
		public Action<int, float> onLapUpdate = delegate { };
		public Action<int, float> onAltitudeUpdate = delegate { };
		public Action onTargetTimeExpired = delegate { };
		public Action<bool> onPlaying = delegate { };
		public Action<float> onCheckpointDistanceUpdate = delegate { };
		public ShowHUDDelegate onShowHUD = delegate { };
		public RacingPositionDelegate onRacingPositionUpdate = delegate { };
		public Action<int> onSendLivesUpdate = delegate { };
		public Action onResetBoost = delegate { };
		public Action<int> onUpdateMissileLock = delegate { };
		public Checkpoint.Delegate onCheckpointMiss = delegate { };
		public Action<bool> onShowHUDScores = delegate { };
		public Collectable.CollectDelegate onPickupCollected = delegate { };
		public Action<float> onFullscreenWarning = delegate { };
		// Raised by this root after each checkpoint report (hit or miss), once the next one is armed.
		public Checkpoint.HitDelegate onCheckpointHit = delegate { };

		#endregion

		#region Fields: Serialized

		public MissionType type;
		public BezierCurve curve;
		public Transform observationPoint;

		// Checkpoints made from places on the curve (Formation makes them at run time) ...
		public List<CheckpointInfo> checkpoints = new List<CheckpointInfo>();
		public Checkpoint checkpointPrefab;
		// ... or placed in the scene (one lap of them; children of this root if the list is left empty).
		public List<Checkpoint> missionCheckpoints = new List<Checkpoint>();
		public int laps = 1;

		public AutoVehicle autoVehiclePrefab;
		public AutoVehicle ghostVehiclePrefab;
		public List<Vector3> autoVehicleOffsets = new List<Vector3>();

		public MissionObjectiveData MissionObjectives;

		// Guide effect sent along the curve after a good checkpoint (cosmetic; none if unset).
		public GameObject pulsePrefab;

		#endregion

		#region Fields

		public PlayerVehicle player { get; set; }
		public int levelIndex { get; set; }
		public MissionDefinition missionDefinition { get; set; }

		public Checkpoint activeCheckpoint { get; private set; }
		public int hitCheckpoints { get; set; }

		private bool checkpointsReady;
		private readonly List<Checkpoint> createdCheckpoints = new List<Checkpoint>();
		private readonly List<Pulse> pulses = new List<Pulse>();

		#endregion

		#region Methods: Protected - SceneRoot

		protected override void OnValidateSceneRoot(OperationResultHandler resultHandler)
		{
			if (curve == null)
			{
				curve = GetComponentInChildren<BezierCurve>(true);
			}
			AssertNotNull(curve, "curve");

			PrepareCheckpoints();
		}

		// The checkpoints go with the scene (SceneRoot disposes its entities); the chain lets go of them.
		protected override void OnDisposeSceneRoot()
		{
			activeCheckpoint = null;
			for (int i = 0; i < missionCheckpoints.Count; i++)
			{
				if (missionCheckpoints[i] != null)
				{
					missionCheckpoints[i].onHit = null;
					missionCheckpoints[i].onDespawn = null;
				}
			}
			pulses.Clear();
		}

		#endregion

		#region Methods: Public - Curve

		// A point of the flight path. Outside 0..1 a circuit wraps round and an open path runs on straight.
		public Vector3 GetPoint(float t)
		{
			if (curve.loop)
			{
				return curve.GetPoint(t.Wrap(0f, 1f));
			}
			if (t < 0f)
			{
				return curve.GetPoint(0f) + curve.GetVelocity(0f) * t;
			}
			if (t > 1f)
			{
				return curve.GetPoint(1f) + curve.GetVelocity(1f) * (t - 1f);
			}
			return curve.GetPoint(t);
		}

		public Vector3 GetDirection(float t)
		{
			return curve.GetDirection(curve.loop ? t.Wrap(0f, 1f) : t);
		}

		#endregion

		#region Methods: Public - Checkpoints

		// Every checkpoint back to its reset state, none armed.
		public void ClearCheckpoints()
		{
			PrepareCheckpoints();
			ResetCheckpoints();
			activeCheckpoint = null;
		}

		// Arms the checkpoint at index (the ones before it count as passed). reset first puts every checkpoint back.
		public void InitializeCheckpointsAtIndex(int index, bool reset = false)
		{
			PrepareCheckpoints();
			if (reset)
			{
				ResetCheckpoints();
			}
			hitCheckpoints = index;
			Arm(index);
		}

		// Rebuilds missionCheckpoints from checkpoints: one per place and lap, made from checkpointPrefab.
		public void UpdateMissionCheckpoints()
		{
			PrepareCheckpoints();

			Checkpoint template = checkpointPrefab != null ? checkpointPrefab : (missionCheckpoints.Count > 0 ? missionCheckpoints[0] : null);
			if (template == null)
			{
				Debug.LogError("MissionRoot '" + name + "' has no checkpoint prefab to build checkpoints from.", this);
				return;
			}

			activeCheckpoint = null;
			for (int i = 0; i < missionCheckpoints.Count; i++)
			{
				Checkpoint checkpoint = missionCheckpoints[i];
				checkpoint.onHit = null;
				checkpoint.onDespawn = null;
				if (createdCheckpoints.Contains(checkpoint))
				{
					checkpoint.Dispose();
				}
				else
				{
					checkpoint.Reinitialize();
				}
			}
			missionCheckpoints.Clear();
			createdCheckpoints.Clear();

			for (int lap = 0; lap < Laps; lap++)
			{
				for (int i = 0; i < checkpoints.Count; i++)
				{
					float t = checkpoints[i].position;
					Checkpoint checkpoint = CreateCheckpoint(template, GetPoint(t), Quaternion.LookRotation(GetDirection(t), Vector3.up));
					checkpoint.positionOnMission = t;
					missionCheckpoints.Add(checkpoint);
				}
			}

			SetUpChain();
		}

		// Checks that each checkpoint lies between minDistance and maxDistance of its place on the curve,
		// filling in what it misses on the way.
		public bool ValidateCheckpoints(float minDistance, float maxDistance)
		{
			PrepareCheckpoints();

			bool valid = true;
			for (int i = 0; i < missionCheckpoints.Count; i++)
			{
				Checkpoint checkpoint = missionCheckpoints[i];
				if (checkpoint.mission != this)
				{
					SetUp(checkpoint, i);
				}

				float distance = Vector3.Distance(checkpoint.transform.position, GetPoint(checkpoint.positionOnMission));
				if (distance < minDistance || distance > maxDistance)
				{
					Debug.LogWarning(string.Format("Checkpoint '{0}' is {1:0.#} from its place on the curve of '{2}'.", checkpoint.name, distance, name), checkpoint);
					valid = false;
				}
			}
			return valid;
		}

		// Lap (1-based) of the last checkpoint hit.
		public int CurrentLap()
		{
			return Mathf.Clamp((hitCheckpoints - 1) / CheckpointsPerLap + 1, 1, Laps);
		}

		// Lap (1-based) of the checkpoint at checkpointIndex.
		public int CurrentLap(int checkpointIndex)
		{
			return Mathf.Clamp(checkpointIndex / CheckpointsPerLap + 1, 1, Laps);
		}

		// Sends the guide effect along the curve from t, at speed (world units per second), for duration seconds.
		public void SpawnPulse(string effect, float t, float speed, float duration)
		{
			if (pulsePrefab == null)
			{
				return;
			}

			Pulse pulse = null;
			for (int i = 0; i < pulses.Count; i++)
			{
				if (!pulses[i].transform.gameObject.activeSelf)
				{
					pulse = pulses[i];
					break;
				}
			}
			if (pulse == null)
			{
				GameObject instance = Instantiate(pulsePrefab);
				instance.transform.parent = transform;
				pulse = new Pulse { transform = instance.transform };
				pulses.Add(pulse);
			}

			pulse.transform.name = effect;
			pulse.position = t;
			pulse.speed = speed;
			pulse.endTime = Time.time + duration;
			pulse.transform.gameObject.SetActive(true);
			PlacePulse(pulse);
		}

		#endregion

		#region Methods: Public - Virtual

		// Drops every listener of the UI notifications (a new PlayingState subscribes afresh).
		public virtual void ResetNotifications()
		{
			onMissionCompleted = delegate { };
			onMissionFailed = delegate { };
			sendGameMessageDelegate = delegate { };
			removeGameMessageDelegate = delegate { };
			onScoreUpdated = delegate { };
			onTargetTimeUpdated = delegate { };
			onLapUpdate = delegate { };
			onAltitudeUpdate = delegate { };
			onTargetTimeExpired = delegate { };
			onPlaying = delegate { };
			onCheckpointDistanceUpdate = delegate { };
			onShowHUD = delegate { };
			onRacingPositionUpdate = delegate { };
			onSendLivesUpdate = delegate { };
			onResetBoost = delegate { };
			onUpdateMissileLock = delegate { };
			onCheckpointMiss = delegate { };
			onShowHUDScores = delegate { };
			onPickupCollected = delegate { };
			onFullscreenWarning = delegate { };
		}

		#endregion

		#region Methods: Private - Checkpoints

		private int Laps
		{
			get { return Mathf.Max(1, laps); }
		}

		private int CheckpointsPerLap
		{
			get { return Mathf.Max(1, missionCheckpoints.Count / Laps); }
		}

		// Once, before the checkpoints are first used: gathers them (one lap from the scene, copied for the
		// other laps) and initializes each.
		private void PrepareCheckpoints()
		{
			if (checkpointsReady)
			{
				return;
			}
			checkpointsReady = true;

			if (missionCheckpoints.Count == 0 && checkpoints.Count > 0 && checkpointPrefab != null)
			{
				UpdateMissionCheckpoints();
				return;
			}

			if (missionCheckpoints.Count == 0)
			{
				Checkpoint[] children = GetComponentsInChildren<Checkpoint>(true);
				for (int i = 0; i < children.Length; i++)
				{
					if (children[i] != checkpointPrefab)
					{
						missionCheckpoints.Add(children[i]);
					}
				}
			}

			int perLap = missionCheckpoints.Count;
			for (int i = 0; i < perLap; i++)
			{
				if (missionCheckpoints[i].positionOnMission == 0f)
				{
					missionCheckpoints[i].positionOnMission = ClosestPosition(missionCheckpoints[i].transform.position);
				}
			}
			for (int lap = 1; lap < Laps; lap++)
			{
				for (int i = 0; i < perLap; i++)
				{
					Checkpoint original = missionCheckpoints[i];
					Checkpoint copy = CreateCheckpoint(original, original.transform.position, original.transform.rotation);
					copy.positionOnMission = original.positionOnMission;
					missionCheckpoints.Add(copy);
				}
			}

			SetUpChain();
		}

		private Checkpoint CreateCheckpoint(Checkpoint template, Vector3 position, Quaternion rotation)
		{
			Checkpoint checkpoint = Instantiate(template);
			checkpoint.transform.parent = template.transform.parent != null ? template.transform.parent : transform;
			checkpoint.transform.position = position;
			checkpoint.transform.rotation = rotation;
			checkpoint.gameObject.SetActive(true);
			createdCheckpoints.Add(checkpoint);
			return checkpoint;
		}

		private void SetUpChain()
		{
			for (int i = 0; i < missionCheckpoints.Count; i++)
			{
				missionCheckpoints[i].Initialize();
				SetUp(missionCheckpoints[i], i);
			}
		}

		// What nothing else sets: the checkpoint's mission, index, lap flag and kind (the last one is the Goal).
		// Its reset clears the lap flag, so this runs again after every reset.
		private void SetUp(Checkpoint checkpoint, int index)
		{
			checkpoint.mission = this;
			checkpoint.index = index;
			checkpoint.lapCheckpoint = (index + 1) % CheckpointsPerLap == 0;
			checkpoint.id = index == missionCheckpoints.Count - 1 ? Checkpoint.ID.Goal : Checkpoint.ID.Normal;
		}

		private void ResetCheckpoints()
		{
			for (int i = 0; i < missionCheckpoints.Count; i++)
			{
				missionCheckpoints[i].onHit = null;
				missionCheckpoints[i].onDespawn = null;
				missionCheckpoints[i].Reinitialize();
				SetUp(missionCheckpoints[i], i);
			}
		}

		// Arms the checkpoint at index and shows the one after it; past the last, none is armed.
		private void Arm(int index)
		{
			if (index < 0 || index >= missionCheckpoints.Count)
			{
				activeCheckpoint = null;
				return;
			}

			Checkpoint checkpoint = missionCheckpoints[index];
			SetUp(checkpoint, index);
			checkpoint.onHit = OnCheckpointReport;
			checkpoint.Activate();
			activeCheckpoint = checkpoint;

			if (index + 1 < missionCheckpoints.Count)
			{
				missionCheckpoints[index + 1].Spawn();
			}
		}

		// A checkpoint reports the player passing (accuracy 0 = missed); it despawns itself afterwards.
		private void OnCheckpointReport(Checkpoint checkpoint, float accuracy)
		{
			hitCheckpoints++;
			Arm(checkpoint.index + 1);
			onCheckpointHit(checkpoint, accuracy);
		}

		// Nearest place on the curve, searched coarsely then refined.
		private float ClosestPosition(Vector3 position)
		{
			if (curve == null)
			{
				return 0f;
			}

			int samples = Mathf.Max(1, curve.CurveCount) * 100;
			float best = 0f;
			float bestDistance = float.MaxValue;
			for (int s = 0; s <= samples; s++)
			{
				float t = (float)s / samples;
				float distance = (curve.GetPoint(t) - position).sqrMagnitude;
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = t;
				}
			}

			float step = 1f / samples;
			for (int r = 0; r < 20; r++)
			{
				step *= 0.5f;
				float before = Mathf.Clamp01(best - step);
				float after = Mathf.Clamp01(best + step);
				float distanceBefore = (curve.GetPoint(before) - position).sqrMagnitude;
				float distanceAfter = (curve.GetPoint(after) - position).sqrMagnitude;
				if (distanceBefore < bestDistance)
				{
					bestDistance = distanceBefore;
					best = before;
				}
				if (distanceAfter < bestDistance)
				{
					bestDistance = distanceAfter;
					best = after;
				}
			}
			return best;
		}

		#endregion

		#region Methods: Private - MonoBehaviour

		private void Update()
		{
			float length = -1f;
			for (int i = 0; i < pulses.Count; i++)
			{
				Pulse pulse = pulses[i];
				if (!pulse.transform.gameObject.activeSelf)
				{
					continue;
				}
				if (Time.time >= pulse.endTime)
				{
					pulse.transform.gameObject.SetActive(false);
					continue;
				}
				if (length < 0f)
				{
					length = curve.CurveLength();
				}
				if (length > 0f)
				{
					pulse.position += pulse.speed * Time.deltaTime / length;
				}
				PlacePulse(pulse);
			}
		}

		private void PlacePulse(Pulse pulse)
		{
			pulse.transform.position = GetPoint(pulse.position);
			pulse.transform.rotation = Quaternion.LookRotation(GetDirection(pulse.position), Vector3.up);
		}

		#endregion
	}
}
