/*
 * Builds and refreshes the free-play mission list. The first Initialize clones one mission button
 * per unlockable, and every call refreshes the level, call sign and button states from the save
 * data before initializing the scroll list.
 */
namespace RenvaTra.ViewCollections
{
    using System.Collections.Generic;
    using UnityEngine;
    using RenvaTra.InCommon;
    using RenvaTra.Modules.CysatecGUIs;
    using RenvaTra.StoryTellers;
    using Cysatec.Core.SaveSystem;
    using Cysatec.Core.Unlockables;
	
    public class FreePlayView : ListView<UnlockableUIMission, MissionData, MissionDefinition>
    {
        protected override void OnValidation (OperationResultHandler resultHandler)
        {
            base.OnValidation (resultHandler);
        }

        public override void Initialize (SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings lang)
        {
            scrollRect.canvasGroup.alpha = 0;
            descText.text = string.Empty;
            langSettings = lang;

            // Buttons are created only while the list is empty, so later Initialize calls reuse
            // the existing clones and only refresh them through UpdateButtons.
            if (buttonList == null)
            {
                buttonList = new List<UnlockableUIMission> ();
            }
            if (buttonList.Count == 0)
            {
                if (template != null)
                {
                    // The count comes from the inherited unlockCollection rather than the
                    // parameter, and index i keeps button i paired with unlockable i.
                    for (int i = 0; i < unlockCollection.Unlockables.Count; i++)
                    {
                        buttonList.Add (Instantiate<UnlockableUIMission> (template));
                        buttonList [i].transform.SetParent (listRoot);
                        buttonList [i].transform.position = template.transform.position;
                        buttonList [i].SetValues (unlockCollection.Unlockables [i], new MissionData (), i, langSettings);
                        buttonList [i].gameObject.SetActive (true);
                    }
                    // The template stays in the hierarchy but hidden, leaving only the clones
                    // visible.
                    template.gameObject.SetActive (false);
                }
            }

            levelText.text = data.playerLevel.ToString();
            callSignText.text = unlockableCollection.GetCallSignFromName (data.GetEquippedCallSignName ());
            UpdateButtons (data, unlockableCollection);
            scrollRect.Initialize (null);
        }
    }
}
