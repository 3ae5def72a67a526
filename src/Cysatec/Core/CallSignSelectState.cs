/*
 * Runs the call sign picker. Begin fetches the CallSignSelect view, fills it from save data and
 * the unlockable collection, and wires its callbacks to this state. A selection change records the
 * name, clears its new marker and either enables the select button or locks it. Confirming equips
 * the name in the save, updates the displayed call sign and leaves through the back path to
 * MainMenuState.
 */
using UnityEngine;
using UnityEngine.Events;
using RenvaTra.ViewCollections;
using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;

namespace Cysatec.Core {
    public class CallSignSelectState : MainBaseState {
        private const string viewName = "CallSignSelect";
        private CallSignSelectView view;

        /// <summary>
        /// Name of the last entry the view reported; it stays null until the first selection
        /// change.
        /// </summary>
        private string selectedName;
        public CallSignSelectState() {

        }

        public override void Begin() {
            base.Begin();
            view = (CallSignSelectView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: CallSignSelect");
                return;
            }

            InitializeView();
            view.Show(false, OnViewReady);
        }
        private void InitializeView() {
            view.Initialize(saveData, unlockableCollection, languageSettings);
            view.AssignBackButton(OnBackButton);
            view.AssignOnSelectionChanged(OnSelectionChanged);
            view.AssignSelectButton(OnSelectButton);
            view.AssignOnScrolling(OnScrolling);
        }
        private void OnViewReady() {
            //nothing to do
        }

        public void OnSelectButton() {
            saveData.EquipItem(selectedName);
            view.ChangeCallSign(unlockableCollection.GetCallSignFromName(selectedName));
            OnBackButton(); //return to previous screen
        }
        public void OnSelectionChanged(string unlockName) {
            selectedName = unlockName; //refresh selected decal name
            view.selectionChangedSFX.Play();
            // The new marker is cleared in both the view and the save, so it shows only until the
            // entry is first selected.
            if (saveData.GetUnlockDataFromName(selectedName).isNew) {
                view.HideNewIcon(selectedName);
                saveData.ClearNew(selectedName);
            }
            
            if (!saveData.GetUnlockDataFromName(unlockName).isLocked) {
                view.EnableSelectButton();
            } else {
                // A locked entry shows its translated unlock requirement instead of an active
                // button.
                view.LockSelectButton(unlockableCollection.GetUnlockDescriptionFromName(UnlockType.CALLSIGN, selectedName));
            }
        }
        public void OnScrolling() {
            view.HideOnScrolling();
        }
        public void OnBackButton() {
            view.navButtonSFX.Play();

            view.Hide(false, () => {
                // Cleanup runs in the hide callback, after the view is off screen and before the
                // state changes.
                view.ClearNewIcons(saveData, unlockableCollection);
                view.ClearButtons();
                ChangeState(new MainMenuState());
            });
        }
    }
}
