/*
 * Runs a timed race against three computer-controlled racers, one paced by each badge time. Begin
 * subscribes OnCheckpointHit, resets checkpoints and spawns the racers, Sequence runs the frame
 * loop until the callback sets missionComplete, and End disposes the racers and removes the
 * handler. Unlike the accuracy mode, there are no lives: crashes and long wrong-way flight only
 * respawn the player at the last checkpoint. The result is the elapsed missionTime, where a lower
 * time is better. The callback also records per-lap splits in lapTimes.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using RenvaTra.Applications;
using Cysatec.Core.Unlockables;
using System;

using AudioType = RenvaTra.Applications.AudioType;

namespace RenvaTra.Modules.CysatecGames.States
{
	public class CheckpointGameMode : GameModeBase
	{
		/// <summary>
		/// Unlike the accuracy mode bands, there are no points: a band only sets the boost and the
		/// feedback shown.
		/// </summary>
		struct ScoreInfo
		{
			public float minAccuracy;
			public float maxAccuracy;
			public float boostBonus;

			public string animTag;
			public string message;
			public string feedbackEffect;

			public bool IsAccuracy(float accuracy)
			{
				return accuracy >= minAccuracy && accuracy <= maxAccuracy;
			}
		}

		readonly List<ScoreInfo> scoreInfos;

		float respawnTime;
		float respawnPosition;

		bool missionComplete;

		int numHitCheckpoints;
		float accuracy;
		float missionTime;

		/// <summary>
		/// One split per lap, sized for three; CurrentLap() must stay between 1 and 3 when a lap
		/// checkpoint is hit.
		/// </summary>
		float[] lapTimes;
        
        List<AutoVehicle> autoVehicles;

        // Accuracy metrics.
        int crashes;
        int wrongWays;
        int checkpointHits;
        int checkpointMisses;

		public CheckpointGameMode()
		{
			scoreInfos = new List<ScoreInfo>
			{
				new ScoreInfo {
					minAccuracy = 0.0f,
					maxAccuracy = 0.2f,
					boostBonus = 0.15f,
					message = "Info.FeedbackLevel1",
					animTag = "#feedbackLevel1",
					feedbackEffect = "Checkpoint Ding",
				},
				new ScoreInfo {
					minAccuracy = 0.2f,
					maxAccuracy = 0.5f,
					boostBonus = 0.25f,
					message = "Info.FeedbackLevel2",
					animTag = "#feedbackLevel2",
					feedbackEffect = "Checkpoint Ding",
				},
				new ScoreInfo {
					minAccuracy = 0.5f,
					maxAccuracy = 0.75f,
					boostBonus = 0.35f,
					message = "Info.FeedbackLevel3",
					animTag = "#feedbackLevel3",
					feedbackEffect = "Checkpoint Ding",
				},
				new ScoreInfo {
					minAccuracy = 0.75f,
					maxAccuracy = 1.0f,
					boostBonus = 0.5f,
					message = "Info.FeedbackLevel4",
					animTag = "#feedbackLevel4",
					feedbackEffect = "Checkpoint Ding Perfect",
				},
			};

			// Also the wrong-way limit here: 1.5 seconds of heading away triggers a respawn, with
			// no life lost.
			respawnTime = 1.5f;
            lapTimes = new float[3];

            autoVehicles = new List<AutoVehicle>();
		}
        public override MissionType missionType
        {
            get { return MissionType.Checkpoints; }
        }

		public override void Begin()
		{
			base.Begin();

			root.currentMission.onCheckpointHit += OnCheckpointHit;

			ClearHUDAlert();
			ClearHUDWarning();
			ClearHUDMessage();
			ClearHUDFeedback();
			UpdateFullscreenWarning(0.0f, 0.0f);

			root.currentMission.hitCheckpoints = 0;

			root.currentMission.ClearCheckpoints();
			root.currentMission.InitializeCheckpointsAtIndex(0, false);

			UpdateHUDLapCount(0, 0.0f);
            // Spawns exactly three racers under the mission transform, each with a distinct noise
            // seed (0, 123, 246); autoVehicleOffsets must have at least three entries.
            for(int i=0;i<3;++i)
            {
                var instance = UnityEngine.Object.Instantiate(root.currentMission.autoVehiclePrefab);
                instance.transform.parent = root.currentMission.transform;

                instance.noiseSeed = i * 123.0f;
                instance.Initialize();
                instance.AssignMission(root.currentMission);
                instance.Idle();
                instance.SetOffset(root.currentMission.autoVehicleOffsets[i]);

                instance.gameObject.name = string.Format("Racer #{0}", i);
                autoVehicles.Add(instance);
            }

            root.currentMission.ValidateCheckpoints(0.0f, 200.0f);
		}

        protected override IEnumerable Sequence()
        {
            MissionDefinition missionDef = root.currentMission.missionDefinition;
			bool isShowingDirectionWarning = false;
			float wrongDirectionTime = 0.0f;

			float lastUpdateHUDTime = 0f;

			missionTime = 0f;

			// Cleared at each run so the splits from a previous race do not leak into the lap
			// sums.
			for(int i=0; i<3; ++i)
			{
				lapTimes[i] = 0.0f;
			}

			yield return StartSequence(600.0f, 4, false, 0.0f, autoVehicles);

			root.vehicle.ResetCollision();
			root.vehicle.Fly(true);
			// Each racer flies one badge's total time divided by the lap count, from racer 0
			// (bronze) to racer 2 (gold). For example, a gold time of 120 over 3 laps gives a 40
			// second lap pace.
			autoVehicles[0].FlyWithLaptime(missionDef.bronzeScore / root.currentMission.laps);
			autoVehicles[1].FlyWithLaptime(missionDef.silverScore / root.currentMission.laps);
			autoVehicles[2].FlyWithLaptime(missionDef.goldScore / root.currentMission.laps);

			ClearPlayerInfo();
			UpdatePlayerInfo();
			UpdateHUDDistanceToCheckpoint(distanceToCheckpoint);
			UpdateHUDScore(0.0f);

			while(!missionComplete)
			{
				UpdatePlayerInfo();

				lastUpdateHUDTime += Time.unscaledDeltaTime;
				if(lastUpdateHUDTime > 0.25f)
				{
					UpdateHUDDistanceToCheckpoint(distanceToCheckpoint);

					// While racing, the score field shows elapsed missionTime, refreshed four
					// times per second.
					UpdateHUDScore(missionTime);

					lastUpdateHUDTime -= 0.25f;
				}

				// Sends each racer's viewport position and distance to the player, but only when a
				// listener is attached.
				for(int i=0;i<autoVehicles.Count;i++)
				{
					Vector3 screenPos = root.vehicle.gameCamera.WorldToViewportPoint(autoVehicles[i].transform.position);

					if(root.currentMission.onRacingPositionUpdate != null)
					{
						root.currentMission.onRacingPositionUpdate(i, screenPos, 
							Vector3.Distance(root.vehicle.transform.position, autoVehicles[i].transform.position));
					}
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
						wrongDirectionTime += Time.deltaTime;

						if(!isShowingDirectionWarning &&wrongDirectionTime > 0.35f)
						{
							wrongWays += 1;
							isShowingDirectionWarning = true;
							TriggerHUDWarning("Info.WrongWay", 0.0f);
						}

						// Unlike the accuracy mode, there is no life loss and no failure here; the
						// player just respawns at respawnPosition.
						if(wrongDirectionTime > respawnTime)
						{
							UpdateCountdown(respawnTime);
							ClearHUDAlert();
							ClearHUDWarning();

							root.vehicle.Idle();
							root.vehicle.SetPositionOnMission(respawnPosition, 0.0f);
							root.vehicle.ResetCamera();
							root.vehicle.ResetCollision();
							root.vehicle.Fly(true);

							wrongDirectionTime = 0.0f;

							yield return FadeTimeFromTo(0.0f, 1.0f, 0.75f);
						}
						else
						{
							UpdateCountdown(respawnTime - wrongDirectionTime);
						}
					}
				}

				// A crash explodes and respawns the vehicle but never fails the mission.
				if(root.vehicle.IsColliding())
				{
					crashes += 1;
					root.SpawnEffect("Explosion", root.vehicle.transform.position, Quaternion.identity);
					root.vehicle.Explode();
					yield return Countdown(1.25f);

					root.vehicle.Idle();
					root.vehicle.SetPositionOnMission(respawnPosition, 0.0f);
					root.vehicle.ResetCamera();
					root.vehicle.ResetCollision();
					root.vehicle.Fly(true);

					yield return FadeTimeFromTo(0.0f, 1.0f, 0.75f);

				}

				// Advances once per loop pass, so frames spent inside the crash Countdown and the
				// fades are not added to the race time.
				missionTime += Time.deltaTime;

				yield return null;
			}

            ClearHUDAlert();
            ClearHUDWarning();
            ClearHUDMessage();
            ClearHUDFeedback();
            UpdateFullscreenWarning(0.0f, 0.0f);

            int achievedBadgeLevel = 0;
            // Lower is better, so each threshold is an upper bound on time. With gold 120, silver
            // 150 and bronze 180, a time of 140 gives 2.
            if(missionTime <= missionDef.bronzeScore) achievedBadgeLevel = 1; // Bronze
            if(missionTime <= missionDef.silverScore) achievedBadgeLevel = 2; // Silver
            if(missionTime <= missionDef.goldScore) achievedBadgeLevel = 3; // Gold

            Tracking.MissionEnd(root.currentMission.levelIndex, Tracking.MissionResult.Successful, crashes, wrongWays, checkpointHits, checkpointMisses);

            // The finishing time itself is reported as the score, and there is no bonus in this
            // mode.
            root.currentMission.onMissionCompleted(new MissionCompleteData(){ 
				goldScore = missionDef.goldScore, type = root.currentMission.type, 
				levelIndex = root.currentMission.levelIndex, 
                badgeLevel = achievedBadgeLevel, bonus = 0, score = missionTime});
        }

		IEnumerable Countdown(float countdown)
		{
			while(countdown > 0.0f)
			{
				countdown -= Time.unscaledDeltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Unlike the accuracy mode, the goal does not return early, so it still records a lap
		/// time, updates respawnPosition and gives feedback.
		/// </summary>
		void OnCheckpointHit(Checkpoint checkpoint, float accuracy) 
		{
            if(accuracy > 0.0f)
            {
                checkpointHits += 1;
            }
            else
            {
                checkpointMisses += 1;
            }

			if(checkpoint.id == Checkpoint.ID.Goal)
			{
				missionComplete = true;
			}
			else
            {
                if(root.currentMission.hitCheckpoints != 1)
                {
                    float speed = root.vehicle.GetAbsoluteSpeed() * 4.0f;
                    root.currentMission.SpawnPulse("Pulse", checkpoint.positionOnMission, speed, 1.5f);
                }
            }

			// The sum covers the finished laps, and the rest of missionTime becomes the current
			// lap's split. With earlier laps of 40 and 42 and missionTime 125 on lap 3,
			// lapTimes[2] becomes 43.
			if(checkpoint.lapCheckpoint)
			{
				// Update lap time.
				float totalTime = 0.0f;
				for(int l=0; l<root.currentMission.CurrentLap() - 1; ++l)
				{
					totalTime += lapTimes[l];
				}
				lapTimes[root.currentMission.CurrentLap() - 1] = missionTime - totalTime;
				UpdateHUDLapCount(root.currentMission.CurrentLap(checkpoint.index), missionTime - totalTime);
			}

			numHitCheckpoints++;
			this.accuracy += accuracy;

			respawnPosition = checkpoint.positionOnMission;

			// A miss drains the boost and flashes the warning, but costs no life in this mode.
			if(accuracy <= 0.0f)
			{
				root.SpawnEffect("Checkpoint Miss", checkpoint.transform.position, Quaternion.identity);

				FlashFullscreenWarning(1.0f, 1.5f);

                root.currentMission.player.SubBoost(1.0f);
                root.currentMission.onResetBoost();

				TriggerCheckpointMissed(checkpoint);

				return;
			}

            ScoreInfo scoreInfo = default(ScoreInfo);

            for(int i=0;i<scoreInfos.Count;++i)
            {
                if(scoreInfos[i].IsAccuracy(accuracy))
                {
                    scoreInfo = scoreInfos[i];
                    break;
                }
            }

            // An accuracy above 1.0 matches no band, so it is logged and gives no boost or
            // feedback.
            if(default(ScoreInfo).Equals(scoreInfo))
            {
                Debug.LogWarning("Could not find score info.");
                return;
            }

            if(root.currentMission.hitCheckpoints != 1)
            {
                root.vehicle.AddBoost(scoreInfo.boostBonus);
            }

			// An empty extra text, since this mode awards no points to show.
			TriggerHUDFeedback(scoreInfo.message, 1.2f, new MissionRoot.OptionalMessageInfo(string.Empty, scoreInfo.animTag));

			// Reached for the goal as well, because goal hits fall through to here in this mode.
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
		/// Disposes the three racers spawned in Begin and removes the handler so later missions do
		/// not call into this state.
		/// </summary>
		public override void End()
		{
			base.End();

            for(int i=0; i<autoVehicles.Count; ++i)
            {
                autoVehicles[i].Dispose();
            }

			root.currentMission.onCheckpointHit -= OnCheckpointHit;
			UpdateFullscreenWarning(0.0f, 0.0f);
		}
	}
}
