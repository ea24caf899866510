/*
 * Holds one cargo configuration and attaches a CargoManager to this anchor: Anchor makes the
 * manager a child of the anchor, joins it to the parent's Rigidbody and applies the settings
 * again. Release hides the anchor and empties the manager at once.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class CargoAnchorSwitcher : MonoBehaviour
    {
        public Cargo.Settings settings;

        public float Payload => settings.payload;

        private void Start()
        {
            // At start, the first CargoManager found under the parent, if any, takes this anchor's
            // settings.
            var manager = transform.parent.GetComponentInChildren<CargoManager>();
            if (manager != null)
            {
                manager.Reconfigure(settings);
            }
        }

        public void Anchor(CargoManager cargoManager)
        {
            gameObject.SetActive(true);
            cargoManager.gameObject.SetActive(false);

            // The manager must have a FixedJoint and the anchor's parent must have a Rigidbody;
            // the manager stays inactive while it is moved and joined.
            var fixedJoint = cargoManager.GetComponent<FixedJoint>();
            
            // Asigna el anchor como padre del cargo manager
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(transform, cargoManager.transform);

            var rb = transform.parent.GetComponent<Rigidbody>();
            fixedJoint.connectedBody = rb;

            cargoManager.gameObject.SetActive(true);

            // Aplica la configuración del anchor al manager
            cargoManager.Reconfigure(settings);
        }

        public void Release(CargoManager cargoManager)
        {
            gameObject.SetActive(false);

            cargoManager.EmptySuddenly();
        }
    }
}
