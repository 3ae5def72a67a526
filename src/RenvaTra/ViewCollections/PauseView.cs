/*
 * Fills the pause menu from the player's save data, the unlockable collection and a mission
 * definition. OnValidation calls the base validation first, then caches every element; it must run
 * before InitializeText or the assign methods touch those fields. InitializeText writes the level
 * bar, mission text, target scores, best score and best badge, choosing formatters and visible
 * rows by mission type. Each of the four assign methods swaps the listener of one button, and the
 * two sound sources are exposed read-only for callers to play.
 */
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.AnimatorStateMachines;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGUIs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cysatec.Core.Experience;

namespace RenvaTra.ViewCollections
{
	public class PauseView : View
	{
		//==BUTTONS==
		Button settingsButton;
		Button restartButton;
		Button resumeButton;
		Button quitButton;

		//== Text elements ==
		Text missionTitleText;
		Text callsignText;
		Text missionNumText;
		Text missionObjectiveText;
		Text climateText;
		Text missionTypeText;
		Text targetTimeText;
		Text targetTimeBonusText;

		Text missionScoreTypeBronze;
		Text missionScoreBronze;
		Text missionScoreTypeSilver;
		Text missionScoreSilver;

		Text missionScoreTypeGold;
		Text missionScoreGold;

		Text bestScoreTypeText;
		Text bestScoreValueText;

		Text levelText;
		Image levelBarXP;

		//Badges
		GameObject bestBadgeBronze;
		GameObject bestBadgeSilver;
		GameObject bestBadgeGold;
		
		//threshold bonus
		Transform targetTimeTrans;
		Transform targetBonusTrans;

		//calculated values
		private int playerLevelXP;
		private int totalLevelXP;

		//==AUDIO==
		public AudioSource navButtonSFX{get; private set;}
		public AudioSource selectButtonSFX{get; private set;}

		protected override void OnValidation(OperationResultHandler resultHandler)
		{
			base.OnValidation(resultHandler);

			settingsButton = GetElement<Button>("*/SettingsButton");
			restartButton = GetElement<Button>("*/RestartButton");
			resumeButton = GetElement<Button>("*/ResumeButton");
			quitButton = GetElement<Button>("*/QuitButton");

			missionTitleText = GetElement<Text>("*/Title");
			missionNumText = GetElement<Text>("*/MissionNumber");
			missionObjectiveText = GetElement<Text>("*/MissionInformation");
			climateText = GetElement<Text>("*/ClimateTypeText");
			missionTypeText = GetElement<Text>("*/MissionTypeText");

			missionScoreBronze = GetElement<Text>("*/TargetScore1");
			missionScoreTypeBronze = GetElement<Text>("*/MissionScoreType1");
			missionScoreSilver = GetElement<Text>("*/TargetScore2");
			missionScoreTypeSilver = GetElement<Text>("*/MissionScoreType2");
			missionScoreGold = GetElement<Text>("*/TargetScore3");
			missionScoreTypeGold = GetElement<Text>("*/MissionScoreType3");

			bestScoreTypeText = GetElement<Text>("*/BestScore");
			bestScoreValueText = GetElement<Text>("*/BestScoreValue");

			targetTimeText = GetElement<Text>("*/TargetTimeText");
			targetTimeBonusText = GetElement<Text>("*/BonusPointsText");
			targetTimeTrans = GetElement<Transform>("*/Target");
			targetBonusTrans = GetElement<Transform>("*/Bonus");

			bestBadgeBronze = GetElement<Transform>("*/bestBadgeBronze").gameObject;
			bestBadgeSilver = GetElement<Transform>("*/bestBadgeSilver").gameObject;
			bestBadgeGold = GetElement<Transform>("*/bestBadgeGold").gameObject;

			selectButtonSFX = GetElement<AudioSource>("*/SelectButtonSFX");
			navButtonSFX = GetElement<AudioSource>("*/NavButtonSFX");

			callsignText = GetElement<Text>("*/CallSignText");
			levelText = GetElement<Text>("*/LevelText");
			levelBarXP = GetElement<Image>("*/LevelBar");
		}

