/*
 * Entry state that chooses where startup goes: in the editor, holding any key when Begin runs
 * opens TestState; otherwise the main menu is loaded through LoadMenuState.
 */
using System.Collections;
using UnityEngine;

namespace Cysatec.Core {
    public class BootState : MainBaseState {
        public BootState() {
           
        }

        public override IEnumerable PreloadRoutine() {
            yield return base.PreloadRoutine();
        }
        public override void Begin() {
            if (UnityEngine.Application.isEditor && Input.anyKey) {
                ChangeState(new TestState());
            }
            else {
                // "main" makes LoadMenuState end on MainMenuState.
                ChangeState(new LoadMenuState("main"));
            }
        }

        public override void Update() {

        }

        public override void End() {

        }
    }
}
