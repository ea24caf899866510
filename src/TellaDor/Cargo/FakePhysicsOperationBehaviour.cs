/*
 * A scene object that fulfils ISimulationPhysicsOperations by writing position and rotation
 * straight to its transform; both overloads end in that same assignment.
 */
using Sirenix.Serialization;
using UnityEngine;

namespace TellaDor.Cargo
{
    public class FakePhysicsOperationBehaviour : MonoBehaviour, ISimulationPhysicsOperations
    {
        public void Translate(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }

        public void Translate(Vector3 pos, Quaternion rot, bool makeInitial)
        {
            Translate(pos, rot);
        }
    }
}
