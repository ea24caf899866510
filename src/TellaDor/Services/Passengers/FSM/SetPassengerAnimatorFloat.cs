/*
 * Sets a float passenger animator parameter from an FSM float, once or every frame as the base
 * class decides.
 */
using HutongGames.PlayMaker;

namespace TellaDor.Services.Passengers.FSM {

    public class SetPassengerAnimatorFloat : SetPassengerAnimatorBase {

        [Tooltip("The float value to assign to the animator parameter")]
        public FsmFloat value;

        public override void Reset() {

            base.Reset();
            // After Reset value is null and must be assigned before the action runs.
            value = null;
        }

        protected override void SetParameter() {
            var passengerParameter = (PassengerAnimationController.PassengerParameter)parameter.Value;
            controller.SetFloat(passengerParameter, value.Value);
        }
    }

}
