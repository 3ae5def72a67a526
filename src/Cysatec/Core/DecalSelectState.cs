/*
 * Runs the tailfin decal picker and previews each highlighted decal on the menu vehicle. Begin
 * fetches the DecalSelect view, initializes it and wires its callbacks. A selection change updates
 * the preview, clears the new marker and enables or locks the equip button. Equip saves the
 * choice; both equip and back then pass the vehicle to SaveUtilities.FurninshCysatec and return to
 * MainMenuState once the view has hidden.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using RenvaTra.ViewCollections;
using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;

namespace Cysatec.Core {
    public class DecalSelectState : MainBaseState {
        private const string viewName = "DecalSelect";
        private DecalSelectView view;

        /// <summary>
        /// Asset name of the highlighted decal; OnEquipButton equips whatever name it holds.
        /// </summary>
        private string selectedName;
        public DecalSelectState() {

        }

        public override void Begin() {
            base.Begin();
            view = (DecalSelectView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: DecalSelect");
                return;
            }

            InitializeView();
            view.Show(false, OnViewReady);
        }
        private void InitializeView() {
            view.Initialize(saveData, unlockableCollection, languageSettings);
            view.AssignBackButton(OnBackButton);
            view.AssignSelectButton(OnEquipButton);
            view.AssignOnSelectionChanged(OnSelectionChanged);
            view.AssignOnScrolling(OnScrolling);
        }
        private void OnViewReady() {
            //nothing to do
        }

        public void OnEquipButton() {
            saveData.EquipItem(selectedName);
            OnBackButton(); //return to previous screen
        }
        public void OnSelectionChanged(string unlockName) {
            selectedName = unlockName; //refresh selected decal name
            view.selectionChangedSFX.Play();
            if (saveData.GetUnlockDataFromName(selectedName).isNew) {
                view.HideNewIcon(selectedName);
                saveData.ClearNew(selectedName);
            }

            //invoke this state to change the display of the equipped decal.
            if (!selectedName.Contains("NONE")) {
                // For a name without NONE, the mesh is turned on and given the matching decal
                // material, which is null when no decal has that name. A name containing NONE
                // anywhere disables the mesh instead.
                gameModule.root.vehicle.TailfinDecalMesh.gameObject.SetActive(true);
                gameModule.root.vehicle.TailfinDecalMesh.material = unlockableCollection.GetMaterialFromDecal(selectedName);
            } else {
                gameModule.root.vehicle.TailfinDecalMesh.gameObject.SetActive(false);
            }
            // The lock state is read from the save, while the requirement text comes from the
            // collection.
            if (!saveData.GetUnlockDataFromName(selectedName).isLocked) {
                view.EnableSelectButton();
            } else {
                view.LockSelectButton(unlockableCollection.GetUnlockDescriptionFromName(UnlockType.DECAL, selectedName));
            }
        }
        public void OnScrolling() {
            view.HideOnScrolling();
        }
        public void OnBackButton() {
            // This runs on both equip and back. Because OnEquipButton saves first, equip reaches
            // this call with the new choice already in the save, while back passes the unchanged
            // save after the preview has altered the mesh.
            SaveUtilities.FurninshCysatec(saveData, unlockableCollection, gameModule.root.vehicle);
            view.selectButtonSFX.Play();

            view.Hide(false, () => {
                view.ClearNewIcons(saveData, unlockableCollection);
                view.ClearButtons();
                ChangeState(new MainMenuState());
            });
        }
    }
}
