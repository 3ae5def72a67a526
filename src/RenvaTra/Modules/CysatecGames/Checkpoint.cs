/*
 * Abstract base for mission checkpoints. It holds the checkpoint's id, mission position, index and
 * animator state machine, and validation checks that the animator has the four tagged states.
 * Reinitializing enters a reset state that clears lapCheckpoint and plays the reset animation.
 * Subclasses implement Spawn, Activate, Despawn and GetClosestPointToPlayer, and report results
 * through the onHit and onDespawn callbacks.
 */
using System;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using RenvaTra.ProgrammableValidation;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public abstract class Checkpoint : Entity
	{
		#region Enums

		public enum ID
		{
			Normal,
			Goal
		}

		#endregion

		#region Consts

		/// <summary>
		/// Each name is checked by OnValidation as a state tag and passed to the animator state
		/// machine's ChangeState by the states.
		/// </summary>
		protected const string ANIMATION_RESET_TRIGGER = "#onReset";
		protected const string ANIMATION_SPAWN_TRIGGER = "#onSpawn";
		protected const string ANIMATION_ACTIVATE_TRIGGER = "#onActivate";
		protected const string ANIMATION_DESPAWN_TRIGGER = "#onDespawn";

		#endregion

		#region Delegates

		/// <summary>
		/// Owners subscribe to onHit and onDespawn; the subclass states invoke each one once and
		/// then clear it.
		/// </summary>
		public delegate void Delegate(Checkpoint checkpoint);
		public Delegate onDespawn { get; set; }

		public delegate void HitDelegate(Checkpoint checkpoint, float accuracy);
		public HitDelegate onHit { get; set; }

		#endregion

		#region State

		private class ResetState : State<Checkpoint>
		{
			public override void Begin()
			{
				entity.lapCheckpoint = false;
				entity.animatorStateMachine.ChangeState(ANIMATION_RESET_TRIGGER, null);
			}
		}

		#endregion

		#region Fields: Serialized

		public ID id;
		public AnimatorStateMachine animatorStateMachine;
		
		[HideInInspector]
		public MissionRoot mission;
		public float positionOnMission;
		public bool lapCheckpoint;
		public int index;

		#endregion

		#region Methods: Protected - PVMonoBehaviour

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			base.OnValidation(resultHandler);

			animatorStateMachine = GetElement<AnimatorStateMachine>();

			if (animatorStateMachine != null)
			{
				AssertTrue(animatorStateMachine.HasStateTag(ANIMATION_RESET_TRIGGER), "Missing state: " + ANIMATION_RESET_TRIGGER);
				AssertTrue(animatorStateMachine.HasStateTag(ANIMATION_SPAWN_TRIGGER), "Missing state: " + ANIMATION_SPAWN_TRIGGER);
				AssertTrue(animatorStateMachine.HasStateTag(ANIMATION_ACTIVATE_TRIGGER), "Missing state: " + ANIMATION_ACTIVATE_TRIGGER);
				AssertTrue(animatorStateMachine.HasStateTag(ANIMATION_DESPAWN_TRIGGER), "Missing state: " + ANIMATION_DESPAWN_TRIGGER);
			}
		}

		#endregion

		#region Methods: Protected - Entity

		protected override void OnInitialize()
		{

		}

		protected override void OnReinitialize()
		{
			stateMachine.ChangeState(new ResetState());
		}

		/// <summary>
		/// Matches only State&lt;Checkpoint&gt; subclasses such as ResetState. Generic classes are
		/// not covariant, so State&lt;PillarCheckpoint&gt; or State&lt;PlaneCheckpoint&gt; states
		/// fail this test, and subclasses set their entity in their own override.
		/// </summary>
		protected override IState OnVerifyState(IState state)
		{
			if (state is State<Checkpoint>)
			{
				State<Checkpoint> castedState = state as State<Checkpoint>;

				castedState.entity = this;
			}

			return state;
		}

		#endregion

		#region Methods: Public - Virtual

		public abstract void Spawn();
		public abstract void Activate();
		public abstract void Despawn();

		public abstract Vector3 GetClosestPointToPlayer();

		#endregion
	}
}
