/*
 * Feeds a base drag calculation with the vehicle's world corners and centre, a speed-based
 * correction factor and an occlusion test. SetVehicle wires in the vehicle, its size query, its
 * rigidbody and the scene's DragForceManager, and then CheckEnabled switches the component on and
 * initialises it only when all three are present. The occlusion test casts a ray and ignores the
 * vehicle's own colliders, so only other geometry blocks the flow.
 */
using NorvoVia;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class VehicleDragForce : BaseDragForce, IVehicleReliant, ISerializedSettingsReceiver
    {
        /// <summary>
        /// 5 km/h converted to m/s; below this speed the correction factor scales the drag down.
        /// </summary>
        public float minSpeed = 5f / Utils.MeterPerSecond2KilometerPerHour;

        private VehicleBase vehicle;

        // shape query
        private IVehicleSizeQuery vehicleSize;
        private Collider[] whiteList;

        // occlusion
        private RaycastHit[] hits;

        /// <summary>
        /// vehicleSize is set only in SetVehicle, so if SetVehicle has not run yet the component
        /// disables itself here and waits for SetVehicle to call CheckEnabled again.
        /// </summary>
        private void Awake()
        {
            CheckEnabled();
        }

        protected void CheckEnabled()
        {
            var isEnabled = rb != null && vehicleSize != null && dragForceManager != null;

            enabled = isEnabled;

            if (isEnabled)
            {
                Init();
            }
        }

        protected override void Init()
        {
            base.Init();
            GetColliderWhiteList();

            // Fixed buffer for RaycastNonAlloc: at most 8 hits are examined, and any further hits
            // along the ray are dropped.
            hits = new RaycastHit[8];
        }

        protected override Vector3[] GetVertices()
        {
            return vehicleSize.GetWorldCorners();
        }

        protected override Vector3 GetCenter()
        {
            return vehicleSize.GetCenter();
        }

        protected override void CalculateForce()
        {
            var speed = vehicle.speed;
            // t1 rises from 0 to 1 as speed goes from 0 to minSpeed and is clamped at 1 above it,
            // so half of minSpeed gives 0.5; BiasedLerpRaw then reshapes it with bias 0.3.
            var t1 = Mathf.InverseLerp(0f, minSpeed, speed);
            var correctionFactor = BiasedRatio.BiasedLerpRaw(t1, 0.3f);

            CorrectionFactor = correctionFactor;

            base.CalculateForce();
        }

        protected override bool CalculateOcclusion()
        {
            // if the white list is empty we skip occlusion calculations because all colliders in sight will count for occlusion
            if (whiteList.Length == 0)
            {
                // With no own colliders to ignore, the base occlusion test applies unchanged.
                return base.CalculateOcclusion();
            }

            var hitCount = Physics.RaycastNonAlloc(center, -fluidDirection, hits, occluderDistance, occluderLayers, QueryTriggerInteraction.Ignore);

            for (var i = 0; i < hitCount; i++)
            {
                var collider = hits[i].collider;
                var isInWhiteList = false;

                // look if the contact belongs to the whitelist
                for (var j = 0; j < whiteList.Length; j++)
                {
                    if (collider == whiteList[j])
                    {
                        isInWhiteList = true;
                        break;
                    }
                }

                // non white list objects block all the flow
                if (!isInWhiteList)
                {
                    // occlusion
                    return true;
                }
            }

            // although the ray detected colliders, they all were in the white list
            // so we mark there is no occlusion
            return false;
        }


        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;

            vehicleSize = v.GetInteriorComponent<IVehicleSizeQuery>();
            SetRigidbody(vehicle.cachedRigidbody);

            var manager = FindObjectOfType<DragForceManager>();
            SetDragForceManager(manager);
            CheckEnabled();
        }

        private void GetColliderWhiteList()
        {
            // Own colliders that could block the ray: non-trigger colliders under the rigidbody
            // that sit on an occluder layer, excluding wheel colliders.
            whiteList = rb.GetComponentsInChildren<Collider>()
                .Where(c =>
                    !c.isTrigger && occluderLayers.IsLayerInLayerMask(c.gameObject.layer) && !(c is WheelCollider)
                )
                .ToArray();
        }

        public void ApplySettings(ISerializedSettings settings)
        {
            asimetricDragCoefficient = settings.AsimetricDragCoefficient;
        }
    }

}
