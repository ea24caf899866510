/*
 * Reads motorcycle tuning from a JSON file and pushes it onto the running vehicle. JsonUtility
 * parses the file into MotorcycleFileSettings. LoadFromJSON then copies each value onto the
 * two-wheel physics controller, the lean controller, the body-lean handler and the fall-off
 * generator. The engine, brakes and gearbox are reached through the physics controller.
 */
using UnityEngine;
using System.IO;
using Sirenix.OdinInspector;
using VehiclePhysics;
using VehicleDynamics;
using System;

public static class MotorcycleFileSettingsUtils
{
    /// <summary>
    /// JsonUtility maps JSON keys to these public fields by exact name. Any key whose spelling
    /// differs from the field is ignored.
    /// </summary>
    [Serializable]
    public class MotorcycleFileSettings
    {
        /// <summary>
        /// When the JSON omits these keys, their initializers keep a -768 by -432 panel scaled to
        /// 0.3 on each axis.
        /// </summary>
        public float panelWidth=-768;
        public float panelHeight=-432;
        public float panelScaleX = 0.3f;
        public float panelScaleY = 0.3f;

        /// <summary>
        /// Steering and lean parameters, copied mostly onto the lean controller. Several target
        /// names differ from these field names. For example, maxSpeedForTurning goes to MaxSpeed
        /// and seatSensorsLeanFactor goes to seatSensorLeanFactor.
        /// </summary>
        public float maxSteerAngle;
        public float maxSteerFrontAngleForInclination;
        public float maxSteerBackAngle;
        public float maxVisualInclination;
        public float maxSpeedForTurning;
        /// <summary>
        /// A file written before the deadzone was saved leaves it at the lean controller's default.
        /// </summary>
        public float inclinationDeadzone = 0.1f;
        public float bodyInclinationMultiplier;
        public float headInclinationMultiplier;
        public float headPitchDeadzone;
        public float seatSensorsLeanFactor;
        public float inclinometerLeanFactor;
        public bool counterSteering;
        public float angularDrag;
        public AnimationCurve handlebarCurve;
        public AnimationCurve inclinationCurve;

        /// <summary>
        /// Engine torque curve points, brake torques and gear ratios, copied onto the engine,
        /// brakes and gearbox of the physics controller.
        /// </summary>
        public float idleRPM;
        public float idleRPMTorque;
        public float peakRPM;
        public float peakRPMTorque;
        public float maxRPM;
        public float frontBrakes;
        public float rearBrakes;
        public float[] gearRatios;

        /// <summary>
        /// Toggles and thresholds for the fall-off generator. The JSON has to use the "handlerbar"
        /// spelling exactly as these fields do.
        /// </summary>
        public bool brakesLowGripFallOff;
        public bool collisionFallOff;
        public bool brakesFallOff;
        public bool leanFallOff;
        public bool handlebarFallOff;
        public float startingSpeedForHandlerbarFallOff;
        public float handlerbarDeadZoneFallOff;
    }

    /// <summary>
    /// Every listed target field is overwritten from the file, so a field missing from the JSON
    /// becomes zero, false or null (the inclination deadzone 0.1) rather than keeping its current
    /// value.
    /// </summary>
    public static void LoadFromJSON(string fileName,VPTwoWheelController vp,MotorcycleLeanWorkarround leanController,
        BodyLeanHandler visualInclination,FallOffGenerator fallOffGenerator)
    {
        // Creates the file's folder if it is missing. The read below still throws if the file
        // itself does not exist.
        WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fileName));
        MotorcycleFileSettings motorcycleSettings =
            JsonUtility.FromJson<MotorcycleFileSettings>(File.ReadAllText(fileName));
        vp.maxSteerAngle= motorcycleSettings.maxSteerAngle;
        leanController.maxSteerFrontAngleForInclinationHelp = motorcycleSettings.maxSteerFrontAngleForInclination;
        leanController.maxSteerBackAngle = motorcycleSettings.maxSteerBackAngle;
        visualInclination.maxLean= motorcycleSettings.maxVisualInclination;
        leanController.MaxSpeed = motorcycleSettings.maxSpeedForTurning;
        leanController.inclinationDeadzone = motorcycleSettings.inclinationDeadzone;
        leanController.bodyInclinationMultiplier = motorcycleSettings.bodyInclinationMultiplier;
        leanController.headInclinationMultiplier = motorcycleSettings.headInclinationMultiplier;
        leanController.headPitchDeadzone = motorcycleSettings.headPitchDeadzone;
        leanController.seatSensorLeanFactor = motorcycleSettings.seatSensorsLeanFactor;
        leanController.inclinometerLeanFactor = motorcycleSettings.inclinometerLeanFactor;
        leanController.counterSteering = motorcycleSettings.counterSteering;
        leanController.angularDrag = motorcycleSettings.angularDrag;
        fallOffGenerator.checkBrakesWithLowGrip = motorcycleSettings.brakesLowGripFallOff;
        fallOffGenerator.checkCollision = motorcycleSettings.collisionFallOff;
        // A single flag turns the front and rear brake fall-off checks on or off together.
        fallOffGenerator.checkFrontBrake = fallOffGenerator.checkRearBrake = motorcycleSettings.brakesFallOff;
        fallOffGenerator.checkHandlebar = motorcycleSettings.handlebarFallOff;
        fallOffGenerator.checkLean = motorcycleSettings.leanFallOff;
        fallOffGenerator.handlerbarDeadZoneFallOff = motorcycleSettings.handlerbarDeadZoneFallOff;
        fallOffGenerator.startingSpeedForHandlerbarFallOff = motorcycleSettings.startingSpeedForHandlerbarFallOff;
        leanController.handlebarCurve = motorcycleSettings.handlebarCurve;
        leanController.inclinationCurve = motorcycleSettings.inclinationCurve;
        vp.engine.idleRpm            = motorcycleSettings.idleRPM;
        vp.engine.idleRpmTorque      = motorcycleSettings.idleRPMTorque;
        vp.engine.peakRpm            = motorcycleSettings.peakRPM;
        vp.engine.peakRpmTorque      = motorcycleSettings.peakRPMTorque;
        vp.engine.maxRpm             = motorcycleSettings.maxRPM;
        // Front brakes feed the maximum brake torque and rear brakes feed the handbrake torque.
        vp.brakes.maxBrakeTorque   = motorcycleSettings.frontBrakes;
        vp.brakes.handbrakeTorque  = motorcycleSettings.rearBrakes;
        // The parsed array is assigned as it stands, so the gearbox receives exactly the ratios
        // listed in the file.
        vp.gearbox.forwardGearRatios = motorcycleSettings.gearRatios;


    }
}
