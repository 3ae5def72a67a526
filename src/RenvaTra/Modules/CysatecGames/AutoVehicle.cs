/*
 * Drives a computer-controlled vehicle along its assigned mission curve with a state machine. The
 * modes are idle, pinned at an offset from the player for a mission start, lapping the curve at a
 * fixed lap time, and flying in formation by changing speed to keep a slot beside the player. Each
 * public mode method swaps in a fresh state instance. The flight states share rawOffset, the noise
 * settings and GetPositionOnMission. Each tick they place the vehicle at the current curve point,
 * aim the mesh at a look-ahead point and roll it toward a nearer point. Normalized roll and pitch
 * then go to the animator.
 */
using System.Collections;
using RenvaTra.ChainReactions;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public class AutoVehicle : Vehicle
	{

		public AnimationCurve rollCurve;
		public float lookRollModifier;

		/// <summary>
		/// Used as the fixed second coordinate of both Perlin samples, so vehicles with different
		/// seeds read different noise.
		/// </summary>
		public float noiseSeed;

		public bool debugShtick = false;

		/// <summary>
		/// Seconds LapTimeFlightState takes to raise its noise from zero to full; fadeOffsetTime is
		/// the seconds it takes to shrink rawOffset to zero.
		/// </summary>
		float fadeNoiseTime = 10f;
		float fadeOffsetTime = 15f;
		/// <summary>
		/// Set through SetOffset. x and y shift the vehicle across and above the curve, and z is
		/// used by the mission-start and formation states as a distance along it.
		/// </summary>
		Vector3 rawOffset = new Vector3(0, 0, 0);

		/// <summary>
		/// A distance in curve parameter, not seconds, to the point the mesh faces; the roll sample
		/// uses a fraction of it.
		/// </summary>
		public float lookAheadTime = 0.03f;
		public float noiseSpeed = 20f;

		public void SetOffset(Vector3 offset)
		{
			rawOffset = offset;
		}

		#region SequentialPlayerVehicleState
		/// <summary>
		/// Begin wraps Sequence in a new ChainReaction and Update advances it, so these sequences
		/// run on Unity's Update rather than on Tick and restart each time the state is entered.
		/// </summary>
		private class SequentialPlayerVehicleState : AutoVehicleState
		{
			#region Fields

			private ChainReaction chainReaction;

			#endregion

			#region Cysatec Framework - State

			public override void Begin()
			{
				base.Begin();

				chainReaction = new ChainReaction();
				chainReaction.AddEnumerable(Sequence());
			}

			public override void Update()
			{
				base.Update();

				chainReaction.Update();
			}

			#endregion

			#region Methods: Protected

			protected virtual IEnumerable Sequence()
			{
				yield break;
			}

			#endregion
		}

		#endregion

		#region AutoVehicleState

		private class AutoVehicleState : State<AutoVehicle>
		{

		}

		#endregion

		#region Idle State

		private class IdleState : AutoVehicleState
		{

		}

		#endregion

		

		#region Methods: Protected - Entity

		/// <summary>
		/// After the base Vehicle check, hands this vehicle to AutoVehicleState instances; states
		/// are constructed without an entity and read it throughout.
		/// </summary>
		protected override IState OnVerifyState(IState state)
		{
			state = base.OnVerifyState(state);

			if (state is AutoVehicleState)
			{
				AutoVehicleState castedState = state as AutoVehicleState;

				castedState.entity = this;
			}

			return state;
		}

		#endregion

		#region MissionStartSequence
		private class MissionStartSequenceState : SequentialPlayerVehicleState
		{
			#region Fields

			private Transform playerTrans;
			private Vector3 startOffset;

			#endregion

			#region Constructors

			public MissionStartSequenceState(Transform playerTrans)
			{
				this.playerTrans = playerTrans;
			}

			#endregion

			#region Cysatec Framework - State

			public override void Begin()
			{
				base.Begin();
			}

			#endregion

			#region Methods: Protected - SequentialPlayerVehicleState

			/// <summary>
			/// Builds startOffset from rawOffset on axes taken from the mission direction at
			/// parameter 0, then each frame pins the vehicle to that offset as a point in the
			/// player's local space. The loop has no exit, so this lasts until another state
			/// replaces it.
			/// </summary>
			protected override IEnumerable Sequence()
			{
				Vector3 forward = entity.assignedMission.GetDirection(0);
				Vector3 up = Vector3.up;
				Vector3 right = Vector3.Cross(forward, up);

				startOffset = new Vector3(0, 0, 0);

				startOffset += right * entity.rawOffset.x;
				startOffset += up * entity.rawOffset.y;
				startOffset += forward * entity.rawOffset.z;

				while (true)
				{
					entity.transform.position = playerTrans.TransformPoint(startOffset);
					yield return null;
				}
			}

			#endregion
		}

		#endregion

		#region LapTimeFlightState

		/// <summary>
		/// Travels the curve at a fixed lap time while fading rawOffset out and Perlin noise in;
		/// Begin resets all three timers.
		/// </summary>
		private class LapTimeFlightState : AutoVehicleState
		{
			float time = 0f;
			float lapTime;
			float offsetFadeTime = 0;
			float noiseFadeTime = 0;

			public LapTimeFlightState(float lapTime)
			{
				this.lapTime = lapTime;
			}

			public override void Begin()
			{
				time = 0;
				offsetFadeTime = 0;
				noiseFadeTime = 0;
			}

			public override void Tick(float deltaTime)
			{
				time += deltaTime;
				offsetFadeTime = Mathf.Clamp(offsetFadeTime + deltaTime, 0, entity.fadeOffsetTime);
				noiseFadeTime = Mathf.Clamp(noiseFadeTime + deltaTime, 0, entity.fadeNoiseTime);

				// Example at 5 s: offset multiplier 1 - 5/15 ≈ 0.67 and noise multiplier 5/10 =
				// 0.5, so the noise amplitude is 60 * 0.5 = 30. Both hold their end values once
				// the clamps are reached.
				var mutedOffsetMul = 1 - ((offsetFadeTime) / entity.fadeOffsetTime);
				var mutedNoiseMul = ((noiseFadeTime) / entity.fadeNoiseTime);

				// Fraction of a lap: 15 s into a 60 s lap gives 0.25.
				float t = (time / lapTime).Wrap(0f, 1f);
				float tPred = t + entity.lookAheadTime;
				// The near sample sits at 15% of the look-ahead and is used only for roll and
				// pitch.
				float tPredNear = t + entity.lookAheadTime * 0.15f;

				float mySeed = entity.noiseSeed;
				float myNoiseSpeed = entity.noiseSpeed;
				float myNoise = 60f * mutedNoiseMul;


				Vector3 myOffset = entity.rawOffset * mutedOffsetMul;

				Vector3 currentPosition = entity.GetPositionOnMission(t, mySeed, myNoiseSpeed, myNoise, myOffset);

				Vector3 predictedPosition = entity.GetPositionOnMission(tPred, mySeed, myNoiseSpeed, myNoise, myOffset);

				Debug.DrawLine(currentPosition, predictedPosition, Color.magenta, 0f, false);

				entity.transform.position = currentPosition;
				entity.MeshTrans.LookAt(predictedPosition, Vector3.up);

				// local space to the mesh transform
				Vector3 predictedPositionNear = entity.GetPositionOnMission(tPredNear, mySeed, myNoiseSpeed, myNoise, myOffset);
				// Taken after LookAt, so x is how far the path bends sideways from the current
				// heading and y how far it bends up.
				Vector3 localPredictedPosition = entity.MeshTrans.InverseTransformPoint(predictedPositionNear);

				Debug.DrawLine(currentPosition, predictedPositionNear, Color.cyan, 0f, false);

				// Roll is clamped to ±80° and pitch to ±20°; pitch only reaches the animator and
				// is never applied to the transform.
				float rollDeg = Mathf.Clamp(localPredictedPosition.x * entity.lookRollModifier, -80, 80);
				float pitchDeg = Mathf.Clamp(localPredictedPosition.y * entity.lookRollModifier, -20, 20);

				// LookAt rewrites the rotation every tick, so this roll is applied fresh each time
				// instead of accumulating.
				entity.MeshTrans.localRotation *= Quaternion.AngleAxis(rollDeg, Vector3.forward);

				Debug.DrawLine(currentPosition, currentPosition + entity.MeshTrans.right * rollDeg, Color.yellow);

				// Example: rollDeg 40 gives 0.5 and pitchDeg -20 gives -1, so both values lie in
				// -1..1.
				float fNormalRoll = rollDeg / 80;
				float fNormalPitch = pitchDeg / 20;

				var roll = fNormalRoll;

				var flight = 0.5f;
				var rate = 0.15f;

				entity.UpdateAnimatorParameters(fNormalRoll, fNormalPitch, roll, flight, rate);
			}
		}

		#endregion
		#region FormationFlightState

		/// <summary>
		/// Follows the curve with its own parameter in time and changes speed each tick to hold its
		/// slot relative to the player.
		/// </summary>
		private class FormationFlightState : AutoVehicleState
		{
			#region Fields

			private float speed;
			private float time;
			private Vector3 offset;
			private PlayerVehicle player;
			private Vector3 lastPosition;

			#endregion

			#region Constructors

			public FormationFlightState(float speed, PlayerVehicle player)
			{
				this.speed = speed;
				this.player = player;
			}

			#endregion

			#region Cysatec Framework - State

			public override void Begin()
			{
				offset = entity.rawOffset;

				// Starts the parameter at offset.z divided by the curve length, so z places the
				// vehicle ahead of or behind the start of the curve.
				time += offset.z / entity.assignedMission.curve.CurveLength();
			}

			public override void Tick(float deltaTime)
			{
				UpdatePosition(deltaTime);
			}

			#endregion

			#region Methods: Private

			/// <summary>
			/// Average world distance per 0.001 of curve parameter, over 10 steps spanning position
			/// ±0.005. At position 0.5 the samples run from 0.495 to 0.505.
			/// </summary>
			private float SampleCurveVelocity(float position)
			{
				const int sampleCount = 10;

				const float point = 0.001f;// Special number ¯\(°_o)/¯

				var samplePosition = position - sampleCount * point * 0.5f;

				float wSpeed = 0;
				for (int i = 0; i < sampleCount; i++)
				{
					var point0 = samplePosition + i * point;
					var position0 = entity.assignedMission.GetPoint(point0);

					var point1 = point0 + point;
					var position1 = entity.assignedMission.GetPoint(point1);

					wSpeed += Vector3.Distance(position0, position1);
				}

				return wSpeed / sampleCount;
			}

			private void UpdatePosition(float deltaTime)
			{
				var worldSpeed = SampleCurveVelocity(time);

				// Player position in this vehicle's mesh space; z is positive when the player is
				// ahead along the mesh's facing.
				var wPlayerPositionRelative = entity.MeshTrans.InverseTransformPoint(player.transform.position);

				float wDistance;
				// When the vehicle holds offset.z ahead of the player, the player's local z is
				// about -offset.z, so wDistance is near zero and the speed stays at speed. Each
				// unit of drift changes the speed by 25.
				wDistance = wPlayerPositionRelative.z + offset.z;

				var distanceOffsetMul = 25;

				var wSpeed = speed + wDistance * distanceOffsetMul;

				// World distance this tick, divided by world units per 0.001 parameter and
				// multiplied by 0.001, gives the parameter step. Speed 100, 0.02 s and 5 units per
				// 0.001 give 2 / 5 * 0.001 = 0.0004.
				time += wSpeed * deltaTime / worldSpeed * 0.001f;


				var noise = 1.5f;
				noise = 0f;

				// Noise amount is zero here, so the point follows offset.x and offset.y alone.
				Vector3 myPosition = entity.GetPositionOnMission(time, entity.noiseSeed, entity.noiseSpeed, noise, offset);
				Vector3 predictedPosition = entity.GetPositionOnMission(time + entity.lookAheadTime, entity.noiseSeed, entity.noiseSpeed, noise, offset);
				
				

				entity.transform.position = myPosition;
				entity.MeshTrans.LookAt(predictedPosition, Vector3.up);
				
				// local space to the mesh transform
				Vector3 predictedPositionNear = entity.GetPositionOnMission(time + entity.lookAheadTime * 0.5f, entity.noiseSeed, entity.noiseSpeed, noise, offset); 
				Vector3 localPredictedPositionNear = entity.MeshTrans.InverseTransformPoint(predictedPositionNear);

				float maxBaseRollDeg = 120f;
				float maxFinalRollDeg = 75f;
				float maxPitchDeg = 20;

				// The sideways bend is scaled against 120 into -1..1 and reshaped by rollCurve on
				// its magnitude. It is then scaled to at most 75° with the original sign. A bend
				// of 60 gives 0.5, and a curve value of 0.4 there gives 30°.
				float normalRollDeg = Mathf.Clamp(localPredictedPositionNear.x * entity.lookRollModifier / maxBaseRollDeg, -1f, 1f);
				float rollDeg = entity.rollCurve.Evaluate(Mathf.Abs(normalRollDeg)) * maxFinalRollDeg * Mathf.Sign(normalRollDeg);
				float pitchDeg = Mathf.Clamp(localPredictedPositionNear.y * entity.lookRollModifier, -maxPitchDeg, maxPitchDeg);
				
				entity.MeshTrans.localRotation *= Quaternion.AngleAxis(rollDeg, Vector3.forward);
				
				float fNormalRoll = normalRollDeg;
				float fNormalPitch = pitchDeg / maxPitchDeg;

				var roll = fNormalRoll;

				const float flight = 0.5f;
				const float rate = 0.15f;

				entity.UpdateAnimatorParameters(fNormalRoll, fNormalPitch, roll, flight, rate);
			}

			#endregion
		}

		#endregion

		#region Methods: Public

		/// <summary>
		/// Each mode call constructs a new state, so its timers or sequence start over.
		/// </summary>
		public override void Idle()
		{
			stateMachine.ChangeState(new IdleState());
		}

		public void FlyWithLaptime(float lapTime)
		{
			stateMachine.ChangeState(new LapTimeFlightState(lapTime));
		}

		public void FlyInFormation(float speed, PlayerVehicle player)
		{
			stateMachine.ChangeState(new FormationFlightState(speed, player));
		}

		#endregion

		#region Methods: Private

		/// <summary>
		/// Takes the curve point at t and shifts it along the horizontal perpendicular of the curve
		/// direction and along world up. A Vector3 passed as offset converts to this Vector2 and
		/// loses z. Perlin samples lie roughly in 0..1, so noise adds about 0..noiseAmount per
		/// axis, and the swapped arguments give the two axes different noise. A vertical direction
		/// makes the perpendicular zero and removes the sideways part.
		/// </summary>
		private Vector3 GetPositionOnMission(float t, float noiseSeed, float noiseSpeed, float noiseAmount, Vector2 offset)
		{
			var point = assignedMission.GetPoint(t);
			var dir = assignedMission.GetDirection(t);

			Vector3 up = Vector3.up;
			Vector3 right = Vector3.Cross(dir, up);

			var noise = new Vector2(Mathf.PerlinNoise(t * noiseSpeed, noiseSeed) * noiseAmount, Mathf.PerlinNoise(noiseSeed, t * noiseSpeed) * noiseAmount);

			point += right * (offset.x + noise.x);
			point += up * (offset.y + noise.y);

			return point;
		}

		public void MissionStartSequence(Transform playerTrans)
		{
			stateMachine.ChangeState(new MissionStartSequenceState(playerTrans));
		}

		#endregion
	}
}
