using UnityEngine.UI;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.StoryTellers;

namespace RenvaTra.Modules.CysatecGUIs
{
    public class UnlockableUIMission : UnlockableUIBase<MissionData, MissionDefinition>
    {
        public Text numberText;

        public override void SetValues(UnlockableDefinition def, MissionData data, int index, LanguageSettings lang)
        {
            base.SetValues(def, data, index, lang);
            if (numberText != null)
            {
                numberText.text = "#" + (index + 1);
            }
        }
    }
}
