/*
 * Flies a player vehicle through menu, mission-intro, idle, flight and explosion phases, each a
 * nested state object that the public methods hand to the inherited state machine. OnVerifyState
 * injects the vehicle into each state so the states can read and write its private fields. In
 * flight, FlyState.Tick runs input, rotation, speed, position and camera steps in that order each
 * tick, passing data through shared fields such as desiredRot, speed, camDistance and
 * lastPosition. Boost is a 0–1 tank: AddBoost fills it, BoostStart needs it exactly full, Tick
 * drains it and onBoostUpdated reports each change. AssignMission must run before Explode, Idle or
 * Fly, which invoke events on the assigned mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EasyRoads3D;
using Cysatec.Core;
using Cysatec.Core.SaveSystem;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.Extensions;
using RenvaTra.ChainReactions;
using RenvaTra.InCommon;
using RenvaTra.InCommon.StateMachines;
using ProceduralMotions;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames
{
    public class PlayerVehicle : Vehicle
    {
        #region Other

        [SerializeField] [HideInInspector] private Transform menuObservationPoint;
        /// <summary>
        /// Filled by OnValidation from the children of the action camera node, in hierarchy order,
        /// and used as the pool of intro camera shots.
        /// </summary>
        [SerializeField] [HideInInspector] private List<Transform> actionCameraPoints;
        [SerializeField] [HideInInspector] private Transform missionCameraStartPoint;
        /// <summary>
        /// Set by AssignMission; when null, MissionBeginIdleState leaves the camera where it is.
        /// </summary>
        [HideInInspector] public Transform missionObservationPoint;
        /// <summary>
        /// Camera pose that ResetCamera copies, so IdleState starts from a fixed view.
        /// </summary>
        private Transform respawnCameraPoint;
        #endregion

        #region Mechanics

        [HideInInspector] public SaveData saveData;
        [HideInInspector] public SaveDataSettings saveSettings;

        [HideInInspector] public float speed { get; private set; }

        /// <summary>
        /// Kept within 0 to 1 by AddBoost and SubBoost; BoostStart only proceeds at exactly 1.
        /// </summary>
        public float boostTank { get; private set; }

        /// <summary>
        /// When true, Tick does not drain the tank while boosting, and only OnBoostCancel ends the
        /// boost.
        /// </summary>
        public bool boostUnlimited { get; private set; }

        public bool isBoosting { get; private set; }

        public float lastAbsoluteSpeed { get; private set; }

        #endregion

        #region Components & Properties

        public SkinnedMeshRenderer TailfinDecalMesh;
        public SkinnedMeshRenderer WingDecalMesh;

        public SkinnedMeshRenderer BaseMesh;

        public Animator vignetteAnimator;
        public ControlDefinition controlDef;
        public CameraDefinition cameraDef;
        public Camera gameCamera;

        public AudioSource beepWarning_SFX;

        /// <summary>
        /// Any value other than string.Empty, null included, adds one more fade-in factor to pitch
        /// input in UpdateInput and names the file GetInputFromFile reads.
        /// </summary>
        public string accelInputFile;
        private bool readFileOK;
        public Iinput inputInterface;
        private Iinput editorInputInterface;
        public DelegateBool onRollLeftDown;
        public Delegate onRollLeftUp;
        public DelegateBool onRollRightDown;
        public Delegate onRollRightUp;

        #endregion

        #region Sub Stuffs for SRP

        /// <summary>
        /// speedTarget, transSpeed and speedTransTime form one easing: UpdateSpeed lerps from
        /// transSpeed to speedTarget as speedTransTime grows, so BoostStart and BoostEnd reset all
        /// three together.
        /// </summary>
        private float speedTarget;
        /// <summary>
        /// barrelRollStart, barrelRoll and barrelRollVect are set by SetBarrelRoll; Tick clears
        /// barrelRoll once barrelRollDuration has passed since barrelRollStart.
        /// </summary>
        private float barrelRollStart;
        private int barrelRoll;
        private Vector3 barrelRollVect;
        /// <summary>
        /// Target Euler angles in degrees that UpdateInput writes and UpdateRotation eases the mesh
        /// toward.
        /// </summary>
        private Vector3 desiredRot;

        public float startPitchAngle = 0.5f;

        public delegate void OnBoostUpdated(float newValue, bool bBoosting);

        /// <summary>
        /// Invoked directly by AddBoost and by FlyState, so a handler must be assigned before those
        /// run.
        /// </summary>
        public OnBoostUpdated onBoostUpdated;
        private GameObject trail;
        private bool bLeftRoll;
        private bool bRightRoll;
        private Vector3 lastPosition;
        /// <summary>
        /// lastPosition and lastUpdateDelta are written by UpdatePosition and read by
        /// GetAbsoluteSpeed to measure speed from actual movement.
        /// </summary>
        private float lastUpdateDelta;
        private float camDistance;
        /// <summary>
        /// camDistanceStart and camDistanceTarget bound the camera distance lerp in UpdateSpeed,
        /// sharing the speed lerp's ratio.
        /// </summary>
        private float camDistanceStart;
        private float camDistanceTarget;
        private float speedTransTime;
        private float transSpeed;

        public LayerMask altitudeRayMask;
        /// <summary>
        /// Counts down from fadeInInputTime to 0 in Tick; UpdateInput scales input by the elapsed
        /// share, so control ramps in at the start of flight.
        /// </summary>
        private float fadeInInput;
        /// <summary>
        /// Camera position before the last UpdateCamera move; FlyState.Update pins the camera here
        /// while deltaTime is 0.
        /// </summary>
        private Vector3 lastCamLoc;
        private Vector3 camLookAtPoint;
        private float normalizedPitch;
        private float normalizedRoll;
        private float normalizedSpeed;
        /// <summary>
        /// Set once per flight in FlyState.Begin to map measured speed into normalizedSpeed.
        /// </summary>
        private float minPossibleSpeed, maxPossibleSpeed;

        /// <summary>
        /// Chooses which input axes UpdateInput applies; DISABLED leaves desiredRot unchanged, and
        /// FlyState.End restores BOTH.
        /// </summary>
        public EInputMode inputMode = EInputMode.BOTH;
        /// <summary>
        /// Scratch target built by UpdateInput, copied into desiredRot and zeroed at the end of
        /// each Tick.
        /// </summary>
        private Vector3 inputRot = Vector3.zero;

        #endregion
        
        // Audio
        
        [SerializeField][HideInInspector] private AudioSource boostStartAudio;
        [SerializeField][HideInInspector] private AudioSource pickupAudio;

        // Particles

        private ParticleSystem pickupParticles;

        private ProceduralAnimatorTarget cameraProceduralAnimatorTarget;
        protected AnimatorStateMachine animatorStateMachine;

        /// <summary>
        /// Resolves child objects by path and checks required references, calling the base first.
        /// actionCameraPoints is rebuilt from scratch on each run, and AssertTrue requires the
        /// action camera node to have at least one child before any are added.
        /// </summary>
        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            base.OnValidation(resultHandler);

            menuObservationPoint = this.GetElement<Transform>("*/Menu Observation Point");
            missionCameraStartPoint = this.GetElement<Transform>("*/Mission Camera Start Point");
            respawnCameraPoint = this.GetElement<Transform>("*/Respawn Camera Point");

            var _actionCameraPoints = this.GetElement<Transform>("*/Action Camera Points");

            if (_actionCameraPoints != null)
            {
                actionCameraPoints = new List<Transform>();

                if (AssertTrue(_actionCameraPoints.childCount > 0, "You need at least one child node for Action Camera Points"))
                    foreach (Transform actionCameraPoint in _actionCameraPoints)
                        actionCameraPoints.Add(actionCameraPoint);
            }

            TailfinDecalMesh = this.GetElement<SkinnedMeshRenderer>("*/CysatecDecalMesh");
            WingDecalMesh = this.GetElement<SkinnedMeshRenderer>("*/CysatecDecalWingMesh");
            BaseMesh = this.GetElement<SkinnedMeshRenderer>("*/CysatecBaseMesh");

            // The afterburner particle object is switched on and off as a whole to show boost and
            // menu trails.
            trail = GetElement<ParticleSystem>("*/Afterburner").gameObject;
            AssertNotNull(gameCamera, "Camera");
            AssertNotNull(cameraDef, "Camera Definition");
            AssertNotNull(controlDef, "Controller Definition");

            // The same AccelInput component feeds the menu bob and flight; UpdateSensitivity needs
            // it.
            inputInterface = GetComponent<AccelInput>();
            editorInputInterface = GetComponent<EditorInput>();

            vignetteAnimator = this.GetElement<Animator>("*/Camera");
            boostStartAudio = this.GetElement<AudioSource>("*/Boost Start SFX");
            beepWarning_SFX = this.GetElement<AudioSource>("*/WarningBeep_SFX");

            pickupAudio = GetElement<AudioSource>("*/Pickup SFX");
            pickupParticles = GetElement<ParticleSystem>("*/Pickup Particles");
            
            cameraProceduralAnimatorTarget = GetElement<ProceduralAnimatorTarget>("*/Camera");
            
            animatorStateMachine = GetElement<AnimatorStateMachine>("*/Animation Node");
           
        }

        /// <summary>
        /// Turning unlimited boost on or off also empties the tank.
        /// </summary>
        public void SetUnlimitedBoost(bool value)
        {
            boostUnlimited = value;
            boostTank = 0;
        }

        /// <summary>
        /// Adds, then clamps to 1: with 0.6 in the tank, adding 0.5 gives 1.1, clamped to 1, which
        /// lets BoostStart proceed.
        /// </summary>
        public void AddBoost(float amt)
        {
            boostTank = Mathf.Clamp(boostTank += amt, 0, 1);
            onBoostUpdated(boostTank, isBoosting);
        }

        /// <summary>
        /// Unlike AddBoost, this does not raise onBoostUpdated.
        /// </summary>
        public void SubBoost(float amt)
        {
            boostTank = Mathf.Clamp(boostTank -= amt, 0, 1);
        }

        public void OnLeftRollDown()
        {
            bLeftRoll = true;
        }

        /// <summary>
        /// bDouble does not affect the result; releasing only clears the held flag that UpdateInput
        /// reads.
        /// </summary>
        public void OnLeftRollUp(bool bDouble)
        {
            bLeftRoll = false;
        }

        public void OnRightRollDown()
        {
            bRightRoll = true;
        }

        public void OnRightRollUp(bool bDouble)
        {
            bRightRoll = false;
        }

        /// <summary>
        /// Records direction and start time, and stores the mesh's right vector flattened onto the
        /// horizontal plane and normalized.
        /// </summary>
        private void SetBarrelRoll(int dir)
        {
            barrelRoll = dir;
            barrelRollStart = Time.time;
            barrelRollVect = mesh.right;
            barrelRollVect.y = 0;
            barrelRollVect.Normalize();
        }

        public void OnBoost()
        {
            BoostStart();
        }

        /// <summary>
        /// Only unlimited boost ends here; a limited boost runs until Tick drains the tank.
        /// </summary>
        public void OnBoostCancel()
        {
            if (boostUnlimited)
                BoostEnd();
        }

        /// <summary>
        /// Ignored while already boosting or unless the tank is exactly full. Starts the speed and
        /// camera distance easing from their current values so the change is smooth.
        /// </summary>
        public void BoostStart()
        {
            if (isBoosting == true || boostTank != 1)
                return;

            trail.SetActive(true);
            transSpeed = speed;
            camDistanceStart = camDistance;
            camDistanceTarget = cameraDef.camDistanceBoost;
            speedTarget = controlDef.speedBoost;
            speedTransTime = 0;
            isBoosting = true;
            boostStartAudio.Play();
        }

        /// <summary>
        /// Eases back from the current speed and distance to base values; the tank is left as is.
        /// </summary>
        public void BoostEnd()
        {
            trail.SetActive(false);
            camDistanceStart = camDistance;
            camDistanceTarget = cameraDef.camDistanceBase;
            speedTarget = controlDef.speedBase;
            transSpeed = speed;
            isBoosting = false;
            speedTransTime = 0;
        }

        public void ClearParticleEffects()
        {
            ToggleEmmision(pickupParticles, false);
        }

        /// <summary>
        /// The coroutine plays the pickup sound and starts the particles, then ends at once.
        /// </summary>
        internal void Pickup() => StartCoroutine(PickupEffect());

        IEnumerator PickupEffect()
        {
            pickupAudio.Play();
            ToggleEmmision(pickupParticles, true);
            yield break;
        }

        private void ToggleEmmision(ParticleSystem system, bool value)
        {
            // Play(true) also starts child particle systems.
            if (value) 
                system.Play(true);
            else 
                system.Stop();
        }

        public override void SetPositionOnMission(float position, float offset)
        {
            base.SetPositionOnMission(position, offset);
            // Captures the new mesh orientation as the rotation target so UpdateRotation does not
            // swing back toward the previous one.
            desiredRot = mesh.rotation.eulerAngles;
        }

        public void ResetCamera()
        {
            gameCamera.transform.position = respawnCameraPoint.position;
            gameCamera.transform.rotation = respawnCameraPoint.rotation;
        }

        /// <summary>
        /// Throws UnityException when no input interface was found during validation.
        /// </summary>
        public void UpdateSensitivity()
        {
            if (inputInterface != null) 
                inputInterface.SetSensitivity(saveSettings.sensitivity);
            else 
                throw new UnityException("Derp");
        }

        /// <summary>
        /// Gives every PlayerVehicleState, subclasses included, this vehicle as its entity before
        /// it runs; other states pass through unchanged.
        /// </summary>
        protected override IState OnVerifyState(IState state)
        {
            state = base.OnVerifyState(state);

            switch (state) 
            {
                case PlayerVehicleState cysatecState:
                {
                    cysatecState.entity = this;
                    break;
                }
            }
            
            return state;
        }

        public override void AssignMission(MissionRoot mission)
        {
            base.AssignMission(mission);

            missionObservationPoint = mission.observationPoint;
        }

        public void MenuIdle()
        {
            stateMachine.ChangeState(new MenuIdleState());
        }

        public void MenuFlyOff(Action onComplete = null)
        {
            stateMachine.ChangeState(new MenuFlyOffState(onComplete));
        }

        public void MissionBeginIdle()
        {
            stateMachine.ChangeState(new MissionBeginIdleState());
        }

        /// <summary>
        /// Tells the mission to reset boost and stop play before switching to the explosion camera.
        /// </summary>
        public void Explode()
        {
            assignedMission.onResetBoost.Invoke();
            assignedMission.onPlaying.Invoke(false);

            stateMachine.ChangeState(new ExplodeState());
        }

        public override void Idle()
        {
            assignedMission.onPlaying.Invoke(false);
            stateMachine.ChangeState(new IdleState());
        }

        public void MissionStartSequence(float forwardSpeed, int cameraAngles, float cameraChangeInterval, Action onComplete)
        {
            stateMachine.ChangeState(new MissionStartSequenceState(forwardSpeed, cameraAngles, cameraChangeInterval, onComplete));
        }

        public void Fly(bool bShowHUD = true)
        {
            assignedMission.onPlaying.Invoke(bShowHUD);
            
            stateMachine.ChangeState(new FlyState());
        }

        /// <summary>
        /// Units per second from the last UpdatePosition step: 2 units moved over 0.02 s gives 100.
        /// Returns 0 if lastPosition is the zero vector or no delta has been recorded.
        /// </summary>
        public float GetAbsoluteSpeed()
        {
            if (lastPosition == Vector3.zero || lastUpdateDelta == 0)
                return 0;

            return ((transform.position - lastPosition) / lastUpdateDelta).magnitude;
        }

        /// <summary>
        /// Moves and turns the visual mesh back onto the vehicle root without moving the root.
        /// </summary>
        public void ResetRotation()
        {
            MeshTrans.localPosition = Vector3.zero;
            MeshTrans.localRotation = Quaternion.identity;
        }

        #region Internal Stuff

        private class PlayerVehicleState : State<PlayerVehicle>
        {
        }

        /// <summary>
        /// Begin builds a new ChainReaction from Sequence each time, so entering the state again
        /// restarts the sequence from its start; Update advances it.
        /// </summary>
        private class SequentialPlayerVehicleState : PlayerVehicleState
        {
            private ChainReaction chainReaction;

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

            /// <summary>
            /// Iterator bodies run lazily, so a subclass's Sequence starts only when first
            /// advanced, after its Begin has finished.
            /// </summary>
            protected virtual IEnumerable Sequence()
            {
                yield break;
            }
        }

        /// <summary>
        /// Menu pose: puts the vehicle at the origin, places the camera at the menu observation
        /// point, and gives the mesh a Perlin-noise hover.
        /// </summary>
        private class MenuIdleState : PlayerVehicleState
        {
            public override void Begin()
            {
                base.Begin();

                entity.transform.position = Vector3.zero;
                entity.transform.rotation = Quaternion.identity;

                entity.cameraProceduralAnimatorTarget.overrideWeight = true;
                entity.cameraProceduralAnimatorTarget.overrideWeightValue = 0;
                
                entity.gameCamera.transform.position = entity.menuObservationPoint.position;
                entity.gameCamera.transform.rotation = entity.menuObservationPoint.rotation;

                entity.trail.SetActive(true);

                entity.ClearTrailRenderers();
                entity.EnableTrailRenderers(false);
                entity.EnableCameraStretchedParticles(false);
                entity.ClearParticleEffects();
            }

            public override void Update()
            {
                base.Update();

                entity.inputInterface.UpdateInput();

                var pitchLerpSpeed = 0.9f;
                var pitchPerlinMulti = 0.1f;
                // PerlinNoise in 0..1, mapped to -1..1 and scaled, gives pitch in about ±0.1; each
                // channel samples a different row (0, 16, 32, 48) so they move independently.
                float pitchTarget = (Mathf.PerlinNoise(Time.time * pitchLerpSpeed, 0) * 2 - 1) * pitchPerlinMulti;

                var rollLerpSpeed = 0.7f;
                var rollPerlinMulti = 0.5f;
                float rollTarget = (Mathf.PerlinNoise(Time.time * rollLerpSpeed, 16) * 2 - 1) * rollPerlinMulti;

                var speedLerpSpeed = 1f;
                var speedPerlinMulti = 0.75f;
                // Speed stays between 0.25 and 1.0 (0.25 plus up to 0.75).
                float speedTarget = 0.25f + Mathf.PerlinNoise(Time.time * speedLerpSpeed, 32) * speedPerlinMulti;

                var complexityLerpSpeed = 3f;
                float complexityTarget = Mathf.PerlinNoise(Time.time * complexityLerpSpeed, 48);

                entity.UpdateAnimatorParameters(0, pitchTarget, rollTarget, speedTarget, complexityTarget);

                entity.MeshTrans.localPosition = new Vector3(rollTarget * 0.2f, pitchTarget * 0.25f, speedTarget * 0.5f);
                // Tilts up to 1.5° in pitch and 4.5° in roll, plus the player's roll input times
                // maxRollAngle, so the menu plane leans with the controls.
                entity.MeshTrans.localRotation = Quaternion.Euler(-pitchTarget * 15, 0, -rollTarget * 9 - entity.inputInterface.GetInput.z * entity.controlDef.maxRollAngle);
            }

            /// <summary>
            /// Zeroes the animator inputs and mesh offset so the next state starts from a neutral
            /// pose.
            /// </summary>
            public override void End()
            {
                entity.UpdateAnimatorParameters(0, 0, 0, 0, 0);

                entity.MeshTrans.transform.localPosition = Vector3.zero;
                entity.MeshTrans.transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Keeps the menu hover from MenuIdleState's Update while the animator plays the rollout;
        /// onComplete goes to the animator state machine.
        /// </summary>
        private class MenuFlyOffState : MenuIdleState
        {
            private readonly Action onComplete;
            
            public MenuFlyOffState(Action onComplete = null)
            {
                this.onComplete = onComplete;
            }
            
            public override void Begin()
            {
                base.Begin();

                entity.EnableCameraStretchedParticles(false);
                entity.animatorStateMachine.ChangeState("#rollout", onComplete);
            }

            /// <summary>
            /// Does not call the base End, so only the animator reset happens on exit.
            /// </summary>
            public override void End()
            {
                entity.animatorStateMachine.ChangeState("#reset");
            }
        }

        private class MissionBeginIdleState : PlayerVehicleState
        {
            public override void Begin()
            {
                base.Begin();

                entity.cameraProceduralAnimatorTarget.overrideWeight = true;
                entity.cameraProceduralAnimatorTarget.overrideWeightValue = 0;

                // Clears boost before the intro so flight starts empty.
                entity.isBoosting = false;
                entity.boostTank = 0;
                entity.ClearTrailRenderers();
                entity.EnableTrailRenderers(false);
                entity.EnableCameraStretchedParticles(false);
            }

            /// <summary>
            /// Drifts the camera up to 16 units per axis around the observation point, at half of
            /// Time.time so the motion is slow; rotation is copied unchanged.
            /// </summary>
            public override void Update()
            {
                if (entity.missionObservationPoint != null)
                {
                    var multiplier = Time.time * 0.5f;

                    Vector3 add = new Vector3(
                        (Mathf.PerlinNoise(multiplier, 0) * 2 - 1),
                        (Mathf.PerlinNoise(multiplier, 16) * 2 - 1),
                        (Mathf.PerlinNoise(multiplier, 32) * 2 - 1)) * 16f;

                    entity.gameCamera.transform.position = entity.missionObservationPoint.position + add;
                    entity.gameCamera.transform.rotation = entity.missionObservationPoint.rotation;
                }
            }
        }

        private class IdleState : PlayerVehicleState
        {
            public override void Begin()
            {
                base.Begin();

                entity.bRightRoll = false;
                entity.bLeftRoll = false;
                entity.ResetRotation();
                entity.ResetCamera();

                entity.cameraProceduralAnimatorTarget.overrideWeight = true;
                entity.cameraProceduralAnimatorTarget.overrideWeightValue = 0;

                entity.ClearTrailRenderers();
                entity.EnableTrailRenderers(false);
                entity.EnableCameraStretchedParticles(false);
            }

            public override void Update()
            {
                base.Update();
            }
        }

        /// <summary>
        /// Zeroes the procedural camera weight and stops trails, then lets Update fly the camera
        /// off the wreck.
        /// </summary>
        private class ExplodeState : PlayerVehicleState
        {
            public override void Begin()
            {
                base.Begin();
                
                entity.cameraProceduralAnimatorTarget.overrideWeight = true;
                entity.cameraProceduralAnimatorTarget.overrideWeightValue = 0;
                
                entity.ClearTrailRenderers();
                entity.EnableTrailRenderers(false);
                entity.EnableCameraStretchedParticles(false);
            }

            public override void Update()
            {
                base.Update();

                // Camera climbs 75 units per second while staying aimed at the vehicle.
                entity.gameCamera.transform.localPosition += Vector3.up * Time.deltaTime * 75;
                entity.gameCamera.transform.LookAt(entity.transform);
            }
        }

        /// <summary>
        /// Flies the vehicle forward while cutting between action cameras every
        /// cameraChangeInterval seconds, ending on the mission start point.
        /// </summary>
        private class MissionStartSequenceState : SequentialPlayerVehicleState
        {
            private readonly float forwardSpeed;
            private readonly int cameraAngles;
            private readonly float cameraChangeInterval;
            private readonly Action onComplete;

            public MissionStartSequenceState(float forwardSpeed, int cameraAngles, float cameraChangeInterval, Action onComplete)
            {
                this.forwardSpeed = forwardSpeed;
                this.cameraAngles = cameraAngles;
                this.cameraChangeInterval = cameraChangeInterval;
                this.onComplete = onComplete;
            }

            private Deck<Transform> actionCameraDeck;

            public override void Begin()
            {
                base.Begin();

                // The deck is built from actionCameraPoints on each entry and supplies every cut
                // before the last.
                actionCameraDeck = new Deck<Transform>(entity.actionCameraPoints);

                entity.cameraProceduralAnimatorTarget.overrideWeight = true;
                entity.cameraProceduralAnimatorTarget.overrideWeightValue = 0;

                entity.EnableCameraStretchedParticles(false);
                entity.trail.SetActive(true);

                entity.proceduralAnimator.SetInput(entity.proceduralAnimator.GetInputHash("Speed"), 1);
            }

            protected override IEnumerable Sequence()
            {
                base.Sequence();

                entity.ClearTrailRenderers();
                entity.EnableTrailRenderers(true);

                int angleNumber = 0;
                // Starting at the full interval forces a cut on the first pass.
                var accumulatedDeltaTime = cameraChangeInterval;
                var actionCameraTransform = entity.missionCameraStartPoint;
                var noiseAmount = 0f;

                while (true)
                {
                    // Moves along the mesh's forward at forwardSpeed units per second.
                    entity.transform.position += (entity.mesh.forward * forwardSpeed) * Time.deltaTime;

                    if (accumulatedDeltaTime >= cameraChangeInterval)
                    {
                        angleNumber++;

                        // With cameraAngles = 3 and a 2 s interval: a deck shot at 0 s, another at
                        // about 2 s, the start point at about 4 s, and onComplete at about 6 s.
                        // With cameraAngles = 0, onComplete runs on the first pass.
                        if (angleNumber > cameraAngles)
                        {
                            onComplete();
                            yield break;
                        }

                        // The last cut uses the mission start point with almost no shake, so play
                        // begins from a steady view.
                        if (angleNumber == cameraAngles)
                        {
                            actionCameraTransform = entity.missionCameraStartPoint;
                            noiseAmount = 0.01f;
                        }
                        else
                        {
                            actionCameraTransform = actionCameraDeck.Pull();
                            noiseAmount = 0.15f;
                        }

                        // Subtracting rather than resetting keeps leftover time, so cuts do not
                        // drift later frame by frame.
                        accumulatedDeltaTime -= cameraChangeInterval;
                    }

                    var noiseTime = Time.time * 0.5f;
                    // Shake per axis is in ±noiseAmount units.
                    Vector3 positionNoise = new Vector3(Mathf.PerlinNoise(noiseTime, 0) * 2 - 1, Mathf.PerlinNoise(0, noiseTime) * 2 - 1, Mathf.PerlinNoise(noiseTime, noiseTime) * 2 - 1) * noiseAmount;

                    entity.gameCamera.transform.position = actionCameraTransform.transform.position + positionNoise;
                    entity.gameCamera.transform.LookAt(entity.mesh);

                    // Rotation
                    Quaternion rotationNoise = Quaternion.Euler(0, 0, -2.5f + Mathf.PerlinNoise(noiseTime, 0) * 5f);
                    // The final orientation is the camera point's rotation plus a roll of -2.5° to
                    // +2.5° from Perlin noise.
                    entity.gameCamera.transform.rotation = actionCameraTransform.transform.rotation;
                    entity.gameCamera.transform.localRotation *= rotationNoise;

                    accumulatedDeltaTime += Time.deltaTime;
                    // Each pass hands control back to the ChainReaction driven from Update.
                    yield return null;
                }
            }
        }

        private class FlyState : PlayerVehicleState
        {
            private Vector3 storedCamUpdate = new Vector3();

            /// <summary>
            /// Resets roll flags, boost state, speed and camera easing to base values and reports
            /// the tank to listeners.
            /// </summary>
            public override void Begin()
            {
                base.Begin();

                entity.bRightRoll = false;
                entity.bLeftRoll = false;
                entity.isBoosting = false;
                entity.onBoostUpdated(entity.boostTank, entity.isBoosting);

                entity.cameraProceduralAnimatorTarget.overrideWeight = false;
                entity.fadeInInput = entity.controlDef.fadeInInputTime;
                entity.lastCamLoc = entity.gameCamera.transform.position;
                entity.speedTarget = entity.controlDef.speedBase;
                entity.transSpeed = entity.controlDef.speedBase;
                entity.camDistance = entity.cameraDef.camDistanceBase;
                entity.camDistanceTarget = entity.camDistance;
                entity.camDistanceStart = entity.camDistance;
                entity.speed = entity.controlDef.speedBase;
                entity.trail.SetActive(false);
                entity.inputRot = Vector3.zero;

                // Speed bounds for normalization: with speedBoost 100, speedBase 50,
                // gravitySpeedMod 10 and maxPitchAngle 60 (cos 0.5), max is 95 and min is 55; a
                // measured 75 then normalizes to (75-55)/40 = 0.5.
                entity.maxPossibleSpeed = entity.controlDef.speedBoost - entity.controlDef.gravitySpeedMod * Mathf.Cos(entity.controlDef.maxPitchAngle * Mathf.Deg2Rad);
                entity.minPossibleSpeed = entity.controlDef.speedBase + entity.controlDef.gravitySpeedMod * Mathf.Cos(entity.controlDef.maxPitchAngle * Mathf.Deg2Rad);

                entity.ClearTrailRenderers();
                entity.EnableTrailRenderers(true);
                entity.EnableCameraStretchedParticles(true);

                // Seeds lastPosition so the first GetAbsoluteSpeed measures from here.
                entity.lastPosition = entity.transform.position;
            }

            /// <summary>
            /// Ends any boost, empties the tank, reports 0 to listeners and restores input mode.
            /// Mesh position and rotation are set in world space here, unlike ResetRotation.
            /// </summary>
            public override void End()
            {
                if (entity.isBoosting)
                {
                    entity.BoostEnd();
                }

                entity.boostTank = 0;
                entity.onBoostUpdated(0, false);
                entity.bLeftRoll = false;
                entity.bRightRoll = false;
                entity.inputMode = EInputMode.BOTH;
                entity.MeshTrans.position = Vector3.zero;
                entity.MeshTrans.rotation = Quaternion.identity;
                entity.EnableTrailRenderers(false);
            }

            public override void Update()
            {
                // While paused, holds the camera at its pre-move spot.
                if (Time.deltaTime == 0)
                    entity.gameCamera.transform.position = entity.lastCamLoc;
            }

            /// <summary>
            /// Ordered per tick: update the animator inputs from the pose change, drain boost,
            /// expire barrel roll, then input, rotation, speed, position and camera, each reading
            /// what the step before it wrote.
            /// </summary>
            public override void Tick(float deltaTime)
            {
                base.Tick(deltaTime);

                // Define the normalized pitch and roll BEFORE update rotation so we can compare it against
                // the values after rotation on update;
                float lastFramePitch = entity.normalizedPitch;
                float lastFrameRoll = entity.normalizedRoll;

                // Divisor for per-tick change: a change of 0.02 in normalized pitch or roll
                // saturates the stick value at ±1.
                float nextFramePitchDifference = 0.02f;

                // Gauge StartDistance Over Time
                if (entity.fadeInInput > 0)
                {
                    // Counts the input fade-in down toward 0 and never below it.
                    entity.fadeInInput = Mathf.Clamp(entity.fadeInInput -= deltaTime, 0, entity.controlDef.fadeInInputTime);
                }

                    float pitchSmoothSpeed = 0.05f;

                    // Euler x above 180 is a negative angle, nose up, so 360 - x gives positive
                    // degrees; otherwise -x gives negative degrees for nose down. The previous
                    // value is lerped 5% toward it in degrees and then divided back: with
                    // maxPitchAngle 45, previous 0 and x = 340, the target is 20, the lerp gives
                    // 1, and normalizedPitch becomes about 0.022.
                    if (entity.mesh.localEulerAngles.x > 180f)
                    {
                        // Pitch Up
                        entity.normalizedPitch = Mathf.Lerp(entity.normalizedPitch * entity.controlDef.maxPitchAngle, 360 - entity.mesh.localEulerAngles.x, pitchSmoothSpeed);
                    }
                    else
                    {
                        // Pitch Down
                        entity.normalizedPitch = Mathf.Lerp(entity.normalizedPitch * entity.controlDef.maxPitchAngle, -entity.mesh.localEulerAngles.x, pitchSmoothSpeed);
                    }
                    entity.normalizedPitch /= entity.controlDef.maxPitchAngle;

                    // Same treatment for roll, normalized by modRoll instead of maxPitchAngle.
                    if (entity.mesh.localEulerAngles.z > 180f)
                    {
                        // Roll Left
                        entity.normalizedRoll = Mathf.Lerp(entity.normalizedRoll * entity.controlDef.modRoll, 360 - entity.mesh.localEulerAngles.z, pitchSmoothSpeed);
                    }
                    else
                    {
                        // Roll Right
                        entity.normalizedRoll = Mathf.Lerp(entity.normalizedRoll * entity.controlDef.modRoll, -entity.mesh.localEulerAngles.z, pitchSmoothSpeed);
                    }
                    entity.normalizedRoll /= entity.controlDef.modRoll;

                    // Measured speed is mapped into the min–max band without clamping, so it can
                    // go outside 0..1.
                    entity.normalizedSpeed = entity.GetAbsoluteSpeed();

                    // default speed mix minPossibleSpeed based
                    entity.normalizedSpeed = (entity.normalizedSpeed - entity.minPossibleSpeed);

                    // default speed mix maxPossibleSpeed based
                    entity.normalizedSpeed = (entity.normalizedSpeed / (entity.maxPossibleSpeed - entity.minPossibleSpeed));

                float nextFramePitchStick = (entity.normalizedPitch - lastFramePitch) / nextFramePitchDifference;

                if (nextFramePitchStick > 1)
                    nextFramePitchStick = 1;
                else if (nextFramePitchStick < -1)
                    nextFramePitchStick = -1;

                float nextFrameRollStick = (entity.normalizedRoll - lastFrameRoll) / nextFramePitchDifference;

                if (nextFrameRollStick > 1)
                    nextFrameRollStick = 1;
                else if (nextFrameRollStick < -1)
                    nextFrameRollStick = -1;

                // Pitch and roll rates summed and clamped to 0..1 as a single activity measure.
                float complexity = Mathf.Abs(nextFramePitchStick) + Mathf.Abs(nextFrameRollStick);
                complexity = Mathf.Clamp(complexity, 0, 1);

                entity.UpdateAnimatorParameters(entity.normalizedRoll, nextFramePitchStick, nextFrameRollStick, entity.normalizedSpeed, complexity);

                // A limited tank drains in boostDuration seconds: with 4 s and 0.02 s ticks it
                // drops 0.005 per tick. Once below 0 it is clamped to 0 and the boost ends.
                if (entity.isBoosting)
                {
                    if (!entity.boostUnlimited)
                        entity.boostTank -= deltaTime / entity.controlDef.boostDuration;

                    if (entity.boostTank < 0)
                    {
                        entity.boostTank = 0;
                        entity.isBoosting = false;
                        entity.BoostEnd();
                    }

                    entity.onBoostUpdated(entity.boostTank, entity.isBoosting);
                }

                if (entity.barrelRoll != 0)
                {
                    if (Time.time > entity.barrelRollStart + entity.controlDef.barrelRollDuration)
                    {
                        entity.barrelRoll = 0;
                    }
                }

                entity.inputInterface.UpdateInput();

                UpdateInput(deltaTime);
                UpdateRotation(deltaTime);
                UpdateSpeed(deltaTime);
                UpdatePosition(deltaTime);
                UpdateCamera(deltaTime);

                entity.inputRot = Vector3.zero;
            }

            /// <summary>
            /// Moves the camera a fraction of the gap toward a point set by camDistance along the
            /// mesh's forward and camYOffset along its up: with cameraLagTime 0.2 and 0.02 s ticks,
            /// 10% per tick. It aims at a look-ahead point before moving and stores its pre-move
            /// position.
            /// </summary>
            private void UpdateCamera(float deltaTime)
            {
                // Camera Position Smoothing

                Vector3 newCameraTransform = entity.mesh.position + (entity.mesh.forward * entity.camDistance + (entity.cameraDef.camYOffset * entity.mesh.up));
                Vector3 velocity = (newCameraTransform - entity.lastCamLoc) * (deltaTime * (1 / entity.cameraDef.cameraLagTime));
                storedCamUpdate = entity.gameCamera.transform.position + velocity;
                entity.camLookAtPoint = entity.mesh.position + (entity.mesh.forward * entity.cameraDef.camLookAhead) + entity.mesh.TransformDirection(entity.cameraDef.camLookAtOffset);
                entity.gameCamera.transform.LookAt(entity.camLookAtPoint);
                entity.lastCamLoc = entity.gameCamera.transform.position;
                entity.gameCamera.transform.position = storedCamUpdate;
            }

            /// <summary>
            /// lerpRatio rises from 0 over boostTransitionDuration; Mathf.Lerp clamps it, so speed
            /// and camera distance then hold at their targets.
            /// </summary>
            private void UpdateSpeed(float deltaTime)
            {
                // Smooth Speed
                this.entity.speedTransTime += deltaTime;
                float lerpRatio = this.entity.speedTransTime / this.entity.controlDef.boostTransitionDuration;
                this.entity.speed = Mathf.Lerp(this.entity.transSpeed, this.entity.speedTarget, lerpRatio);

                // Speed Modification
                if (this.entity.mesh.localEulerAngles.z < 180)
                {
                    // Bank beyond maxRollAngle costs speed quadratically: with maxRollAngle 30 and
                    // modRoll 60, a 45° bank gives (15/30)*2 = 1, squared 1, minus turnSpeedMod; a
                    // 60° bank gives 4 times turnSpeedMod. Euler z above 180 is measured as 360 -
                    // z.
                    this.entity.speed = this.entity.speed - (this.entity.controlDef.turnSpeedMod * Mathf.Pow((Mathf.Clamp((this.entity.mesh.localEulerAngles.z - this.entity.controlDef.maxRollAngle), 0, this.entity.controlDef.maxRollAngle) / (this.entity.controlDef.modRoll - this.entity.controlDef.maxRollAngle)) * 2, 2));
                }
                else
                {
                    this.entity.speed = this.entity.speed - (this.entity.controlDef.turnSpeedMod * Mathf.Pow((Mathf.Clamp((360 - this.entity.mesh.localEulerAngles.z - this.entity.controlDef.maxRollAngle), 0, this.entity.controlDef.maxRollAngle) / (this.entity.controlDef.modRoll - this.entity.controlDef.maxRollAngle)) * 2, 2));
                }

                this.entity.camDistance = Mathf.Lerp(this.entity.camDistanceStart, this.entity.camDistanceTarget, lerpRatio);
            }

            /// <summary>
            /// Records position and delta for GetAbsoluteSpeed, moves along forward at speed, then
            /// applies gravity along the same axis: with the nose 30° up (dot 0.5) and
            /// gravitySpeedMod 10, it loses 5 units per second.
            /// </summary>
            private void UpdatePosition(float deltaTime)
            {
                // Update Position
                this.entity.lastPosition = this.entity.transform.position;
                this.entity.lastUpdateDelta = deltaTime;
                this.entity.transform.position = this.entity.transform.position + (this.entity.mesh.forward * this.entity.speed) * deltaTime;
                this.entity.transform.position = this.entity.transform.position - Vector3.Dot(entity.mesh.forward, Vector3.up) * this.entity.mesh.forward * this.entity.controlDef.gravitySpeedMod * deltaTime;
            }

            /// <summary>
            /// Yaw is taken directly from desiredRot; pitch, inverted when the invert setting is
            /// on, and roll ease toward their targets by deltaTime over their lag times, then
            /// MoveTowardsAngle caps each change: a maxPitchRate of 90 at 0.02 s allows 1.8° per
            /// tick.
            /// </summary>
            private void UpdateRotation(float deltaTime)
            {
                // Angle Lerping
               
                float x;
                float y = this.entity.desiredRot.y;
                float z;

                float desiredInversion = !entity.saveSettings.invert ? entity.desiredRot.x : -entity.desiredRot.x;

                x = Mathf.LerpAngle(this.entity.mesh.localEulerAngles.x, desiredInversion, deltaTime / this.entity.controlDef.rotLagPitch);
                z = Mathf.LerpAngle(this.entity.mesh.localEulerAngles.z, this.entity.desiredRot.z, deltaTime / this.entity.controlDef.rotLagRoll);

                // Max Angle Stuff
                x = Mathf.MoveTowardsAngle(this.entity.mesh.localEulerAngles.x, x, this.entity.controlDef.maxPitchRate * deltaTime);
                z = Mathf.MoveTowardsAngle(this.entity.mesh.localEulerAngles.z, z, this.entity.controlDef.maxRollRate * deltaTime);

                this.entity.mesh.localEulerAngles = new Vector3(x, y, z);
            }

            /// <summary>
            /// Turns stick input into desiredRot. The fade factor rises from 0 to 1 as fadeInInput
            /// counts down.
            /// </summary>
            private void UpdateInput(float deltaTime)
            {
                if (this.entity.inputMode == EInputMode.DISABLED)
                    return;

                Vector3 inputPlusBWarmer = this.entity.inputInterface.GetInput;

                inputPlusBWarmer = inputPlusBWarmer * ((this.entity.controlDef.fadeInInputTime - this.entity.fadeInInput) / this.entity.controlDef.fadeInInputTime);

                float verticalInput = inputPlusBWarmer.x;

                if (this.entity.inputMode == EInputMode.VERTICAL || this.entity.inputMode == EInputMode.BOTH)
                {
                    // Pitch gets the fade factor again, and a third time when accelInputFile is
                    // set: halfway through the fade, 0.5 becomes 0.25 or 0.125.
                    verticalInput = verticalInput * ((this.entity.controlDef.fadeInInputTime - this.entity.fadeInInput) / this.entity.controlDef.fadeInInputTime);
                    if (this.entity.accelInputFile != string.Empty)
                        verticalInput *= (this.entity.controlDef.fadeInInputTime - this.entity.fadeInInput) / this.entity.controlDef.fadeInInputTime;

                    // Below maxInputPitch the mapping is linear: with maxInputPitch 0.5 and
                    // maxPitchAngle 45, an input of 0.25 gives 22.5°. At or above it, the sign
                    // selects full pitch.
                    if (Mathf.Abs(verticalInput) < this.entity.controlDef.maxInputPitch)
                    {
                        this.entity.inputRot.x = verticalInput / this.entity.controlDef.maxInputPitch * this.entity.controlDef.maxPitchAngle;
                    }
                    else
                    {
                        this.entity.inputRot.x = verticalInput / Mathf.Abs(verticalInput) * this.entity.controlDef.maxPitchAngle;
                    }
                }
                else
                {
                    // With vertical input off, the current pitch target is kept.
                    this.entity.inputRot.x = this
                        .entity
                        .desiredRot
                        .x;
                }

                if (this.entity.inputMode == EInputMode.HORIZONTAL || this.entity.inputMode == EInputMode.BOTH)
                {
                    // Max Input Values
                    if (Mathf.Abs(inputPlusBWarmer.z) > this.entity.controlDef.maxInputRoll)
                    {
                        inputPlusBWarmer.z = inputPlusBWarmer.z / Mathf.Abs(inputPlusBWarmer.z) * this.entity.controlDef.maxInputRoll;
                    }

                    // Yaw target starts from the current heading and turns in proportion to bank:
                    // full right input gives inputRot.z = -maxRollAngle, a ratio of -1, so yaw
                    // grows by edgeTurnRate*deltaTime.
                    this.entity.inputRot.y = this.entity.mesh.localEulerAngles.y;
                    this.entity.inputRot.z = (inputPlusBWarmer.z / this.entity.controlDef.maxInputRoll) * -this.entity.controlDef.maxRollAngle;
                    this.entity.inputRot.y = this.entity.inputRot.y - ((this.entity.inputRot.z / this.entity.controlDef.maxRollAngle) * (this.entity.controlDef.edgeTurnRate * deltaTime));

                    // Mod Control
                    if (this.entity.bRightRoll)
                    {
                        this.entity.inputRot.z = -this.entity.controlDef.modRoll;

                        if (inputPlusBWarmer.z > 0)
                        {
                            if (this.entity.mesh.localEulerAngles.z > 180)
                                this.entity.inputRot.y = this.entity.inputRot.y + (((inputPlusBWarmer.z / this.entity.controlDef.maxInputRoll) * (this.entity.controlDef.modTurnRate * ((360 - this.entity.mesh.localEulerAngles.z) / (this.entity.controlDef.modRoll)))) * deltaTime);
                            else
                                this.entity.inputRot.y = this.entity.inputRot.y + (((inputPlusBWarmer.z / this.entity.controlDef.maxInputRoll) * (this.entity.controlDef.modTurnRate * ((this.entity.mesh.localEulerAngles.z) / (this.entity.controlDef.modRoll)))) * deltaTime);
                        }
                    }
                    else if (this.entity.bLeftRoll)
                    {
                        this.entity.inputRot.z = this.entity.controlDef.modRoll;

                        if (inputPlusBWarmer.z < 0)
                        {
                            if (this.entity.mesh.localEulerAngles.z > 180)
                                this.entity.inputRot.y = this.entity.inputRot.y + (((inputPlusBWarmer.z / this.entity.controlDef.maxInputRoll) * (this.entity.controlDef.modTurnRate * ((360 - this.entity.mesh.localEulerAngles.z) / (this.entity.controlDef.modRoll)))) * deltaTime);
                            else
                                this.entity.inputRot.y = this.entity.inputRot.y + (((inputPlusBWarmer.z / this.entity.controlDef.maxInputRoll) * (this.entity.controlDef.modTurnRate * ((this.entity.mesh.localEulerAngles.z) / (this.entity.controlDef.modRoll)))) * deltaTime);
                        }
                    }
                }
                else
                {
                    this.entity
                        .inputRot.y = this.entity.desiredRot.y;
                    this.entity
                        .inputRot.z = this.entity.desiredRot.z;
                }

                // Publishes the combined target for UpdateRotation.
                this.entity.desiredRot = this.entity.inputRot;
            }

            /// <summary>
            /// Reads the first three lines of accelInputFile as x, y and z. A line that fails to
            /// parse leaves that axis 0, and further lines are ignored.
            /// </summary>
            public Vector3 GetInputFromFile()
            {
                Vector3 returnedInput = new Vector3(
                    0,
                    0,
                    0);
            int index = 0;

            try
            {
                // Create an instance of StreamReader to read from our file.
                // The using statement also closes the StreamReader.
                using (StreamReader sr = new StreamReader(this.entity.accelInputFile, System.Text.Encoding.Default))
                {
                    string line;

                    // Read lines from the file until the end of
                    // the file is reached.
                    while ((line = sr.ReadLine()) != null)
                    {
                        switch (index)
                        {
                            case 0:
                                float.TryParse(line, out returnedInput.x);
                                break;

                            case 1:
                                float.TryParse(line, out returnedInput.y);
                                break;

                            case 2:
                                float.TryParse(line, out returnedInput.z);
                                break;

                            default:
                                break;
                        }

                        index++;
                    }
                }
            }
            catch (Exception exc)
            {
                // I/O errors are only logged; the vector returned holds whatever was parsed before
                // the failure.
                Debug.Log(exc.Message);
            }

            return returnedInput;
            }
        }
        #endregion
    }
}
