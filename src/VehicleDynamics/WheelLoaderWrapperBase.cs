/*
 * Base for loader-style attachments: lift maps to the control's boom and tilt to its bucket, with
 * both inputs zeroed while the engine is not working. LiftInput and TiltInput keep the value
 * actually sent, while positions and rotations are read from the control on each get.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// Simplificación del componente WheelLoaderControl de la librería AgX
    /// </summary>
    public abstract class WheelLoaderWrapperBase : IWheelLoaderWrapperBase
    {

        public float LiftInput { get; private set; }
        public float TiltInput { get; private set; }

        private WheelLoaderControl wheelLoaderControl;
        private IEngine engine;

        /// <summary>
        /// Protected, so instances come from subclasses such as Ripper, which pass in a control
        /// they have already located.
        /// </summary>
        protected WheelLoaderWrapperBase(WheelLoaderControl wheelLoaderControl, IEngine engine)
        {
            this.engine = engine;
            this.wheelLoaderControl = wheelLoaderControl;
        }

        public Quaternion LiftLocalRotation
        {
            get { return wheelLoaderControl.boomJoint.transform.localRotation; }
        }

        public Quaternion TiltLocalRotation
        {
            get { return wheelLoaderControl.bucketJoint.transform.localRotation; }
        }

        public void SetLiftInput(float input)
        {
            LiftInput = engine.IsWorking() ? input : 0;
            wheelLoaderControl.boomInput = LiftInput;
        }

        public void SetTiltInput(float input)
        {
            TiltInput = engine.IsWorking() ? input : 0;
            wheelLoaderControl.bucketInput = TiltInput;
        }

        public float LiftPosition
        {
            get { return wheelLoaderControl.boomPosition; }
        }

        public float TiltPosition
        {
            get { return wheelLoaderControl.bucketPosition; }
        }
    }
}
