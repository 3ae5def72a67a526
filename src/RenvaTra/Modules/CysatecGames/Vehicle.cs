/*
 * Abstract base for the game's vehicles. Validation finds the model transform and its collision
 * trigger, checks that the procedural animator exposes five named inputs and caches their hashes,
 * and gathers every trail renderer, inactive ones included. Other code then drives the animator
 * through the cached hashes, places the vehicle along an assigned mission's curve, and queries or
 * resets collisions. Reinitializing clears the mission and sends the state machine to a reset
 * state. States that pass through OnVerifyState are linked back to this vehicle.
 */
using UnityEngine;
using System.Collections.Generic;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;

namespace RenvaTra.Modules.CysatecGames
{
    public abstract class Vehicle : Entity
    {
        public MissionRoot assignedMission { get; private set; }
        public CollisionTrigger collisionTrigger { get; private set; }
        /// <summary>
        /// When no animator is found, the hashes below are never set and stay zero.
        /// </summary>
        protected ProceduralMotions.ProceduralAnimator proceduralAnimator;
        protected int rollInputHash;
        protected int pitchDeltaInputHash;
        protected int rollDeltaInputHash;
        protected int speedInputHash;
        protected int metaDeltaInputHash;
        protected Transform mesh;
        public Transform MeshTrans { get { return mesh; } }
        List<TrailRenderer> trailRenderers;
        /// <summary>
        /// Assigned in the inspector and may be null, which EnableCameraStretchedParticles checks
        /// for.
        /// </summary>
        public List<ParticleSystem> cameraStretchParticles;

        /// <summary>
        /// Each concrete vehicle defines its own idle behaviour.
        /// </summary>
        public abstract void Idle();

        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            base.OnValidation(resultHandler);
            mesh = GetElement<Transform>("*/Model");
            collisionTrigger = GetElement<CollisionTrigger>("*/Model");
            proceduralAnimator = GetElement<ProceduralMotions.ProceduralAnimator>();
            if (proceduralAnimator != null)
            {
                AssertTrue(proceduralAnimator.HasInput("Roll"), "ProceduralAnimator does not have a Roll input.");
                AssertTrue(proceduralAnimator.HasInput("PitchDelta"), "ProceduralAnimator does not have a PitchDelta input.");
                AssertTrue(proceduralAnimator.HasInput("RollDelta"), "ProceduralAnimator does not have a RollDelta input.");
                AssertTrue(proceduralAnimator.HasInput("Speed"), "ProceduralAnimator does not have a Speed input.");
                AssertTrue(proceduralAnimator.HasInput("MetaDelta"), "ProceduralAnimator does not have a METADELTA input.");
                rollInputHash = proceduralAnimator.GetInputHash("Roll");
                pitchDeltaInputHash = proceduralAnimator.GetInputHash("PitchDelta");
                rollDeltaInputHash = proceduralAnimator.GetInputHash("RollDelta");
                speedInputHash = proceduralAnimator.GetInputHash("Speed");
                metaDeltaInputHash = proceduralAnimator.GetInputHash("MetaDelta");
            }
            // Cached once here, so trail renderers added later are not covered by the Clear and
            // Enable methods.
            trailRenderers = new List<TrailRenderer>(GetComponentsInChildren<TrailRenderer>(true));
        }

        /// <summary>
        /// Returns the assertion result, with a message that names the animator, the parameter type
        /// and the parameter name.
        /// </summary>
        bool AssertAnimatorParameter(Animator animator, AnimatorControllerParameterType parameterType, string name)
        {
            return AssertTrue(animator.HasParameter(parameterType, name), string.Format("Animator '{0}' is missing a {1} parameter named '{2}'", animator.name, parameterType.ToString(), name));
        }

        protected override void OnInitialize()
        {
            
        }

        protected override void OnReinitialize()
        {
            // Dropping the mission means SetPositionOnMission throws until AssignMission is called
            // again.
            assignedMission = null;
            stateMachine.ChangeState(new ResetState());
        }

        protected override IState OnVerifyState(IState state)
        {
            // Gives each VehicleState a reference to this vehicle; other states pass through
            // unchanged.
            if (state is VehicleState)
            {
                (state as VehicleState).entity = this;
            }
            return state;
        }

        public virtual void AssignMission(MissionRoot mission)
        {
            assignedMission = mission;
        }

        /// <summary>
        /// The position is a curve parameter wrapped into 0–1, and the offset moves the point along
        /// the curve's direction. The height is floored at 15, so a result y of 8 becomes 15. Only
        /// the mesh is turned to face the direction; the root's rotation is left unchanged.
        /// </summary>
        public virtual void SetPositionOnMission(float position, float offset)
        {
            if (assignedMission == null)
            {
                throw new System.Exception("No assigned mission.");
            }
            var point = assignedMission.curve.GetPoint(position.Wrap(0.0f, 1.0f));
            var direction = assignedMission.curve.GetDirection(position.Wrap(0.0f, 1.0f));
            var result = point + (direction * offset);
            result.y = Mathf.Max(15.0f, result.y);
            transform.position = result;
            MeshTrans.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        /// <summary>
        /// Writes all five cached inputs in one call, and each value goes to the hash with the same
        /// name.
        /// </summary>
        public void UpdateAnimatorParameters(float roll, float pitchDelta, float rollDelta, float speed, float metaDelta)
        {
            proceduralAnimator.SetInput(rollInputHash, roll);
            proceduralAnimator.SetInput(pitchDeltaInputHash, pitchDelta);
            proceduralAnimator.SetInput(rollDeltaInputHash, rollDelta);
            proceduralAnimator.SetInput(speedInputHash, speed);
            proceduralAnimator.SetInput(metaDeltaInputHash, metaDelta);
        }

        public void UpdateAnimatorSpeedParameter(float speed)
        {
            proceduralAnimator.SetInput(speedInputHash, speed);
        }

        public bool IsColliding()
        {
            return collisionTrigger.isColliding;
        }

        public Vector3 CollisionNormal()
        {
            return collisionTrigger.lastCollisionNormal;
        }

        public void ResetCollision()
        {
            collisionTrigger.Reset();
        }

        public void ClearTrailRenderers()
        {
            for (var x = 0; x < trailRenderers.Count; x++)
            {
                trailRenderers[x].Clear();
            }
        }

        /// <summary>
        /// Trails are cleared before being toggled, so re-enabling does not draw a streak from old
        /// positions.
        /// </summary>
        public void EnableTrailRenderers(bool enable)
        {
            for(var x = 0; x < trailRenderers.Count; x++)
            {
                trailRenderers[x].Clear();
                trailRenderers[x].enabled = enable;
            }
        }

        /// <summary>
        /// Clears each system and sets its emission module; the emission struct writes through to
        /// the particle system.
        /// </summary>
        public void EnableCameraStretchedParticles(bool enable)
        {
            if (cameraStretchParticles == null) return;
            for(var x = 0; x < cameraStretchParticles.Count; x++)
            {
                var item = cameraStretchParticles[x];
                item.Clear();
                var emission = item.emission;
                emission.enabled = enable;
            }
        }

        #region States

        /// <summary>
        /// Nested state types that receive this vehicle through OnVerifyState. ResetState adds no
        /// behaviour of its own here.
        /// </summary>
        class VehicleState : Entity.State<Vehicle> { }
        class ResetState : VehicleState { }

        #endregion

    }

}
