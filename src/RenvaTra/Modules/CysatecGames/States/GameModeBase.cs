/*
 * Provides the shared behaviour of the game-mode states. Begin checks that the mission matches the
 * mode and starts tracking, and Update drives the vignette chain reaction. The per-frame player
 * info feeds the heading test and the checkpoint distance, and StartSequence and FadeTimeFromTo
 * are coroutine helpers that subclasses yield from inside their Sequence. The many HUD helpers
 * forward to the current mission's events and message delegates, each of which does nothing while
 * that mission or delegate is null.
 */
namespace RenvaTra.Modules.CysatecGames.States
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using RenvaTra.ChainReactions;
    using UnityEngine;
    using Cysatec.Core.Unlockables;

    public abstract class GameModeBase : SequentialBaseState
    {
        /// <summary>
        /// The change in position since the last UpdatePlayerInfo, so it is a distance per frame,
        /// not per second.
        /// </summary>
        protected Vector3 playerVelocity { get; private set; }
        protected Vector3 playerDirection { get; private set; }
        /// <summary>
        /// Keeps its last value while there is no active checkpoint.
        /// </summary>
        protected float distanceToCheckpoint { get; private set; }
        private Vector3 lastPlayerPosition;

        protected List<MissionObjectiveData.Objective> currentMissionObjectives;

        /// <summary>
        /// Created anew in each Begin and advanced in Update, which is what plays the steps queued
        /// by FlashFullscreenWarning.
        /// </summary>
        private ChainReaction fullscreenChainReaction;
        
        public abstract MissionType missionType { get; }

        public override void Begin()
        {
            base.Begin();
            currentMissionObjectives = new List<MissionObjectiveData.Objective>();
            fullscreenChainReaction = new ChainReaction();

            // A mode whose type is None, such as the briefing idle mode, skips the check and runs
            // with any mission. Any other mismatch throws before the mode starts.
            if (missionType != MissionType.None && root.currentMission.type != missionType)
            {
                throw new Exception(string.Format("Trying to run mission '{0}' with the '{1}' game mode. '{0}' is built for the {2} game mode.", root.currentMission.name, missionType.ToString(), root.currentMission.type.ToString()));
            }
            // Free-play missions are never reported to Tracking.
            if (root.currentMission.type != MissionType.FreePlay)
            {
                Tracking.MissionBegin(root.currentMission.levelIndex);
            }
        }

        public override void Update()
        {
            base.Update();
            fullscreenChainReaction.Update();
        }

        /// <summary>
        /// This uses unscaled time because the time scale it sets may be 0. For example, fading 0
        /// to 1 over 0.75 s gives 0.4 after 0.3 s. The final assignment lands exactly on the
        /// target, and a duration of 0 skips the loop.
        /// </summary>
        protected IEnumerable FadeTimeFromTo(float from, float to, float duration)
        {
            float endTime = Time.unscaledTime + duration;
            while (Time.unscaledTime < endTime)
            {
                Time.timeScale = Mathf.Lerp(from, to, 1f - (endTime - Time.unscaledTime) / duration);
                yield return null;
            }
            Time.timeScale = to;
        }

        protected void ClearPlayerInfo()
        {
            // Taking the current position as the previous one makes the next UpdatePlayerInfo
            // measure movement from here.
            lastPlayerPosition = root.vehicle.transform.position;
            playerVelocity = Vector3.zero;
            playerDirection = root.vehicle.transform.forward;
        }

        /// <summary>
        /// Call this once per frame: direction and velocity come from the position difference since
        /// the last call. If the vehicle did not move, the normalized direction is the zero vector.
        /// </summary>
        protected void UpdatePlayerInfo()
        {
            var position = root.vehicle.transform.position;
            var velocity = position - lastPlayerPosition;

            playerVelocity = velocity;
            playerDirection = playerVelocity.normalized;
            lastPlayerPosition = position;

            if (root.currentMission.activeCheckpoint != null)
            {
                var checkpointPosition = root.currentMission.activeCheckpoint.transform.position;

                // Pillar checkpoints are measured in the horizontal plane only, so the player's
                // height does not add to the distance.
                if (root.currentMission.activeCheckpoint is PillarCheckpoint)
                {
                    position.y = 0;
                    checkpointPosition.y = 0;
                }
                distanceToCheckpoint = Vector3.Distance(position, checkpointPosition);
            }
        }

        /// <summary>
        /// This returns true when the target lies within 90 degrees of the last movement direction,
        /// because the dot product is then positive. A zero direction gives false.
        /// </summary>
        protected bool PlayerIsHeadingTowards(Vector3 position)
        {
            var playerPosition = root.vehicle.transform.position;
            var desiredDirection = (position - playerPosition).normalized;
            var alignment = Vector3.Dot(desiredDirection, playerDirection);
            return alignment > 0;
        }

        protected Vector3 GroundLevel(Vector3 position)
        {
            RaycastHit hit;
            // The ray starts 10000 units above the point and uses the vehicle's altitude mask. If
            // nothing is hit, ground level is taken as y = 0.
            if (Physics.Raycast(position + 10000f * Vector3.up, Vector3.down, out hit, Mathf.Infinity, (int)root.vehicle.altitudeRayMask))
            {
                return new Vector3(position.x, hit.point.y, position.z);
            }
            return new Vector3(position.x, 0f, position.z);
        }


        /// <summary>
        /// Runway length divided by base speed gives the duration. For example, 600 at speed 100
        /// takes 6 s, and with 4 camera angles the camera changes every 1.5 s. The player and any
        /// NPCs are placed at the same runway offset, and the routine yields until the vehicle's
        /// completion callback sets the flag.
        /// </summary>
        protected IEnumerable StartSequence(float runway, int cameraAngles, bool offsetFromGround = false, float offsetFromGroundDistance = 0f, List<AutoVehicle> NPCs = null)
        {
            float runwaySpeed = root.vehicle.controlDef.speedBase;
            float runwayDuration = runway / runwaySpeed;
            float cameraChangeInterval = runwayDuration / cameraAngles;
            bool missionStartSequenceIsComplete = false;

            root.vehicle.Idle();
            root.vehicle.SetPositionOnMission(0f, -runway);

            if (NPCs != null)
            {
                for (int i = 0; i < NPCs.Count; i++)
                {
                    // NPCs are lifted off the ground before the player is, and each one then
                    // follows the player's transform during the start sequence.
                    NPCs[i].SetPositionOnMission(0, -runway);
                    if (offsetFromGround)
                    {
                        NPCs[i].transform.position = GroundLevel(NPCs[i].transform.position) + Vector3.up * offsetFromGroundDistance;
                    }
                }
            }
            if (offsetFromGround)
            {
                root.vehicle.transform.position = GroundLevel(root.vehicle.transform.position) + Vector3.up * offsetFromGroundDistance;
            }
            root.vehicle.MissionStartSequence(runwaySpeed, cameraAngles, cameraChangeInterval, delegate
            {
                missionStartSequenceIsComplete = true;
            });

            if (NPCs != null)
            {
                for (int i = 0; i < NPCs.Count; i++)
                {
                    NPCs[i].MissionStartSequence(root.vehicle.transform);
                }
            }
            while (!missionStartSequenceIsComplete)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Shows the stored objectives again. Missile-lock objectives set the lock value to 3
        /// instead of showing a message.
        /// </summary>
        protected void ReloadMissionObjectives()
        {
            if (currentMissionObjectives.Count > 0)
            {
                for (int i = 0; i < currentMissionObjectives.Count; i++)
                {
                    if (!currentMissionObjectives[i].isMissileLock)
                    {
                        ShowGameObjective(currentMissionObjectives[i].msgType, currentMissionObjectives[i].Message, currentMissionObjectives[i].displayDuration);
                    }
                    else
                    {
                        UpdateMissileLock(3);
                    }
                }
            }
        }
        /// <summary>
        /// Only Alert, Information and Warning are handled, so any other message type shows
        /// nothing.
        /// </summary>
        protected void ShowGameObjective(MissionRoot.GameMessageTypes type, string msg, float duration)
        {
            switch (type)
            {
                case MissionRoot.GameMessageTypes.Alert:
                    TriggerHUDAlert(msg, duration);
                    break;
                case MissionRoot.GameMessageTypes.Information:
                    TriggerHUDMessage(msg, duration);
                    break;
                case MissionRoot.GameMessageTypes.Warning:
                    TriggerHUDWarning(msg, duration);
                    break;
            }
            
        }
        protected void UpdateMissileLock(int val = 0)
        {
            root.currentMission.onUpdateMissileLock.Invoke(val);
        }
        /// <summary>
        /// Sets the vignette blend directly and then notifies any fullscreen-warning listener with
        /// the same amount.
        /// </summary>
        protected void UpdateFullscreenWarning(float amount, float time = 0)
        {
            root.vehicle.vignetteAnimator.SetFloat("Blend", amount);
            if (root.currentMission != null && root.currentMission.onFullscreenWarning != null)
            {
                root.currentMission.onFullscreenWarning(amount);
            }
        }
        /// <summary>
        /// Queues three steps with blends of 1, 2/3 and 1/3, each followed by a delay of a third of
        /// the time, then a final step back to 0. With the default 1.5 s each step lasts 0.5 s.
        /// </summary>
        protected void FlashFullscreenWarning(float amount, float time = 1.5f)
        {
            for (int i = 1; i < 4; i++)
            {
                // A loop-local copy is needed because every lambda would otherwise capture the
                // single shared loop variable and see its final value.
                int tempi = i;
                fullscreenChainReaction.AddAction(()=> {
                    Debug.Log("In Action" + tempi);
                    root.vehicle.vignetteAnimator.SetFloat("Blend", Mathf.Clamp((4 - tempi) / 3f, 0.0f, 1.0f));
                });
                fullscreenChainReaction.AddDelay(time / 3f);
            }
            fullscreenChainReaction.AddAction(() => root.vehicle.vignetteAnimator.SetFloat("Blend", 0f));
        }
        protected void UpdateHUDScore(float score)
        {
            if (root.currentMission != null)
            {
                root.currentMission.onScoreUpdated.Invoke(score);
            }
        }
        protected void UpdateHUDStealth(int index, float pointRatio)
        {
            if (root.currentMission != null)
            {
                root.currentMission.onAltitudeUpdate.Invoke(index, pointRatio);
            }
        }
        protected void UpdateHUDLapCount(int lapNum, float lapTime = 0f)
        {
            if (root.currentMission != null)
            {
                root.currentMission.onLapUpdate.Invoke(lapNum, lapTime);
            }
        }

        protected void UpdateHUDTargetTime(float time)
        {
            if (root.currentMission != null)
            {
                root.currentMission.onTargetTimeUpdated.Invoke(time);
            }
        }
        protected void TriggerHUDTargetTimeFailed()
        {
            if (root.currentMission != null)
            {
                root.currentMission.onTargetTimeExpired.Invoke();
            }
        }
        /// <summary>
        /// Each Trigger helper below sends its text with one message type, and the matching Clear
        /// helper removes the messages of that type.
        /// </summary>
        protected void TriggerHUDMessage(string message, float duration = 0.5f)
        {
            if (root.currentMission != null && root.currentMission.sendGameMessageDelegate != null)
            {
                root.currentMission.sendGameMessageDelegate(message, MissionRoot.GameMessageTypes.Information, duration, null);
            }
        }
        protected void ClearHUDMessage()
        {
            if (root.currentMission != null && root.currentMission.removeGameMessageDelegate != null)
            {
                root.currentMission.removeGameMessageDelegate(MissionRoot.GameMessageTypes.Information);
            }
        }
        protected void TriggerHUDWarning(string message, float duration = 0.5f)
        {
            if (root.currentMission != null && root.currentMission.sendGameMessageDelegate != null)
            {
                root.currentMission.sendGameMessageDelegate(message, MissionRoot.GameMessageTypes.Warning, duration, null);
            }
        }
        protected void ClearHUDWarning()
        {
            if (root.currentMission != null && root.currentMission.removeGameMessageDelegate != null)
            {
                root.currentMission.removeGameMessageDelegate(MissionRoot.GameMessageTypes.Warning);
            }
        }
        protected void TriggerHUDAlert(string message, float duration = 0.5f)
        {
            if (root.currentMission != null && root.currentMission.sendGameMessageDelegate != null)
            {
                root.currentMission.sendGameMessageDelegate(message, MissionRoot.GameMessageTypes.Alert, duration, null);
            }
        }
        protected void ClearHUDAlert()
        {
            if (root.currentMission != null && root.currentMission.removeGameMessageDelegate != null)
            {
                root.currentMission.removeGameMessageDelegate(MissionRoot.GameMessageTypes.Alert);
            }
        }
        protected void TriggerHUDFeedback(string message, float duration = 0.5f, MissionRoot.OptionalMessageInfo optional = null)
        {
            if (root.currentMission != null && root.currentMission.sendGameMessageDelegate != null)
            {
                root.currentMission.sendGameMessageDelegate(message, MissionRoot.GameMessageTypes.Feedback, duration, optional);
            }
        }
        protected void ClearHUDFeedback()
        {
            if (root.currentMission != null && root.currentMission.removeGameMessageDelegate != null)
            {
                root.currentMission.removeGameMessageDelegate(MissionRoot.GameMessageTypes.Feedback);
            }
        }
        protected void UpdateCountdown(float time)
        {
        }
        protected void UpdateHUDDistanceToCheckpoint(float distance)
        {
            if (root.currentMission != null)
            {
                root.currentMission.onCheckpointDistanceUpdate.Invoke(distance);
            }
        }
        /// <summary>
        /// Raised only when the mission has listeners on its miss event.
        /// </summary>
        protected void TriggerCheckpointMissed(Checkpoint checkpoint)
        {
            if (root.currentMission.onCheckpointMiss != null)
            {
                root.currentMission.onCheckpointMiss.Invoke(checkpoint);
            }
        }
    }
}
