/*
 * Switches a passenger's CharacterController on and off, always setting its enabled flag and
 * collision detection together.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PassengerCollider : MonoBehaviour
    {
        [SerializeField] private CharacterController passengerCollider;

        public void EnableCollisions()
        {
            passengerCollider.enabled = true;
            passengerCollider.detectCollisions = true;
        }

        public void DisableCollisions()
        {
            passengerCollider.enabled = false;
            passengerCollider.detectCollisions = false;
        }

    }
}
