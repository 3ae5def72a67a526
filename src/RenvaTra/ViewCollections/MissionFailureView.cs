/*
 * Mission failure screen that shows the mission number and, for waypoint and stealth missions, a
 * failure line. The line is picked at random from the localized strings matching a configured key,
 * with the call sign inserted. Two buttons, mission select and retry, take their click actions
 * from callers.
 */
using Cysatec.Core;
using static Cysatec.Core.MissionBriefingState;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGames;
using RenvaTra.StoryTellers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenvaTra.ViewCollections
{
    public class MissionFailureView : View
    {

        private Text missionNumText;
        private Text failureText;
        private Button missionSelectButton;
        private Button retryButton;

        public string StealthFailureString;
        public string WaypointFailureString;

        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            missionSelectButton = GetElement<Button>("*/MissionSelectButton");
            retryButton = GetElement<Button>("*/RetryButton");
            missionNumText = GetElement<Text>("*/MissionNumber");
            failureText = GetElement<Text>("*/Description");
            base.OnValidation(resultHandler);
        }

       
        public void InitializeText(string CallSign, LanguageSettings langSettings, MissionType missionType, int MissionNum)
        {
            // Stays empty for other mission types, which leaves the failure text unchanged.
            List<string> FailureStrings = new List<string>();

            if (missionType == MissionType.Waypoint)
            {
                // Every localized match for the key in the current language becomes a candidate
                // line.
                FailureStrings = langSettings.stringDatabase.GetAllMatches(WaypointFailureString, langSettings.language).CreateList();
            }
            else if(missionType == MissionType.Stealth)
            {
                FailureStrings = langSettings.stringDatabase.GetAllMatches(StealthFailureString, langSettings.language).CreateList();
            }

            // MissionNum is zero-based: 0 shows as #1.
            missionNumText.text = "#" + (MissionNum + 1).ToString();

            if (FailureStrings.Count > 0)
            {
                // Random.Range with ints excludes the upper bound, so the index runs from 0 to
                // Count - 1; {0} in the chosen line becomes the call sign.
                failureText.text = FailureStrings[UnityEngine.Random.Range(0, FailureStrings.Count)].Replace("{0}", CallSign);
            }
        }



        public void AssignMissionSelectButton(UnityAction action)
        {
            missionSelectButton.onClick.RemoveAllListeners();
            missionSelectButton.onClick.AddListener(action);
        }

        public void AssignRetryButton(UnityAction action)
        {
            retryButton.onClick.RemoveAllListeners();
            retryButton.onClick.AddListener(action);
        }
    }
}
