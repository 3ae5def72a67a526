/*
 * Pillar checkpoint. Spawn, Activate and Despawn each switch to a new state instance, and its
 * target point is its own position. radius is the horizontal hit distance.
 */
using RenvaTra.InCommon.StateMachines;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public partial class PillarCheckpoint : Checkpoint
	{
		#region Fields: Serialized

		public float radius = 8f;

		#endregion

		#region Methods: Protected - Entity

		/// <summary>
		/// The base only catches State&lt;Checkpoint&gt;; these states are
		/// State&lt;PillarCheckpoint&gt;, a different type, so their entity is set here.
		/// </summary>
		protected override IState OnVerifyState(IState state)
		{
			state = base.OnVerifyState(state);

			if (state is PillarCheckpointState)
			{
				PillarCheckpointState castedState = state as PillarCheckpointState;

				castedState.entity = this;
			}

			return state;
		}

		#endregion

		#region Methods: Public - Checkpoint

		public override void Spawn()
		{
			stateMachine.ChangeState(new SpawnState());
		}

		public override void Activate()
		{
			stateMachine.ChangeState(new ActiveState());
		}

		public override void Despawn()
		{
			stateMachine.ChangeState(new DespawnState());
		}

		public override Vector3 GetClosestPointToPlayer()
		{
			return transform.position;
		}

		#endregion

		#region Methods: Private - MonoBehaviour

		private void OnDrawGizmos()
		{
			Gizmos.DrawWireSphere(transform.position, radius);
		}

		#endregion
	}
}
