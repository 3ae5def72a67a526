/*
 * Looks up the Failplane button during validation and lets callers attach tap handlers to it.
 * AssignOnTap adds listeners without removing earlier ones, and it needs validation to have set
 * tapButton first.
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
    public class CalibrationView : View
    {
        private Button tapButton;
        public bool bFromPause = false;
        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            tapButton = GetElement<Button>("*/Failplane");

            base.OnValidation(resultHandler);
        }

        public void AssignOnTap(UnityEngine.Events.UnityAction action)
        {
            tapButton.onClick.AddListener(action);
        }
      
    }
}
