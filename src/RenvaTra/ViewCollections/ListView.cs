/*
 * Base for scrolling lists of unlockables. During validation it finds its UI parts by path. When
 * Initialize has no buttons yet, it clones a hidden template once per entry of the assigned
 * collection and pairs each definition with its save record; on every call it fills the level,
 * call sign and XP bar header. The resulting buttonList is read by the new-icon helpers and
 * destroyed by ClearButtons, after which the next Initialize rebuilds it. Callers wire clicks and
 * scroll callbacks through the Assign methods, and subclasses add per-button state in
 * UpdateButtons.
 */
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.StoryTellers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Cysatec.Core.Experience;

namespace RenvaTra.ViewCollections
{
    public abstract class ListView<TItem, TData, TDef> : View
        where TItem : UnlockableUIBase<TData, TDef>
        where TData : DataRoot
        where TDef : UnlockableDefinition
    {
        protected RectTransform listRoot;
        protected SnapScrollRect scrollRect;
        protected TItem template;
        /// <summary>
        /// Clones of template, one per entry in unlockCollection.Unlockables at the same index;
        /// null after ClearButtons until the next Initialize recreates it.
        /// </summary>
        protected List<TItem> buttonList;
        /// <summary>
        /// Per-list collection whose entries decide how many buttons are built; validation asserts
        /// it is assigned.
        /// </summary>
        public UnlockableCollection unlockCollection;

        protected Text callSignText;
        protected Text levelText;
        protected Image levelBarXP;
        protected LanguageSettings langSettings;


        protected Button backButton;
        protected Button selectButton;
        protected GameObject lockedButton;
        protected Text descText;

        /// <summary>
        /// Outputs of GetFormattedXP: XP earned into the current level and XP that level needs;
        /// their ratio fills the level bar.
        /// </summary>
        protected int playerLevelXP;
        protected int totalLevelXP;

        private AudioSource menuInSFX;
        private AudioSource menuOutSFX;
        [HideInInspector]
        public AudioSource selectButtonSFX;
        [HideInInspector]
        public AudioSource navButtonSFX;
        [HideInInspector]
        public AudioSource selectionChangedSFX;

        #region Initialization and Shutdown
        /// <summary>
        /// Resolves every child element by path before base validation runs; the unlockable
        /// collection is only asserted, since it is set on the component rather than looked up.
        /// </summary>
        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            template = GetElement<TItem>("*/Template");
            listRoot = GetElement<RectTransform>("*/Content");
            scrollRect = GetElement<SnapScrollRect>("*/SnapScrollRect");
            AssertNotNull(unlockCollection, "Unlockable Collection");
            callSignText = GetElement<Text>("*/CallSignText");
            levelText = GetElement<Text>("*/LevelText");
            levelBarXP = GetElement<Image>("*/LevelBar");
            backButton = GetElement<Button>("*/BackButton");
            selectButton = GetElement<Button>("*/SelectButton");
            descText = GetElement<Text>("*/DescText");
            lockedButton = GetElement<Transform>("*/LockedButton").gameObject;
            selectButtonSFX = GetElement<AudioSource>("*/SelectButtonSFX");
            navButtonSFX = GetElement<AudioSource>("*/NavButtonSFX");
            selectionChangedSFX = GetElement<AudioSource>("*/SelectionChangedSFX");

            base.OnValidateView(resultHandler);
        }

