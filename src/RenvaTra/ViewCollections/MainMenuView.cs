/*
 * Main menu screen. Validation resolves its buttons, header texts, XP bar, per-category new
 * markers and sound sources. Initialize then fills the header from save data and lights a
 * category's marker when any of its unlockables is flagged new. Callers attach click behaviour
 * through the Assign methods, each replacing earlier script handlers, while the read-more button
 * is wired internally on every Initialize. ShowBoot activates the object and plays the first-start
 * animator state, handing the completion callback to the state machine.
 */
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using Cysatec.Core.Experience;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecSystems;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenvaTra.ViewCollections
{
    public class MainMenuView : View
    {
        /// <summary>
        /// Animator state name that ShowBoot plays on first start.
        /// </summary>
        private const string FIRST_START_STATE = "#showBoot";

        private Button playButton;
        private Button freePlayButton;
        private Button decalsButton;
        private Button skinsButton;
        private Button callSignButton;
        private Button wingDecalButton;
        private Button readMoreButton;
        private Button settingsButton;
        private Text callSignText;
        private Text levelText;
        private Image levelBarXP;
        private Transform callsignNew;
        private Transform skinNew;
        private Transform decalNew;
        private Transform wingDecalNew;

        /// <summary>
        /// Filled by GetFormattedXP in Initialize; their ratio sets the level bar fill.
        /// </summary>
        private int playerLevelXP;
        private int totalLevelXP;

        #region Viewing

        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            playButton = GetElement<Button>("*/PlayButton");

            freePlayButton = GetElement<Button>("*/FreePlayButton");

            decalsButton = GetElement<Button>("*/DecalsButton");

            wingDecalButton = GetElement<Button>("*/WingDecalButton");
            
            skinsButton = GetElement<Button>("*/SkinsButton");

            callSignButton = GetElement<Button>("*/CallSignButton");

            callSignText = GetElement<Text>("*/CallSignText");

            levelText = GetElement<Text>("*/LevelText");

            levelBarXP = GetElement<Image>("*/LevelBar");

            // The new markers are looked up by full paths under the customization panel, not the
            // wildcard form used for the other elements.
            callsignNew = GetElement<Transform>("/Canvas/Panel/Customization/EditCallSign/CallSignButton/NewIcon");

            skinNew = GetElement<Transform>("/Canvas/Panel/Customization/EditSkins/SkinsButton/NewIcon");

            decalNew = GetElement<Transform>("/Canvas/Panel/Customization/EditDecals/DecalsButton/NewIcon");

            wingDecalNew = GetElement<Transform>("/Canvas/Panel/Customization/EditWingDecal/WingDecalButton/NewIcon");

            // Assigned here through the private setters of the properties declared at the end of
            // the class.
            selectButtonSFX = GetElement<AudioSource>("*/SelectButtonSFX");

            navButtonSFX = GetElement<AudioSource>("*/NavButtonSFX");

            readMoreButton = GetElement<Button>("*/ReadMoreButton");

            settingsButton = GetElement<Button>("*/SettingsButton");
            
            base.OnValidateView(resultHandler);
        }

        /// <summary>
        /// The object is activated before the state change because an Animator on an inactive
        /// object does not update; onComplete goes to the state machine with the state, and OnShow
        /// is then called directly.
        /// </summary>
        public void ShowBoot(Action onComplete)
        {
            gameObject.SetActive(true);
            animatorStateMachine.ChangeState(FIRST_START_STATE, onComplete);
            OnShow();
        }

        public void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection)
        {
            levelText.text = data.playerLevel.ToString(); ;
            // Call sign display text is upper-cased, e.g. a name resolving to Viper shows as
            // VIPER.
            callSignText.text = unlockableCollection.GetCallSignFromName(data.GetEquippedCallSignName()).ToUpper();
            ExperienceHelepers.GetFormattedXP(data.playerXP, data.playerLevel, out playerLevelXP, out totalLevelXP);
            // Fraction of the current level earned, e.g. 300 of 1200 XP fills 0.25 of the bar.
            levelBarXP.fillAmount = ((float)playerLevelXP / (float)totalLevelXP);
            // All four markers start hidden so a marker from an earlier visit does not linger once
            // its items are no longer new.
            callsignNew.gameObject.SetActive(false);
            skinNew.gameObject.SetActive(false);
            decalNew.gameObject.SetActive(false);
            wingDecalNew.gameObject.SetActive(false);
            // Each category loop stops at the first item whose save entry is flagged new; items
            // with no save entry are skipped, so a marker shows only if at least one entry exists
            // and is new.
            for (int i = 0; i < unlockableCollection.callSignItems.Count; i++)
            {
                var item = data.GetUnlockDataFromName(unlockableCollection.callSignItems[i].name);
                if(item != null)
                {
                    if(item.isNew)
                    { 
                        callsignNew.gameObject.SetActive(true);
                        break;
                    }
                }
            }
            for (int i = 0; i < unlockableCollection.decalItems.Count; i++)
            {
                var item = data.GetUnlockDataFromName(unlockableCollection.decalItems[i].name);
                if (item != null)
                {
                    if (item.isNew)
                    {
                        decalNew.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            for (int i = 0; i < unlockableCollection.skinItems.Count; i++)
            {
                var item = data.GetUnlockDataFromName(unlockableCollection.skinItems[i].name);
                if (item != null)
                {
                    if (item.isNew)
                    {
                        skinNew.gameObject.SetActive(true);
                        break;
                    }
                }
            }
            for (int i = 0; i < unlockableCollection.wingDecalItems.Count; i++)
            {
                var item = data.GetUnlockDataFromName(unlockableCollection.wingDecalItems[i].name);
                if (item != null)
                {
                    if (item.isNew)
                    {
                        wingDecalNew.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            // Listeners are cleared first so repeated Initialize calls leave a single ReadMore
            // handler.
            readMoreButton.onClick.RemoveAllListeners();
            readMoreButton.onClick.AddListener(ReadMore);
        }

        /// <summary>
        /// Records a click event, then opens a fixed external link through Unity's
        /// Application.OpenURL.
        /// </summary>
        public void ReadMore()
        {
            Tracking.Click("About");
            Application.OpenURL("https://youtu.be/sxMYFYDNF_g?");
        }

        public void AssignPlayButton(UnityAction action)
        {
            // RemoveAllListeners clears listeners added from script, so each Assign call leaves
            // just the new one among those.
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(action);
        }

        public void AssignFreePlayButton(UnityAction action)
        {
            freePlayButton.onClick.RemoveAllListeners();
            freePlayButton.onClick.AddListener(action);
        }

        public void AssignSettingsButton(UnityAction action)
        {
            settingsButton.onClick.RemoveAllListeners();
            settingsButton.onClick.AddListener(action);
        }

        public void AssignDecalsButton(UnityAction action)
        {
            decalsButton.onClick.RemoveAllListeners();
            decalsButton.onClick.AddListener(action);
        }

        public void AssignSkinsButton(UnityAction action)
        {
            skinsButton.onClick.RemoveAllListeners();
            skinsButton.onClick.AddListener(action);
        }

        public void AssignCallSignButton(UnityAction action)
        {
            callSignButton.onClick.RemoveAllListeners();
            callSignButton.onClick.AddListener(action);
        }

        public void AssignWingDecalButton(UnityAction action)
        {
            wingDecalButton.onClick.RemoveAllListeners();
            wingDecalButton.onClick.AddListener(action);
        }

        /// <summary>
        /// Exposed for callers to play; set only during validation.
        /// </summary>
        public AudioSource navButtonSFX
        {
            get;
            private set;
        }

        public AudioSource selectButtonSFX
        {
            get;
            private set;
        }


        #endregion
    }
}
