/*
 * Runs a formation flight mission in which the player flies along the mission curve through evenly
 * spaced checkpoints. Three auto vehicles and one ghost vehicle fly in formation on the player,
 * and the final score is the mean adjusted accuracy over all checkpoints. Begin resets the
 * checkpoints, subscribes OnCheckpointHit and spawns the four vehicles into autoVehicles. Sequence
 * then rebuilds the checkpoints, plays the shared start sequence and loops each frame until
 * OnCheckpointHit reports the goal. The handler and the loop share missionComplete,
 * respawnPosition and the counters, and End unsubscribes the handler and disposes the vehicles.
 */
namespace RenvaTra.Modules.CysatecGames.States
{
    using Cysatec.Core.Unlockables;
    using Southgrove.Math;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class FormationGameMode : GameModeBase
    {
        /// <summary>
        /// Set by OnCheckpointHit when the goal checkpoint is reached; this ends the Sequence loop.
        /// </summary>
        private bool missionComplete;
        /// <summary>
        /// Counts every checkpoint event, hit or miss, so the HUD score can treat the checkpoints
        /// still ahead as perfect.
        /// </summary>
        private int numHitCheckpoints;
        /// <summary>
        /// Mission position of the last checkpoint passed. It stays 0 until the first one, so an
        /// early respawn goes back to the start.
        /// </summary>
        private float respawnPosition;
        /// <summary>
        /// Sum of the per-checkpoint accuracies after the 0.15 bonus and clamp, so each term lies
        /// in [0, 1].
        /// </summary>
        private float accumulatedAccuracy;
        /// <summary>
        /// This and the next three counters are only read by Tracking.MissionEnd.
        /// </summary>
        private int crashes;
        private int wrongWays;
        private int checkpointHits;
        private int checkpointMisses;

        /// <summary>
        /// Seconds of flying away from the active checkpoint before the player is put back at
        /// respawnPosition.
        /// </summary>
        private readonly float respawnTime = 5f;

        /// <summary>
        /// Sequence addresses entries 0 to 3 directly, so Begin must add all four vehicles before
        /// Sequence runs.
        /// </summary>
        private List<AutoVehicle> autoVehicles = new List<AutoVehicle>();

        public override MissionType missionType { get { return MissionType.Formation; } }

        public override void Begin()
        {
            base.Begin();

            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            ClearHUDFeedback();

            UpdateFullscreenWarning(0f);

            // Important to restart this if there is a restart
            root.currentMission.hitCheckpoints = 0;
            // Checkpoint progress is reset here as well as the hit count, so a restarted mission
            // starts from checkpoint 0.
            root.currentMission.ClearCheckpoints();
            root.currentMission.InitializeCheckpointsAtIndex(0);
            // The matching unsubscribe is in End.
            root.currentMission.onCheckpointHit += OnCheckpointHit;

            // Seeds 0, 123 and 246 with offset slots 0 to 2 give the three auto vehicles different
            // noise. The ghost uses seed 492 and slot 3, so autoVehicleOffsets needs at least four
            // entries.
            for (int i = 0; i < 3; i++)
            {
                SpawnAutoVehicle(i * 123f, i, root.currentMission.autoVehiclePrefab);
            }
            SpawnAutoVehicle(492f, 3, root.currentMission.ghostVehiclePrefab);

            root.currentMission.ValidateCheckpoints(0f, 200f);
        }

        /// <summary>
        /// Each vehicle is parented under the mission, held idle until the start sequence moves it,
        /// placed at its formation offset and stored in autoVehicles.
        /// </summary>
        private AutoVehicle SpawnAutoVehicle(float noiseSeed, int index, AutoVehicle autoVehiclePrefab)
        {
            AutoVehicle vehicle = GameObject.Instantiate(autoVehiclePrefab);
            vehicle.transform.parent = root.currentMission.transform;
            vehicle.noiseSeed = noiseSeed;
            vehicle.Initialize();
            vehicle.AssignMission(root.currentMission);
            vehicle.Idle();
            vehicle.SetOffset(root.currentMission.autoVehicleOffsets[index]);
            autoVehicles.Add(vehicle);
            return vehicle;
        }

        /// <summary>
        /// Replaces the mission's checkpoints with a new set spaced about checkpointDistance apart
        /// along the curve, then restarts progress at index 0.
        /// </summary>
        private void InitializeCheckpoints()
        {
            root.currentMission.ClearCheckpoints();
            var checkpoints = new List<MissionRoot.CheckpointInfo>();

            // insert checkpoints
            var curve = root.currentMission.curve;

            var pos = 0f;
            var checkpointDistance = 5f;
            // Curve velocity is length per unit of curve parameter, so dividing the distance by
            // the speed gives the parameter step. For example, with a mean speed of 500 each step
            // is 5 / 500 = 0.01, which puts checkpoints at 0.01, 0.02 and so on up to 0.99.
            while (pos < 1f)
            {
                var curveVel = curve.GetVelocity(pos);
                var speed = curveVel.magnitude;
                // The second sample lies a little further ahead, scaled by the frame time.
                // Averaging it with the current speed keeps the step nearer the real arc length
                // where the speed changes along the curve.
                var futureSpeed = curve.GetVelocity(pos + Time.deltaTime * checkpointDistance / speed).magnitude;
                var deltaMeanSpeed = Mathf.Lerp(speed, futureSpeed, 0.5f);

                // Only the first pass has pos at 0, so no checkpoint is placed on the start point.
                if (pos > 0f)
                {
                    checkpoints.Add(new MissionRoot.CheckpointInfo { position = pos.Wrap(0f, 1f) });
                }
                pos += checkpointDistance / deltaMeanSpeed;
            }

            root.currentMission.checkpoints = checkpoints;
            root.currentMission.UpdateMissionCheckpoints();
            root.currentMission.InitializeCheckpointsAtIndex(0);
        }

        /// <summary>
        /// Plays the whole mission: the start sequence, then a per-frame loop that handles crashes
        /// and wrong-way flight, then scoring once missionComplete is set.
        /// </summary>
        protected override IEnumerable Sequence()
        {
            var missionDef = root.currentMission.missionDefinition;
            // This replaces the checkpoints that Begin set up with the curve-spaced set before
            // anything else in the sequence runs.
            InitializeCheckpoints();

            bool isShowingDirectionWarning = false;
            float wrongDirectionTime = 0f;

            float lastUpdateHUDTime = 0;

            float missionTime = 0;

            // All four vehicles are placed on the runway with the player and take part in the
            // start sequence.
            yield return StartSequence(600f, 4, offsetFromGround: false, NPCs: autoVehicles);

            float playerSpeed = root.vehicle.controlDef.speedBase;

            // The formation speed is the player's base speed, read after the start sequence has
            // finished.
            autoVehicles[0].FlyInFormation(playerSpeed, root.vehicle);
            autoVehicles[1].FlyInFormation(playerSpeed, root.vehicle);
            autoVehicles[2].FlyInFormation(playerSpeed, root.vehicle);
            autoVehicles[3].FlyInFormation(playerSpeed, root.vehicle);

            root.vehicle.ResetCollision();
            root.vehicle.Fly(true);
            
            // Sets the previous position to where the player is now, so the first UpdatePlayerInfo
            // measures movement from this point.
            ClearPlayerInfo();

            while (!missionComplete)
            {
                UpdatePlayerInfo();
                // Subtracting 0.25 instead of zeroing keeps the distance updates at a steady
                // real-time rate even when a frame overshoots.
                lastUpdateHUDTime += Time.unscaledDeltaTime;
                if (lastUpdateHUDTime > 0.25f)
                {
                    UpdateHUDDistanceToCheckpoint(distanceToCheckpoint);
                    lastUpdateHUDTime -= 0.25f;
                }

                // After a crash the player waits 1.25 real seconds and is placed back at the last
                // passed checkpoint, then the time scale fades from 0 to 1 over 0.75 s.
                if (root.vehicle.IsColliding())
                {
                    crashes++;
                    root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
                    root.vehicle.Explode();

                    ClearHUDAlert();
                    ClearHUDWarning();

                    // Countdown counts unscaled time, so this wait lasts 1.25 s whatever the time
                    // scale is.
                    yield return Countdown(1.25f);
                    missionTime += 1.25f;
                    root.vehicle.Idle();

                    root.vehicle.SetPositionOnMission(respawnPosition, 0f);
                    root.vehicle.ResetCamera();
                    root.vehicle.ResetCollision();
                    root.vehicle.Fly(true);
                    yield return FadeTimeFromTo(0f, 1f, 0.75f);
                }

                // display warning 

                if (root.currentMission.activeCheckpoint != null)
                {
                    // The heading test uses playerDirection from this frame's UpdatePlayerInfo. A
                    // player who did not move has a zero direction, which counts as not heading
                    // towards the checkpoint.
                    bool headingTowardsCheckpoint =
                        PlayerIsHeadingTowards(root.currentMission.activeCheckpoint.transform.position);
                    if (headingTowardsCheckpoint)
                    {
                        wrongDirectionTime = 0f;

                        if (isShowingDirectionWarning)
                        {
                            isShowingDirectionWarning = false;
                            ClearHUDWarning();
                        }

                        UpdateCountdown(0f);
                    }
                    else
                    {
                        // Wrong-way time uses scaled time, so it does not grow while the time
                        // scale is 0. The warning appears after 0.35 s, and the flag makes
                        // wrongWays count each warning only once.
                        wrongDirectionTime += Time.deltaTime;
                        if (!isShowingDirectionWarning && wrongDirectionTime > 0.35f)
                        {
                            wrongWays++;
                            isShowingDirectionWarning = true;
                            TriggerHUDWarning("Info.WrongWay", 0f);
                        }

                        // After 5 s the player is sent back to respawnPosition with the same reset
                        // and time fade as after a crash, and the timer starts over.
                        if (wrongDirectionTime > respawnTime)
                        {
                            UpdateCountdown(respawnTime);
                            ClearHUDAlert();
                            ClearHUDWarning();

                            root.vehicle.Idle();
                            root.vehicle.SetPositionOnMission(respawnPosition, 0f);
                            root.vehicle.ResetCamera();
                            root.vehicle.ResetCollision();
                            root.vehicle.Fly(true);

                            wrongDirectionTime = 0f;

                            yield return FadeTimeFromTo(0f, 1f, 0.75f);
                        }
                        else
                        {
                            UpdateCountdown(respawnTime - wrongDirectionTime);
                        }
                    }
                }

                yield return null;
            }

            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            ClearHUDFeedback();

            UpdateFullscreenWarning(0f);

            // Dividing by the number of mission checkpoints gives the mean adjusted accuracy; for
            // example, 100 checkpoints summing to 82 give 0.82.
            var accuracy = accumulatedAccuracy / root.currentMission.missionCheckpoints.Count;

            // The thresholds are checked from lowest to highest, so the highest one reached wins.
            // With bronze 0.6, silver 0.75 and gold 0.9, an accuracy of 0.82 gives level 2, and
            // anything below bronze stays 0.
            int achievedBadgeLevel = 0;

            if (accuracy >= missionDef.bronzeScore)
                achievedBadgeLevel = 1;
            if (accuracy >= missionDef.silverScore)
                achievedBadgeLevel = 2;
            if (accuracy >= missionDef.goldScore)
                achievedBadgeLevel = 3;

            Tracking.MissionEnd(root.currentMission.levelIndex,Tracking.MissionResult.Successful, crashes, wrongWays, checkpointHits, checkpointMisses);
            root.currentMission.onMissionCompleted.Invoke(new MissionCompleteData {
                goldScore = missionDef.goldScore, type = root.currentMission.type, levelIndex = root.currentMission.levelIndex, badgeLevel = achievedBadgeLevel, bonus = 0, score = accuracy });
        }

        /// <summary>
        /// Waits the given number of real seconds, yielding once per frame and ignoring
        /// Time.timeScale.
        /// </summary>
        IEnumerable Countdown(float countdown)
        {
            while (countdown > 0f)
            {
                countdown -= Time.unscaledDeltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// An accuracy above 0 counts as a hit, and 0 or below counts as a miss, before the bonus
        /// is added.
        /// </summary>
        private void OnCheckpointHit(Checkpoint checkpoint, float accuracy)
        {
            if (accuracy > 0f)
            {
                checkpointHits++;
            }
            else
            {
                checkpointMisses++;
            }
            // The 0.15 bonus means a miss still adds something to the total: 0 becomes 0.15, -0.2
            // clamps to 0 and 0.9 clamps to 1. The vignette strength is the shortfall from 1.
            accuracy = Mathf.Clamp01(accuracy + 0.15f);
            UpdateFullscreenWarning(1 - accuracy);

            numHitCheckpoints++;
            accumulatedAccuracy += accuracy;
            respawnPosition = checkpoint.positionOnMission;
            var max = root.currentMission.missionCheckpoints.Count;
            // Checkpoints still ahead count as perfect, so the HUD score starts at 1 and can only
            // fall. With 100 checkpoints and two passed at 0.9 and 0.5, it shows (1.4 + 100 - 2) /
            // 100 = 0.994.
            UpdateHUDScore((accumulatedAccuracy + max - numHitCheckpoints) / max);

            if (checkpoint.lapCheckpoint)
            {
                UpdateHUDLapCount(root.currentMission.CurrentLap());
            }

            // The goal ends the loop in Sequence. Every other checkpoint sends out a pulse whose
            // first argument after the position is four times the vehicle's current absolute
            // speed.
            if (checkpoint.id == Checkpoint.ID.Goal)
            {
                missionComplete = true;
            }
            else
            {
                root.currentMission.SpawnPulse("Pulse", checkpoint.positionOnMission, root.vehicle.GetAbsoluteSpeed() * 4, 1.5f);
            }
        }
        private void OnMissionCompleted()
        {
            missionComplete = true;
        }

        /// <summary>
        /// Detaches the checkpoint handler, disposes every spawned vehicle and clears the vignette.
        /// </summary>
        public override void End()
        {
            base.End();
            root.currentMission.onCheckpointHit -= OnCheckpointHit;
            for (int i = 0; i < autoVehicles.Count; i++)
            {
                autoVehicles[i].Dispose();
            }
            UpdateFullscreenWarning(0f);
        }
    }
}
