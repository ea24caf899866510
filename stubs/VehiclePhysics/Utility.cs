// Stand-in for Vehicle Physics Pro's utility components (variable cargo, inertia matching) and the XInput gamepad record its input code names.
using UnityEngine;

namespace VehiclePhysics.Utility
{
    public class VariableCargo : MonoBehaviour { }

    public class MatchInertia : MonoBehaviour
    {
        public Rigidbody otherRigidbody;
        public float matchInertiaFactor = 1f;
    }
}

namespace VehiclePhysics
{
    public struct XINPUT_GAMEPAD { }
}
