/*
 * Runs a stealth mission where flying inside any configured altitude band counts as radar
 * detection and drains the score over time, while each checkpoint adds points and the goal
 * checkpoint ends the run. Begin resets checkpoints, subscribes OnCheckpointHit and requires a
 * StealthMissionRoot; Sequence then loops once per frame handling crashes, the time bonus,
 * detection, HUD warnings and the out-of-bounds perimeter. OnCheckpointHit shares score,
 * respawnPosition and missionComplete with that loop, which sees missionComplete on its next pass.
 * A rise into a higher band reaches the HUD only after a half-second delay queued on
 * altitudeUpdateChain, while a drop applies at once.
 */
using Cysatec.Core.Unlockables;
using Cysatec.DataStructures;
using RenvaTra.ChainReactions;
using RenvaTra.Modules.CysatecGames.States;
using System;
using System.Collections;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames.States
{
	public class StealthGameMode : GameModeBase
	{
		public override MissionType missionType
		{
			get
			{
				return MissionType.Stealth;
			}
		}

        private int checkpointScoreBoost;
        private bool missionComplete;

		/// <summary>
		/// Queue of delayed HUD escalations, stepped once per loop pass and cleared on a crash, on
		/// failure and whenever the altitude band drops.
		/// </summary>
		private ChainReaction altitudeUpdateChain = new ChainReaction();

		/// <summary>
		/// Detection state from the previous pass, compared with the new one so onDetectedByRadar
		/// fires only on a change.
		/// </summary>
		private bool detectedByRadar;
		/// <summary>
		/// Mission position of the last checkpoint hit, used for every respawn; stays 0 until a
		/// checkpoint is hit.
		/// </summary>
		private float respawnPosition;

		/// <summary>
		/// Detected time not yet charged; every full 0.5 s of it costs one deduction in Sequence.
		/// </summary>
		private float timeDetected;
		private int score;

        private float missionTime;
        /// <summary>
        /// Points removed per 0.5 s charge, eased toward the active band's pointDeduction and set
        /// to 0 when undetected.
        /// </summary>
        private int currentScoreDecrement;

        /// <summary>
        /// altitudeIndex is the one-based band the vehicle is in now (0 means none);
        /// activeAltitudeIndex is the band the HUD and charges use, which trails a rise by the
        /// queued delay; lastAltitudeIndex is the previous pass's value, kept to spot changes.
        /// </summary>
        private int altitudeIndex;
        private int activeAltitudeIndex;
        private int lastAltitudeIndex;

        private bool bMissileLockActive;
        /// <summary>
        /// Seconds left until the next warning beep.
        /// </summary>
        private float beepTime;
		private StealthMissionRoot stealthMissionRoot;

        /// <summary>
        /// Run counters passed to Tracking.MissionEnd on both success and failure.
        /// </summary>
        private int crashes;
        private int wrongWays;
        private int checkpointHits;
        private int checkpointMisses;

        /// <summary>
        /// One detection band; both bounds are inclusive, so a height exactly on a shared bound
        /// matches whichever band is listed first.
        /// </summary>
        [Serializable]
        public struct AltitudeInfo
        {
            public float minAltitude;
            public float maxAltitude;
            public int pointDeduction;

            public bool isAltitude(float altitude)
            {
                return (altitude >= minAltitude && altitude <= maxAltitude);
            }
        }

        public StealthGameMode()
        {
        }

        public override void Begin()
        {
            base.Begin();

            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            ClearHUDFeedback();

            UpdateFullscreenWarning(0f, 0f);
            UpdateHUDStealth(0, 0f);

            // Checkpoint counting starts from zero and checkpoints are set up from the first one
            // before the handler is attached.
            root.currentMission.hitCheckpoints = 0;
            root.currentMission.ClearCheckpoints();
            root.currentMission.InitializeCheckpointsAtIndex(0);
            root.currentMission.onCheckpointHit += new Checkpoint.HitDelegate(OnCheckpointHit);

            // Every later step reads stealth-specific settings through this field, so any other
            // mission root type is rejected here.
            if (root.currentMission is StealthMissionRoot)
            {
                this.stealthMissionRoot = root.currentMission as StealthMissionRoot;
            }
            else
            {
                throw new UnityException("Mission root is not a Stealth Mission Root.");
            }

            root.currentMission.ValidateCheckpoints(0f, 200f);
        }

		protected override IEnumerable Sequence()
		{
			MissionDefinition missionDef = root.currentMission.missionDefinition;
			int currentPerimeter = 0;
			bool getTimeBonus = true;

            float lastUpdateHUDTime = 0F;

            // Score starts at StartingPoints; inside the loop it only falls through detection
            // charges and rises through checkpoint hits.
            UpdateHUDScore((score = stealthMissionRoot.StartingPoints));

            yield return this.StartSequence(600f, 4, true, 37.5f, null);

            root.vehicle.ResetCollision();
            root.vehicle.Fly();

            ClearPlayerInfo();

            while (!missionComplete)
			{
                UpdatePlayerInfo();
				altitudeUpdateChain.Update();

                lastUpdateHUDTime += Time.unscaledDeltaTime;

                // The distance readout refreshes every 0.25 s of real time; subtracting instead of
                // zeroing keeps the leftover so the cadence holds when frame times vary.
                if (lastUpdateHUDTime > 0.25f)
                {
                    UpdateHUDDistanceToCheckpoint(distanceToCheckpoint);
                    lastUpdateHUDTime -= 0.25f;
                }

				// missionTime uses scaled time; once it reaches timeToBeat the bonus is lost for
				// the rest of the run, and the clamp keeps the HUD target time from going
				// negative.
				if (getTimeBonus)
				{
                    // Update mission time
                    missionTime += Time.deltaTime;

                    UpdateHUDTargetTime(Mathf.Clamp(missionDef.timeToBeat - missionTime, 0f, missionDef.timeToBeat));

                    if (missionTime >= missionDef.timeToBeat)
					{
						getTimeBonus = false;

                        TriggerHUDTargetTimeFailed();
                    }
				}

				// On a crash the queued HUD escalations are dropped and the vehicle explodes, then
				// respawns at the last checkpoint position, 37.5 units above the ground beneath
				// it.
				if (root.vehicle.IsColliding())
				{
                    crashes++;

                    altitudeUpdateChain.Clear();
                    
                    ClearHUDWarning();

					root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
					root.vehicle.Explode();

					// The 1.25 s wait is also added to missionTime, e.g. with timeToBeat 120 and
					// missionTime 119 a crash brings it to 120.25 and the bonus is lost on the
					// next pass.
					yield return Countdown(1.25f);

                    // Update mission time

                    missionTime += 1.25f;

                    root.vehicle.Idle();
					root.vehicle.SetPositionOnMission(respawnPosition, 0f);
					root.vehicle.ResetCamera();

					root.vehicle.transform.position = GroundLevel(root.vehicle.transform.position) + Vector3.up * 37.5f;

                    root.vehicle.ResetCollision();

                    ClearHUDWarning();

                    root.vehicle.Fly();

                    yield return FadeTimeFromTo(0f, 1f, 0.75f);
				}

                Vector3 position = root.vehicle.transform.position;

                // Altitude is height above the ground directly under the vehicle, not world
                // height.
                float height = position.y;
                Vector3 ground = GroundLevel(root.vehicle.transform.position);

                float altitude = height - ground.y;

                bool isDetectedByRadar = false;
                StealthGameMode.AltitudeInfo altitudeInfo = default(StealthGameMode.AltitudeInfo);

                // The first band containing the altitude wins and sets a one-based altitudeIndex;
                // being in any band counts as detected, being outside all bands counts as hidden.
                for (int i = 0; i < stealthMissionRoot.altitudeInfos.Count; i++)
                {
                    AltitudeInfo iter = stealthMissionRoot.altitudeInfos[i];

                    if (iter.isAltitude(altitude))
                    {
                        this.altitudeIndex = i + 1;
						altitudeInfo = stealthMissionRoot.altitudeInfos[i];

                        isDetectedByRadar = true;

                        break;
                    }
                }

                // True exactly when the new detection state differs from the stored one.
                if ((!detectedByRadar && isDetectedByRadar != false) || (detectedByRadar && !isDetectedByRadar))
                {
                    Debug.Log("### Detected By Radar: " + isDetectedByRadar + " ###");

                    detectedByRadar = isDetectedByRadar;

                    if (root.onDetectedByRadar != null)
                    {
                        root.onDetectedByRadar(detectedByRadar);
                    }
                }

                if (detectedByRadar)
				{
                    // Coming from outside every band, activeAltitudeIndex stays 0 for the 0.5 s
                    // escalation delay, so no beeps or charges happen in that time.
                    if (this.activeAltitudeIndex > 0)
					{
                        this.beepTime -= Time.deltaTime;

						if (this.beepTime <= 0f)
						{
							// The beep interval is 1 / clamp(index², 2, 9): band 1 gives 0.5 s,
							// band 2 gives 0.25 s, band 3 and above about 0.11 s.
							beepTime = 1f / Mathf.Clamp(Mathf.Pow((float)this.activeAltitudeIndex, 2f), 2f, 9f);
                            root.currentMission.player.beepWarning_SFX.Play();
						}

                        // The deduction target comes from the HUD's active band, not the raw one.
                        AltitudeInfo activeAltitudeInfo = this.stealthMissionRoot.altitudeInfos[this.activeAltitudeIndex - 1];
                        // Lerp clamps t to 0–1 and the result is truncated, e.g. from 0 toward a
                        // deduction of 10 with timeDetected 0.25 and ScoreLossIncrementRate 1
                        // gives 2.
                        this.currentScoreDecrement = (int)Mathf.Lerp((float)currentScoreDecrement, (float)activeAltitudeInfo.pointDeduction, this.timeDetected / this.stealthMissionRoot.ScoreLossIncrementRate);
                        
						this.timeDetected += Time.deltaTime;
					}
				}
				else
				{
					// Outside every band the per-charge deduction becomes 0.
					this.altitudeIndex = 0;
					this.currentScoreDecrement = 0;
				}

				float detectInterval = 0.5f;

				// Each full 0.5 s of timeDetected charges currentScoreDecrement once and keeps the
				// remainder; the score is floored at 0.
				if (timeDetected > detectInterval)
				{
					score -= currentScoreDecrement;
                    score = Mathf.Max(0, score);

                    UpdateHUDScore(score);

                    // Reaching 0 fails the mission: tracking is reported, the vehicle explodes
                    // after 0.2 s, and 1.5 s later onMissionFailed is raised and the sequence ends
                    // without running the completion block below.
                    if (score == 0)
					{
                        Tracking.MissionEnd(root.currentMission.levelIndex, Tracking.MissionResult.Failed, crashes, wrongWays, checkpointHits,checkpointMisses);
                        yield return Countdown(0.2f);

						root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
						root.vehicle.Explode();

						yield return Countdown(1.5f);

                        altitudeUpdateChain.Clear();

						root.currentMission.onMissionFailed();

                        yield break;
                    }

					timeDetected -= detectInterval;
				}

				// Only band changes act here: a rise is queued behind a 0.5 s delay, while a drop
				// cancels queued rises and updates the HUD at once.
				if (lastAltitudeIndex != altitudeIndex)
				{
					if (lastAltitudeIndex < altitudeIndex)
					{
						// Increase Detection
						altitudeUpdateChain.AddDelay(0.5f);

						// Copied so the delayed action applies the band from when it was queued,
						// not whatever altitudeIndex holds when it runs.
						int tempIndex = this.altitudeIndex;

						altitudeUpdateChain.AddAction(
							() =>
							{
								this.beepTime = 0f;
								this.activeAltitudeIndex = tempIndex;

                                UnityEngine.Debug.Log(this.altitudeIndex);

								// Warning strength is the band's share of all bands, e.g. band 2
								// of 4 gives 0.5; the stealth meter gets the current deduction as
								// a fraction of the last band's pointDeduction.
								UpdateFullscreenWarning((float)activeAltitudeIndex / (float)stealthMissionRoot.altitudeInfos.Count, 0f);

                                UpdateHUDStealth(activeAltitudeIndex, (float)(currentScoreDecrement) / (float)(stealthMissionRoot.altitudeInfos[stealthMissionRoot.altitudeInfos.Count - 1].pointDeduction));
                                UpdateMissileLock(activeAltitudeIndex);
							}
						);
                    }
					else
					{
						// A drop discards queued rises, so a stale delayed action cannot raise the
						// HUD again afterwards.
						altitudeUpdateChain.Clear();

						this.activeAltitudeIndex = this.altitudeIndex;

						UpdateFullscreenWarning((float)altitudeIndex / (float)stealthMissionRoot.altitudeInfos.Count, 0f);
                        UpdateHUDStealth(this.altitudeIndex, (float)currentScoreDecrement / (float)(stealthMissionRoot.altitudeInfos[stealthMissionRoot.altitudeInfos.Count - 1].pointDeduction));
                        UpdateMissileLock(this.altitudeIndex);
					}
				}

				this.lastAltitudeIndex = this.altitudeIndex;

				// Acts only when the perimeter value changes: 0 clears the warning, 1 shows the
				// out-of-bounds warning and counts a wrong way, and 2 respawns at the last
				// checkpoint position as after a crash, but with no explosion or time penalty.
				if (currentPerimeter != root.vehicle.collisionTrigger.currentPerimeter)
				{
					currentPerimeter = root.vehicle.collisionTrigger.currentPerimeter;

					if (currentPerimeter == 0)
					{
                        UpdateFullscreenWarning(0f, 0f);
						ClearHUDWarning();
					}
					else if (currentPerimeter == 1)
					{
                        UpdateFullscreenWarning(1f, 0f);
						TriggerHUDWarning("Info.OutOfBounds", -1f);

                        wrongWays++;
					}
					else if (currentPerimeter == 2)
					{
                        ClearHUDWarning();

                        root.vehicle.Idle();
						root.vehicle.SetPositionOnMission(this.respawnPosition, 0f);
						root.vehicle.ResetCamera();

						root.vehicle.transform.position = GroundLevel(root.vehicle.transform.position) + Vector3.up * 37.5f;

						root.vehicle.ResetCollision();
						root.vehicle.Fly();

                        yield return FadeTimeFromTo(0f, 1f, 0.75f);
                    }
				}

                // One loop pass per frame.
                yield return null;
            }

            // Reached only after OnCheckpointHit sets missionComplete for the goal checkpoint.
            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            ClearHUDFeedback();

            UpdateFullscreenWarning(0f, 0f);

            // Badge thresholds use strict comparisons, so a total equal to bronzeScore earns no
            // badge; e.g. with bronze 100, silver 200 and gold 300, a total of 250 gives level 2.
            int timeBonus = getTimeBonus ? missionDef.timeBonus : 0;
            int totalScore = score + timeBonus;

            int achievedBadgeLevel = 0;

            if (totalScore > missionDef.bronzeScore)
            {
                achievedBadgeLevel = 1;
            }

            if (totalScore > missionDef.silverScore)
            {
                achievedBadgeLevel = 2;
            }

            if (totalScore > missionDef.goldScore)
            {
                achievedBadgeLevel = 3;
            }

            Tracking.MissionEnd(root.currentMission.levelIndex, Tracking.MissionResult.Successful, crashes, wrongWays, checkpointHits, checkpointMisses);

            // Score and bonus are reported separately, though the badge was chosen from their sum.
            root.currentMission.onMissionCompleted(new MissionCompleteData()
            {
                goldScore = missionDef.goldScore,
                type = MissionType.Stealth,
                levelIndex = root.currentMission.levelIndex,
                badgeLevel = achievedBadgeLevel,
                bonus = timeBonus,
                score = score
            });
        }

		/// <summary>
		/// Waits by counting down unscaled frame time with one yield per frame, so its length in
		/// real seconds does not depend on Time.timeScale; zero or negative input yields nothing.
		/// </summary>
		private IEnumerable Countdown(float countdown)
		{
			while (countdown > 0f)
			{
                countdown -= Time.unscaledDeltaTime;

                yield return null;
			}
		}

        /// <summary>
        /// Runs through onCheckpointHit for every checkpoint; accuracy is ignored here, and every
        /// hit scores PointsPerCheckpoint and moves the respawn point to that checkpoint.
        /// </summary>
        private void OnCheckpointHit(Checkpoint checkpoint, float accuracy)
		{
            checkpointHits++;

			root.SpawnEffect("Checkpoint Ding", checkpoint.transform.position, Quaternion.identity);

			this.respawnPosition = checkpoint.positionOnMission;

            // Check if we need to show a hint and clear prev message
            if (root.currentMission.MissionObjectives != null && root.currentMission.MissionObjectives.Objectives.Count > 0)
            {
                // Objectives are matched against hitCheckpoints: one whose checkpointIndex equals
                // it is shown, and kept in currentMissionObjectives when it names a later
                // clearOnIndex; one whose clearOnIndex equals it has its HUD channel cleared by
                // message type and is removed.
                for(int i = 0; i < root.currentMission.MissionObjectives.Objectives.Count; i++)
                {
                    MissionObjectiveData.Objective iter = root.currentMission.MissionObjectives.Objectives[i];

                    if (root.currentMission.hitCheckpoints == iter.checkpointIndex)
                    {
                        if (iter.clearOnIndex != 0 && iter.clearOnIndex > iter.checkpointIndex)
                        {
                            currentMissionObjectives.Add(iter);
                        }

                        ShowGameObjective(iter.msgType, iter.Message, iter.displayDuration);
                    }

                    if (root.currentMission.hitCheckpoints == iter.clearOnIndex)
                    {
                        switch (iter.msgType)
                        {
                            case MissionRoot.GameMessageTypes.Information:
                                ClearHUDMessage();
                                break;
                            case MissionRoot.GameMessageTypes.Alert:
                                ClearHUDAlert();
                                break;
                            case MissionRoot.GameMessageTypes.Warning:
                                ClearHUDWarning();
                                break;
                        }

                        currentMissionObjectives.Remove(iter);
                    }
                }
            }

            this.score += this.stealthMissionRoot.PointsPerCheckpoint;

			TriggerHUDFeedback(string.Empty, 2f, new MissionRoot.OptionalMessageInfo("+" + stealthMissionRoot.PointsPerCheckpoint.ToString(), "#feedbackLevel3"));
			root.currentMission.onScoreUpdated(this.score);

			// No boost is given when hitCheckpoints is 1.
			if (root.currentMission.hitCheckpoints != 1)
			{
				root.currentMission.player.AddBoost(1f);
            }

            // The goal ends the loop in Sequence on its next pass.
            if (checkpoint.id == Checkpoint.ID.Goal)
			{
				this.missionComplete = true;
			}
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate removal matches by target and
        /// method, so the handler added in Begin is detached.
        /// </summary>
        public override void End()
        {
            base.End();
            root.currentMission.onCheckpointHit -= new Checkpoint.HitDelegate(this.OnCheckpointHit);

            UpdateFullscreenWarning(0f, 0f);
        }
	}
}
