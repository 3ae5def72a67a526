/*
 * A skin selection list built on the generic ListView; after base initialization, it scrolls the
 * list to the skin currently equipped in the save data.
 */
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.StoryTellers;
using RenvaTra.Modules.CysatecGUIs;

namespace RenvaTra.ViewCollections
{
	public class SkinSelectView : ListView<UnlockableUISkin, EquippableData, SkinDefinition>
	{
		protected override void OnValidateView(InCommon.OperationResultHandler resultHandler)
		{
			base.OnValidateView(resultHandler);
		}

		public override void Initialize(SaveData data, UnlockableMasterCollection unlockableCollection, LanguageSettings lang)
		{
			base.Initialize(data, unlockableCollection, lang);
			scrollRect.Initialize(data.GetEquippedSkinName());
		}
	}
}
