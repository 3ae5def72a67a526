/*
 * A popup view that announces one unlock. OnValidation binds the icon, texts and sound by child
 * path. ShowUnlock fills in the icon, the localized type label and the upper-cased name, plays the
 * sound, and shows the view with StartTimer as its callback. Once StartTimer sets bCountdown,
 * Update counts down showUnlockTime seconds and then hides the view, passing EndShowing, which
 * clears bShowingUnlock.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using RenvaTra.InCommon.GUI;

using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;

using RenvaTra.StoryTellers;
using RenvaTra.InCommon;


namespace RenvaTra.ViewCollections
{
    public class UnlockView : View
    {
        private Image unlockIcon;
        private Text unlockTypeText;
        private Text unlockNameText;

        public float showUnlockTime = 1.5f;
        private float unlockTime;

        /// <summary>
        /// The countdown stays off until the show callback runs, so the timer measures time after
        /// the popup appears.
        /// </summary>
        private bool bCountdown = false;
        public bool bShowingUnlock = false;

        public AudioSource unlockSFX;

        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            this.unlockIcon = GetElement <Image>("*/UnlockIcon");
            this.unlockTypeText = GetElement<Text>("*/UnlockType");
            this.unlockNameText = GetElement<Text>("*/UnlockName");
            // The public sound field is replaced by the child lookup during validation.
            this.unlockSFX = GetElement<AudioSource>("*/UnlockSFX");


            base.OnValidation(resultHandler);
        }
        public void Update()
        {
            // Before StartTimer runs, unlockTime still holds its full value, which is above zero,
            // so neither branch acts.
            if(bShowingUnlock && bCountdown && unlockTime > 0f)
            {
                unlockTime -= Time.deltaTime;
            }
            else if(unlockTime <= 0f && bShowingUnlock)
            {
                bCountdown = false;
                base.Hide(false,new Action(this.EndShowing));
            }
        }

        public void ShowUnlock(UnlockableMasterCollection unlockCollection, string unlockName, LanguageSettings lang)
        {
            this.bShowingUnlock = true;
            // The timer is reset before showing, so each popup gets the full duration.
            this.unlockTime = this.showUnlockTime;


            //retrieved UnlockPopUpInfo:
            Sprite icon;
            string unlockTitle;
            UnlockType unlockEnum;

            // The icon, type and title all come back as out parameters from the collection lookup.
            unlockCollection.GetUnlockPopUpInfo(unlockName, out icon , out unlockEnum, out unlockTitle);


            //fill in unlock icon:
            unlockIcon.sprite = icon;

            //fill in unlock type text: 
            switch (unlockEnum)
            {
                case UnlockType.DECAL:
                    unlockTypeText.text = lang.stringDatabase.GetFirstMatch("DecalMenu.Title2", lang.language);
                    break;
                case UnlockType.SKIN:
                    unlockTypeText.text = lang.stringDatabase.GetFirstMatch("SkinMenu.Title2", lang.language);
                    break;
                case UnlockType.CALLSIGN:
                    unlockTypeText.text = lang.stringDatabase.GetFirstMatch("CallsignMenu.Title2", lang.language);
                    break;
                case UnlockType.WINGDECAL:
                    unlockTypeText.text = lang.stringDatabase.GetFirstMatch("WingDecalMenu.Title2", lang.language);
                    break;
                case UnlockType.MISSION:
                    unlockTypeText.text = lang.stringDatabase.GetFirstMatch("MissionMenu.Title2", lang.language);
                    break;
            }

            //fill in unlock name text, shortened if it is too long: 
            if(unlockTitle.Length > 10)
            {
                unlockNameText.text = unlockTitle.ToUpper().Remove(10) + "...";
            }
            else
            {
                unlockNameText.text = unlockTitle.ToUpper();
            }

            //start animation: 
            this.Show(false, new Action(this.StartTimer));

            this.unlockSFX.Play();

        }

        private void StartTimer()
        {
            this.bCountdown = true;
        }
        private void HideUnlock()
        {
            base.Hide(false, new Action(this.EndShowing));
        }
        private void EndShowing()
        {
            this.bShowingUnlock = false;
        }
    }
}
