/*
 * PlayMaker action that reserves the given place for a passenger when reserve is true, or releases
 * the passenger's current place otherwise, then finishes immediately.
 */
using HutongGames.PlayMaker;

namespace TellaDor.Services.Passengers.FSM {

    [ActionCategory("Passenger")]
    public class ReservePlace : FsmStateAction {

        [RequiredField]
        [ObjectType(typeof(Passenger))]
        public FsmObject passenger;

        [RequiredField]
        [ObjectType(typeof(Place))]
        public FsmObject place;

        [UIHint(UIHint.FsmBool)]
        public FsmBool reserve;

        public override void OnEnter() {

            var tPlace = place.Value as Place;
            var tPassenger = passenger.Value as Passenger;

            if (reserve.Value) {
                tPassenger.ReservePlace(tPlace);
            }
            else {
                // The release path does not read the place variable.
                tPassenger.ReleasePlace();
            }

            Finish();
        }
    }
}
