/*
 * A list view of decal unlockables. After the base list setup, Initialize also initializes the
 * scroll rect with the equipped decal's name from the save data so that item starts selected.
 * Validation only defers to the base.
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
    public class DecalSelectView : ListView<UnlockableUIDecal, EquippableData, DecalDefinition>
    {
        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            base.OnValidateView(resultHandler);
        }

        public override void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings langSettings)
        {
            base.Initialize(data, unlockableCollection, langSettings);
            scrollRect.Initialize(data.GetEquippedDecalName());
        }
    }
}
