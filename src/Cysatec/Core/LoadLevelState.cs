/*
 * Shows the Loading view, then starts the chosen mission through gameModule.root.StartLevel. When
 * StartLevel reports that dependencies are ready, the view hides and the state moves to
 * MissionBriefingState.
 */
using UnityEngine;
using Cysatec.Core.Unlockables;
using RenvaTra.ViewCollections;

namespace Cysatec.Core {
    public class LoadLevelState : MainBaseState {
        private const string viewName = "Loading";
        private LoadingView view;
        private LoadLevelState gameState;
        private MissionDefinition mission;
        private int levelIndex;

        /// <summary>
        /// When FreePlayMenuState creates this state, levelIndex is the mission's position in the
        /// free-play mission list.
        /// </summary>
        public LoadLevelState(MissionDefinition mission, int levelIndex) {
            this.mission = mission;
            this.levelIndex = levelIndex;
        }

        public override void Begin() {
            base.Begin();
            view = (LoadingView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: Loading");
                return;
            }
            InitializeView();
            view.Show(false,OnViewReady);
        }

        public override void Update() {
            base.Update();
            
        }
        public void LoadDependanciesFinished() {
            view.Hide(false, () => {
                ChangeState(new MissionBriefingState());
            });
        }

        private void InitializeView() {
            //nothing to do
        }
        /// <summary>
        /// StartLevel runs only after Show completes, so the loading screen is fully up before
        /// level work begins; LoadDependanciesFinished is passed as its completion callback.
        /// </summary>
        private void OnViewReady() {
            //View is finished and ready for display, start the level 
            gameModule.root.StartLevel(mission,levelIndex, LoadDependanciesFinished);
        }
    }
}
