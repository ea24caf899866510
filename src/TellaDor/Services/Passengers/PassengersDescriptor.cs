/*
 * Holds scene data listing the place descriptors for prop, boarding and unboarding passengers,
 * plus a prefab for new places. Each place carries a pose, a passenger type and a hand-up flag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.Services.Passengers
{
    public class PassengersDescriptor: MonoBehaviour
    {
        public List<PlaceDescriptor> propPassengers;
        public List<PlaceDescriptor> boardPassengers;
        public List<PlaceDescriptor> unboardPassengers;

        public PlaceDescriptor passengerPlacePrefab;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so each list then
        /// starts empty instead of null.
        /// </summary>
        public void Reset()
        {
            this.propPassengers = new List<PlaceDescriptor>();
            this.boardPassengers = new List<PlaceDescriptor>();
            this.unboardPassengers = new List<PlaceDescriptor>();
        }
    }

    [System.Serializable]
    public class PlaceDescriptor : MonoBehaviour
    {
        public Pose pose;
        public PassengerType Type;
        public bool HandUpAnimation;
    }

}
