/*
 * Mission success state that writes the result to save data, then animates awarding XP, one level
 * at a time. Begin records the high score, badge rank and point ratio and computes the XP gain.
 * The view's ready callback starts TallyXP. TallyXP and OnTallyComplete call each other until a
 * pass ends without a level-up. Each level-up shows the level-up view, and each XP grant can queue
 * unlocks on the shared list that the base Update displays. Skip runs the same loop without the
 * tally animations and level-up screens.
 */
using UnityEngine;
using RenvaTra.Applications;
using RenvaTra.ViewCollections;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.Modules.CysatecGames;
using Cysatec.Core.Experience;

namespace Cysatec.Core
{
	public class MissionSuccessState : MainBaseState
	{
		private const string viewName = "MissionSuccess";
		private const string levelUpViewName = "LevelUp";
		
		private MissionSuccessView view;
		private LevelUpView levelUpView;
		private MissionCompleteData data;

		private int totalLevelXP;
		private int totalXPGained;
		private int playerXPCurrent;
		private int levelXPCurrent;
		private int remainingXP;
		private int xpDeducted;
		private bool bLeveled;
		private bool bIntroComplete;

		/// <summary>
		/// Score against the gold target, fed into the XP formula. Above 1 means the gold target
		/// was beaten.
		/// </summary>
		private float pointRatio;

		[HideInInspector] public bool bSkipSequence;

		public MissionSuccessState(MissionCompleteData data)
		{
			this.data = data;
		}

		public override void Begin()
		{
			Debug.Log("Mission Success!!");
			base.Begin();

			view = (MissionSuccessView) guiModule.root.GetView(viewName);
			levelUpView = (LevelUpView) guiModule.root.GetView(levelUpViewName);

			bSkipSequence = false;

			CheckPlayerData();

			if(view == null)
			{
				Debug.LogError("Could not retrieve menu: " + viewName);
			}
			else
			{
				InitializeView();
				view.Show(false, OnViewReady);
			}

			gameModule.EndPlaying(true);
		}

		private void CheckPlayerData()
		{
			// Taken before the zero-gold check, so it keeps the reported score plus bonus.
			float curScore = data.score + data.bonus;
			Debug.Log("Data.GoldScore = " + data.goldScore);

			// A zero gold score is replaced with 1 so the point ratio below never divides by zero.
			if(data.goldScore == 0)
			{
				data.goldScore = 1;
				data.score = 1;
			}

			string missionName = unlockableCollection.missionItems[data.levelIndex].name;

			switch (data.type)
			{
			case MissionType.FreePlay:
				break;
			case MissionType.Accuracy:
			case MissionType.Formation:
			case MissionType.Stealth:
			case MissionType.Tutorial:
				// For these types a higher score is better. For example, a curScore of 150 against
				// gold 200 gives a ratio of 0.75.
				if(data.score + data.bonus > saveData.GetMissionHighScore(missionName))
				{
					saveData.SetMissionHighScore(missionName, curScore);
				}
				
				pointRatio = curScore / data.goldScore;
				break;
			case MissionType.Checkpoints:
				// Checkpoint scores are better when lower, so a score replaces the stored one when
				// smaller or when none is stored yet (0). The ratio is inverted: gold 60 against a
				// score of 75 gives 0.8.
				if(curScore < saveData.GetMissionHighScore(missionName) || saveData.GetMissionHighScore(missionName) == 0)
				{
					saveData.SetMissionHighScore(missionName, curScore);
				}
				
				pointRatio = data.goldScore / curScore;
				break;
			}
			
			// The badge rank is only ever raised, never lowered.
			if(data.badgeLevel > saveData.GetMissionBadgeRank(missionName))
			{
				saveData.SetMissionBadgeRank(missionName, data.badgeLevel);
			}
		}

		public override void Update()
		{
			base.Update();
		}

		private void InitializeView()
		{
			// The level index is passed one-based.
			totalXPGained = ExperienceHelepers.GetXpForBadgeLevel(data.levelIndex + 1, data.badgeLevel, pointRatio);
			remainingXP = totalXPGained;
			// Splits the stored total XP into progress within the current level and that level's
			// requirement for the XP bar.
			ExperienceHelepers.GetFormattedXP(saveData.playerXP, saveData.playerLevel, out playerXPCurrent, out levelXPCurrent);

			view.Initialize(languageSettings, data, totalXPGained);

			view.AssignMissionSelectButton(OnMissionSelectButton);
			view.AssignRetryButton(OnRetryButton);
			view.AssignOnSkip(SkipSequence);

			// XP Initialization
			view.XPInit(saveData.playerLevel, playerXPCurrent, levelXPCurrent);
		}

