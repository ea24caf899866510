/*
 * Models a simple engine and transmission that OnUpdate advances on each call. It starts or stops
 * the engine from the ignition and fuel inputs, picks the gear's torque curve and ratio, computes
 * engine RPM from wheel speed, throttle and clutch, and derives engine and output torque. Callers
 * write the inputs, including OutputRpm from the wheels, before calling OnUpdate and read the
 * outputs afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VehicleDynamics
{
    [System.Serializable]
    public class PowerTrain
    {
        #region CONFIGURATION
        [Header("Configuration")]
        public AnimationCurve GearsRatios;
        public List<AnimationCurve> TorqueCurves;

        public float GearRatio = 2.66f;
        public float TransmissionEfficiency = 1;
        public float MaxRPM = 1600;
        public float IdleRPM = 300;
        public float nominalRPM = 2700;
        public float nominalFuelConsumption = 0.94f;
        [SerializeField]
        [Tooltip("Multiplies the normalized RPMs as a measure of normalized engine vibration")]
        private float vibrationRPMFactor = 1f;
        public double internalLossTorque = 500;
         
        #endregion

        #region INPUT
        [SerializeField]
        public bool IgnitionCmd = false;
        [Tooltip("Powertrain enabled gets throttle input and provides output torque")]
        public bool PowerTrainEnabled = true;
        public bool IgnitionEnabled = false;
        #endregion
        #region OUTPUT
        public float engineTemperature = 90;
        public float refrigerantTemperature = 90;
        #endregion

        private bool EngineRunning = false;
        
        public bool IsRunning{ get { return EngineRunning;}}

        public float normalizedVibration
        {
            get
            {
                return IsRunning ? vibrationRPMFactor * this.normalizedRPM : 0f;
            }
        }

        [Header("Inputs")] 
        public int gear;
        [Range(0,1)]
        public float Throttle;
        [Tooltip("0 = no power transmission between engine and wheels (clutch pedal pushed)")]
        public float ClutchEngaged;
        
        [Header("Outputs")] 
        public float EngineRpm;
        public float EngineTorque;
        public float MaxTorque;
        public float OutputTorque;
        public float FuelRatio = 1;
        public int isEngaged = 1;

        [Header("Managed inputs")] 
        public float OutputRpm;

        public bool FuelBlocked = false;

        private bool hasFuel
        {
            get
            {
                return !this.FuelBlocked 
                    && this.FuelRatio > 0 
                    && (PowerTrainEnabled)
                    && (IgnitionEnabled);
            }
        }

        private float normalizedRPM
        {
             get { return EngineRpm / MaxRPM;}
        }

        public float rpmFromWheels;
        public float rpmFromThrottle;

        public void OnUpdate()
        {
            // IgnitionCmd is needed only to start; once running, the engine stays on until
            // ignition is disabled or hasFuel fails.
            if (!EngineRunning && IgnitionEnabled && IgnitionCmd && hasFuel)
            {
                EngineRunning = true;
            }

            if (EngineRunning)
            {
                if (!IgnitionEnabled || !hasFuel)
                {
                    EngineRunning = false;
                }
            }

            // A gear outside the curve list, negative gears included, gives zero torque and keeps
            // the previous GearRatio.
            if (gear >= 0 && gear < TorqueCurves.Count)
            {
                // The curve takes RPM in thousands and returns thousands, so 1500 RPM is evaluated
                // at 1.5, and a curve value of 0.4 gives 400.
                MaxTorque = this.TorqueCurves[gear].Evaluate(EngineRpm / 1000) * 1000f;
                GearRatio = this.GearsRatios.Evaluate(gear);    
            }
            else
            {
                MaxTorque = 0;
            }

            // A ratio within ±0.1 counts as neutral and zeroes ClutchEngaged, which stays 0 until
            // a caller writes it again.
            if (GearRatio <= 0.1 && GearRatio >= -0.1)
            {
                isEngaged = 0;
                ClutchEngaged = 0;
            }
            else
            {
                isEngaged = 1;
            }

            rpmFromWheels = Mathf.Abs(OutputRpm * GearRatio) * TransmissionEfficiency* ClutchEngaged;
            if (EngineRunning)
            {
                rpmFromThrottle = Throttle * MaxRPM;
                // The wheels drive RPM through an engaged clutch and the throttle through a
                // released one. With clutch 1, OutputRpm 300, ratio 2.66 and efficiency 1, RPM is
                // 798; with clutch 0 and throttle 0.5 it is 800. Both results stay within
                // IdleRPM..MaxRPM.
                EngineRpm = Mathf.Clamp(rpmFromWheels + rpmFromThrottle * (1 - ClutchEngaged), IdleRPM, MaxRPM);
                this.engineTemperature = 90f;
                this.refrigerantTemperature = this.engineTemperature - 10f;
            }
            else
            {
                // A stopped engine discards the throttle, so EngineTorque below comes out as 0.
                Throttle = 0;
                EngineRpm = Mathf.Clamp(rpmFromWheels, 0, MaxRPM);
                this.engineTemperature = 15;
                this.refrigerantTemperature = 15;
            }

            EngineRpm = Mathf.Floor(EngineRpm);
            EngineTorque = MaxTorque * Throttle;
            OutputTorque = EngineTorque * ClutchEngaged * GearRatio * TransmissionEfficiency;
        }

        public void BlockFuelFlow(bool isBlocked)
        {
            this.FuelBlocked = isBlocked;
        }

        public void SetFuelRatio(float ratio)
        {
            // While fuel is blocked the ratio is frozen; otherwise it is clamped to 0..1.
            if (!this.FuelBlocked)
            {
                this.FuelRatio = Mathf.Clamp01(ratio);
            }
        }

        public float getFuelRate()
        {
            // The fuel rate scales linearly with RPM: 1350 RPM against a nominal 2700 RPM and 0.94
            // gives 0.47.
            return !IsRunning ? 0f : (EngineRpm / nominalRPM) * nominalFuelConsumption;
        }
    }
}
