/*
 * Shows the main vehicle's bounding box. Update scales and places a renderer to fit the bounds,
 * and OnDrawGizmos can draw the same box in the editor. The bounds and transform come from the
 * vehicle service either at InitializeInScene, after the orchestrator subscription made during
 * injection, or on demand from the context menu through the serialized service field.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
    public class VehicleBoundsDebug : MonoBehaviour, IInitializeInScene
    {
        /// <summary>
        /// Used only by the context-menu GetData; scene initialization uses the injected interface
        /// instead.
        /// </summary>
        public VehicleService vehicleService;

        private IVehicleService ivehicleService;
        public Transform    vehicleTransform;
        public Bounds       vehicleBounds;
        public float        sizeModifier = 1.1f;

        public Renderer     visualFeedback;

        public bool draw = false;
        public Color color = Color.white;

        [Inject]
        void Inject(IVehicleService vs, IOrchestrator o)
        {
            ivehicleService = vs;
            this.SubscribeToFlow(o);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        public void InitializeInScene()
        {
            GetData(this.ivehicleService);
        }

        private void Update()
        {
            // Skips until GetData has supplied a transform and non-zero bounds; a default Bounds
            // has zero center and size.
            if (vehicleTransform == null || vehicleBounds == default)
                return;

            // The size is scaled by sizeModifier, so (2, 1.5, 4) × 1.1 gives (2.2, 1.65, 4.4). The
            // center is converted from vehicle local space to world space.
            visualFeedback.transform.localScale = this.vehicleBounds.size * sizeModifier;
            visualFeedback.transform.position = this.vehicleTransform.TransformPoint(this.vehicleBounds.center);
            visualFeedback.transform.rotation = this.vehicleTransform.rotation;
        }

        [ContextMenu("Get Data")]
        private void GetData()
        {
            this.GetData(this.vehicleService);
        }

        private void GetData(IVehicleService vs)
        {
            // Both components come from MainVehicle's dynamics, and the public fields are
            // overwritten on every call.
            IVehicleTransform vehicleTrsf           = vs.MainVehicle.Dynamics.GetInteriorComponent<IVehicleTransform>();
            IVehicleSizeQuery vehicleSizeQuery      = vs.MainVehicle.Dynamics.GetInteriorComponent<IVehicleSizeQuery>();
            this.vehicleTransform = vehicleTrsf.Transform;
            this.vehicleBounds = vehicleSizeQuery.Bounds;
        }

        private void OnDrawGizmos()
        {
            if(!draw)
                return;
            
            if (vehicleTransform == null || vehicleBounds == default)
            {
                return;
            }

            Gizmos.color = color;
            // Drawing in the vehicle's local space lets center and size match the bounds directly.
            // The matrix is reset to identity afterwards so later gizmo drawing is not
            // transformed.
            Gizmos.matrix = vehicleTransform.localToWorldMatrix;
            Gizmos.DrawCube(vehicleBounds.center, vehicleBounds.size);
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
