using System;
using UnityEngine;
using UnityEngine.Events;
using RenvaTra.ViewCollections;
using Cysatec.Core.Unlockables;
using Cysatec.Core.SaveSystem;

namespace Cysatec.Core {
    public class WingDecalSelectState : MainBaseState {
        private const string viewName = "WingDecalSelect";
        private WingDecalSelectView view;

        private string selectedName;
        public WingDecalSelectState() {

        }

        public override void Begin() {
            base.Begin();
            view = (WingDecalSelectView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: WingDecalSelect");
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
            selectedName = unlockName; //refresh selected wing decal name
            view.selectionChangedSFX.Play();
            if (saveData.GetUnlockDataFromName(selectedName).isNew) {
                view.HideNewIcon(selectedName);
                saveData.ClearNew(selectedName);
            }

            //preview the selected wing decal on the plane.
            if (!selectedName.Contains("NONE")) {
                gameModule.root.vehicle.WingDecalMesh.gameObject.SetActive(true);
                gameModule.root.vehicle.WingDecalMesh.material = unlockableCollection.GetMaterialFromWingDecal(selectedName);
            } else {
                gameModule.root.vehicle.WingDecalMesh.gameObject.SetActive(false);
            }
            if (!saveData.GetUnlockDataFromName(selectedName).isLocked) {
                view.EnableSelectButton();
            } else {
                view.LockSelectButton(unlockableCollection.GetUnlockDescriptionFromName(UnlockType.WINGDECAL, selectedName));
            }
        }
        public void OnScrolling() {
            view.HideOnScrolling();
        }
        public void OnBackButton() {
            SaveUtilities.FurninshCysatec(saveData, unlockableCollection, gameModule.root.vehicle);
            view.navButtonSFX.Play();

            view.Hide(false, () => {
                view.ClearNewIcons(saveData, unlockableCollection);
                view.ClearButtons();
                ChangeState(new MainMenuState());
            });
        }
    }
}
