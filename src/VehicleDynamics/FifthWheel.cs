/*
 * Holds a serializable coupled flag, true by default, which every method here sets, clears or
 * flips without further checks.
 */
using UnityEngine;

namespace VehicleDynamics
{
    [System.Serializable]
    public class FifthWheel : IFifthWheel
    {
        [SerializeField]
        private bool isCoupled = true;

        public bool IsCoupled
        {
            get
            {
                return isCoupled;
            }
        }

        public void Couple()
        {
            isCoupled = true;
        }

        public void DisCouple()
        {
            isCoupled = false;
        }

        public void SetState(bool newState)
        {
            isCoupled = newState;
        }

        public void Toggle()
        {
            isCoupled = !isCoupled;
        }
    }
}