		public void InitializeText(SaveData saveData, UnlockableMasterCollection unlocks, MissionDefinition missionDefinition, int levelIndex)
		{
			//text initialization
			levelText.text = saveData.playerLevel.ToString();
			// Splits the total XP into progress within saveData.playerLevel; for example, 300 of
			// 1200 gives a bar fill of 300 / 1200 = 0.25.
			saveData.playerXP.GetFormattedXP(saveData.playerLevel, out playerLevelXP, out totalLevelXP);
			levelBarXP.fillAmount = (float)playerLevelXP / (float)(totalLevelXP);
			missionTitleText.text = missionDefinition.Title;
			// levelIndex is zero-based, so index 2 shows "MISSION #3".
			missionNumText.text = "MISSION #" + (levelIndex + 1).ToString();
			// The description is used as a format string, with the equipped call sign's display
			// name passed as its first argument.
			missionObjectiveText.text = string.Format(missionDefinition.missionDesc,
				unlocks.GetCallSignFromName(saveData.GetEquippedCallSignName()));
			climateText.text = missionDefinition.climateText;
			callsignText.text = unlocks.GetCallSignFromName(saveData.GetEquippedCallSignName());

			// Both come from pointType, so the mission type text and all the score type labels
			// show the same string.
			string scoreType = missionDefinition.pointType;
			string pointType = missionDefinition.pointType;

			// These stay empty when missionType matches none of the cases below.
			string bronze = string.Empty;
			string silver = string.Empty;
			string gold = string.Empty;
			string hs = string.Empty;			

			// Points missions (Accuracy, Tutorial, Stealth) show the target time and time bonus
			// rows; Checkpoints and Formation hide those rows and format scores as time and
			// accuracy.
			switch(missionDefinition.missionType)
			{
				case MissionType.Accuracy:
				case MissionType.Tutorial:
				{
					bronze = missionDefinition.bronzeScore.FormatForPoints();
					silver = missionDefinition.silverScore.FormatForPoints();
					gold = missionDefinition.goldScore.FormatForPoints();
					// The high score is looked up by the definition's name, while the badge below
					// is looked up through unlocks.missionItems at levelIndex.
					hs = saveData.GetMissionHighScore(missionDefinition.name).FormatForPoints();
					targetTimeTrans.gameObject.SetActive(true);
					targetBonusTrans.gameObject.SetActive(true);
					targetTimeText.text = missionDefinition.timeToBeat.FormatForTime();
					targetTimeBonusText.text = missionDefinition.timeBonus.ToString();
					break;
				}
				case MissionType.Checkpoints:
				{
					bronze = missionDefinition.bronzeScore.FormatForTime();
					silver = missionDefinition.silverScore.FormatForTime();
					gold = missionDefinition.goldScore.FormatForTime();
					hs = saveData.GetMissionHighScore(missionDefinition.name).FormatForTime();
					targetTimeTrans.gameObject.SetActive(false);
					targetBonusTrans.gameObject.SetActive(false);
					break;
				}
				case MissionType.Formation:
				{
					bronze = missionDefinition.bronzeScore.FormatForAccuracy();
					silver = missionDefinition.silverScore.FormatForAccuracy();
					gold = missionDefinition.goldScore.FormatForAccuracy();
					hs = saveData.GetMissionHighScore(missionDefinition.name).FormatForAccuracy();
					targetTimeTrans.gameObject.SetActive(false);
					targetBonusTrans.gameObject.SetActive(false);
					break;
				}
				case MissionType.Stealth:
				{
					bronze = missionDefinition.bronzeScore.FormatForPoints();
					silver = missionDefinition.silverScore.FormatForPoints();
					gold = missionDefinition.goldScore.FormatForPoints();
					hs = saveData.GetMissionHighScore(missionDefinition.name).FormatForPoints();
					targetTimeTrans.gameObject.SetActive(true);
					targetBonusTrans.gameObject.SetActive(true);
					targetTimeText.text = missionDefinition.timeToBeat.FormatForTime();
					targetTimeBonusText.text = missionDefinition.timeBonus.ToString();
					break;
				}
			}

			missionTypeText.text = scoreType;
			missionScoreTypeBronze.text = pointType;
			missionScoreTypeSilver.text = pointType;
			missionScoreTypeGold.text = pointType;
			bestScoreTypeText.text = pointType;

			missionScoreBronze.text = bronze;
			missionScoreSilver.text = silver;
			missionScoreGold.text = gold;
			bestScoreValueText.text = hs;

			// levelIndex must be a valid index into unlocks.missionItems. Rank 0 hides all three
			// badges; a rank outside 0 to 3 leaves them as they were.
			switch(saveData.GetMissionBadgeRank(unlocks.missionItems[levelIndex].name))
			{
				case 0:
					bestBadgeBronze.SetActive(false);
					bestBadgeSilver.SetActive(false);
					bestBadgeGold.SetActive(false);
					break;
				case 1:
					bestBadgeBronze.SetActive(true);
					bestBadgeSilver.SetActive(false);
					bestBadgeGold.SetActive(false);
					break;
				case 2:
					bestBadgeBronze.SetActive(false);
					bestBadgeSilver.SetActive(true);
					bestBadgeGold.SetActive(false);
					break;
				case 3:
					bestBadgeBronze.SetActive(false);
					bestBadgeSilver.SetActive(false);
					bestBadgeGold.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// Clearing listeners first means repeated calls replace the action instead of stacking it;
		/// the resume, restart and quit methods do the same.
		/// </summary>
		public void AssignSettingsButton(UnityAction action)
		{
			settingsButton.onClick.RemoveAllListeners();
			settingsButton.onClick.AddListener(action);
		}

		public void AssignResumeButton(UnityAction action)
		{
			resumeButton.onClick.RemoveAllListeners();
			resumeButton.onClick.AddListener(action);
		}

		public void AssignRestartButton(UnityAction action)
		{
			restartButton.onClick.RemoveAllListeners();
			restartButton.onClick.AddListener(action);
		}

		public void AssignQuitButton(UnityAction action)
		{
			quitButton.onClick.RemoveAllListeners();
			quitButton.onClick.AddListener(action);
		}
	}
}
