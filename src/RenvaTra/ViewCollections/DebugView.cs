/*
 * Finds the Text1 and Text2 elements during validation and exposes them as public fields so other
 * code can set debug text. They stay hidden in the Inspector because validation fills them.
 */
using Cysatec.Core.SaveSystem;
using RenvaTra;
using RenvaTra.InCommon;
using RenvaTra.Modules.CysatecGUIs;
using RenvaTra.ProgrammableValidation;
using RenvaTra.StoryTellers;
using UnityEngine;
using UnityEngine.UI;

namespace RenvaTra.ViewCollections
{
    public class DebugView : View
    {
        [HideInInspector]
        public Text debugText1, debugText2;

        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            debugText1 = GetElement<Text>("*/Text1");
            debugText2 = GetElement<Text>("*/Text2");
            base.OnValidation(resultHandler);
        }
    }
}
