using UnityEngine;
using UnityEngine.UI;
using Cysatec.Core.SaveSystem;
using Cysatec.Core.Unlockables;
using RenvaTra.StoryTellers;

namespace RenvaTra.Modules.CysatecGUIs
{
    /// <summary>
    /// One item of a list screen: shows an unlockable, whether it is locked and whether it is new.
    /// </summary>
    /// <typeparam name="TData">The save entry of the item.</typeparam>
    /// <typeparam name="TDef">The definition of the item.</typeparam>
    public abstract class UnlockableUIBase<TData, TDef> : MonoBehaviour, Iidentifiable
        where TData : DataRoot
        where TDef : UnlockableDefinition
    {
        public Text titleText;
        public Image iconImage;
        public GameObject lockIcon;
        public GameObject newIcon;

        [HideInInspector]
        public string unlockName;

        /// <summary>
        /// Fills the item from the definition (as held by the view's collection, not yet localized)
        /// and its save entry, which may be missing.
        /// </summary>
        public virtual void SetValues(UnlockableDefinition def, TData data, int index, LanguageSettings lang)
        {
            unlockName = def.name;

            titleText.text = GetTitle(def, lang);
            iconImage.sprite = def.Icon;
            lockIcon.SetActive(data != null && data.isLocked);
            newIcon.SetActive(data != null && data.isNew);
        }

        /// <summary>
        /// The title is a key of the string database.
        /// </summary>
        protected virtual string GetTitle(UnlockableDefinition def, LanguageSettings lang)
        {
            return lang.stringDatabase.GetFirstMatch(def.Title, lang.language);
        }

        public string GetUnlockName()
        {
            return unlockName;
        }
    }
}
