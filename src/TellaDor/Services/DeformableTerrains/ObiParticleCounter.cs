/*
 * Component needing a Collider and an ObiCollider. NotifyParticlesImpact walks the contact slots
 * from start to end inclusive and maps each solver particle index to its index within its actor.
 */
using Obi;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(ObiCollider))]
    public class ObiParticleCounter : MonoBehaviour
    {

        void Start()
        {
            // Start only logs an error when the collider is not a trigger; it never changes the
            // collider.
            if (!GetComponent<Collider>().isTrigger)
            {
                Debug.LogError("The collider should be a trigger, otherwise no particle will enter the collider");
            }

        }

        public void NotifyParticlesImpact(ObiSolver obiSolver, Manager.ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            for (int i = start; i <= end; i++)
            {
                int index = contactIndices[i];
                int indexInActor = obiSolver.particleToActor[index].indexInActor;
            }
        }
    }
}
