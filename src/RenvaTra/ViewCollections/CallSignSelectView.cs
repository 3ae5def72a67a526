/*
 * A list view of call-sign unlockables. Initialize runs the base list setup, then initializes the
 * scroll rect with the equipped call sign's name from the save data so that item starts selected.
 * ChangeCallSign writes the given string into the call-sign text.
 */
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.ProgrammableValidation;
using RenvaTra.StoryTellers;
using UnityEngine;
using UnityEngine.UI;

namespace RenvaTra.ViewCollections
{
    public class CallSignSelectView : ListView<UnlockableUICallSign, EquippableData, CallSignDefinition>
    {
        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            base.OnValidateView(resultHandler);
        }

        public override void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings lang)
        {
            base.Initialize(data, unlockableCollection, lang);
            scrollRect.Initialize(data.GetEquippedCallSignName());
        }

        public void ChangeCallSign(string callSign)
        {
            callSignText.text = callSign;
        }
    }
}
