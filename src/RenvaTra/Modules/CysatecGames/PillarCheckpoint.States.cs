/*
 * States of a ground pillar checkpoint. Spawn plays its animation and drops the pillar onto the
 * surface below. Active hits when the player's mesh is within radius horizontally: it calls onHit
 * with accuracy 1 once, then despawns. Despawn plays its animation and, in the animator's
 * completion callback, invokes onDespawn once.
 */
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public partial class PillarCheckpoint
	{
		#region PillarCheckpointState

		private class PillarCheckpointState : State<PillarCheckpoint>
		{

		}

		#endregion

		#region Spawn

		private class SpawnState : PillarCheckpointState
		{
			#region Cysatec Framework - State

			public override void Begin()
			{
				entity.animatorStateMachine.ChangeState(ANIMATION_SPAWN_TRIGGER, null);

				RaycastHit hit;
				// Casting from 10000 units above finds the surface whether the pillar was placed
				// above or below it. With no collider underneath, an error is logged and the
				// pillar stays where it is.
				if (Physics.Raycast(entity.transform.position + Vector3.up * 10000, Vector3.down, out hit, Mathf.Infinity))
				{
					entity.transform.position = hit.point;
					entity.transform.rotation = Quaternion.identity;
				}
				else
				{
					Debug.LogError("Checkpoint not placed over collider.");
				}
			}

			#endregion
		}

		#endregion

		#region Active

		private class ActiveState : PillarCheckpointState
		{
			#region Cysatec Framework - State

			public override void Begin()
			{
				entity.animatorStateMachine.ChangeState(ANIMATION_ACTIVATE_TRIGGER, null);
			}

			public override void Update()
			{
				if (entity.mission == null || entity.mission.player == null)
				{
					return;
				}

				var playerPosition = entity.mission.player.MeshTrans.position;
				
				var checkpointPosition = entity.transform.position;

				// Horizontal distance only, so the pillar counts at any height.
				var wDist = (Vector3.Cross(Vector3.up, playerPosition - checkpointPosition)).magnitude;
				if (wDist < entity.radius)
				{
					entity.onHit(entity, 1);
					entity.onHit = null;

					entity.Despawn();
				}
			}

			#endregion
		}

		#endregion

		#region Despawn

		private class DespawnState : PillarCheckpointState
		{
			#region Cysatec Framework - State

			public override void Begin()
			{
				entity.animatorStateMachine.ChangeState(ANIMATION_DESPAWN_TRIGGER, () =>
				{
					if (entity.onDespawn != null)
					{
						entity.onDespawn(entity);
						entity.onDespawn = null;
					}
				});
			}

			#endregion
		}

		#endregion
	}
}
