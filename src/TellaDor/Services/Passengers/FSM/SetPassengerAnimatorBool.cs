/*
 * Sets a boolean passenger animator parameter from an FSM bool, converting the enum variable to
 * PassengerParameter on every call.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
namespace TellaDor.Services.Passengers.FSM {

    public class SetPassengerAnimatorBool : SetPassengerAnimatorBase {

        [Tooltip("The Bool value to assign to the animator parameter")]
        public FsmBool value;

        public override void Reset() {

            base.Reset();
            // Reset leaves value null, so it must be assigned before the action runs.
            value = null;
        }

        protected override void SetParameter() {

            var passengerParameter = (PassengerAnimationController.PassengerParameter)parameter.Value;
            controller.SetBool(passengerParameter, value.Value);
        }
    }
}
