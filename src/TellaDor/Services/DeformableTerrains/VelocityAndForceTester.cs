using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    //attach to object that has a rigidbody for examination
    [RequireComponent(typeof(Rigidbody))]
    public class VelocityAndForceTester : MonoBehaviour
    {
        private Vector3 velocity;
        private Rigidbody rb;
        private Vector3 previousVelocity;
        private Vector3 gravity = new Vector3(0, -9.8f, 0);

        void Start()
        {
            rb = GetComponent<Rigidbody>();
        }

        private void FixedUpdate()
        {
            if (rb == null)
            {
                return;
            }
            velocity = rb.velocity;
            // Finite-difference acceleration over one physics step; the first step measures from
            // zero velocity.
            Vector3 acceleration = (velocity - previousVelocity) / Time.fixedDeltaTime;
            Vector3 force = rb.mass * acceleration;
            // Subtracting gravity gives the force excluding gravity, e.g. at rest it points up
            // with mass times 9.8.
            Vector3 force2 = rb.mass * (acceleration - gravity);
            Debug.DrawRay(transform.position, velocity, Color.blue);
            // centerOfMass is local, so this offset ignores the body's rotation.
            Debug.DrawRay(transform.position + rb.centerOfMass, force, Color.red);
            Debug.DrawRay(transform.position + rb.centerOfMass, force2, Color.yellow);
            previousVelocity = velocity;
        }
    }
}
