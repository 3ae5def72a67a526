/*
 * Runs a tutorial mission as a series of steps from tutorialData, each asking the player to pass a
 * set number of checkpoints with a given input mode. OnCheckpointHit scores each hit by accuracy
 * band, and on the last checkpoint of a step it advances tutorialIndex and sets bShowTutorial;
 * Sequence, looping once per frame, sees that flag and shows the next step. A crash, heading the
 * wrong way for too long or a missed checkpoint calls ResetToTutorial, which takes back the step's
 * points and restarts checkpoints at the step's start. The goal checkpoint ends the loop and
 * reports the result with a badge of at least level 1.
 */
using Cysatec.Core.Unlockables;
using Cysatec.DataStructures;
using Cysatec.Utilities;
using RenvaTra.ChainReactions;
using RenvaTra.Modules.CysatecGames.States;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenvaTra.Modules.CysatecGames.States
{
	public class TutorialGameMode : GameModeBase
	{
		public override MissionType missionType
		{
			get
			{
				return MissionType.Tutorial;
			}
		}

		/// <summary>
		/// Accuracy band and its reward; bounds are inclusive and bands are searched in list order,
		/// so a shared bound belongs to the lower band.
		/// </summary>
		private struct ScoreInfo
		{
            public float minAccuracy;
            public float maxAccuracy;
			public int score;
			public float boostBonus;
			public string animTag;
            public string message;
            public string feedbackEffect;

            public bool IsAccuracy(float accuracy)
			{
				return (accuracy >= minAccuracy && accuracy <= maxAccuracy);
			}
		}

        private List<TutorialGameMode.ScoreInfo> scoreInfos;

        private TutorialMissionRoot tutorialMissionRoot;

        /// <summary>
        /// Seconds spent heading away from the active checkpoint before the step is reset.
        /// </summary>
        private float respawnTime = 5F;

		private bool missionComplete;

		private int score;
		private float respawnPosition;

		/// <summary>
		/// Set by OnCheckpointHit on a miss and handled by the next pass of the Sequence loop.
		/// </summary>
		private bool bCheckpointMissed;
		private int tutorialIndex;

        /// <summary>
        /// checkpointTally counts checkpoints passed in the current step toward checkpointTarget;
        /// savedCheckpointIndex is the total count of completed steps and is where checkpoints
        /// restart on a reset.
        /// </summary>
        private int checkpointTally;
        private int checkpointTarget;
        /// <summary>
        /// Tells the loop to show the current step again.
        /// </summary>
        private bool bShowTutorial;
		private int savedCheckpointIndex;

		/// <summary>
		/// Points earned in the current step, which ResetToTutorial takes back.
		/// </summary>
		private int scoreTally;

        /// <summary>
        /// When true, the next step display also makes the vehicle fly and fades time in; true at
        /// the start and after every reset.
        /// </summary>
        private bool bIsRestart = true;

        /// <summary>
        /// Set when a step has just been completed, so the next display first pauses and moves the
        /// vehicle to the completing checkpoint.
        /// </summary>
        private bool bGoodJob;

        public TutorialGameMode()
		{
			// Four bands: accuracy 0.3 earns 25 points and 0.25 boost, 0.5 also falls in that
			// second band, and 0.9 earns 50 points, 0.5 boost and the perfect ding.
			scoreInfos = new List<TutorialGameMode.ScoreInfo>();

			scoreInfos.Add(new TutorialGameMode.ScoreInfo()
			{
				minAccuracy = 0f,
				maxAccuracy = 0.2f,
				score = 15,
				boostBonus = 0.15f,
                message = "Info.FeedbackLevel1",
                animTag = "#feedbackLevel1",
                feedbackEffect = "Checkpoint Ding"
			});

			scoreInfos.Add(new TutorialGameMode.ScoreInfo()
            {
				minAccuracy = 0.2f,
                maxAccuracy = 0.5f,
                score = 25,
                boostBonus = 0.25f,
				message = "Info.FeedbackLevel2",
				animTag = "#feedbackLevel2",
                feedbackEffect = "Checkpoint Ding"
            });

			scoreInfos.Add(new TutorialGameMode.ScoreInfo()
            {
				minAccuracy = 0.5f,
                maxAccuracy = 0.75f,
                score = 35,
                boostBonus = 0.35f,
				message = "Info.FeedbackLevel3",
				animTag = "#feedbackLevel3",
                feedbackEffect = "Checkpoint Ding"
            });

			scoreInfos.Add(new TutorialGameMode.ScoreInfo()
            {
				minAccuracy = 0.75f,
                maxAccuracy = 1f,
                score = 50,
                boostBonus = 0.5f,
				message = "Info.FeedbackLevel4",
				animTag = "#feedbackLevel4",
                feedbackEffect = "Checkpoint Ding Perfect"
            });
        }

        public override void Begin()
        {
			base.Begin();

            bIsRestart = true;

            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
			ClearHUDFeedback();

			root.currentMission.hitCheckpoints = 0;
            root.currentMission.ClearCheckpoints();
            root.currentMission.InitializeCheckpointsAtIndex(0);
            root.currentMission.onCheckpointHit += new Checkpoint.HitDelegate(this.OnCheckpointHit);

            // Step data and tutorial UI are reached through this field, so other mission root
            // types are rejected.
            if (root.currentMission is TutorialMissionRoot)
            {
                this.tutorialMissionRoot = root.currentMission as TutorialMissionRoot;
            }
            else
            {
                throw new UnityException("Mission root is not a Tutorial Mission Root.");
            }
        }

		protected override IEnumerable Sequence()
		{
			MissionDefinition missionDef = root.currentMission.missionDefinition;

			bool getTimeBonus = true;
			bool isShowingDirectionWarning = false;
			float wrongDirectionTime = 0f;
            float lastUpdateHUDTime = 0F;

			root.vehicle.SetPositionOnMission(0f, -450f);
			root.vehicle.MissionBeginIdle();

			yield return this.StartSequence(800f, 5, false, 0f, null);

            // Makes the first loop pass show step 0.
            this.bShowTutorial = true;

            yield return new WaitForSeconds(0.1f);

            root.vehicle.ResetCollision();

            UpdateHUDTargetTime(missionDef.timeToBeat);
            UpdateHUDScore(0F);

			ClearPlayerInfo();

			while (!missionComplete)
			{
                // Step display: clears the HUD and boost; after a completed step it waits, idles
                // and moves the vehicle to respawnPosition; then it applies the step's input mode
                // and checkpoint count and shows its prefab, title and text.
                if (this.bShowTutorial)
                {
                    ClearHUDMessage();
                    ClearHUDAlert();
                    ClearHUDWarning();
                    ClearHUDFeedback();

                    this.bShowTutorial = false;

                    root.currentMission.onResetBoost();

                    if (bGoodJob)
                    {
                        yield return this.Countdown(0.25f);
                        root.vehicle.Idle();
                        yield return this.Countdown(0.25f);

                        root.vehicle.SetPositionOnMission(this.respawnPosition, 0f);
                        root.vehicle.ResetCamera();

                        yield return this.Countdown(1.2f);
                    }

                    root.vehicle.inputMode = this.tutorialMissionRoot.tutorialData.Tutorials[this.tutorialIndex].input;
                    this.checkpointTarget = this.tutorialMissionRoot.tutorialData.Tutorials[this.tutorialIndex].checkpointCount;
                    this.tutorialMissionRoot.showTutorial(this.tutorialMissionRoot.tutorialData.Tutorials[this.tutorialIndex].TutorialPrefabName, this.tutorialMissionRoot.tutorialData.Tutorials[this.tutorialIndex].title, this.tutorialMissionRoot.tutorialData.Tutorials[this.tutorialIndex].infoText);

                    yield return this.Countdown(0.05f);

                    // Fly and fade happen only at the start, after a reset or after a completed
                    // step.
                    if (this.bIsRestart || bGoodJob)
                    {
                        this.bIsRestart = false;

						root.vehicle.Fly();
						yield return this.FadeTimeFromTo(0f, 1f, 0.75f);
					}

					root.Play(false);

					bGoodJob = false;

					yield return this.Countdown(0.2f);

                    root.currentMission.onShowHUD(true, 0, false);
                }

                UpdatePlayerInfo();

                lastUpdateHUDTime += Time.unscaledDeltaTime;

                // Same 0.25 s real-time cadence as in the stealth mode.
                if (lastUpdateHUDTime > 0.25f)
                {
                    UpdateHUDDistanceToCheckpoint(distanceToCheckpoint);
                    lastUpdateHUDTime -= 0.25f;
                }

                // Wrong-way handling: a warning after 0.35 s facing away, a visible countdown from
                // respawnTime, and a step reset at respawnPosition once it passes 5 s; e.g. after
                // 2 s away the countdown shows 3. Turning back clears the warning and the timer.
                if (root.currentMission.activeCheckpoint != null)
				{
					bool headingTowardsCheckpoint = this.PlayerIsHeadingTowards(root.currentMission.activeCheckpoint.transform.position);

					if (headingTowardsCheckpoint)
					{
						if (isShowingDirectionWarning)
						{
							isShowingDirectionWarning = false;

							wrongDirectionTime = 0f;

							ClearHUDWarning();
						}

						UpdateCountdown(0f);
					}
					else
					{
						wrongDirectionTime += Time.deltaTime;

						if (!isShowingDirectionWarning && wrongDirectionTime > 0.35f)
						{
							isShowingDirectionWarning = true;

							TriggerHUDWarning("Info.WrongWay", 0f);
						}

						if (wrongDirectionTime > respawnTime)
						{
							UpdateCountdown(respawnTime);

							root.vehicle.Idle();

							this.ResetToTutorial();

							ClearHUDAlert();
							ClearHUDWarning();

							root.vehicle.SetPositionOnMission(respawnPosition, 0f);
							root.vehicle.ResetCollision();

							wrongDirectionTime = 0f;

							yield return this.Countdown(0.5f);
						}
						else
						{
							UpdateCountdown(respawnTime - wrongDirectionTime);
						}
					}
				}

				// A crash explodes the vehicle, then after 1.25 s respawns it at respawnPosition
				// and resets the step.
				if (root.vehicle.IsColliding())
				{
					root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
					root.vehicle.Explode();

					ClearHUDAlert();
					ClearHUDWarning();

					yield return this.Countdown(1.25f);

					root.vehicle.Idle();
					root.vehicle.SetPositionOnMission(respawnPosition, 0f);
					root.vehicle.ResetCamera();

					root.vehicle.ResetCollision();

					this.ResetToTutorial();

					yield return this.Countdown(0.75f);
				}

				// The flag stays set until this block ends, so the missed-checkpoint sequence runs
				// once per miss and lasts about 4.9 s of real time.
				if (this.bCheckpointMissed)
				{
					root.currentMission.onShowHUD(false, 0, false);
                    this.tutorialMissionRoot.onShowMissedCheckpoint();

                    yield return this.Countdown(0.35f);

					root.vehicle.Idle();

					ClearHUDMessage();
					ClearHUDAlert();
					ClearHUDWarning();
					ClearHUDFeedback();

					yield return this.Countdown(1.55f);

					root.vehicle.Idle();
					root.vehicle.SetPositionOnMission(respawnPosition, 0f);
					root.vehicle.ResetCamera();

					root.vehicle.ResetCollision();

					ResetToTutorial();

					yield return this.Countdown(3f);

					bCheckpointMissed = false;
				}

				yield return null;
			}
			
			// getTimeBonus is never cleared in this method, so the time bonus is always added.
			int timeBonus = (getTimeBonus) ? missionDef.timeBonus : 0;
			int totalScore = score + timeBonus;

			// Finishing guarantees level 1; silver and gold use inclusive comparisons, so a total
			// equal to goldScore earns level 3.
			int achievedBadgeLevel = 1;

			ClearHUDAlert();
			ClearHUDWarning();
			ClearHUDMessage();
			ClearHUDFeedback();

			if (totalScore >= missionDef.silverScore)
			{
				achievedBadgeLevel = 2;
			}
			
			if (totalScore >= missionDef.goldScore)
            {
                achievedBadgeLevel = 3;
            }

            root.currentMission.onMissionCompleted(new MissionCompleteData()
			{
				goldScore = missionDef.goldScore,
				type = root.currentMission.type,
				levelIndex = root.currentMission.levelIndex,
				badgeLevel = achievedBadgeLevel,
				bonus = timeBonus,
				score = Mathf.RoundToInt((float)score)
			});
		}

		/// <summary>
		/// Same real-time countdown as in the stealth mode: it steps down by unscaled frame time,
		/// one yield per frame.
		/// </summary>
		private IEnumerable Countdown(float countdown)
		{
			while (countdown > 0f)
			{
                countdown -= Time.unscaledDeltaTime;

                yield return null;
			}
        }

        private void OnCheckpointHit(Checkpoint checkpoint, float accuracy)
		{
			// The goal ends the loop and scores nothing.
			if (checkpoint.id == Checkpoint.ID.Goal)
			{
				this.missionComplete = true;
				return;
            }

			this.checkpointTally++;

			// A miss still counts toward the tally; the missed marker and effect appear only when
			// it is not the step's last checkpoint, but any miss sets bCheckpointMissed, which
			// makes the loop reset the step.
			if (accuracy <= 0f && this.checkpointTally != this.checkpointTarget)
			{
				TriggerCheckpointMissed(checkpoint);
				root.SpawnEffect("Checkpoint Miss", checkpoint.transform.position, Quaternion.identity);
            }

			if (accuracy <= 0f)
			{
				bCheckpointMissed = true;
            }
			else
			{
				root.currentMission.SpawnPulse("Pulse", checkpoint.positionOnMission, root.vehicle.GetAbsoluteSpeed() * 4f, 1.5f);

				// Reaching the target records the respawn point; unless this is the last step,
				// input is disabled, the next step is selected, the checkpoint base advances by
				// this step's count and the tally restarts.
				if (this.checkpointTally == this.checkpointTarget)
				{
					this.respawnPosition = checkpoint.positionOnMission;

                    if (this.tutorialIndex < this.tutorialMissionRoot.tutorialData.Tutorials.Count - 1)
					{
                        bGoodJob = true;

						root.vehicle.inputMode = EInputMode.DISABLED;

                        this.tutorialMissionRoot.showGoodJob();
						this.tutorialIndex++;
						this.savedCheckpointIndex += this.checkpointTally;
						this.checkpointTally = 0;

						bShowTutorial = true;
                    }
                }

				// The first matching band scores; feedback text is skipped when a step change is
				// pending.
				for (int i = 0; i < scoreInfos.Count; i++)
				{
					if (scoreInfos[i].IsAccuracy(accuracy))
					{
                        ScoreInfo iter = scoreInfos[i];

                        scoreTally += iter.score;
                        score += iter.score;

                        UpdateHUDScore(score);

						if (!bShowTutorial)
						{
							TriggerHUDFeedback(iter.message + " +" + iter.score, 0.5f);
                            TriggerHUDFeedback(iter.message, 1.2f, new MissionRoot.OptionalMessageInfo("+" + iter.score.ToString(), iter.animTag));
						}

                        root.vehicle.AddBoost(iter.boostBonus);

						// Once a step is complete its points, this hit's included, are banked;
						// e.g. with target 3 and hits of 0.6, 0.8 and 0.1, scoreTally goes 35, 85,
						// 100 and then 0, so a later reset removes none of them.
						if (bShowTutorial)
						{
							this.scoreTally = 0;
						}

						root.SpawnEffect(iter.feedbackEffect, checkpoint.transform.position, Quaternion.identity);
						break;
                    }
				}
            }
        }

		/// <summary>
		/// Takes back only this step's points, e.g. earning 35 + 50 before a crash lowers the score
		/// by 85; the step restarts at savedCheckpointIndex and the loop shows it again with fly
		/// and fade.
		/// </summary>
		private void ResetToTutorial()
		{
			score -= scoreTally;
			UpdateHUDScore(score);

			scoreTally = 0;

            this.checkpointTally = 0;
            this.bIsRestart = true;

            root.currentMission.InitializeCheckpointsAtIndex(this.savedCheckpointIndex, true);

            this.bShowTutorial = true;
        }

        /// <summary>
        /// Detaches the handler added in Begin and clears the fullscreen warning.
        /// </summary>
        public override void End()
        {
			base.End();

            root.currentMission.onCheckpointHit -= new Checkpoint.HitDelegate(this.OnCheckpointHit);

			UpdateFullscreenWarning(0F, 0F);
        }
    }
}