		private void OnViewReady()
		{
			OnIntroAnimFinished();
		}

		private void OnIntroAnimFinished()
		{
			TallyXP();
			bIntroComplete = true;
		}

		private void TallyXP()
		{
			// Returns the XP left after filling at most the current level, and sets xpDeducted to
			// the amount applied and bLeveled if the level was filled.
			remainingXP = ExperienceHelepers.AddXpToLevel (saveData.playerXP, saveData.playerLevel, remainingXP, out xpDeducted, out bLeveled);

			if(!bSkipSequence)
			{
				view.StartXPTally(xpDeducted, OnTallyComplete);
			}
			else
			{
				OnTallyComplete();
			}
		}

		public void OnTallyComplete()
		{
			if(bLeveled == true)
			{
				if(!bSkipSequence)
				{
					// XP is added to the save only after the tally animation, then the bar is
					// reset for the new level. Hiding the level-up view, or skipping it, runs the
					// next TallyXP pass with the remaining XP.
					saveData.AddExperience(xpDeducted, onLevelCallBack);
					ExperienceHelepers.GetFormattedXP(saveData.playerXP, saveData.playerLevel, out playerXPCurrent, out levelXPCurrent);
					view.XPInit(saveData.playerLevel, playerXPCurrent, levelXPCurrent);
					levelUpView.SetLevelNum(saveData.playerLevel, onLevelUpSkip);
					levelUpView.Show(false, delegate{
						levelUpView.Hide(false, delegate{
							TallyXP();
						});
					});
				}
				else
				{
					saveData.AddExperience(xpDeducted, onLevelCallBack);
					// Skip mode applies the XP and loops straight into the next pass without a
					// level-up screen.
					TallyXP();
				}
			}
			else
			{
				if(bSkipSequence == true)
				{
					view.TallyFinished();
					// A pass that ends without a level-up is the last one; skip mode also
					// refreshes the XP bar because no animation updated it.
					saveData.AddExperience(xpDeducted, onLevelCallBack);
					ExperienceHelepers.GetFormattedXP(saveData.playerXP, saveData.playerLevel, out playerXPCurrent, out levelXPCurrent);
					view.XPInit(saveData.playerLevel, playerXPCurrent, levelXPCurrent);
				}
				else
				{
					view.TallyFinished();
					saveData.AddExperience(xpDeducted, onLevelCallBack);
				}
			}
		}

		public void onLevelUpSkip()
		{
			TallyXP();
		}

		/// <summary>
		/// Called by AddExperience. It unlocks whatever the player now qualifies for and appends
		/// the names to the shared unlock list for the base Update's popups.
		/// </summary>
		public void onLevelCallBack()
		{
			System.Collections.Generic.List<string> buffer = unlockableCollection.CheckPlayerUnlocks(saveData, 0, "*");

			saveData.UnlockItems(buffer);

			unlockBuffer.AddRange(buffer);
		}

		private void SkipSequence()
		{
			bSkipSequence = true;
			view.bSkipSequence = true;

			// If the intro has not finished yet, tallying starts here in skip mode. Otherwise the
			// running loop sees the flag on its next step.
			if(!bIntroComplete) TallyXP();
		}

		public void OnMissionSelectButton()
		{
			view.Hide(false, delegate{
				// The first return to mission select, as recorded in PlayerPrefs, passes "main" to
				// UnloadState; later returns use the default.
				if(!PlayerPrefs.HasKey("FirstReturn"))
				{
					Debug.Log("Mission select from success");
					PlayerPrefs.SetInt("FirstReturn", 1);
					ChangeState(new UnloadState("main"));
				}
				else
				{
					ChangeState(new UnloadState());
				}
			});
		}

		public void OnRetryButton()
		{
			view.Hide(false, delegate{
				gameModule.RestartMission();
				ChangeState(new MissionBriefingState());
			});
		}
	}
}
