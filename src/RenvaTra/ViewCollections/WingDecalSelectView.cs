using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.StoryTellers;

namespace RenvaTra.ViewCollections
{
    /// <summary>
    /// A list view of wing decal unlockables. After the base list initialization, it points its
    /// scroll rect at the wing decal name currently equipped in the save data. Validation defers to
    /// the base class.
    /// </summary>
    public class WingDecalSelectView : ListView<UnlockableUIWingDecal, EquippableData, WingDecalDefinition>
    {
        protected override void OnValidateView(OperationResultHandler resultHandler)
        {
            base.OnValidateView(resultHandler);
        }

        public override void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings langSettings)
        {
            base.Initialize(data, unlockableCollection, langSettings);
            this.scrollRect.Initialize(data.GetEquippedWingDecalName());
        }
    }
}
