/*
 * States of a plane checkpoint the player must fly through. Active fixes a plane when it begins
 * and waits until the player, heading the same way as the checkpoint, has crossed it. It then
 * scores the crossing by its distance from the centre, calls onHit once and despawns. Despawn
 * plays its animation and invokes onDespawn once when it completes.
 */
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public partial class PlaneCheckpoint
	{
		#region PlaneCheckpointState

		private class PlaneCheckpointState : State<PlaneCheckpoint>
		{

		}

		#endregion

		#region Spawn

		private class SpawnState : PlaneCheckpointState
		{
			#region Cysatec Framework - State

			public override void Begin()
			{
				entity.animatorStateMachine.ChangeState(ANIMATION_SPAWN_TRIGGER, null);
			}

			#endregion
		}

		#endregion

		#region Active

		private class ActiveState : PlaneCheckpointState
		{
			#region Fields

			private Plane plane;

			#endregion

			#region Cysatec Framework - State

			public override void Begin()
			{
				// The plane passes through the checkpoint and is spanned by its up and right axes;
				// it is fixed here, so moving the checkpoint afterwards does not move it.
				plane = new Plane(entity.transform.position, entity.transform.position + entity.transform.up, entity.transform.position + entity.transform.right);

				entity.animatorStateMachine.ChangeState(ANIMATION_ACTIVATE_TRIGGER, null);
			}

			public override void Update()
			{
				if (entity.mission == null || entity.mission.player == null)
				{
					return;
				}

				var playerPosition = entity.mission.player.MeshTrans.position;
				var playerDirection = entity.mission.player.MeshTrans.forward;

				var checkpointPosition = entity.transform.position;
				var checkpointDirection = entity.transform.forward;

				var dot = Vector3.Dot(checkpointDirection, playerDirection);
				// Ignores the player unless they are heading at least partly along the
				// checkpoint's forward.
				if (dot <= 0)
				{
					return;
				}

				// Cast backward from the player: Plane.Raycast only reports hits ahead of the ray
				// origin, so this succeeds once the player is past the plane.
				var ray = new Ray(playerPosition, -playerDirection);

				float distance = 0;
				if (plane.Raycast(ray, out distance))
				{
					if (entity.onHit != null)
					{
						float wOuterDist = Vector3.Distance(checkpointPosition, ray.origin + ray.direction * distance);

						if (wOuterDist < entity.radius)
						{
							// Accuracy falls linearly from 1 at the centre to 0 at the edge:
							// radius 8 and 2 from the centre give 0.75. Between radius and
							// outerRadius the hit still counts with accuracy 0, and beyond that
							// nothing happens.
							var accuracy = 1 - Mathf.Clamp01(wOuterDist / entity.radius);
							entity.onHit(entity, accuracy);
							entity.onHit = null;

							entity.Despawn();
						}
						else if (wOuterDist < entity.outerRadius)
						{
							entity.onHit(entity, 0);
							entity.onHit = null;

							entity.Despawn();
						}

					}
				}
			}

			#endregion
		}

		#endregion

		#region Despawn

		private class DespawnState : PlaneCheckpointState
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
