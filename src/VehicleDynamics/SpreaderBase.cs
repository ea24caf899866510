/*
 * Couples a spreader rig to the main vehicle once spawning finishes. Awake turns off collisions on
 * the rig's direct children and caches the first child's Rigidbody and ConfigurableJoint. When the
 * injected vehicle service reports a completed spawn, the joint is connected to the vehicle's
 * rigidbody and collisions are switched back on. Spreader adds the injection that subscribes to
 * the spawn events.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Spreader : SpreaderBase
    {
        /// <summary>
        /// True between the start and the completion of a spawn.
        /// </summary>
        private bool _spawning = false;

        [Zenject.Inject]
        private void ResolveInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        private void HandleOnStartSpawn()
        {
            _spawning = true;
        }

        protected override void HandleOnCompletedSpawn()
        {
            base.HandleOnCompletedSpawn();
            _spawning = false;
        }
    }

    public abstract class SpreaderBase : MonoBehaviour, ISpreader
    {
        protected IVehicleService _vehicleService;
        protected Rigidbody _spreaderRigidbody;
        protected Transform _physicsSpreader;
        private ConfigurableJoint _joint;

        void Awake()
        {
            // Every direct child must carry a Rigidbody; otherwise GetComponent returns null and
            // this line throws.
            foreach (Transform child in transform)
            {
                child.GetComponent<Rigidbody>().detectCollisions = false;
            }

            // The first child is taken as the physical spreader that holds the joint.
            _physicsSpreader = transform.GetChild(0);
            _spreaderRigidbody = _physicsSpreader.GetComponent<Rigidbody>();
            _joint = _physicsSpreader.GetComponent<ConfigurableJoint>();
        }

        public Transform GetSpreader()
        {
            return _spreaderRigidbody.transform;
        }

        protected virtual void HandleOnCompletedSpawn()
        {
            VPPIntegration vahiclePhysics = _vehicleService.MainVehicle.Model3D.transform.GetComponentInParent<VPPIntegration>();

            // With auto-configuration off, connectedAnchor is used as given, in the connected
            // body's local space: 2.7 up and 4 forward on the vehicle.
            _joint.autoConfigureConnectedAnchor = false;
            _joint.connectedAnchor = new Vector3(0, 2.7f, 4f);
            _joint.connectedBody = vahiclePhysics.vehicle.cachedRigidbody;

            foreach (Transform child in transform)
            {
                child.GetComponent<Rigidbody>().detectCollisions = true;
            }
        }

        protected void OnDestroy()
        {
            if (_vehicleService != null)
            {
                _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            }
        }
    }
}
