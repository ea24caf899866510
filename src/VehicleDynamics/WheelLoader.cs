/*
 * Passes boom and bucket inputs to a WheelLoaderControl on the vehicle's root object and exposes
 * its joint rotations and positions. Inputs are zeroed while the engine is not working or the
 * relevant section is disabled. CreateIfWheelLoader returns null when the component is missing.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// Simplificación del componente WheelLoaderControl de la librería AgX
    /// </summary>
    public class WheelLoader : IWheelLoader
    {
        private bool armEnabled = true;
        private bool bucketEnabled = true;

        private WheelLoaderControl wheelLoaderControl;
        private IEngine engine;

        public static WheelLoader CreateIfWheelLoader(Vehicle vehicle)
        {
            WheelLoaderControl wheelLoaderControl = vehicle.VehicleBase.GetComponent<WheelLoaderControl>();
            if (wheelLoaderControl != null)
            {
                var engine = vehicle.GetInteriorComponent<IEngine>();
                return new WheelLoader(wheelLoaderControl, engine);
            }
            return null;
        }

        private WheelLoader(WheelLoaderControl wheelLoaderControl, IEngine engine)
        {
            this.engine = engine;
            this.wheelLoaderControl = wheelLoaderControl;
        }

        public Quaternion BoomLocalRotation
        {
            // Rotations are read from the joint transforms on each get, so they reflect the
            // current pose.
            get { return wheelLoaderControl.boomJoint.transform.localRotation; }
        }

        public Quaternion BucketLocalRotation
        {
            get { return wheelLoaderControl.bucketJoint.transform.localRotation; }
        }

        public Quaternion SteeringLocalRotation
        {
            get { return wheelLoaderControl.steeringJoint.transform.localRotation; }
        }

        public void SetBoomInput(float input)
        {
            // Disabling the arm or bucket only zeroes later calls; an input already sent stays
            // until the next call.
            wheelLoaderControl.boomInput = engine.IsWorking() && armEnabled ? input : 0;
        }

        public void SetBucketInput(float input)
        {
            // The bucket also needs armEnabled, so disabling the arm stops both boom and bucket
            // input.
            wheelLoaderControl.bucketInput = engine.IsWorking() && armEnabled && bucketEnabled ? input : 0;
        }

        public float BoomPosition
        {
            get { return wheelLoaderControl.boomPosition; }
        }

        public float BucketPosition
        {
            get { return wheelLoaderControl.bucketPosition; }
        }

        public bool ArmEnabled
        {
            set { armEnabled = value; }
            get { return armEnabled; }
        }

        public bool BucketEnabled
        {
            set { bucketEnabled = value; }
            get { return bucketEnabled; }
        }
    }
}
