/*
 * Turns a steering wheel value handed in from outside into the vehicle's steer input and, each
 * time input is processed, recomputes the wheel device's force feedback parameters. SetInput
 * stores the raw value, and ProcessInput scales and shapes it, writes it to the vehicle data bus,
 * then calls SetValuesForceFeedback. That method derives spring, damper, friction and inertia from
 * a linear summand-plus-factor rule over vehicle speed, and picks a vibration from engine rpm and
 * two vehicle data channel values. The puncture, misalignment, left tire and broken steering
 * flags, set through write-only properties, can then override the result in that order.
 * lastFrameRpm and steeringBrokenPos carry state from one call to the next.
 */
using System;
using NorvoVia;
using UnityEngine;
using Random = UnityEngine.Random;

namespace VehiclePhysics
{
    public class JALTALOR_VPWheelDeviceInput : VPWheelDeviceInput
    {
        /// <summary>
        /// Each summand and factor pair below feeds CalculateForceFeedback: the value equals the
        /// summand at standstill and the summand plus the factor when the speed term reaches 100.
        /// </summary>
        [Space(5)]
        [Header("JALTALOR effects")]
        [Range(0, 100)]
        public int springSlopeSummand = 5;

        [Range(-100, 100)]
        public int springSlopeFactor = 20;

        [Range(0, 100)]
        public int springSaturationSummand = 5;

        [Range(0, 100)]
        public int springSaturationFactor = 20;


        [Space(5)]
        [Range(0, 100)]
        public int damperCoefficientSummand = 30;

        [Range(-100, 100)]
        public int damperCoefficientFactor = -20;


        [Space(5)]
        [Range(0, 100)]
        public int frictionCoefficientSummand = 20;

        [Range(-100, 100)]
        public int frictionCoefficientFactor = -10;


        [Space(5)]
        [Range(0, 100)]
        public int inertiaCoefficientSummand = 20;

        [Range(-100, 100)]
        public int inertiaCoefficientFactor = -10;

        [Space(5)]
        [Range(0, 100)]
        public int sineMagnitudeSummand = 1;

        [Range(0, 100)]
        public int sineMagnitudeFactor = 1;

        /// <summary>
        /// When used for the base vibration, sineFrequencySummand and sineFrequencyFactor are cast
        /// to int, so fractional inspector values are dropped there.
        /// </summary>
        [Range(0, 100)]
        public float sineFrequencySummand = 20f;

        [Range(1, 50)]
        public float sineFrequencyFactor = 20f;
        /// <summary>
        /// When set, the running-engine vibration scales with the rpm position between idle and max
        /// rpm instead of with vehicle speed.
        /// </summary>
        public bool newSineFormula;

        /// <summary>
        /// These fixed coefficients replace the speed-based ones while steering is broken and
        /// newSteerBroken is off.
        /// </summary>
        [Space(5)]
        [Header("JALTALOR Steering Broken Effects")]

        #region JALTALOR Steering Broken Effects

        [Range(0, 100)]
        public int steeringBrokenSpringSlope = 100;

        [Range(0, 100)]
        public int steeringBrokenSpringSaturation = 100;

        [Range(0, 100)]
        public int steeringBrokenDamper = 100;

        [Range(0, 100)]
        public int steeringBrokenFriction = 100;

        [Range(0, 100)]
        public int steeringBrokenInertia = 100;
        /// <summary>
        /// When set, broken steering pushes the wheel at full force relative to a latched position
        /// instead of applying the fixed coefficients.
        /// </summary>
        public bool newSteerBroken;

        #endregion

        /// <summary>
        /// The sine targets are reached when the speed term hits 100, and the force grows linearly
        /// from zero over the same range.
        /// </summary>
        [Space(2)]
        [Header("JALTALOR Left Tire Burst Effects")]

        #region JALTALOR Left Tire Burst Effects

        [Range(0, 100)]
        public float burstSineMagnitude = 35;

        [Range(1, 50)]
        public float burstSineFrequency = 12;

        [Range(-100, 100)]
        public int burstForce = 50;

        #endregion

        [Space(2)]
        [Header("JALTALOR Puncture Effects")]

