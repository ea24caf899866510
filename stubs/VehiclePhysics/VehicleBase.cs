// Stand-in for Vehicle Physics Pro's vehicle core (VehicleBase, VehicleBehaviour, the data bus, wheel state): runs the lifecycle overrides from Unity's messages; of the drivetrain only the engine's on/off/stall and the gear asked for (D shifting by the rpm, which follow the wheels in gear); a plain motion in place of tyres and suspension; the body's collisions as impacts and raw contacts.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    public static class InputData
    {
        public const int Steer = 0, Throttle = 1, Brake = 2, Handbrake = 3, Clutch = 4, ManualGear = 5, AutomaticGear = 6, Gear = 6, GearShift = 7, Retarder = 8, Key = 9;
    }

    public static class VehicleData
    {
        public const int Speed = 0, EngineRpm = 1, EngineStalled = 2, EngineWorking = 3, EngineStarting = 4, EngineLimiter = 5, EngineLoad = 6, EngineTorque = 7, EnginePower = 8,
            EngineFuelRate = 9, ClutchTorque = 10, ClutchLock = 11, GearboxGear = 12, GearboxMode = 13, GearboxShifting = 14, RetarderTorque = 15, TransmissionRpm = 16,
            AbsEngaged = 17, TcsEngaged = 18, EscEngaged = 19, AsrEngaged = 20, AidedSteer = 21, SteerInput = 22, BrakePressure = 24, IgnitionState = 25;
    }

    public static class RawData
    {
        public const int OverrideGear = 0, OverrideGearMode = 1;
    }

    public class DataBus
    {
        public const int ChannelSize = 64;
        public const int ChannelCount = 8;
        public readonly int[][] bus = new int[ChannelCount][];
        public DataBus() { for (int i = 0; i < ChannelCount; i++) bus[i] = new int[ChannelSize]; }
        public int[] Get(int channel) => bus[channel];
        public int Get(int channel, int index) => Get(channel)[index];
        public void Set(int channel, int index, int value) { Get(channel)[index] = value; }
    }

    public abstract class VehicleBase : MonoBehaviour
    {
        public enum WheelPos { Default, Left, Right }
        public enum VehicleSleepCriteria { Disabled, Relaxed, Normal, Strict }

        public class WheelState
        {
            public VPWheelCollider wheelCol;
            public Wheel wheel;
            public WheelHit hit;
            public GroundMaterial groundMaterial;
            public GroundMaterialHit lastGroundHit;
            public bool steerable, grounded;
            public float steerAngle, contactDepth, suspensionCompression, suspensionLoad, contactAngle, contactSpeed, damperForce, lastContactDepth;
            public float angularVelocity, reactionTorque, combinedTireSlip, driveTorque, brakeTorque, normalizedLoad;
            public Vector3 wheelVelocity, surfaceForce;
            public Vector2 localWheelVelocity, localSurfaceForce, externalTireForce, tireForce, tireSlip, lastTireForce;
        }

        public VehicleSleepCriteria vehicleSleepCriteria = VehicleSleepCriteria.Normal;
        public bool disableContactProcessing, paused;
        public float wheelSleepVelocity = 0.2f;

        public readonly DataBus data = new DataBus();
        public WheelState[] wheelState { get; private set; } = new WheelState[0];
        public Wheel[] wheels { get; private set; } = new Wheel[0];
        public int wheelCount => wheels.Length;
        public bool initialized { get; private set; }
        public float speed { get; protected set; }
        public Rigidbody cachedRigidbody { get; private set; }
        public Transform cachedTransform => transform;
        public Transform centerOfMass;
        public Vector3 localImpactVelocity { get; protected set; }
        public Vector3 localAcceleration { get; protected set; }
        public Vector3 localImpactPosition { get; protected set; }
        public Collider lastImpactedCollider { get; protected set; }
        public Collider lastContactedCollider { get; protected set; }
        public event Action onImpact;
        public event Action onRawCollision;

        private void OnEnable()
        {
            if (!initialized)
            {
                cachedRigidbody = GetComponent<Rigidbody>();
                OnInitialize();
                initialized = true;
                foreach (VehicleBehaviour b in GetComponentsInChildren<VehicleBehaviour>()) b.AttachTo(this);
            }
            OnEnableVehicle();
        }

        private void OnDisable() { if (initialized) OnDisableVehicle(); }

        // The body's contacts: each is a raw collision with the collider touched; a collider's first contact is an impact, at
        // the contact's point and the body's velocity against it (both in the vehicle's space).
        private void OnCollisionEnter(Collision collision)
        {
            if (disableContactProcessing) return;
            lastImpactedCollider = collision.collider;
            localImpactVelocity = transform.InverseTransformDirection(collision.relativeVelocity);
            localImpactPosition = transform.InverseTransformPoint(collision.GetContact(0).point);
            onImpact?.Invoke();
            OnCollisionStay(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            if (disableContactProcessing) return;
            lastContactedCollider = collision.collider;
            onRawCollision?.Invoke();
        }

        private void FixedUpdate()
        {
            if (!initialized) return;
            if (cachedRigidbody != null) speed = Vector3.Dot(cachedRigidbody.velocity, transform.forward);
            DoUpdateBlocks();
            DoUpdateData();
        }

        protected virtual void OnInitialize() { }
        protected virtual void OnEnableVehicle() { }
        protected virtual void OnDisableVehicle() { }
        protected virtual void DoUpdateBlocks() { }
        protected virtual void DoUpdateData() { data.Set(1, VehicleData.Speed, (int)(speed * 1000f)); }

        protected void SetNumberOfWheels(int count)
        {
            wheels = new Wheel[count];
            wheelState = new WheelState[count];
            for (int i = 0; i < count; i++) { wheels[i] = new Wheel(); wheelState[i] = new WheelState { wheel = wheels[i] }; }
        }

        protected void ConfigureWheelData(WheelState ws, Wheel wheel, VPWheelCollider wheelCol, bool steerable = false)
        {
            ws.wheelCol = wheelCol;
            ws.steerable = steerable;
            if (wheelCol != null) { wheel.radius = wheelCol.radius; wheel.mass = wheelCol.mass; wheel.wheelColName = wheelCol.name; }
        }

        public virtual object GetInternalObject(Type type) => null;

        /// <summary>The controller's block of the type asked for, or null when it holds none.</summary>
        protected static object InternalBlock(Type type, params object[] blocks)
        {
            foreach (object block in blocks) if (block != null && block.GetType() == type) return block;
            return null;
        }

        /// <summary>The time the starter cranks an engine before it runs (a plain figure for a starter: a third of a second).</summary>
        private const float StarterTime = 0.3f;
        private float crankingTime;

        /// <summary>
        /// The engine and gearbox as the project drives them through the data bus: the ignition state that the project's
        /// ignition publishes (Ignite starts an engine that has fuel, Off stops it), a running engine stalls when its fuel
        /// is cut and it may stall; the gearbox takes the manual gear asked for within its gears and the automatic mode asked
        /// for, in D shifting by the engine's rpm; in gear the rpm follow the wheels through the gear's and the final ratio
        /// (at least idle), out of gear they go from idle to the maximum with the throttle.
        /// </summary>
        protected void UpdatePowertrain(Engine engine, Gearbox gearbox, float finalRatio = 1f)
        {
            int[] input = data.Get(0);
            int ignition = data.Get(1, VehicleData.IgnitionState);
            engine.ignitionInput = ignition;
            engine.throttleInput = Math.Clamp(input[InputData.Throttle] / 10000f, 0f, 1f);
            engine.sensorStarting = false;
            if (ignition < 0 || input[InputData.Key] < 0)
            {
                engine.sensorWorking = engine.sensorStalled = false;
            }
            else if (ignition == 1 && !engine.sensorWorking && engine.allowedFuelRatio > 0f)
            {
                // The starter cranks the engine while the key is held at start; it runs once cranked for the starter's time.
                crankingTime += Time.fixedDeltaTime;
                engine.sensorStarting = true;
                engine.sensorWorking = crankingTime >= StarterTime;
                engine.sensorStalled = false;
            }
            else if (engine.sensorWorking && engine.allowedFuelRatio <= 0f && engine.settings.canStall)
            {
                engine.sensorWorking = false;
                engine.sensorStalled = true;
            }
            if (!engine.sensorStarting) crankingTime = 0f;

            Engine.Settings s = engine.settings;
            gearbox.modeInput = input[InputData.AutomaticGear];
            Gearbox.AutomaticGear mode = (Gearbox.AutomaticGear)gearbox.modeInput;
            bool manualGears = gearbox.settings.type == Gearbox.Type.Manual || mode == Gearbox.AutomaticGear.M;
            // A shift asked for (+1 or -1) moves the manual gear on from the gear engaged; the request is taken once.
            if (manualGears && input[InputData.GearShift] != 0) input[InputData.ManualGear] = gearbox.gearInput + input[InputData.GearShift];
            input[InputData.GearShift] = 0;
            int manual = Math.Clamp(input[InputData.ManualGear], -gearbox.settings.reverseGearRatios.Length, gearbox.settings.forwardGearRatios.Length);
            float wheelRpm = Math.Abs(speed) / WheelRadius() / Block.RpmToW * finalRatio;
            gearbox.gearInput = manualGears ? manual
                : mode == Gearbox.AutomaticGear.R ? -1 : mode == Gearbox.AutomaticGear.L ? 1
                : mode == Gearbox.AutomaticGear.D ? AutomaticGear(gearbox, wheelRpm, s.peakRpm, engine.throttleInput) : 0;
            // The clutch pedal (pressed: 10000) frees the engine from the wheels: its rpm go from the wheels' towards the free ones.
            float free = s.idleRpm + engine.throttleInput * engine.allowedFuelRatio * (s.maxRpm - s.idleRpm);
            engine.sensorRpm = !engine.sensorWorking ? 0f : gearbox.gearInput == 0 ? free
                : Mathf.Lerp(Mathf.Clamp(wheelRpm * GearRatio(gearbox, gearbox.gearInput), s.idleRpm, s.maxRpm), free, Clutch(input));
        }

        private static float Clutch(int[] input) => Mathf.Clamp01(input[InputData.Clutch] / 10000f);

        /// <summary>
        /// The automatic gear in D: from the gear engaged (first when none), one up once the engine turns over its peak rpm
        /// (with throttle when the settings ask for it), one down once the gear below would turn under three quarters of it.
        /// </summary>
        private static int AutomaticGear(Gearbox gearbox, float wheelRpm, float peakRpm, float throttle)
        {
            int count = gearbox.settings.forwardGearRatios.Length;
            int gear = Math.Clamp(gearbox.gearInput, 1, Math.Max(1, count));
            if (gear < count && wheelRpm * GearRatio(gearbox, gear) > peakRpm && (throttle > 0f || !gearbox.settings.automaticGearUpRequiresThrottle)) return gear + 1;
            return gear > 1 && wheelRpm * GearRatio(gearbox, gear - 1) < 0.75f * peakRpm ? gear - 1 : gear;
        }

        private static float GearRatio(Gearbox gearbox, int gear)
        {
            float[] ratios = gear > 0 ? gearbox.settings.forwardGearRatios : gearbox.settings.reverseGearRatios;
            return ratios.Length == 0 ? 1f : Math.Abs(ratios[Math.Min(Math.Abs(gear), ratios.Length) - 1]);
        }

        private float WheelRadius() => wheels.Length > 0 && wheels[0].radius > 0f ? wheels[0].radius : 0.5f;

        /// <summary>The suspension's compression of a wheel resting on the ground (a ratio of its travel).</summary>
        public const float RestingCompression = 0.4f;

        /// <summary>
        /// A plain motion in place of the tyres and the suspension: every wheel rests on the ground at the resting
        /// compression; with the engine running and a gear engaged the body's forward speed grows with the throttle (as far as
        /// the clutch pedal lets the engine drive the wheels), in the gear's direction, up to the gear's top speed (the
        /// engine's maximum rpm through the gear's and the final ratio at the wheel's radius); the brakes, the handbrake and a
        /// rolling drag take it towards rest; the yaw follows the steering's angle as a single-track vehicle of the axles'
        /// spacing. The rigidbody then moves the body at that speed.
        /// </summary>
        protected void UpdateMotion(Engine engine, Gearbox gearbox, float maxSteerAngle, float finalRatio = 1f)
        {
            const float driveAcceleration = 3f, brakeDeceleration = 8f, handbrakeDeceleration = 4f, rollingDrag = 0.1f;
            float dt = Time.fixedDeltaTime;
            foreach (WheelState ws in wheelState)
            {
                ws.grounded = true;
                ws.suspensionCompression = RestingCompression;
            }

            int[] input = data.Get(0);
            int gear = gearbox.gearInput;
            float v = speed;
            if (engine.sensorWorking && gear != 0)
            {
                float top = engine.settings.maxRpm / (GearRatio(gearbox, gear) * finalRatio) * Block.RpmToW * WheelRadius();
                v += Math.Sign(gear) * engine.throttleInput * (1f - Clutch(input)) * driveAcceleration * Mathf.Clamp01(1f - Math.Abs(v) / top) * dt;
            }

            float brake = Mathf.Clamp01(input[InputData.Brake] / 10000f) * brakeDeceleration + Mathf.Clamp01(input[InputData.Handbrake] / 10000f) * handbrakeDeceleration + rollingDrag;
            v = Math.Sign(v) * Math.Max(0f, Math.Abs(v) - brake * dt);
            speed = v;

            float wheelbase = wheelState.Length > 1 ? Math.Abs(GetWheelLocalPosition(wheelState[0].wheelCol).z - GetWheelLocalPosition(wheelState[wheelState.Length - 1].wheelCol).z) : 0f;
            float steer = Mathf.Clamp(input[InputData.Steer] / 10000f, -1f, 1f) * maxSteerAngle * Mathf.Deg2Rad;
            float yawRate = wheelbase > 0f ? v * (float)Math.Tan(steer) / wheelbase : 0f;
            if (cachedRigidbody != null)
            {
                cachedRigidbody.WakeUp();
                cachedRigidbody.velocity = transform.forward * v;
                cachedRigidbody.angularVelocity = transform.up * yawRate;
            }
        }

        protected void WritePowertrainData(Engine engine, Gearbox gearbox)
        {
            int[] output = data.Get(1);
            output[VehicleData.EngineRpm] = (int)(engine.sensorRpm * 1000f);
            output[VehicleData.EngineWorking] = engine.sensorWorking ? 1 : 0;
            output[VehicleData.EngineStalled] = engine.sensorStalled ? 1 : 0;
            output[VehicleData.EngineStarting] = engine.sensorStarting ? 1 : 0;
            output[VehicleData.GearboxGear] = gearbox.gearInput;
            output[VehicleData.GearboxMode] = gearbox.modeInput;
        }

        public virtual int GetAxleCount() => wheels.Length / 2;
        public virtual int GetWheelsInAxle(int axle) => axle >= 0 && axle < GetAxleCount() ? 2 : 0;
        public virtual int GetWheelIndex(int axle, WheelPos position = WheelPos.Default)
        {
            int i = axle * 2 + (position == WheelPos.Right ? 1 : 0);
            return axle >= 0 && i < wheels.Length ? i : -1;
        }
        public virtual bool IsEngineWorking() => data.Get(1, VehicleData.EngineWorking) != 0;

        public Vector3 GetWheelLocalPosition(VPWheelCollider wheelCol) => wheelCol == null ? Vector3.zero : transform.InverseTransformPoint(wheelCol.transform.position);
        public TireFriction GetWheelTireFriction(int wheelIndex) => wheels[wheelIndex].tireFriction;
        public void SetWheelTireFriction(int wheelIndex, TireFriction tireFriction) { wheels[wheelIndex].tireFriction = tireFriction; }
        public float GetWheelRadius(int wheelIndex) => wheels[wheelIndex].radius;
        public void SetWheelRadius(int wheelIndex, float radius) { wheels[wheelIndex].radius = radius; }
        public void AddWheelBrakeTorque(int wheelIndex, float torque) { wheels[wheelIndex].AddBrakeTorque(torque); }
        public void NotifyCollidersChanged() { }
        public void Reposition(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
            if (cachedRigidbody != null) { cachedRigidbody.velocity = Vector3.zero; cachedRigidbody.angularVelocity = Vector3.zero; }
        }
    }

    public abstract class PlatformVehicleBase : VehicleBase
    {
        [Serializable] public class Axle { public VPWheelCollider leftWheel, rightWheel, uniqueWheel; public Steering.SteeringMode steeringMode; public Brakes.BrakeCircuit brakeCircuit; }
        public Axle[] axles = new Axle[0];
        protected virtual void OnDeserialized() { }
        protected void InitializeAxles(TireFriction tireFriction, Steering steering, Brakes brakes)
        {
            SetNumberOfWheels(axles.Length * 2);
            for (int i = 0; i < axles.Length; i++)
            {
                bool steerable = axles[i].steeringMode != Steering.SteeringMode.Disabled;
                ConfigureWheelData(wheelState[i * 2], wheels[i * 2], axles[i].leftWheel ?? axles[i].uniqueWheel, steerable);
                ConfigureWheelData(wheelState[i * 2 + 1], wheels[i * 2 + 1], axles[i].rightWheel ?? axles[i].uniqueWheel, steerable);
                wheels[i * 2].tireFriction = wheels[i * 2 + 1].tireFriction = tireFriction;
            }
        }
    }

    public abstract class VehicleBehaviour : MonoBehaviour
    {
        private bool vehicleOn;
        public VehicleBase vehicle { get; private set; }

        internal void AttachTo(VehicleBase v)
        {
            if (vehicle == null) vehicle = v;
            if (isActiveAndEnabled) EnableVehicle();
        }

        private void EnableVehicle() { if (!vehicleOn) { vehicleOn = true; OnEnableVehicle(); } }

        // The vehicle is found when the behaviour is enabled; its vehicle messages start once the vehicle is initialized.
        private void OnEnable()
        {
            if (vehicle == null) vehicle = GetComponentInParent<VehicleBase>();
            if (vehicle != null && vehicle.initialized) EnableVehicle();
        }

        private void OnDisable() { if (vehicleOn) { vehicleOn = false; OnDisableVehicle(); } }
        private void Update() { if (vehicleOn) { UpdateVehicleInput(); UpdateVehicle(); } }
        private void FixedUpdate() { if (vehicleOn) FixedUpdateVehicle(); }

        public virtual int GetUpdateOrder() => 0;
        public virtual void OnEnableVehicle() { }
        public virtual void OnDisableVehicle() { }
        public virtual void UpdateVehicleInput() { }
        public virtual void UpdateVehicle() { }
        public virtual void FixedUpdateVehicle() { }
        protected void DebugLogWarning(string message) { Debug.LogWarning(GetType().Name + ": " + message); }
    }
}
