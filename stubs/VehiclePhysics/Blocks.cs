// Stand-in for Vehicle Physics Pro's block API (blocks, connections, solver, drivetrain and chassis parts): settings and inputs are kept, nothing is simulated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public struct State { public float L; public float Lr; }
    public struct Derivative { public float T; public float Tr; }

    public struct Sensor
    {
        public float value;
        public void Reset() { value = 0f; }
        public void Add(float v) { value += v; }
    }

    public static class Solver
    {
        public static float deltaTime = 0.02f;
        public static float time;
    }

    public class Connection
    {
        public float L, I = 1f, Tr, outTd;
        public Block block;
    }

    public abstract class Block
    {
        public const float WToRpm = (float)(30.0 / Math.PI);
        public const float RpmToW = (float)(Math.PI / 30.0);
        public Connection[] inputs = new Connection[0];
        public Connection[] outputs = new Connection[0];
        protected Block() { Initialize(); }
        protected virtual void Initialize() { }
        protected void SetInputs(int count) { inputs = new Connection[count]; }
        protected void SetOutputs(int count) { outputs = new Connection[count]; for (int i = 0; i < count; i++) outputs[i] = new Connection { block = this }; }
        public virtual bool CheckConnections() => true;
        public virtual void PreStep() { }
        public virtual void GetState(ref State S) { }
        public virtual void SetSubstepState(State S) { }
        public virtual void ComputeStateUpstream() { }
        public virtual void EvaluateTorqueDownstream() { }
        public virtual void GetSubstepDerivative(ref Derivative D) { }
        public virtual void SetState(State S) { }
        public virtual void PostStep() { }

        public static bool Connect(Block inputBlock, Block outputBlock, int inputSlot = 0, int outputSlot = 0)
        {
            if (inputBlock == null || outputBlock == null || inputSlot >= inputBlock.inputs.Length || outputSlot >= outputBlock.outputs.Length) return false;
            inputBlock.inputs[inputSlot] = outputBlock.outputs[outputSlot];
            return true;
        }
        public static bool Connect(Block first, Block middle, Block last) => Connect(first, middle) & Connect(middle, last);
    }

    public class Wheel : Block
    {
        public float radius = 0.4f, mass = 20f, angularVelocity, brakeTorque, driveTorque;
        public string wheelColName;
        public TireFriction tireFriction;
        protected override void Initialize() { SetInputs(1); }
        public void AddBrakeTorque(float torque) { brakeTorque += torque; }
    }

    public class DirectDrive : Block
    {
        public float motorInput, torque, angularVelocity, maxRpm, maxMotorTorque;
        protected override void Initialize() { SetOutputs(1); }
    }

    public class Gear : Block
    {
        public float ratio = 1f;
        protected override void Initialize() { SetInputs(1); SetOutputs(1); }
    }

    public class Engine : Block
    {
        public enum ClutchType { LockRatio, TorqueConverter, TorqueConverterLimited, FrictionDisc }
        public struct EngineSpecs { public float maxPowerRpm, maxPower, maxTorqueRpm, maxTorque; }
        [Serializable] public class Settings
        {
            public float idleRpm = 600f, idleRpmTorque = 200f, peakRpm = 2000f, peakRpmTorque = 400f, maxRpm = 3000f, maxIdleThrottle = 0.3f, inertia = 0.5f, frictionTorque = 20f, stallBias = 0.2f, rpmLimiterMax = 3000f;
            public bool rpmLimiter, canStall = true;
        }
        [Serializable] public class ClutchSettings { public ClutchType type; }
        public Settings settings = new Settings();
        public float allowedFuelRatio = 1f, throttleInput, sensorRpm, sensorLoad, sensorPower, sensorFuelRate, sensorFlywheelTorque;
        public int ignitionInput;
        public bool sensorWorking, sensorStalled, sensorStarting, sensorRpmLimiter;
        protected override void Initialize() { SetOutputs(1); }
        /// <summary>
        /// Always 0 whatever the rpm; the real engine returns torque from its curve.
        /// </summary>
        public float CalculateTorque(float rpm) => 0f;
        public void GetEngineSpecifications(ref EngineSpecs specs) { specs.maxPowerRpm = settings.peakRpm; specs.maxTorqueRpm = settings.peakRpm; specs.maxTorque = settings.peakRpmTorque; specs.maxPower = settings.peakRpmTorque * settings.peakRpm * RpmToW; }
        public float CalculateInstantFuelConsumption(float speed) => 0f;
    }

    public class Gearbox : Block
    {
        public enum Type { Manual, Automatic }
        public enum AutomaticGear { M, P, R, N, D, L }
        [Serializable] public class Settings
        {
            public Type type = Type.Manual;
            public float[] forwardGearRatios = { 4f, 2.5f, 1.5f, 1f };
            public float[] reverseGearRatios = { 4f };
            public bool autoShift, parkRequiresStopAndBrakes = true, automaticGearUpRequiresThrottle;
        }
        public Settings settings = new Settings();
        public int gearInput, modeInput;
        protected override void Initialize() { SetInputs(1); SetOutputs(1); }
    }

    public class Differential : Block
    {
        public enum Type { Open, Locked, Viscous }
        [Serializable] public class Settings { public Type type = Type.Open; public float gearRatio = 1f, powerStiffness = 0.5f, coastStiffness = 0.5f; }
        public Settings settings = new Settings();
        protected override void Initialize() { SetInputs(2); SetOutputs(1); }
    }

    public class TorqueSplitter : Block
    {
        [Serializable] public class Settings { public float stiffness = 0.5f; }
        protected override void Initialize() { SetInputs(2); SetOutputs(1); }
    }

    public class Retarder
    {
        [Serializable] public class Settings { public int levels; }
        public Settings settings = new Settings();
    }

    public class Driveline
    {
        [Serializable] public class Settings { public VPVehicleController.DrivenAxles drivenAxles = VPVehicleController.DrivenAxles.Axle1; }
    }

    public class EnergyProvider
    {
        public class Output { public float maximum, demanded, delivered; }
        public float maxEnergy = 1f, sensorDeliveredEnergy;
        private readonly SortedList<int, List<Output>> outputs = new SortedList<int, List<Output>>();
        public void RegisterOutput(int priority, Output output)
        {
            if (!outputs.TryGetValue(priority, out List<Output> list)) outputs.Add(priority, list = new List<Output>());
            list.Add(output);
        }
    }

    public class Inertia
    {
        [Serializable] public class Settings { }
        public Settings settings = new Settings();
        public void Initialize(Rigidbody rigidbody) { }
        public void DoUpdate(Rigidbody rigidbody) { }
    }

    public class Steering
    {
        public enum SteeringMode { Disabled, Steerable }
        [Serializable] public class Settings { public float maxSteerAngle = 35f, highSpeedAngle = 15f, highSpeedAngleAt = 30f; }
        public Settings settings = new Settings();
        public float steerInput;
        public void AddWheel(VehicleBase.WheelState wheel, Vector3 localPosition, SteeringMode mode) { }
        public void DoUpdate() { }
    }

    public class Brakes
    {
        public enum AbsOverride { None }
        public enum BrakeCircuit { Front, Rear }
        [Serializable] public class Settings { public float maxBrakeTorque = 2000f, handbrakeTorque = 2000f, brakeFrontRatio = 0.66f; }
        [Serializable] public class AbsSettings { public bool enabled; public float minSpeed = 1.5f; }
        public Settings settings = new Settings();
        public AbsSettings absSettings = new AbsSettings();
        public AbsOverride absOverride;
        public float brakeInput, handbrakeInput, sensorBrakePressure;
        public bool sensorAbsEngaged;
        public void DoUpdate() { }
    }

    public class StabilityControl
    {
        public enum Override { None }
        [Serializable] public class Settings { public bool enabled; }
        public Settings settings = new Settings();
        public Override escOverride;
        public bool sensorEngaged;
        public float ApplyAndGetThrottleFactor(VehicleBase vehicle, Brakes brakes, float steerAngle) => 1f;
    }

    public class AntiSpin
    {
        public enum Override { None }
        [Serializable] public class Settings { public bool enabled; }
        public Settings settings = new Settings();
        public Override asrOverride;
        public bool sensorEngaged;
        public void Apply(VehicleBase vehicle, Brakes brakes, int leftWheel, int rightWheel) { }
    }

    public static class TractionControl
    {
        [Serializable] public class Settings { public bool enabled; public float ratio = 0.5f; }
        public static float GetMaxEngineRpm(VehicleBase vehicle, Settings settings, int leftWheel, int rightWheel, float gearRatio, float maxRpm) => 0f;
    }

    public static class SpeedControl
    {
        [Serializable] public class Settings { public bool speedLimiter, cruiseControl; public float speedLimit = 30f, cruiseSpeed = 20f, minSpeedForCC = 1f; }
        /// <summary>
        /// Passes the throttle input through scaled by 1/10000 (10000 gives 1), ignoring the
        /// limiter and cruise settings that the real speed control applies.
        /// </summary>
        public static float GetThrottle(Settings settings, int[] inputData, int[] vehicleData, Gearbox.Type gearboxType) => inputData[InputData.Throttle] / 10000f;
    }

    public static class SteeringAids
    {
        public enum LimitMode { Disabled, Constant, Interpolated }
        public enum HelpMode { Disabled }
        [Serializable] public class Settings { public LimitMode limitMode; public HelpMode helpMode; public float limitProportionality = 1f, limitCustomSlip = 0.1f; }
        public static void Apply(VehicleBase vehicle, Steering.Settings steering, Settings settings, ref float steerInput) { }
    }
}