        #region JALTALOR Puncture Effects

        [Range(0, 100)]
        public float punctureSineMagnitude = 15;

        [Range(1, 50)]
        public float punctureSineFrequency = 15;

        [Range(-100, 100)]
        public int punctureForce = 25;

        #endregion

        /// <summary>
        /// Unlike the other overrides, the misalignment force uses a speed term of five times the
        /// speed, so it reaches full strength at 20 km/h.
        /// </summary>
        [Space(2)]
        [Header("JALTALOR Wheel Misalignment Effects")]

        #region Wheel Misalignment

        [Range(-100, 100)]
        public int wheelMisalignedForce = 35;

        [Range(0, 100)]
        public float wheelMisalignedSineMagnitude = 15;

        [Range(1, 50)]
        public float wheelMisalignedSineFrequency = 15;

        #endregion

        /// <summary>
        /// The start-up vibration moves from min to max as rpm climbs from zero toward idle.
        /// </summary>
        [Space(2)]
        [Header("JALTALOR Engine Starting Effects")]

        #region JALTALOR Engine Starting Effects

        [Range(0, 100)]
        public float minOnEngineSineMagnitude = 5;

        [Range(0, 100)]
        public float maxOnEngineSineMagnitude = 15;

        [Range(1, 50)]
        public float minOnEngineSineFrequency = 5;

        [Range(1, 50)]
        public float maxOnEngineSineFrequency = 20;

        #endregion

        [Space(2)]
        [Header("JALTALOR Engine Shutdown Effects")]

        #region JALTALOR Engine Shutdown Effects

        [Range(0, 100)]
        public float minOffEngineSineMagnitude = 2;

        [Range(0, 100)]
        public float maxOffEngineSineMagnitude = 5;

        [Range(1, 50)]
        public float minOffEngineSineFrequency = 6;

        [Range(1, 50)]
        public float maxOffEngineSineFrequency = 9;

        #endregion

        [Space(2)]
        [Header("JALTALOR Engine Stall Effects")]

        #region JALTALOR Engine Stall Effects

        [Range(0, 100)]
        public float minStallEngineSineMagnitude = 5;

        [Range(0, 100)]
        public float maxStallEngineSineMagnitude = 20;

        [Range(1, 50)]
        public float minStallEngineSineFrequency = 6;

        [Range(1, 50)]
        public float maxStallEngineSineFrequency = 9;

        #endregion

        /// <summary>
        /// Holds the rpm from the previous call, so a value below idle can be classed as rising
        /// (start-up) or falling (stall or shutdown).
        /// </summary>
        private int lastFrameRpm = 0;

        /// <summary>
        /// Holds the steering position latched when the break began, scaled by 100; 0 means nothing
        /// is latched yet.
        /// </summary>
        private int steeringBrokenPos = 0;

        /// <summary>
        /// Holds the raw wheel value from SetInput until ProcessInput next reads it.
        /// </summary>
        private float _steerWheelState;
        private bool _isSteeringBroken;
        private bool _isLeftTireBlasted;
        private bool _isPunctured;
        private bool _isWheelMisaligned;

        #region Setter

        /// <summary>
        /// These write-only flags drive the override blocks in SetValuesForceFeedback and are
        /// separate from the channel 3 and 4 values read there from vehicle data.
        /// </summary>
        public bool isSteeringBroken
        {
            set { _isSteeringBroken = value; }
        }

        public bool isLeftTireBlasted
        {
            set { _isLeftTireBlasted = value; }
        }

        public bool isPunctured
        {
            set { _isPunctured = value; }
        }

        public bool isWheelMisaligned
        {
            set { _isWheelMisaligned = value; }
        }

        #endregion

        /// <summary>
        /// Enables every effect type once; SetValuesForceFeedback then toggles spring each call by
        /// speed and re-enables force and sine.
        /// </summary>
        private void Start()
        {
            enableForce = true;
            enableSpring = true;
            enableDamper = true;
            enableFriction = true;
            enableInertia = true;
            enableSine = true;
        }

        internal void SetInput(float steerWheel)
        {
            _steerWheelState = steerWheel;
        }

