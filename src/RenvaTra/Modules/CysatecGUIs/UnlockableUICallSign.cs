using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.StoryTellers;

namespace RenvaTra.Modules.CysatecGUIs
{
    public class UnlockableUICallSign : UnlockableUIBase<EquippableData, CallSignDefinition>
    {
        /// <summary>
        /// A call sign's title is the call sign itself, not a key.
        /// </summary>
        protected override string GetTitle(UnlockableDefinition def, LanguageSettings lang)
        {
            return def.Title;
        }
    }
}
