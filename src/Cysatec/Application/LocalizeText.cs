using UnityEngine;
using UnityEngine.UI;
using Cysatec.Core;
using RenvaTra.StoryTellers;

namespace Cysatec.Application
{
    /// <summary>
    /// Puts the text of a string-database key, in the current language, on the Text of its object.
    /// The key is the serialized one, or else the text the Text holds at first.
    /// </summary>
    public class LocalizeText : MonoBehaviour, IUpdateable<LanguageSettings>
    {
        public string key;

        public void UpdateWith(LanguageSettings languageSettings)
        {
            Text text = GetComponent<Text>();
            if (string.IsNullOrEmpty(key))
            {
                key = text.text;
            }
            text.text = languageSettings.stringDatabase.GetFirstMatch(key, languageSettings.language);
        }
    }
}
