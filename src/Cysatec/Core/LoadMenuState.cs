/*
 * Shows the Loading view, passes save data, collection and vehicle to
 * SaveUtilities.FurninshCysatec and loads the main menu scene. When loading finishes, it hides the
 * view and enters the menu named by targetStateName.
 */
using UnityEngine;
using UnityEngine.Events;
using RenvaTra.ViewCollections;

namespace Cysatec.Core {
    public class LoadMenuState : MainBaseState {
        private const string viewName = "Loading";
        private LoadingView view;
        private string targetStateName;
        public LoadMenuState(string TargetStateName) {
            targetStateName = TargetStateName;
        }
        public LoadMenuState() {

        }
        public override void Begin() {
            base.Begin();
            view = (LoadingView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: Loading");
            }
          
            // Once the view is shown, the separate load overlay canvas is destroyed if there is
            // one.
            view.Show(true, () => { if(loadOverlayCanvas != null) GameObject.Destroy(loadOverlayCanvas.gameObject); });
            SaveSystem.SaveUtilities.FurninshCysatec(saveData,unlockableCollection,gameModule.root.vehicle);
            gameModule.LoadMainMenuScene(OnLoadFinished);
        }

        public void OnLoadFinished() {
            
            view.Hide(false, () => {
                // "main" goes to MainMenuState with a 4 second snapshot transition. "missions",
                // any other value, and the null left by the parameterless constructor all go to
                // MissionSelectState with a 0 second transition.
                switch (targetStateName) {
                    case "main":
                        gameModule.root.menuSnapshot.TransitionTo(4f);
                        ChangeState(new MainMenuState());
                        break;
                    case "missions":
                        gameModule.root.menuSnapshot.TransitionTo(0f);
                        ChangeState(new MissionSelectState());
                        break;
                    default:
                        gameModule.root.menuSnapshot.TransitionTo(0f);
                        ChangeState(new MissionSelectState());
                        break;
                }
            });
        }
    }
}
