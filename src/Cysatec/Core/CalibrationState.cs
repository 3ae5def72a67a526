/*
 * Shows the Calibration view and, on a tap, stores the device's current tilt as the vehicle's
 * input calibration, then moves on to PlayingState once the view has hidden.
 */
using UnityEngine;
using RenvaTra.ViewCollections;
using RenvaTra.Applications;

namespace Cysatec.Core {
    public class CalibrationState : MainBaseState {
        private const string viewName = "Calibration";
        private CalibrationView view;

        public CalibrationState() {

        }

        public override void Begin() {
            base.Begin();
            view = (CalibrationView)guiModule.root.GetView(viewName);
            if (view == null) {
                Debug.LogError("Could not retrieve menu: Calibration");
                return;
            }

            InitializeView();
            view.Show(false, OnViewReady);
        }
        private void InitializeView() {
            view.AssignOnTap(OnTap);
        }
        private void OnViewReady() {
            //nothing to do
        }
        public void OnTap() {
            // Mathf.Sign returns 1 for zero or positive values and -1 for negative ones, so the
            // first argument is only ever 1 or -1; it is paired with the raw y acceleration.
            gameModule.root.vehicle.inputInterface.SetCalibration((int)Mathf.Sign(Input.acceleration.z), Input.acceleration.y);

            view.Hide(false, () => {
                ChangeState(new PlayingState());
            });
        }
    }
}