        protected override void ProcessInput()
        {
            steerInput = _steerWheelState;

            if (steeringSettings != null && steeringSettings.steeringWheelRange > 0.0f &&
                configuredWheelRange > 0.0f)
            {
                // The wheel value is rescaled from the device's range to the configured range. For
                // example, 0.5 with a device range of 900 and a configured range of 450 gives
                // 0.25, and results beyond ±1 are clamped.
                steerInput = Mathf.Clamp(
                    steerInput / steeringSettings.steeringWheelRange * configuredWheelRange, -1.0f, 1.0f);
            }

            // The bias curve is applied to the magnitude only, and the sign is restored
            // afterwards, so left and right respond symmetrically.
            steerInput = BiasedRatio.BiasedLerpRaw(MathUtility.FastAbs(steerInput), steeringNonLinearBias) *
                         Mathf.Sign(steerInput);

            // The data bus stores integers, so the input is scaled by 10000; 0.25 becomes 2500.
            vehicle.data.Set(Channel.Input, InputData.Steer, (int) (steerInput * 10000));

            SetValuesForceFeedback();
        }

        private void SetValuesForceFeedback()
        {
            // When test effects are off, the method returns here and every effect value keeps
            // whatever it last held.
            if (!enableTestEffects)
                return;

            // The speed is converted by 3.6 to km/h, and this value is the speed term for every
            // CalculateForceFeedback call below.
            var cVehicleSpeedKmHabs = MathUtility.MinAbs(Math.Abs(vehicle.speed) * 3.6f, 100);

            // The spring is disabled while the vehicle is essentially stationary.
            enableSpring = !Mathf.Approximately(cVehicleSpeedKmHabs, 0) ? true : false;

            var isLeftTireBlasted = vehicle.data.Get(Channel.Vehicle, 3);
            var isPunctured = vehicle.data.Get(Channel.Vehicle, 4);

            enableForce = true;
            enableSine = true;

            var cEngineRpms = vehicle.data.Get(Channel.Vehicle, 1) / 1000;

            // engineSettings may be unassigned; idle rpm then stays 0, like maxRpm below.
            var cOnEngineRpm = engineSettings != null ? Mathf.RoundToInt(engineSettings.idleRpm) : 0;

            float cEngineMaxRpm = 0;

            if (engineSettings != null)
                cEngineMaxRpm = engineSettings.maxRpm;

            // This gives the fraction of the way from zero to idle rpm, clamped to 0..1; for
            // example, rpm 400 with idle 800 gives 0.5.
            var lerpValue = Mathf.InverseLerp(0.0f, cOnEngineRpm, cEngineRpms);

            // Stays true unless no vibration case applies below, and decides whether the overrides
            // build on the base sine summand or on zero magnitude and frequency 1.
            var isEngineStartUpSineEffect = true;

            if (isLeftTireBlasted == 1 || isPunctured == 1)
            {
                // At 99 percent of idle or above, the engine is treated as running.
                if (cEngineRpms > cOnEngineRpm * 0.99)
                {
                    //When the engine is running

                    if (newSineFormula)
                    {
                        // Under the new formula, the rpm between idle and max becomes a 0..100
                        // term, so at max rpm the magnitude is summand plus factor.
                        sineMagnitude = (uint) CalculateForceFeedback(sineMagnitudeSummand, sineMagnitudeFactor,
                            (int) (Mathf.InverseLerp(cOnEngineRpm, cEngineMaxRpm, cEngineRpms) * 100));

                        sineFrequency = CalculateForceFeedback((int) sineFrequencySummand, (int) sineFrequencyFactor,
                            (int) (Mathf.InverseLerp(cOnEngineRpm, cEngineMaxRpm, cEngineRpms) * 100));
                    }
                    else
                    {
                        // With the defaults at 50 km/h, the magnitude is 1 + 1 * 0.5 = 1.5, which
                        // the cast truncates to 1, and the frequency is 20 + 20 * 0.5 = 30.
                        sineMagnitude = (uint) CalculateForceFeedback(sineMagnitudeSummand, sineMagnitudeFactor,
                            cVehicleSpeedKmHabs);

                        sineFrequency = CalculateForceFeedback((int) sineFrequencySummand, (int) sineFrequencyFactor,
                            cVehicleSpeedKmHabs);
                    }
                }
                else if (cEngineRpms > lastFrameRpm)
                {
                    // Rpm is below idle and rising compared with the last call, so the start-up
                    // range applies.
                    sineMagnitude = (uint) Math.Round(Mathf.Lerp(minOnEngineSineMagnitude, maxOnEngineSineMagnitude,
                        lerpValue));

                    sineFrequency = Mathf.Lerp(minOnEngineSineFrequency, maxOnEngineSineFrequency, lerpValue);
                }
                else
                {
                    // Rpm is below idle and not rising, so the stall range applies.
                    sineMagnitude = (uint) Math.Round(Mathf.Lerp(minStallEngineSineMagnitude,
                        maxStallEngineSineMagnitude, lerpValue));

                    sineFrequency = Mathf.Lerp(minStallEngineSineFrequency, maxStallEngineSineFrequency, lerpValue);
                }
            }
            else if (cEngineRpms > 0 && cEngineRpms < cOnEngineRpm * 0.99 && cEngineRpms < lastFrameRpm &&
                     Mathf.FloorToInt(cVehicleSpeedKmHabs) <= 3)
            {
                // For the shutdown vibration, the engine must be turning but falling below idle
                // while the vehicle is at most about 3 km/h.
                sineMagnitude = (uint) Math.Round(Mathf.Lerp(minOffEngineSineMagnitude, maxOffEngineSineMagnitude,
                    lerpValue));

                sineFrequency = Mathf.Lerp(minOffEngineSineFrequency, maxOffEngineSineFrequency, lerpValue);
            }
            else
            {
                // No vibration case matched, so the vibration is silenced with frequency 1 rather
                // than 0.
                isEngineStartUpSineEffect = false;

                sineMagnitude = 0;
                sineFrequency = 1;
            }

            // The force is reset on every call, so it is nonzero only while an override below sets
            // it.
            force = 0;

            // This is stored only after all comparisons, so the next call compares against this
            // call's rpm.
            lastFrameRpm = cEngineRpms;

            // Common formula: currentValue = summand + factor * (vehicleSpeed / 100).

            springSlope = Mathf.RoundToInt(
                CalculateForceFeedback(springSlopeSummand, springSlopeFactor, cVehicleSpeedKmHabs));

            springSaturation = (uint) Mathf.RoundToInt(
                CalculateForceFeedback(springSaturationSummand, springSaturationFactor, cVehicleSpeedKmHabs));


            // With the defaults at 50 km/h, the damper is 30 + (-20) * 0.5 = 20, and the spring
            // slope is 5 + 20 * 0.5 = 15.
            damperCoefficient = Mathf.RoundToInt(
                CalculateForceFeedback(damperCoefficientSummand, damperCoefficientFactor, cVehicleSpeedKmHabs));


            frictionCoefficient = Mathf.RoundToInt(
                CalculateForceFeedback(frictionCoefficientSummand, frictionCoefficientFactor, cVehicleSpeedKmHabs));


            inertiaCoefficient = Mathf.RoundToInt(
                CalculateForceFeedback(inertiaCoefficientSummand, inertiaCoefficientFactor, cVehicleSpeedKmHabs));

            // The overrides run in order, and each one overwrites sine and force, so the left tire
            // effect wins when several flags are set.
            if (_isPunctured)
            {
                // A factor of (target - summand) makes the result run from the base summand at
                // standstill to the target at the speed term of 100; a puncture at 50 km/h gives 1
                // + (15 - 1) * 0.5 = 8.
                sineMagnitude = (uint) Mathf.RoundToInt(CalculateForceFeedback(
                    isEngineStartUpSineEffect ? sineMagnitudeSummand : 0,
                    punctureSineMagnitude - (isEngineStartUpSineEffect ? sineMagnitudeSummand : 0),
                    cVehicleSpeedKmHabs));

                sineFrequency = CalculateForceFeedback(isEngineStartUpSineEffect ? sineFrequencySummand : 1f,
                    punctureSineFrequency - (isEngineStartUpSineEffect ? sineFrequencySummand : 1f),
                    cVehicleSpeedKmHabs);

                // With the default force of 25 at 40 km/h, this gives 25 * 0.4 = 10.
                force = Mathf.RoundToInt(CalculateForceFeedback(0, punctureForce, cVehicleSpeedKmHabs));
            }

            if (_isWheelMisaligned)
            {
                sineMagnitude = (uint) Mathf.RoundToInt(CalculateForceFeedback(
                    isEngineStartUpSineEffect ? sineMagnitudeSummand : 0,
                    wheelMisalignedSineMagnitude - (isEngineStartUpSineEffect ? sineMagnitudeSummand : 0),
                    cVehicleSpeedKmHabs));

                sineFrequency = CalculateForceFeedback(isEngineStartUpSineEffect ? sineFrequencySummand : 1f,
                    wheelMisalignedSineFrequency - (isEngineStartUpSineEffect ? sineFrequencySummand : 1f),
                    cVehicleSpeedKmHabs);

                // At 8 km/h the term is 40, so the force is 35 * 0.4 = 14; from 20 km/h upward the
                // term stays clamped at 100.
                force = Mathf.RoundToInt(CalculateForceFeedback(0, wheelMisalignedForce,
                    Mathf.Clamp(Mathf.FloorToInt(cVehicleSpeedKmHabs) * 5, 0, 100)));
            }

            if (_isLeftTireBlasted)
            {
                sineMagnitude = (uint) Mathf.RoundToInt(CalculateForceFeedback(
                    isEngineStartUpSineEffect ? sineMagnitudeSummand : 0,
                    burstSineMagnitude - (isEngineStartUpSineEffect ? sineMagnitudeSummand : 0),
                    cVehicleSpeedKmHabs));

                sineFrequency = CalculateForceFeedback(isEngineStartUpSineEffect ? sineFrequencySummand : 1f,
                    burstSineFrequency - (isEngineStartUpSineEffect ? sineFrequencySummand : 1f),
                    cVehicleSpeedKmHabs);

                force = Mathf.RoundToInt(CalculateForceFeedback(0, burstForce, cVehicleSpeedKmHabs));
            }

            if (_isSteeringBroken)
            {
                if (newSteerBroken)
                {
                    // Scaled by 100, the position is comparable to the latched one; a steer input
                    // of 0.5 becomes 50.
                    int currentSteeringPosition = Mathf.RoundToInt(steerInput * 100);

                    //Set new steering position
                    if (steeringBrokenPos == 0)
                    {
                        // The first broken call only latches the position. Because 0 means
                        // unlatched, a latched position of 0 is latched again on the following
                        // call.
                        steeringBrokenPos = currentSteeringPosition;

                        return;
                    }

                    //and compare it
                    if (currentSteeringPosition * 0.99 > steeringBrokenPos)
                    {
                        // For example, with 50 latched, a current position of 52 gives 51.48,
                        // which is more than 50, so full positive force applies; 40 gives 39.6,
                        // which leads to -100 below.
                        force = 100;
                        return;
                    }

                    if (currentSteeringPosition * 0.99 < steeringBrokenPos)
                    {
                        force = -100;
                        return;
                    }
                }
                else
                {
                    // These fixed coefficients replace the speed-based values computed above,
                    // while the sine and force values from the overrides remain.
                    springSlope = steeringBrokenSpringSlope;
                    springSaturation = (uint) steeringBrokenSpringSaturation;
                    damperCoefficient = steeringBrokenDamper;
                    frictionCoefficient = steeringBrokenFriction;
                    inertiaCoefficient = steeringBrokenInertia;

                    return;
                }
            }
            else
            {
                // Clearing the latch means the next time steering breaks, the then-current
                // position is latched.
                steeringBrokenPos = 0;
            }
        }

        /// <summary>
        /// This is a linear blend where speed is a 0..100 term; summand 5, multiply 20 and speed 50
        /// give 5 + 20 * 0.5 = 15.
        /// </summary>
        private float CalculateForceFeedback(float summand, float multiply, float speed)
        {
            return summand + multiply * (speed / 100);
        }
    }
}
