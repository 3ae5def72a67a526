/*
 * Mission briefing screen that turns a mission definition and the player's save data into title,
 * number, objective, medal thresholds, best score and earned badge. Validation looks up every
 * text, badge and animator by path. InitializeText then picks how thresholds and best score are
 * formatted from the mission type, showing or hiding the target-time rows as it goes. It either
 * hides all scoring elements for free play or fills them and lights the badge for the saved rank.
 * The skip button is wired internally to move both the view's animator and the bottom bar to their
 * skip states.
 */
using Cysatec.Core;
using static Cysatec.Core.MissionBriefingState;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.StoryTellers;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RenvaTra.Modules.GamePlayStates;

namespace RenvaTra.ViewCollections
{
    public class MissionBriefingView : View, IMissionBriefingView
    {
        #region Variables

        private Button startButton;
        private Button skipButton;
        private Text missionTitleText;
        private Text missionNumText;
        private Text missionObjectiveText;
        private Text climateText;
        private Text missionTypeText;
        private Text targetTimeText;
        private Text targetTimeBonusText;
        /// <summary>
        /// Bronze, silver and gold rows each pair a score-type label with a threshold value, bound
        /// to the numbered TargetScore and MissionScoreType elements 1 to 3 in that order.
        /// </summary>
        private Text missionScoreTypeBronze;
        private Text missionScoreBronze;
        private Text missionScoreTypeSilver;
        private Text missionScoreSilver;
        private Text missionScoreTypeGold;
        private Text missionScoreGold;
        private Text bestScoreTypeText;
        private Text bestScoreValueText;
        /// <summary>
        /// At most one badge is shown, chosen from the saved badge rank.
        /// </summary>
        private GameObject bestBadgeBronze;
        private GameObject bestBadgeSilver;
        private GameObject bestBadgeGold;
        private Animator bottomBarAnimator;
        /// <summary>
        /// Parents of the target-time and bonus rows, toggled as a whole depending on mission type.
        /// </summary>
        private Transform targetTimeTrans;
        private Transform targetBonusTrans;

        /// <summary>
        /// Exposed for callers and played by PlayButtonSFX; assigned during validation.
        /// </summary>
        public AudioSource selectButtonSFX { get; private set; }
        #endregion

        #region Initialization and Shutdown
        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            startButton = GetElement<Button>("*/StartButton");

            missionTitleText = GetElement<Text>("*/Title");

            missionNumText = GetElement<Text>("*/MissionNumber");
            missionObjectiveText = GetElement<Text>("*/MissionInformation");
            climateText = GetElement<Text>("*/ClimateType");
            missionTypeText = GetElement<Text>("*/MissionType");

            // Index 1 maps to bronze, 2 to silver, 3 to gold.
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

            bestBadgeBronze = GetElement<Transform>("*/bestBadgeBronze").gameObject;
            bestBadgeSilver = GetElement<Transform>("*/bestBadgeSilver").gameObject;
            bestBadgeGold = GetElement<Transform>("*/bestBadgeGold").gameObject;

            targetTimeTrans = GetElement<Transform>("*/Target");
            targetBonusTrans = GetElement<Transform>("*/Bonus");

            skipButton = GetElement<Button>("*/ButtonSkip");

            selectButtonSFX = GetElement<AudioSource>("*/SelectButtonSFX");

            // Drives the bottom bar separately from the view's own state machine, through
            // triggers.
            bottomBarAnimator = GetElement<Animator>("*/BottomBar");

            base.OnValidateView(resultHandler);
        }


