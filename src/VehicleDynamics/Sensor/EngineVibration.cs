/*
 * Turns engine rpm and vehicle data channels into vibration levels. The main level is rpm over
 * maximum rpm, shaped by a bias curve and an intensity scale. Separate start, stall and stop
 * levels depend on rpm sitting below idle, on engine load and on key state. SetVehiclePhysics must
 * run first: it stores the vehicle and reads max, idle and minimum rpm through Utils, passing in
 * the default fields. Sample reads rpm, then computes the raw, normalized and other levels in that
 * order, because the normalized level reads vibrationRaw.
 */
using NorvoVia;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class EngineVibration : ISensor
    {
        VehicleBase vehicle;

        [Header("These settings will be ignore if they could be gotten from vehicle")]

        public float defaultMaxRpm = 5000;
        public float defaultIdleRpm = 400;
        public float defaultMinRpm = 1000;

        [Range(0, 2f)]
        public float intesityModifier = 1;
        [Range(0f, 1f)]
        public float intesityNonLinearBias = 0.5f;

        float rpm;
        float maxRpm;
        float idleRpm;
        float minRpm;

        [HideInInspector]
        public float rpmNormalized;
        [HideInInspector]
        public float vibrationRaw;
        [HideInInspector]
        public float vibrationNormalized;
        [HideInInspector]
        public float startVibrationNormalized;
        [HideInInspector]
        public float stallVibrationNormalized;
        [HideInInspector]
        public float stopVibrationNormalized;

        public void Sample()
        {
            rpm = Utils.GetRpm(vehicle);

            ComputeVibrationRaw();
            ComputeVibrationNormalized();
            ComputeOtherEngineVibrations();
        }

        void ComputeVibrationRaw()
        {
            int key = Get(Channel.Vehicle, VehicleData.EngineWorking);

            // A near-zero maxRpm or an engine-working flag below 1 zeroes both outputs, which also
            // avoids dividing by zero. Otherwise, for example, 2500 rpm with a max of 5000 gives
            // 0.5.
            if (Mathf.Approximately(maxRpm, 0) || key < 1)
                vibrationRaw = rpmNormalized = 0;
            else
                vibrationRaw = rpmNormalized = rpm / maxRpm;

        }

        void ComputeVibrationNormalized()
        {
            // Below 50 rpm the main vibration is forced to zero, whatever the raw value.
            if (HasEngineResidualRpms())
            {
                vibrationNormalized = 0;
                return;
            }

            float value = vibrationRaw;

            value = NorvoVia.BiasedRatio.BiasedLerpRaw(value, intesityNonLinearBias);

            // The curved value is scaled by the intensity, then clamped to 0..1, so a modifier
            // above 1 can saturate it.
            value *= intesityModifier;

            vibrationNormalized = Mathf.Clamp(value, 0, 1);
        }

        bool HasEngineResidualRpms()
        {
            const float maxResidualRPMs = 50;
            return rpm < maxResidualRPMs;
        }

        void ComputeOtherEngineVibrations()
        {
            int key = Get(Channel.Input, InputData.Key);
            int engineWorking = Get(Channel.Vehicle, VehicleData.EngineWorking);
            // The load channel is divided by 1000; start needs load above 0 and stop needs load
            // below 0.05.
            float engineLoad = Get(Channel.Vehicle, VehicleData.EngineLoad) / 1000f;

            // Start and stop use a 5 rpm floor, while stall uses minRpm as its floor.
            ComputeStartVibrationNormalized(AreRpmLessThanIdle(5f, 10f), engineWorking, engineLoad);
            ComputeStallVibrationNormalized(AreRpmLessThanIdle(minRpm, 10f), key, engineLoad);
            ComputeStopVibrationNormalized(AreRpmLessThanIdle(5f, 10f), key, engineLoad);
        }

        bool AreRpmLessThanIdle(float minLimit, float maxOffset = 10f)
        {
            // True when rpm is at least maxOffset below idle and above minLimit. For example, with
            // idle 800, rpm 600 and limit 5, 610 < 800 and 600 > 5 gives true.
            return rpm + maxOffset < idleRpm && rpm > minLimit;
        }

        void ComputeStartVibrationNormalized(bool rpmLessThanIdle, int engineWorking, float engineLoad)
        {
            bool engineOff = engineWorking == 0;
            bool hasLoad = engineLoad > 0f;

            startVibrationNormalized = (rpmLessThanIdle && engineOff && hasLoad) ? 1 : 0;
        }

        void ComputeStallVibrationNormalized(bool rpmLessThanIdle, int key, float engineLoad)
        {
            bool hasLoad = engineLoad > 0f;
            bool isKeyNotStarting = key != 1;

            if (rpmLessThanIdle && hasLoad && isKeyNotStarting)
            {
                // The level falls from 1 at minRpm to 0 at idle. For example, min 300, idle 800
                // and rpm 550 gives t = 0.5, so the level is 0.5.
                float t = Mathf.InverseLerp(minRpm, idleRpm, rpm);
                stallVibrationNormalized = Mathf.Lerp(1f, 0f, t);
            }
            else
                stallVibrationNormalized = 0;
        }

        void ComputeStopVibrationNormalized(bool rpmLessThanIdle, int key, float engineLoad)
        {
            bool lowLoad = engineLoad < 0.05f;
            bool isKeyNotStarting = key != 1;

            if (rpmLessThanIdle && lowLoad && isKeyNotStarting)
            {
                // The level rises from 0 at minRpm to 1 at idle, and InverseLerp clamps rpm
                // outside that span. The 0.02 bias then reshapes it.
                float t = Mathf.InverseLerp(minRpm, idleRpm, rpm);
                stopVibrationNormalized = Mathf.Lerp(.0f, 1f, t);
                stopVibrationNormalized = NorvoVia.BiasedRatio.BiasedLerpRaw(stopVibrationNormalized, 0.02f);
            }
            else
                stopVibrationNormalized = 0;
        }

        int Get(int channel, int id)
        {
            return vehicle.data.Get(channel, id);
        }

        /// <summary>
        /// Must be called before Sample, because every computation reads the vehicle and these rpm
        /// limits.
        /// </summary>
        public void SetVehiclePhysics(VehicleBase vehicleBase)
        {
            vehicle = vehicleBase;
            maxRpm = Utils.GetMaxRpm(vehicle, defaultMaxRpm);
            idleRpm = Utils.GetIdleRpm(vehicle, defaultIdleRpm);
            minRpm = Utils.GetMinRpm(vehicle, defaultMinRpm);
        }
    }
}
