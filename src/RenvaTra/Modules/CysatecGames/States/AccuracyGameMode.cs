/*
 * Runs an accuracy mission in which the player has lives and earns points for how precisely each
 * checkpoint is passed. Begin resets the HUD and checkpoints and subscribes OnCheckpointHit,
 * Sequence runs the frame loop, and End removes the subscription. The loop and the callback share
 * state: the callback sets missionComplete on the goal, records respawnPosition, adds band points
 * to score and takes a life on a miss, while the loop takes lives for crashes or long wrong-way
 * flight and fails the mission once lives drops below zero. On success, a time bonus is added if
 * the target time was kept, and the total picks the badge.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using RenvaTra.Applications;
using Cysatec.Core.Unlockables;

using AudioType = RenvaTra.Applications.AudioType;

namespace RenvaTra.Modules.CysatecGames.States
{
    public class AccuracyGameMode : GameModeBase
	{
		/// <summary>
		/// One accuracy band. Both ends of the range are inclusive, so a boundary value such as 0.2
		/// matches two bands, and the lookup in OnCheckpointHit takes the first one in list order
		/// (0.2 scores 15, not 25).
		/// </summary>
		private struct ScoreInfo
		{
			public float minAccuracy;
			public float maxAccuracy;
			public int score;
			public float boostBonus;

			public string message;
			public string animTag;
			public string feedbackEffect;

			public bool IsAccuracy(float accuracy)
			{
				return accuracy >= minAccuracy && accuracy <= maxAccuracy;
			}
		}

		/// <summary>
		/// Bands in ascending order covering 0 to 1; an accuracy above 1.0 matches none of them.
		/// </summary>
		readonly List<ScoreInfo> scoreInfos;

		// Time to wait before vehicle is respawned.
		float respawnTime;

        /// <summary>
        /// Set only by OnCheckpointHit when the goal checkpoint is reached; the Sequence loop ends
        /// on the next check.
        /// </summary>
        bool missionComplete;

        /// <summary>
        /// Sum of band points from checkpoints; the time bonus is added only when the mission
        /// result is built.
        /// </summary>
        int score;

        // The position on the mission the player respawns at when it fails.
		float respawnPosition;
		// Time taken by the player to complete the mission.
		float missionTime;
        // Player's remaining lives.
        int lives;
        // Flag to determine if the vehicle has a missile lock on it.
        bool bMissileLock;
        // Time to wait before transitioning to the results screen given a failure condition.
        float failureWait;

        // Accuracy metrics.
        int crashes;
        /// <summary>
        /// Counted once for each wrong-way warning shown, not for each frame spent heading away.
        /// </summary>
        int wrongWays;
        /// <summary>
        /// Checkpoints passed with accuracy above zero; zero or below counts as a miss instead.
        /// </summary>
        int checkpointHits;
        int checkpointMisses;

        public AccuracyGameMode()
        {
            scoreInfos = new List<ScoreInfo>
            {
                new ScoreInfo {
                    minAccuracy = 0.0f,
                    maxAccuracy = 0.2f,
                    score = 15,
                    boostBonus = 0.15f,
                    message = "Info.FeedbackLevel1",
                    animTag = "#feedbackLevel1",
                    feedbackEffect = "Checkpoint Ding",
                },
                new ScoreInfo {
                    minAccuracy = 0.2f,
                    maxAccuracy = 0.5f,
                    score = 25,
                    boostBonus = 0.25f,
                    message = "Info.FeedbackLevel2",
                    animTag = "#feedbackLevel2",
                    feedbackEffect = "Checkpoint Ding",
                },
                new ScoreInfo {
                    minAccuracy = 0.5f,
                    maxAccuracy = 0.75f,
                    score = 35,
                    boostBonus = 0.35f,
                    message = "Info.FeedbackLevel3",
                    animTag = "#feedbackLevel3",
                    feedbackEffect = "Checkpoint Ding",
                },
                new ScoreInfo {
                    minAccuracy = 0.75f,
                    maxAccuracy = 1.0f,
                    score = 50,
                    boostBonus = 0.5f,
                    message = "Info.FeedbackLevel4",
                    animTag = "#feedbackLevel4",
                    feedbackEffect = "Checkpoint Ding Perfect",
                },
            };

            // Also the limit on continuous wrong-direction time: heading away for more than 5
            // seconds costs a life and forces a respawn.
            respawnTime = 5.0f;
            // Measured in unscaled time by Countdown, so the failure delay still runs if the time
            // scale is slowed.
            failureWait = 1.5f;
        }

        public override MissionType missionType
        {
            get { return MissionType.Accuracy; }
        }

		/// <summary>
		/// The handler added here must be removed in End; calling Begin twice without End would
		/// subscribe it twice and count every checkpoint hit double.
		/// </summary>
		public override void Begin()
		{
			base.Begin();

			ClearHUDAlert();
			ClearHUDWarning();
			ClearHUDMessage();
			ClearHUDFeedback();
			UpdateFullscreenWarning(0.0f, 0.0f);

            // Reset before the checkpoints are rebuilt, because OnCheckpointHit compares this
            // counter with objective indices and with 1 to skip the pulse and the boost.
            root.currentMission.hitCheckpoints = 0;

			root.currentMission.ClearCheckpoints();
			root.currentMission.InitializeCheckpointsAtIndex(0, false);
			root.currentMission.onCheckpointHit += OnCheckpointHit;
            root.currentMission.ValidateCheckpoints(0.0f, 200.0f);
		}

		protected override IEnumerable Sequence()
		{
            MissionDefinition missionDef = root.currentMission.missionDefinition;
            // Stays true until missionTime reaches timeToBeat and never becomes true again, so
            // going over the target even once forfeits the bonus.
            bool getTimeBonus = true;

			bool isShowingDirectionWarning = false;
			float wrongDirectionTime = 0.0f;

            float lastUpdateHUDTime = 0f;

            // Failure triggers only when lives is below zero, so with 3 lives the player survives
            // three losses (3→2→1→0) and fails on the fourth (-1).
            root.currentMission.onSendLivesUpdate(lives = 3);

			yield return StartSequence(600.0f, 4, false);

			root.vehicle.ResetCollision();
			root.vehicle.Fly(true);

			// Reset after the start sequence, so time spent in the countdown does not count toward
			// the target time.
			missionTime = 0.0f;

			UpdateHUDTargetTime(root.currentMission.missionDefinition.timeToBeat);
			UpdateHUDScore(0.0f);

			ClearPlayerInfo();

			// One pass per frame through the yield at the end; the loop itself never sets
			// missionComplete, only the checkpoint callback does.
			while(!missionComplete)
			{
                // Lives can also drop below zero inside OnCheckpointHit after a miss; in that case
                // the else branch fails the mission on the next frame.
                if(lives >= 0) // Player still has lives
                {
                    UpdatePlayerInfo();

                    // Uses unscaled time so the distance readout refreshes four times per second
                    // even while the time scale changes. Subtracting 0.25 keeps the remainder: an
                    // accumulated 0.3 leaves 0.05 for the next interval.
                    lastUpdateHUDTime += Time.unscaledDeltaTime;
                    if(lastUpdateHUDTime > 0.25f)
                    {
                        UpdateHUDDistanceToCheckpoint(distanceToCheckpoint);
                        lastUpdateHUDTime -= 0.25f;
                    }

                    if(root.currentMission.activeCheckpoint != null)
                    {
                        bool headingTowardsCheckpoint = PlayerIsHeadingTowards(root.currentMission.activeCheckpoint.transform.position);

                        if(headingTowardsCheckpoint)
                        {
                            wrongDirectionTime = 0.0f;

                            if(isShowingDirectionWarning)
                            {
                                isShowingDirectionWarning = false;
                                ClearHUDWarning();
                            }

                            UpdateCountdown(0.0f);
                        }
                        else
                        {
                            
                            // Scaled delta time here, unlike the HUD timer, so wrong-way time
                            // slows along with the game.
                            wrongDirectionTime += Time.deltaTime;

                            // The warning appears only after 0.35 seconds of continuous wrong
                            // heading, and is counted once until the player turns back and it is
                            // cleared.
                            if(!isShowingDirectionWarning && wrongDirectionTime > 0.35f)
                            {
                                isShowingDirectionWarning = true;

                                TriggerHUDWarning("Info.WrongWay", 0.0f);

                                wrongWays += 1;
                                
                            }

                            // The life is taken before the lives check, so the respawn that drops
                            // lives to -1 ends the mission instead of respawning.
                            if(wrongDirectionTime > respawnTime)
                            {
                                LoseLife(); // Respawning always reduces lives by one
                                UpdateCountdown(respawnTime);
                                ClearHUDAlert();
                                ClearHUDWarning();
                                UpdateMissileLock(0);

                                // FailureStart explodes the vehicle, the coroutine waits
                                // failureWait in unscaled time, and Failure reports the result;
                                // yield break then ends the sequence without reaching the success
                                // code.
                                if(lives < 0) 
                                {
                                    FailureStart();
                                    yield return Countdown(failureWait);
                                    Failure();

                                    yield break; 
                                }

                                // Respawn order: stop the vehicle, move it to the last checkpoint
                                // recorded by OnCheckpointHit (respawnPosition is still 0 if none
                                // has been hit), then reset the camera and collision so
                                // IsColliding does not fire again straight away, and resume
                                // flying.
                                root.vehicle.Idle();
                                root.vehicle.SetPositionOnMission(respawnPosition, 0.0f);
                                root.vehicle.ResetCamera();
                                root.vehicle.ResetCollision();
                                root.vehicle.Fly(true);
                                ReloadMissionObjectives();

                                // Cleared so the next wrong-way period starts counting from zero.
                                wrongDirectionTime = 0.0f;

                                yield return FadeTimeFromTo(0.0f, 1.0f, 0.75f);
                            }
                            else
                            {
                                // Shows the seconds left before the forced respawn; 2 seconds away
                                // shows 3.
                                UpdateCountdown(respawnTime - wrongDirectionTime);
                            }
                        }
                    }

                    if(getTimeBonus)
                    {
                        // Advances only while the bonus is still reachable, apart from the 1.25
                        // second crash penalty added below.
                        missionTime += Time.deltaTime;
                        // The remaining time is clamped for the HUD: with timeToBeat 60 and
                        // missionTime 61 it shows 0, not -1.
                        UpdateHUDTargetTime(Mathf.Clamp(missionDef.timeToBeat - missionTime, 0.0f, missionDef.timeToBeat));

                        // target time exceeded
                        if(missionTime >= missionDef.timeToBeat)
                        {
                            getTimeBonus = false;
                            TriggerHUDTargetTimeFailed();
                        }
                    }

                    if(root.vehicle.IsColliding())
                    {
                        // track crashes
                        crashes += 1;
                        
                        // As with the wrong-way respawn, the life is taken first so a crash at 0
                        // lives ends the mission.
                        LoseLife(); // Crashing into the terrain always reduces lives by one
                        ClearHUDAlert();
                        ClearHUDWarning();
                        UpdateMissileLock(0);

                        if(lives < 0) 
                        {
                            FailureStart();
                            yield return Countdown(failureWait);
                            Failure();

                            yield break; 
                        }

                        // The explosion faces along the collision normal, while FailureStart uses
                        // no rotation.
                        root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.LookRotation(root.vehicle.CollisionNormal(), Vector3.up));
                        root.vehicle.Explode();
                        yield return Countdown(1.25f);

                        // Adds the 1.25 second wait as a time penalty. If the bonus is still
                        // active, this can push missionTime past timeToBeat, and the next frame
                        // then forfeits the bonus.
                        missionTime += 1.25f;

                        root.vehicle.Idle();
                        root.vehicle.SetPositionOnMission(respawnPosition, 0.0f);
                        root.vehicle.ResetCamera();
                        root.vehicle.ResetCollision();
                        root.vehicle.Fly(true);
                        ReloadMissionObjectives();

                        yield return FadeTimeFromTo(0.0f, 1.0f, 0.75f);

                    }
                }
                else // Player has no more lives left
                {
                    FailureStart();
                    yield return Countdown(failureWait);
                    Failure();

                    yield break;
                }

				// Hands control back for one frame; both respawn paths add their own waits before
				// reaching this point.
				yield return null;
			}

            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            ClearHUDFeedback();

            // Example: score 120 with a kept bonus of 50 gives a total of 170; once the target
            // time has been exceeded, the total is just 120.
            int timeBonus = getTimeBonus ? missionDef.timeBonus : 0;
            int totalScore = score + timeBonus;

            // The checks run from lowest to highest and each one overwrites the last, so the
            // highest threshold met wins. With bronze 100, silver 150 and gold 200, a total of 170
            // gives 2.
            int achievedBadgeLevel = 0;
            if(totalScore >= missionDef.bronzeScore) achievedBadgeLevel = 1; // Bronze
            if(totalScore >= missionDef.silverScore) achievedBadgeLevel = 2; // Silver
            if(totalScore >= missionDef.goldScore) achievedBadgeLevel = 3; // Gold

			Tracking.MissionEnd(root.currentMission.levelIndex, Tracking.MissionResult.Successful, crashes, wrongWays, checkpointHits, checkpointMisses);

            // score is sent without the time bonus, which travels separately in bonus.
            root.currentMission.onMissionCompleted(new MissionCompleteData(){ 
				goldScore = missionDef.goldScore, type = root.currentMission.type, 
				levelIndex = root.currentMission.levelIndex, 
                badgeLevel = achievedBadgeLevel, bonus = timeBonus, score = score});
        }

        /// <summary>
        /// Pre-decrement, so listeners receive the new count and the value can reach -1.
        /// </summary>
        void LoseLife() 
        {
            root.currentMission.onSendLivesUpdate(--lives);
        }

        /// <summary>
        /// Counts down in unscaled time, one frame per step, so it still finishes when the time
        /// scale is zero. A value of zero or below finishes at once, and the last frame can
        /// overshoot by up to one frame time.
        /// </summary>
        IEnumerable Countdown(float countdown)
        {
            while(countdown > 0.0f)
            {
                countdown -= Time.unscaledDeltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Silences every HUD channel and the missile lock before the explosion, so no warning
        /// stays on screen during the failure delay.
        /// </summary>
        void FailureStart()
        {
            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            UpdateFullscreenWarning(0.0f, 0.0f);
            
            UpdateMissileLock(0);

            root.vehicle.Explode();
            root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Reports the failure with the accumulated crash, wrong-way and checkpoint counts, then
        /// tells the mission it failed.
        /// </summary>
        void Failure()
        {
            Tracking.MissionEnd(root.currentMission.levelIndex, Tracking.MissionResult.Failed, crashes, wrongWays, checkpointHits, checkpointMisses);

            root.currentMission.onMissionFailed();
        }

        /// <summary>
        /// Invoked by the mission through the onCheckpointHit event subscribed in Begin; accuracy
        /// of zero or below means the checkpoint was missed.
        /// </summary>
        void OnCheckpointHit(Checkpoint checkpoint, float accuracy) 
        {
			// Hits and misses are counted before any early return, so the goal checkpoint is
			// included in the totals.
			if(accuracy > 0.0f)
            {
                checkpointHits += 1;
            }
            else
            {
                checkpointMisses += 1;
            }

			// The goal returns here, before scoring, so it earns no band points and does not
			// update respawnPosition.
			if(checkpoint.id == Checkpoint.ID.Goal)
			{
                missionComplete = true;
                return;
            }
            else 
            {
                // Skipped when hitCheckpoints is exactly 1; the boost further down follows the
                // same rule.
                if(root.currentMission.hitCheckpoints != 1)
                {
                    root.currentMission.SpawnPulse("Pulse", checkpoint.positionOnMission, root.vehicle.GetAbsoluteSpeed() * 4.0f, 1.5f);
                }

                // Each objective is shown when hitCheckpoints equals its checkpointIndex and
                // cleared when it equals clearOnIndex, so one checkpoint can both open some
                // objectives and close others.
                if(root.currentMission.MissionObjectives != null && root.currentMission.MissionObjectives.Objectives.Count > 0)
                {
                    for(int i = 0; i < root.currentMission.MissionObjectives.Objectives.Count; i++)
                    {
                        MissionObjectiveData.Objective obj = root.currentMission.MissionObjectives.Objectives[i];
                        // Show Objective
                        if(root.currentMission.hitCheckpoints == obj.checkpointIndex)
                        {
                            // Track objective only if it has a clearOnIndex greater than it own index
                            if(obj.clearOnIndex != 0 && obj.clearOnIndex > obj.checkpointIndex)
                            {
                                currentMissionObjectives.Add(obj);
                            }

                            // A missile-lock objective sets the lock indicator to 3 instead of
                            // showing a message, and bMissileLock then suppresses the score popup
                            // below.
                            if(!obj.isMissileLock) 
                            {
                                ShowGameObjective(obj.msgType, obj.Message, obj.displayDuration);
                            }
                            else
                            {
                                UpdateMissileLock(3);
                                bMissileLock = true;
                            }
                        }

                        // Clear objective
                        if(root.currentMission.hitCheckpoints == obj.clearOnIndex)
                        {
                            if(!obj.isMissileLock)
                            {
                                // The clear picks the HUD channel that matches the message type;
                                // any other type clears nothing.
                                switch(obj.msgType)
                                {
                                    case MissionRoot.GameMessageTypes.Alert: ClearHUDAlert(); break;
                                    case MissionRoot.GameMessageTypes.Information: ClearHUDMessage(); break;
                                    case MissionRoot.GameMessageTypes.Warning: ClearHUDWarning(); break;
                                }
                            }
                            else
                            {
                                UpdateMissileLock(0); 
                                bMissileLock = false; 
                            }

                            // List.Remove does nothing when the objective was never added, for
                            // example when its clearOnIndex was 0 or not past its checkpointIndex.
                            currentMissionObjectives.Remove(obj);
                        }


                    }
                }
            }

            // Updated for misses too, so the next respawn happens at this checkpoint.
            respawnPosition = checkpoint.positionOnMission;

			// A miss drains the boost, flashes the warning and takes a life, with no points. Lives
			// may fall to -1 here, and the Sequence loop fails the mission on its next frame.
			if(accuracy <= 0.0f)
			{
				root.SpawnEffect("Checkpoint Miss", checkpoint.transform.position, Quaternion.identity);

				FlashFullscreenWarning(1.0f, 1.5f);

                root.currentMission.player.SubBoost(1.0f);
                root.currentMission.onResetBoost();

				TriggerCheckpointMissed(checkpoint);

                LoseLife(); // Hitting a checkpoint always reduces lives by one

				return;
			}

            // The comparison with default afterwards detects "no band found". This works because
            // every band has non-default strings and values.
            ScoreInfo scoreInfo = default(ScoreInfo);

            for(int i=0;i<scoreInfos.Count;++i)
            {
                if(scoreInfos[i].IsAccuracy(accuracy))
                {
                    scoreInfo = scoreInfos[i];
                    break;
                }
            }

            // For example, an accuracy of 1.2 matches no band, so it is logged and the checkpoint
            // gives no points or boost.
            if(default(ScoreInfo).Equals(scoreInfo))
            {
                Debug.LogWarning("Could not find score info.");
                return;
            }

            // Example: an accuracy of 0.6 falls in the 0.5 to 0.75 band, adding 35 points and 0.35
            // boost and showing "+35".
            score += scoreInfo.score;
            UpdateHUDScore(score);
            if(!bMissileLock) TriggerHUDFeedback(scoreInfo.message, 1.2f, new MissionRoot.OptionalMessageInfo("+" + scoreInfo.score.ToString(), scoreInfo.animTag));

            if(root.currentMission.hitCheckpoints != 1)
            {
                root.vehicle.AddBoost(scoreInfo.boostBonus);
            }

            if(checkpoint.id == Checkpoint.ID.Goal)
            {
                root.SpawnEffect("Checkpoint Goal", checkpoint.transform.position, Quaternion.identity);
            }
            else if(accuracy > 0.0f)
            {
                root.SpawnEffect(scoreInfo.feedbackEffect, checkpoint.transform.position, Quaternion.identity);
            }
        }

        /// <summary>
        /// Removes the handler added in Begin so a later mission does not call into this state, and
        /// turns off the fullscreen warning.
        /// </summary>
        public override void End()
        {
            base.End();

            root.currentMission.onCheckpointHit -= OnCheckpointHit;
            UpdateFullscreenWarning(0.0f, 0.0f);
        }
    }
}
