/*
 * A pickup with two modes chosen by SetCollected. While collectable it spins, and once the
 * player's mesh comes within settings.radius horizontally it fires onCollect once and turns into a
 * hovering ghost. Validation finds the two child visuals the states toggle and names the object by
 * sibling order. Gizmos show the pickup radius and margin. When the object is selected they also
 * show nearby colliders, shaded by how close they come.
 */
using System;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using RenvaTra.ProgrammableValidation;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
	public class Collectable : Entity
	{
		#region Delegates

		public delegate void CollectDelegate(Collectable pickup);
		public CollectDelegate onCollect { get; set; }

		#endregion

		#region Fields: Internal

		/// <summary>
		/// Read by CollectableState; while it or its player is null, no collection check runs.
		/// </summary>
		[NonSerialized]
		internal MissionRoot mission;

		#endregion
		#region Fields

		private Transform stateCollectable;
		private Transform stateGhost;

		#endregion

		#region Fields: Serialized

		public CollectableSettings settings;

		#endregion

		#region Properties - Public

		public int Index
		{
			get
			{
				return transform.GetSiblingIndex();
			}
		}

		#endregion

		#region States

		private class CollectableState : State<Collectable>
		{
			#region Fields

			private Quaternion startRotation;

			#endregion

			#region Cysatec Framework - State

			/// <summary>
			/// Shows the collectable visual and hides the ghost. The rotation is saved before a
			/// random 0..360° yaw, so each pickup spins from a different angle.
			/// </summary>
			public override void Begin()
			{
				entity.stateCollectable.gameObject.SetActive(true);
				entity.stateGhost.gameObject.SetActive(false);

				startRotation = entity.transform.rotation;

				entity.transform.Rotate(Vector3.up, 360 * UnityEngine.Random.value);
			}

			public override void Update()
			{
				entity.transform.Rotate(Vector3.up, entity.settings.rotationSpeed * Time.deltaTime);

				if (entity.mission == null || entity.mission.player == null)
				{
					return;
				}

				var playerPosition = entity.mission.player.MeshTrans.position;
				
				var checkpointPosition = entity.transform.position;

				// The length of the cross product with unit up is the horizontal distance,
				// ignoring height. A player 30 above and 10 across is 10 away, inside the default
				// radius of 15.
				var wDist = (Vector3.Cross(Vector3.up, playerPosition - checkpointPosition)).magnitude;
				if (wDist < entity.settings.radius)
				{
					// Restores the rotation saved in Begin before listeners run and the ghost
					// appears.
					entity.transform.rotation = startRotation;

					entity.onCollect(entity);
					// Cleared so the callback fires once per subscription.
					entity.onCollect = null;

					entity.Collect();
				}
			}

			#endregion
		}

		private class GhostState : State<Collectable>
		{
			#region Fields

			private Vector3 origin;

			#endregion

			#region Cysatec Framework - State

			public override void Begin()
			{
				origin = entity.transform.position;

				entity.stateCollectable.gameObject.SetActive(false);
				entity.stateGhost.gameObject.SetActive(true);
			}

			public override void Update()
			{
				base.Update();

				// Bobs around the position captured in Begin. With hoverSpeed 1.5 and hoverRadius
				// 4 it moves between 4 above and 4 below, one cycle about every 4.2 s.
				entity.transform.position = origin + Vector3.up * Mathf.Cos(Time.time * entity.settings.hoverSpeed) * entity.settings.hoverRadius;
			}

			#endregion
		}

		#endregion

		#region Methods: Internal

		/// <summary>
		/// true shows the ghost and false makes it collectable again; each call begins a new state.
		/// </summary>
		internal void SetCollected(bool isCollected)
		{
			if (isCollected)
			{
				stateMachine.ChangeState(new GhostState());
			}
			else
			{
				stateMachine.ChangeState(new CollectableState());
			}
		}

		#endregion

		#region Methods: Protected - PVMonoBehaviour

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			base.OnValidation(resultHandler);

			stateCollectable = GetElement<Transform>("*/Collectable");
			stateGhost = GetElement<Transform>("*/Ghost");

			// Names are 1-based, so sibling index 0 becomes "Collectable 1".
			name = string.Format("Collectable {0}", Index + 1);

			AssertNotNull(settings, "Settings");
		}

		#endregion

		#region Methods: Public - Entity

		protected override void OnInitialize()
		{
			onCollect = null;
		}

		protected override void OnReinitialize()
		{
		}

		protected override IState OnVerifyState(IState state)
		{
			if (state is State<Collectable>)
			{
				State<Collectable> castedState = state as State<Collectable>;

				castedState.entity = this;
			}

			return state;
		}

		#endregion

		#region Methods: Private

		private void Collect()
		{
			stateMachine.ChangeState(new GhostState());
		}

		#endregion

		#region Methods: Private - MonoBehaviour

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, settings.radius);

			Gizmos.color = Color.black;
			Gizmos.DrawWireSphere(transform.position, settings.margin);
		}

		private void OnDrawGizmosSelected()
		{
			// Lists colliders within margin and draws each one's nearest bounds point; colliders
			// inside margin that are BoxColliders are also filled as translucent red cubes.
			var colliders = Physics.OverlapSphere(transform.position, settings.margin);

			var originalMatrix = Gizmos.matrix;

			foreach (var item in colliders)
			{
				// Reset on every pass because TryDrawBoxCollider leaves a box's local-to-world
				// matrix set, which would skew the next collider's world-space drawing.
				Gizmos.matrix = originalMatrix;
				if (DrawClosestPoint(item))
				{
					Gizmos.color = new Color(1f, 0, 0, 0.25f);

					if (TryDrawBoxCollider(item as BoxCollider))
					{
						continue;
					}
				}
			}

			Gizmos.matrix = originalMatrix;
		}

		private bool TryDrawBoxCollider(BoxCollider item)
		{
			if (item == null)
			{
				return false;
			}

			Gizmos.matrix = item.transform.localToWorldMatrix;
			Gizmos.DrawCube(Vector3.zero, item.size);

			return true;
		}

		private bool DrawClosestPoint(Collider item)
		{
			// Uses the axis-aligned bounds, so for rotated colliders the point is on that box, not
			// on the exact shape.
			Vector3 closestPoint = item.ClosestPointOnBounds(transform.position);
			var distance = Vector3.Distance(closestPoint, transform.position);

			// Runs from red at the centre to green at margin; distance 20 with margin 40 gives the
			// midpoint colour.
			Gizmos.color = Color.Lerp(Color.red, Color.green, distance / settings.margin);

			Gizmos.DrawSphere(closestPoint, settings.radius * 0.15f);
			Gizmos.DrawLine(closestPoint, transform.position);


			var color = Color.red;

			color.a = Cysatec.Core.Math.Lerp(0.4f, 0, distance / settings.margin);

			Gizmos.color = color;
			Gizmos.DrawSphere(transform.position, settings.margin);

			return distance < settings.margin;
		}

		#endregion
	}
}