        public virtual void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings langSettings)
        {
            // Hides the list's canvas group until its alpha is raised again elsewhere.
            scrollRect.canvasGroup.alpha = 0;
            descText.text = string.Empty;
            this.langSettings = langSettings;

            if (buttonList == null)
            {
                buttonList = new List<TItem>();
            }

            // Buttons are built only when none exist, so repeat calls keep the existing clones and
            // only refresh the header and UpdateButtons.
            if (buttonList.Count == 0)
            {
                if (template != null)
                {
                    for (int i = 0; i < unlockCollection.Unlockables.Count; i++)
                    {
                        buttonList.Add(GameObject.Instantiate(template));
                        buttonList[i].transform.SetParent(listRoot);
                        buttonList[i].transform.position = template.transform.position;
                        string name = unlockCollection.Unlockables[i].name;
                        // Save data is looked up by the definition's name; a missing entry only
                        // logs a warning, and the button still gets its definition with null data.
                        TData unlock = (TData)data.GetUnlockDataFromName(name);
                        if (unlock == null)
                        {
                            Debug.LogWarningFormat("Could not find {0}", name);
                        }
                        buttonList[i].SetValues((TDef)unlockCollection.Unlockables[i], unlock, i, langSettings);
                        buttonList[i].gameObject.SetActive(true);
                    }
                }
                // The template is hidden after cloning so only the copies appear in the list.
                template.gameObject.SetActive(false);

            }

           
            levelText.text = data.playerLevel.ToString();
            // The header uses the master collection passed in, not the per-list unlockCollection,
            // to turn the equipped call sign name into display text.
            callSignText.text = unlockableCollection.GetCallSignFromName(data.GetEquippedCallSignName()); 

            ExperienceHelepers.GetFormattedXP(data.playerXP, data.playerLevel, out playerLevelXP, out totalLevelXP);
            // Fill is the fraction of the current level earned, e.g. 250 of 1000 XP gives 0.25.
            levelBarXP.fillAmount = ((float)playerLevelXP / (float)totalLevelXP);
            UpdateButtons(data, unlockableCollection);

        }

        public void AssignOnSelectionChanged(Action<string> action)
        {
            scrollRect.AssignOnSelectionChanged(action);
        }

        public void AssignOnScrolling(Action action)
        {
            scrollRect.AssignOnScrolling(action);
        }

        public void AssignBackButton(UnityAction action)
        {
            // Clearing script listeners first keeps a single handler even if the view is wired
            // again on each visit.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(action);
        }

        public void AssignSelectButton(UnityAction action)
        {
            selectButton.onClick.RemoveAllListeners();
            selectButton.onClick.AddListener(action);
        }

        /// <summary>
        /// Shows the locked button with an explanation in place of select; the overload without
        /// text does the same but blanks the description.
        /// </summary>
        public void LockSelectButton(string desc)
        {
            descText.text = desc;
            selectButton.gameObject.SetActive(false);
            lockedButton.SetActive(true);
        }

        public void HideOnScrolling()
        {
            descText.text = string.Empty;
            selectButton.gameObject.SetActive(false);
            lockedButton.SetActive(false);
        }

        public void LockSelectButton()
        {
            descText.text = string.Empty;
            selectButton.gameObject.SetActive(false);
            lockedButton.SetActive(true);
        }

        public void EnableSelectButton()
        {
            selectButton.gameObject.SetActive(true);
            lockedButton.SetActive(false);
        }

        protected override void OnShow()
        {
            
        }

        protected override void OnHide()
        {
            
        }

        /// <summary>
        /// Destroys every clone, then nulls the list so the next Initialize rebuilds from scratch,
        /// and re-shows the template that Initialize hid.
        /// </summary>
        public void ClearButtons()
        {
            while(buttonList.Count > 0)
            {
                var button = buttonList[0];
                GameObject.Destroy(button.gameObject);
                buttonList.RemoveAt(0);
            }
            buttonList = null;
            template.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the new marker on every button whose unlockName equals the selection; no match
        /// does nothing.
        /// </summary>
        public void HideNewIcon(string selectedName)
        {
            for (int i = 0; i < buttonList.Count; i++ )
            {
                if (buttonList[i].unlockName == selectedName)
                {
                    buttonList[i].newIcon.SetActive(false);
                }
            }

        }

        /// <summary>
        /// Gathers the names of all listed buttons and has the save data clear their new flags in
        /// one call; this method does not touch the on-screen markers itself.
        /// </summary>
        public void ClearNewIcons(SaveData data, UnlockableMasterCollection collection)
        {
            List<string> buttons = new List<string>();
            for (int i = 0; i < buttonList.Count; i++)
            {
                buttons.Add(buttonList[i].unlockName);
            }

            data.ClearNews(buttons);
        }

        /// <summary>
        /// Empty hook called at the end of Initialize so subclasses can set per-button state.
        /// </summary>
        protected virtual void UpdateButtons(SaveData data, UnlockableMasterCollection collection)
        {

        }

       
        #endregion
    }
}
