/*
 * PlayMaker action that asks a PlaceManager for a place near the origin component's position,
 * stores the place, its pose and its world position and rotation into FSM variables, and finishes
 * in the same frame.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace TellaDor.Services.Passengers.FSM {

    [ActionCategory("Passenger")]
    public class GetPlace : FsmStateAction {

        /// <summary>
        /// Selects the lookup: 0 uses GetBetterPlace, 1 uses GetClosestPlace; any other value makes
        /// OnEnter throw ArgumentOutOfRangeException.
        /// </summary>
        [HideInInspector]
        public int option;

        [RequiredField]
        [ObjectType(typeof(Component))]
        public FsmObject origin;

        [RequiredField]
        [ObjectType(typeof(PlaceManager))]
        public FsmObject placeManager;

        [ActionSection("Store")]
        [RequiredField]
        [ObjectType(typeof(Place))]
        public FsmObject place;

        [ObjectType(typeof(Pose))]
        public FsmEnum pose;

        public FsmVector3 targetPosition;

        public FsmQuaternion targetRotation;

        public override void OnEnter() {

            var tPlace = DoGetPlace();
            // The outputs are copied from the returned place's transform at the moment of entry
            // and are not refreshed afterwards.
            this.place.Value = tPlace;
            pose.Value = tPlace.Pose;
            targetPosition.Value = tPlace.transform.position;
            targetRotation.Value = tPlace.transform.rotation;

            Finish();
        }

        private Place DoGetPlace() {

            var placeManager = this.placeManager.Value as PlaceManager;
            // Origin must hold a Component; its transform position is the reference point for both
            // lookups.
            var originPosition = ((Component)origin.Value).transform.position;

            switch (option) {

                case 0:
                    return placeManager.GetBetterPlace(originPosition);
                case 1:
                    return placeManager.GetClosestPlace(originPosition);
                default:
                    throw new ArgumentOutOfRangeException("option", "Option not valid");
            }
        }
    }
}