        public void InitializeText(SaveData saveData, UnlockableMasterCollection unlocks, MissionDefinition missionDefinition, int levelIndex)
        {
           
           

            missionTitleText.text = missionDefinition.Title;
            // levelIndex is zero-based, so index 0 is shown as MISSION #1.
            missionNumText.text = "MISSION #" + (levelIndex + 1);
            // The mission description is a format string whose {0} receives the equipped call sign
            // text.
            missionObjectiveText.text = string.Format(missionDefinition.missionDesc,  unlocks.GetCallSignFromName(saveData.GetEquippedCallSignName()));
            climateText.text = missionDefinition.climateText;
             

            // Both the mission-type label and the score-type labels show the definition's point
            // type.
            string missionTypeString = missionDefinition.pointType;
            string missionScoreTypeString = missionDefinition.pointType;
            // Filled per mission type below; types without a case keep them empty.
            string missionBronzeString = string.Empty;
            string missionSilverString = string.Empty;
            string missionGoldString = string.Empty;
            string missionBestScoreString = string.Empty;


            // Mission types with no case here, free play among them, leave the target rows
            // untouched; free play hides them below.
            switch (missionDefinition.missionType)
            {
                // Accuracy and tutorial share points formatting; only accuracy shows the target
                // time and its bonus.
                case MissionType.Accuracy:
                case MissionType.Tutorial:
                    missionBronzeString = GUIStringFormatter.FormatForPoints(missionDefinition.bronzeScore);
                    missionSilverString = GUIStringFormatter.FormatForPoints(missionDefinition.silverScore);
                    missionGoldString = GUIStringFormatter.FormatForPoints(missionDefinition.goldScore);
                    // Best score comes from save data by mission name and is formatted like the
                    // thresholds so the values compare directly.
                    missionBestScoreString = GUIStringFormatter.FormatForPoints(saveData.GetMissionHighScore(missionDefinition.name));

                    if (missionDefinition.missionType != MissionType.Tutorial)
                    {
                        targetTimeTrans.gameObject.SetActive(true);
                        targetBonusTrans.gameObject.SetActive(true);
                        // Target time uses time formatting while the bonus is shown as a raw
                        // number.
                        targetTimeText.text = GUIStringFormatter.FormatForTime(missionDefinition.timeToBeat);
                        targetTimeBonusText.text = missionDefinition.timeBonus.ToString();
                    }
                    else
                    {
                        targetTimeTrans.gameObject.SetActive(false);
                        targetBonusTrans.gameObject.SetActive(false);
                    }
                    break;

                // Checkpoint thresholds and best score are times, so they use time formatting, and
                // no target-time row is shown.
                case MissionType.Checkpoints:
                    missionBronzeString = GUIStringFormatter.FormatForTime(missionDefinition.bronzeScore);
                    missionSilverString = GUIStringFormatter.FormatForTime(missionDefinition.silverScore);
                    missionGoldString = GUIStringFormatter.FormatForTime(missionDefinition.goldScore);
                    missionBestScoreString = GUIStringFormatter.FormatForTime(saveData.GetMissionHighScore(missionDefinition.name));
                    targetTimeTrans.gameObject.SetActive(false);
                    targetBonusTrans.gameObject.SetActive(false);
                    break;

                // Formation values use accuracy formatting and also hide the target-time rows.
                case MissionType.Formation:
                    missionBronzeString = GUIStringFormatter.FormatForAccuracy(missionDefinition.bronzeScore);
                    missionSilverString = GUIStringFormatter.FormatForAccuracy(missionDefinition.silverScore);
                    missionGoldString = GUIStringFormatter.FormatForAccuracy(missionDefinition.goldScore);
                    missionBestScoreString = GUIStringFormatter.FormatForAccuracy(saveData.GetMissionHighScore(missionDefinition.name));
                    targetTimeTrans.gameObject.SetActive(false);
                    targetBonusTrans.gameObject.SetActive(false);
                    break;

                // Stealth matches accuracy: points for thresholds and best score, plus the visible
                // target time and bonus.
                case MissionType.Stealth:
                    missionBronzeString = GUIStringFormatter.FormatForPoints(missionDefinition.bronzeScore);
                    missionSilverString = GUIStringFormatter.FormatForPoints(missionDefinition.silverScore);
                    missionGoldString = GUIStringFormatter.FormatForPoints(missionDefinition.goldScore);
                    missionBestScoreString = GUIStringFormatter.FormatForPoints(saveData.GetMissionHighScore(missionDefinition.name));
                    targetTimeTrans.gameObject.SetActive(true);
                    targetBonusTrans.gameObject.SetActive(true);
                    targetTimeText.text = GUIStringFormatter.FormatForTime(missionDefinition.timeToBeat);
                    targetTimeBonusText.text = missionDefinition.timeBonus.ToString();
                    break;

            }

            //Sets Mission Information Based on Mission Type
            if (missionDefinition.missionType == MissionType.FreePlay)
            {
                // Free play has no thresholds or best score, so every scoring label, the target
                // rows and all badges are hidden; the mission-type text is left as it was.
                missionScoreTypeBronze.enabled = false;
                missionScoreTypeSilver.enabled = false;
                missionScoreTypeGold.enabled = false;
                bestScoreTypeText.enabled = false;
                missionScoreBronze.enabled = false;
                missionScoreSilver.enabled = false;
                missionScoreGold.enabled = false;
                bestScoreValueText.enabled = false;
                targetTimeTrans.gameObject.SetActive(false);
                targetBonusTrans.gameObject.SetActive(false);
                bestBadgeBronze.SetActive(false);
                bestBadgeSilver.SetActive(false);
                bestBadgeGold.SetActive(false);
            }
            else
            {
                // Labels are enabled explicitly so the disabled state left by a free-play briefing
                // does not carry over.
                missionScoreTypeBronze.enabled = true;
                missionScoreTypeSilver.enabled = true;
                missionScoreTypeGold.enabled = true;
                bestScoreTypeText.enabled = true;
                missionScoreBronze.enabled = true;
                missionScoreSilver.enabled = true;
                missionScoreGold.enabled = true;
                bestScoreValueText.enabled = true;
                missionTypeText.text = missionTypeString;
                missionScoreTypeBronze.text = missionScoreTypeString;
                missionScoreTypeSilver.text = missionScoreTypeString;
                missionScoreTypeGold.text = missionScoreTypeString;
                bestScoreTypeText.text = missionScoreTypeString;

                missionScoreBronze.text = missionBronzeString;
                missionScoreSilver.text = missionSilverString;
                missionScoreGold.text = missionGoldString;
                bestScoreValueText.text = missionBestScoreString;

                // Rank 0 hides all badges, and 1 to 3 show bronze, silver or gold; any other value
                // leaves the badges as they were.
                switch (saveData.GetMissionBadgeRank(missionDefinition.name))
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
        }

        public void OnSkip()
        {
            // Skip moves the view's state machine and the bottom bar animator to their skip states
            // together.
            animatorStateMachine.SetState("#skip");
            bottomBarAnimator.SetTrigger("#skip");
        }

        public void ShowBottom()
        {
            // Fires the bottom bar's show trigger, independent of the view's own animator state.
            bottomBarAnimator.SetTrigger("#show");
        }

        /// <summary>
        /// Wires the skip button to OnSkip itself, so callers pass no action; existing script
        /// listeners are removed first.
        /// </summary>
        public void AssignSkipButton()
        {
            skipButton.onClick.RemoveAllListeners();
            skipButton.onClick.AddListener(OnSkip);
        }

        public void AssignStartButton(UnityAction action)
        {
            // Clears earlier script listeners so only the given action runs on click.
            startButton.onClick.RemoveAllListeners();
            startButton.onClick.AddListener(action);
        }

        public void PlayButtonSFX()
        {
            // Plays the select-button sound found during validation.
            selectButtonSFX.Play();
        }

        #endregion
    }
}
