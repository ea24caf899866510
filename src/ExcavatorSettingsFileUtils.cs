/*
 * Moves excavator motion tuning between a one-line JSON file and an ExcavatorLoaderControl.
 * Loading reads the file, parses it into ExcavatorDynamicsSettings with JsonUtility and hands the
 * result to SetSettingsInVehicle. Writing goes the other way, through GetSettingsFromVehicle and
 * JsonUtility.ToJson. The file holds times and speeds while the control holds their reciprocals,
 * so every value passes through InvertValue in both directions and a round trip returns the stored
 * number. Bucket fields map differently when the excavator reports the FaceShovel type, and both
 * loading and writing end by calling EnableParametersEditing(false).
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;
using System;
using System.Xml.Serialization;
using System.IO;
using VehiclePhysics.Specialized;

public static class ExcavatorSettingsFileUtils
{
    /// <summary>
    /// JsonUtility reads and writes these public fields by name, so renaming a field changes its
    /// JSON key, and a key missing from the file leaves that field at 0. Each field is the
    /// reciprocal of a rate on the control.
    /// </summary>
    [Serializable]
    public class ExcavatorDynamicsSettings
    {
        // Time of the full rotation in seconds
        public float swingRevolutionTime;

        // Acceleration and deceleration of the rotation in time
        public float swingAccelerationTime;
        public float swingDecelerationTime;

        // Arm movement
        public float boomContractSpeed;
        public float boomExtendSpeed;
        public float boomAccelerationTime;
        public float boomDecelerationTime;

        // Forearm movement
        public float armContractSpeed;
        public float armExtendSpeed;
        public float armAcceleration;
        public float armDeceleration;
        public float autoLevelSpeed;

        // Bucket movement
        public float bucketContractSpeed;
        public float bucketExtendSpeed;
        public float bucketAcceleration;
        public float bucketDeceleration;
        // FACE SHOVEL
        public float openBucketSpeed;
        /// <summary>
        /// These four are read only for a FaceShovel, where SetSettingsInVehicle maps them to the
        /// front bucket; GetSettingsFromVehicle writes 0 for them on any other type.
        /// </summary>
        public float closeBucketSpeed;
        public float openingBucketAcceleration;
        public float openingBucketDeceleration;     
    }

    public static void LoadFromJSON(string fileName, ExcavatorLoaderControl excavatorControl, IExcavator excavator)
    {
        // The file's directory is created before opening, but File.OpenText still throws if the
        // file itself is absent.
        WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fileName));
        StreamReader reader = File.OpenText(fileName);
        // Only the first line is read, which matches WriteToJSON writing compact JSON with a
        // single WriteLine, so the content must stay on one line.
        string json = reader.ReadLine();
        reader.Close();

        ExcavatorDynamicsSettings excavatorDynamicSettings;
        try
        {
            excavatorDynamicSettings = JsonUtility.FromJson<ExcavatorDynamicsSettings>(json);
        }
        catch
        {
            // Any parse failure becomes an InvalidCastException naming the file, and the original
            // exception is not kept as an inner exception.
            throw new InvalidCastException("No se puede parsear el archivo " + fileName + ". Elimínelo o revise su contenido");
        }
  
        SetSettingsInVehicle(excavatorDynamicSettings, excavatorControl, excavator);
    }

    /// <summary>
    /// Each stored time or speed becomes a rate through InvertValue: a swingRevolutionTime of 8
    /// gives a swingRate of 0.125, and a stored 0 gives 10000.
    /// </summary>
    public static void SetSettingsInVehicle(ExcavatorDynamicsSettings settings, ExcavatorLoaderControl excavatorControl, IExcavator excavator)
    {
        // Swing control
        excavatorControl.swingRate = InvertValue(settings.swingRevolutionTime);
        excavatorControl.swingInputSensitivity = InvertValue(settings.swingAccelerationTime);
        excavatorControl.swingInputGravity = InvertValue(settings.swingDecelerationTime);

        // Boom cylinder control
        excavatorControl.boomContractRate = InvertValue(settings.boomContractSpeed);
        excavatorControl.boomExtendRate = InvertValue(settings.boomExtendSpeed);
        excavatorControl.boomInputSensitivity = InvertValue(settings.boomAccelerationTime);
        excavatorControl.boomInputGravity = InvertValue(settings.boomDecelerationTime);

        // Arm cylinder control
        excavatorControl.armContractRate = InvertValue(settings.armContractSpeed);
        excavatorControl.armExtendRate = InvertValue(settings.armExtendSpeed);
        excavatorControl.armInputSensitivity = InvertValue(settings.armAcceleration);
        excavatorControl.armInputGravity = InvertValue(settings.armDeceleration);
        excavatorControl.autoLeveledMotionRate = InvertValue(settings.autoLevelSpeed);

        // Rear dipper
        excavatorControl.rearBucketContractRate = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.bucketContractSpeed) : 0;
        excavatorControl.rearBucketExtendRate = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.bucketExtendSpeed) : 0;
        excavatorControl.rearBucketInputSensitivity = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.bucketAcceleration) : 0;
        excavatorControl.rearBucketInputGravity = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.bucketDeceleration) : 0;

        // The front bucket takes the open/close fields on a FaceShovel and the generic bucket
        // fields otherwise, mirroring the split in GetSettingsFromVehicle.
        excavatorControl.frontBucketContractRate = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.openBucketSpeed) : InvertValue(settings.bucketContractSpeed);
        excavatorControl.frontBucketExtendRate = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.closeBucketSpeed) : InvertValue(settings.bucketExtendSpeed);
        excavatorControl.frontBucketInputSensitivity = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.openingBucketAcceleration) : InvertValue(settings.bucketAcceleration);
        excavatorControl.frontBucketInputGravity = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(settings.openingBucketDeceleration) : InvertValue(settings.bucketDeceleration);

        excavator.EnableParametersEditing(false);
    }

    /// <summary>
    /// Builds a fresh settings object from the control, then overwrites any existing file with one
    /// line of JSON.
    /// </summary>
    public static void WriteToJSON(string fileName, ExcavatorLoaderControl excavatorControl, IExcavator excavator)
    {
        ExcavatorDynamicsSettings excavatorDynamicSettings = new ExcavatorDynamicsSettings();
        GetSettingsFromVehicle(excavatorDynamicSettings, excavatorControl, excavator);

        WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fileName));
        StreamWriter writer = File.CreateText(fileName);
        string json = JsonUtility.ToJson(excavatorDynamicSettings);
        writer.WriteLine(json);
        writer.Close();

        excavator.EnableParametersEditing(false);
    }

    /// <summary>
    /// Reverses SetSettingsInVehicle by inverting each rate back, so a swingRate of 0.125 gives 8.
    /// A rate of 0 or below becomes 10000 instead of causing a division by zero.
    /// </summary>
    public static void GetSettingsFromVehicle(ExcavatorDynamicsSettings settings, ExcavatorLoaderControl excavatorControl, IExcavator excavator)
    {
        // Swing control
        settings.swingRevolutionTime = InvertValue(excavatorControl.swingRate);
        settings.swingAccelerationTime = InvertValue(excavatorControl.swingInputSensitivity);
        settings.swingDecelerationTime = InvertValue(excavatorControl.swingInputGravity);

        // Boom cylinder control
        settings.boomContractSpeed = InvertValue(excavatorControl.boomContractRate);
        settings.boomExtendSpeed = InvertValue(excavatorControl.boomExtendRate);
        settings.boomAccelerationTime = InvertValue(excavatorControl.boomInputSensitivity);
        settings.boomDecelerationTime = InvertValue(excavatorControl.boomInputGravity);

        // Arm cylinder control
        settings.armContractSpeed = InvertValue(excavatorControl.armContractRate);
        settings.armExtendSpeed = InvertValue(excavatorControl.armExtendRate);
        settings.armAcceleration = InvertValue(excavatorControl.armInputSensitivity);
        settings.armDeceleration = InvertValue(excavatorControl.armInputGravity);
        settings.autoLevelSpeed = InvertValue(excavatorControl.autoLeveledMotionRate);

        // Dipper/bucket cylinder
        settings.bucketContractSpeed = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.rearBucketContractRate) : InvertValue(excavatorControl.frontBucketContractRate);
        settings.bucketExtendSpeed = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.rearBucketExtendRate) : InvertValue(excavatorControl.frontBucketExtendRate);
        settings.bucketAcceleration = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.rearBucketInputSensitivity) : InvertValue(excavatorControl.frontBucketInputSensitivity);
        settings.bucketDeceleration = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.rearBucketInputGravity) : InvertValue(excavatorControl.frontBucketInputGravity);

        // Front bucket
        settings.openBucketSpeed = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.frontBucketContractRate) : 0;
        settings.closeBucketSpeed = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.frontBucketExtendRate) : 0;
        settings.openingBucketAcceleration = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.frontBucketInputSensitivity) : 0;
        settings.openingBucketDeceleration = excavator.ExcavatorType() == Excavator.ShovelType.FaceShovel ? InvertValue(excavatorControl.frontBucketInputGravity) : 0;
    }

    /// <summary>
    /// Returns 1/accel after raising any value at or below zero to 0.0001, so both 0 and -3 give
    /// 10000 while 4 gives 0.25. Because 1/(1/x) equals x, the same function converts in both
    /// directions.
    /// </summary>
    private static float InvertValue(float accel) {
        if (accel <= 0.0f)
            accel = 0.0001f;
        return 1.0f / accel;
    }
}
