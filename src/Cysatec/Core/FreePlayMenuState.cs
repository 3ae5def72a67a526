/*
 * Runs the free-play level list. Begin starts menu music if none is playing, shows the
 * FreePlayMenu view and wires its callbacks once it is shown. A selection stores the mission name
 * and enables the play button. Play looks that name up in the free-play mission list, fades the
 * music and flies the vehicle off. After the view hides, it loads that mission through
 * LoadLevelState.
 */
using UnityEngine;
using UnityEngine.Events;
using Cysatec.Core.Unlockables;
using RenvaTra.ViewCollections;

namespace Cysatec.Core {
    public class FreePlayMenuState : MainBaseState {
        private const string viewName = "FreePlayMenu";
        private FreePlayView view;

        private string selectedName;

        private UnlockableCollection missionCollection;

        public FreePlayMenuState() {

        }

        public override void Begin() {
            base.Begin();
            if (gameModule.root.IsMusicPlaying() == false) {
                gameModule.root.PlayMenuMusic(1, true, 0.5f);
            }
            view = (FreePlayView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: FreePlayMenu");
                return;
            }
            missionCollection = view.unlockCollection;
            view.Initialize(saveData, unlockableCollection, languageSettings);

            // Handlers are attached in the Show callback, after the view has finished showing.
            view.Show(false, () => {
                view.AssignBackButton(OnBackButton);
                view.AssignSelectButton(OnPlayButton);
                view.AssignOnSelectionChanged(OnSelectionChanged);
                view.AssignOnScrolling(OnScrolling);
            });
        }
        private void OnPlayButton() {
            MissionDefinition mission = null;
            int levelIndex = 0;
            view.selectButtonSFX.Play();
            // Scans for the selected name; on a match, setting i to Count ends the loop, so the
            // first match wins. For example, a match at index 2 gives levelIndex 2.
            for (int i = 0; i < unlockableCollection.freePlayMissionItems.Count; i++) {
                if (unlockableCollection.freePlayMissionItems[i].name == selectedName) {
                    mission = unlockableCollection.freePlayMissionItems[i];
                    levelIndex = i;
                    i = unlockableCollection.freePlayMissionItems.Count;
                }
            }
            // With no selection or no matching name, mission stays null and only the button sound
            // plays.
            if (mission != null) {
                gameModule.root.FadeOutMusic(1f);
                gameModule.root.vehicle.MenuFlyOff(() => { });
                view.Hide(false, () => {
                    ChangeState(new LoadLevelState(mission, levelIndex));
                    view.ClearButtons();
                });
            }
        }
        public void OnScrolling() {
            view.HideOnScrolling();
        }
        private void OnBackButton() {
            view.navButtonSFX.Play();
            view.Hide(false, () => {
                ChangeState(new MainMenuState());
            });
        }
        private void OnSelectionChanged(string unlockName) {
            selectedName = unlockName; //refresh selected decal name
            view.selectionChangedSFX.Play();
            view.EnableSelectButton();
        }
    }
}
