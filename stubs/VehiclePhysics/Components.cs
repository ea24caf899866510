// Stand-in for Vehicle Physics Pro's components (controllers, wheel colliders, ground materials, input, audio, cargo, telemetry): settings kept, the controllers answer their engine and gearbox blocks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    [Serializable]
    public class TireFriction
    {
        public enum Model { Linear, Flat }
        [Serializable] public class Settings { public float adherentFriction = 1f; }
        public Model model = Model.Flat;
        public Settings settings = new Settings();
        public TireFriction Clone() => (TireFriction)MemberwiseClone();
    }

    public enum SurfaceType { Hard }

    [Serializable]
    public class GroundMaterial
    {
        public PhysicMaterial physicMaterial;
        public float grip = 1f, drag;
        public TireMarksRenderer marksRenderer;
        public TireParticleEmitter particleEmitter;
        public VPGroundRumbleEffect rumbleEffect;
        public SurfaceType surfaceType;
        public object customData;
    }

    public class TireMarksRenderer : MonoBehaviour { }
    public class TireParticleEmitter : MonoBehaviour { }
    public class VPGroundRumbleEffect : MonoBehaviour { }

    public class VPGroundMaterialManager : MonoBehaviour
    {
        public GroundMaterial[] groundMaterials = new GroundMaterial[0];
        public GroundMaterial fallback = new GroundMaterial();
        public GroundMaterial GetGroundMaterial(VPWheelCollider wheelCol, GroundMaterialHit hit)
        {
            foreach (GroundMaterial m in groundMaterials) if (m != null && m.physicMaterial == hit.physicMaterial) return m;
            return fallback;
        }
    }

    public class VPWheelCollider : MonoBehaviour
    {
        public float radius = 0.4f, mass = 20f, suspensionDistance = 0.2f, springRate = 30000f, damperRate = 3000f, angularPosition, angularVelocity;
        public Transform wheelTransform, suspensionTransform, caliperTransform;
        public bool hidden;
        public WheelHit visualHit;
        /// <summary>
        /// Ignores all three arguments and always gives zero, so no motion of the contact surface
        /// reaches the tire; Vehicle Physics Pro computes this velocity from the contact point,
        /// normal and other body.
        /// </summary>
        public Vector3 GetTangentVelocity(Vector3 point, Vector3 normal, Rigidbody otherBody) => Vector3.zero;
    }

    public class VPVehicleJoint : MonoBehaviour
    {
        public Transform thisAnchor, otherAnchor;
        public Vector3 targetPosition, referencePosition;
        public Quaternion targetRotation = Quaternion.identity, referenceRotation = Quaternion.identity, originalRotation = Quaternion.identity;
        // A driven joint: at each physics step its part turns as a configurable joint's target rotation drives it, to the
        // target's inverse (so a wheel loader's boom driven up, to its -84 degrees, rises); a reset puts it there at once.
        public void ResetTargetRotation(Quaternion rotation) { targetRotation = rotation; transform.localRotation = Quaternion.Inverse(rotation); }
        void FixedUpdate() { transform.localRotation = Quaternion.Inverse(targetRotation); }
    }

    public class VPVehicleController : PlatformVehicleBase
    {
        public enum DrivenAxles { None, Axle1 }
        public Driveline.Settings driveline = new Driveline.Settings();
        public Differential.Settings differential = new Differential.Settings();
        public Differential.Settings centerDifferential = new Differential.Settings();
        public TorqueSplitter.Settings torqueSplitter = new TorqueSplitter.Settings();
        public Engine.Settings engine = new Engine.Settings();
        public Engine.ClutchSettings clutch = new Engine.ClutchSettings();
        public Gearbox.Settings gearbox = new Gearbox.Settings();
        public Retarder.Settings retarder = new Retarder.Settings();
        public TireFriction tireFriction = new TireFriction();
        public Steering.Settings steering = new Steering.Settings();
        public Brakes.Settings brakes = new Brakes.Settings();
        public SteeringAids.Settings steeringAids = new SteeringAids.Settings();
        public SpeedControl.Settings speedControl = new SpeedControl.Settings();
        public Brakes.AbsSettings antiLock = new Brakes.AbsSettings();
        public TractionControl.Settings tractionControl = new TractionControl.Settings();
        public StabilityControl.Settings stabilityControl = new StabilityControl.Settings();
        public AntiSpin.Settings antiSpin = new AntiSpin.Settings();

        // The drivetrain's blocks, made on initialize from the settings above (which they share), as the project reads them.
        private Engine m_engine;
        private Gearbox m_gearbox;
        private Retarder m_retarder;
        private Steering m_steering;
        private Brakes m_brakes;

        protected override void OnInitialize()
        {
            m_engine = new Engine { settings = engine };
            m_gearbox = new Gearbox { settings = gearbox };
            m_retarder = new Retarder { settings = retarder };
            m_steering = new Steering { settings = steering };
            m_brakes = new Brakes { settings = brakes, absSettings = antiLock };
            InitializeAxles(tireFriction, m_steering, m_brakes);
        }

        protected override void DoUpdateBlocks() { UpdatePowertrain(m_engine, m_gearbox, differential.gearRatio); UpdateMotion(m_engine, m_gearbox, steering.maxSteerAngle, differential.gearRatio); }

        protected override void DoUpdateData() { base.DoUpdateData(); WritePowertrainData(m_engine, m_gearbox); }

        public override object GetInternalObject(Type type) => InternalBlock(type, m_engine, m_gearbox, m_retarder, m_steering, m_brakes);
    }

    public class VPTwoWheelController : VehicleBase
    {
        public Engine.Settings engine = new Engine.Settings();
        public Gearbox.Settings gearbox = new Gearbox.Settings();
        public Brakes.Settings brakes = new Brakes.Settings();
        public Brakes.AbsSettings antiLock = new Brakes.AbsSettings();
        public TractionControl.Settings tractionControl = new TractionControl.Settings();
        public TireFriction tireFriction = new TireFriction();
        public float maxSteerAngle = 35f, finalTransmissionRatio = 1f, primaryTransmissionRatio = 1f, equilibriumFactor = 1f;
        public bool forceKeepVertical, autoEquilibrium;
        public VPWheelCollider frontWheel, rearWheel;
        protected override void OnInitialize()
        {
            SetNumberOfWheels(2);
            ConfigureWheelData(wheelState[0], wheels[0], frontWheel, true);
            ConfigureWheelData(wheelState[1], wheels[1], rearWheel);
            wheels[0].tireFriction = wheels[1].tireFriction = tireFriction;
            m_engine = new Engine { settings = engine };
            m_gearbox = new Gearbox { settings = gearbox };
        }

        private Engine m_engine;
        private Gearbox m_gearbox;
        protected override void DoUpdateBlocks() { UpdatePowertrain(m_engine, m_gearbox, primaryTransmissionRatio * finalTransmissionRatio); }
        protected override void DoUpdateData() { base.DoUpdateData(); WritePowertrainData(m_engine, m_gearbox); }
        public override object GetInternalObject(Type type) => InternalBlock(type, m_engine, m_gearbox);
    }

    public class VPStandardInput : VehicleBehaviour
    {
        public bool disableSteerInput, disableThrottleInput, disableBrakeInput, disableHandbrakeInput, disableClutchInput, disableGearShiftInputs;
    }

    public class VPWheelDeviceInput : VehicleBehaviour
    {
        [Serializable] public class SteeringSettings { public float nonLinearBias, steeringWheelRange = 900f; }
        [Serializable] public class EngineSettings { public float idleRpm = 600f, maxRpm = 3000f; }
        public int deviceIndex;
        public float steerInput, currentSteerInput, currentForceFactor, currentDamperFactor, configuredWheelRange = 900f, steeringNonLinearBias;
        public int force;
        public float sineMagnitude, sineFrequency, frictionCoefficient, damperCoefficient, inertiaCoefficient, springSaturation, springSlope, springCenter;
        public bool enableSine, enableForce, enableSpring, enableFriction, enableDamper, enableTestEffects, enableInertia, enableRumble, stallRumbleEffect;
        public float frictionEffect, damperEffect;
        public float rumbleMinFrequency, rumbleMaxFrequency, rumbleMaxVehicleSpeed, rumbleIdleIntensity, rumbleMinIntensity, rumbleMaxIntensity, rumbleSuspensionCutSpeed, rumbleSuspensionMaxSpeed, rumbleSuspensionGain;
        public float frictionIntensity, logicalTireWidth, weightIntensity, nonLinearBias, forceIntensity, stallIntensityRpmRatio, stallFrequencyRpmRatio, frictionMaxSpeed, reverseMultiplier = 1f, stallMaxIntensity;
        public SteeringSettings steeringSettings = new SteeringSettings();
        public EngineSettings engineSettings = new EngineSettings();
        // The device is read and the steering input written at each physics step.
        public override void FixedUpdateVehicle() { ProcessInput(); }
        protected virtual void ProcessInput() { }
    }

    public class VPAudio : VehicleBehaviour
    {
        [Serializable] public class Wheels { public float skidRatioChangeRate, skidMinSlip, skidMaxSlip, skidIntensity; }
        public Wheels wheels = new Wheels();
    }

    public class VPTelemetry : VehicleBehaviour { public bool showTelemetry, enableHotKey; }
    public class VPPerformanceDisplay : VehicleBehaviour { public PerformanceChart customChart; }
    public class VPCameraController : MonoBehaviour
    {
        [Serializable] public class Driver { public Transform attachTarget; }
        public Transform target;
        public Driver driver = new Driver();
    }
    public class VPDynamicSuspension : VehicleBehaviour { public bool disableSuspensionUpdates; }
    public class VPAntiRollBar : VehicleBehaviour { }
    public class VPVehicleToolkit : VehicleBehaviour { }
    public class VPTirePressureEmulator : VehicleBehaviour { public float pressureRatio = 1f; public void Refresh() { } }

    public class VPTireFrictionMultiplier : VehicleBehaviour
    {
        public float frictionMultiplier = 1f;
        public static void SetFrictionMultiplierInAllWheels(VehicleBase vehicle, float multiplier)
        {
            foreach (VPTireFrictionMultiplier m in vehicle.GetComponentsInChildren<VPTireFrictionMultiplier>()) m.frictionMultiplier = multiplier;
        }
    }

    public class VPLiquidCargo : VehicleBehaviour
    {
        public Vector3 localPosition, tankerSize = Vector3.one;
        public float fillLevel, maxCargoMass, viscosityFactor = 1f;
    }

    public class VPSolidCargo : VehicleBehaviour
    {
        public Vector3 localPosition;
        public float cargoLevel;
    }

    public static class InputUtility
    {
        public static float GetBipolarAxis(float current, float target, float sensitivity, float gravity)
        {
            float dt = Time.deltaTime;
            if (Math.Abs(target) > 0.0001f) return Math.Clamp(current + Math.Clamp(target - current, -sensitivity * dt, sensitivity * dt), -1f, 1f);
            float step = gravity * dt;
            return Math.Abs(current) <= step ? 0f : current - Math.Sign(current) * step;
        }
    }

    public static class ObjectUtility
    {
        public static byte[] GetBytesFromStruct<T>(T value) where T : struct
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf<T>();
            byte[] bytes = new byte[size];
            IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            try { System.Runtime.InteropServices.Marshal.StructureToPtr(value, p, false); System.Runtime.InteropServices.Marshal.Copy(p, bytes, 0, size); }
            finally { System.Runtime.InteropServices.Marshal.FreeHGlobal(p); }
            return bytes;
        }
    }
}

namespace VehiclePhysics
{
    public class DataLogger
    {
        public class Channel
        {
            public string name; public Color color; public float offset, scale = 1f; public string valueFormat = "0.00";
            public float lastValue { get; private set; }
            public void Write(float value) { lastValue = value; }
        }
        private readonly List<Channel> channels = new List<Channel>();
        public Channel NewChannel(string name, Color color, float offset = 0f) { Channel c = new Channel { name = name, color = color, offset = offset }; channels.Add(c); return c; }
    }

    public abstract class PerformanceChart
    {
        [Serializable] public class Reference { public float maxSpeed = 50f, maxRpm = 5000f, maxTorque = 1000f; }
        public VehicleBase vehicle;
        public DataLogger dataLogger = new DataLogger();
        public Reference reference = new Reference();
        public abstract string Title();
        public abstract void SetupChannels();
        public abstract void RecordData();
    }
}
