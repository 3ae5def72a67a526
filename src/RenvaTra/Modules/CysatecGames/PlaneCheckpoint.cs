/*
 * Plane checkpoint. A crossing within radius is scored by accuracy, and one within outerRadius
 * counts with zero accuracy.
 */
using RenvaTra.InCommon.StateMachines;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public partial class PlaneCheckpoint : Checkpoint
	{
		#region Fields: Serialized

		public float radius = 8f;

		public float outerRadius = 1000f;

		#endregion

		#region Methods: Protected - Entity

		protected override IState OnVerifyState(IState state)
		{
			state = base.OnVerifyState(state);

			if (state is PlaneCheckpointState)
			{
				PlaneCheckpointState castedState = state as PlaneCheckpointState;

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

		/// <summary>
		/// Projects the player's offset onto the checkpoint's plane and shortens it to radius. A
		/// player 12 to the side and 5 ahead with radius 8 gives the point 8 to the side. It
		/// requires mission and its player to be set.
		/// </summary>
		public override Vector3 GetClosestPointToPlayer()
		{
			Vector3 pointOnPlane = transform.position;
			Vector3 playerPosition = mission.player.transform.position;

			Vector3 projectedPosition = Vector3.ProjectOnPlane(playerPosition - pointOnPlane, transform.forward);

			if (projectedPosition.magnitude > radius)
			{
				projectedPosition = projectedPosition.normalized * radius;
			}

			return pointOnPlane + projectedPosition;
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
