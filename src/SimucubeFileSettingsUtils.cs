/*
 * Loads force feedback wheel settings from a JSON file into a JALTALOR_VPWheelDeviceInput.
 * LoadFromJSON prepares the file's directory, reads the text and parses it with Unity's
 * JsonUtility into the nested SimucubeFileSettings. It then copies each parsed field onto the
 * device input field of the same name. The nested class holds no logic and serves only as the
 * parsing target, so each of its fields must match a key in the file and a field on the device
 * input.
 */
using System;
using System.IO;
using UnityEngine;
using VehiclePhysics;

public static class SimucubeFileSettingsUtils {
	
	/// <summary>
	/// JsonUtility fills only public fields of a serializable class, so this attribute and the
	/// public fields are required. Keys must match field names exactly, and keys absent from the
	/// file leave the field at 0 or false.
	/// </summary>
	[Serializable]
	public class SimucubeFileSettings {
		/// <summary>
		/// The fields from here to stallFrequencyRpmRatio are the continuous force and rumble
		/// settings. All are floats except the enableRumble and stallRumbleEffect switches.
		/// </summary>
		public float configuredWheelRange;
		public float logicalTireWidth;
		public float forceIntensity;
		public float weightIntensity;
		public float nonLinearBias;
		public float reverseMultiplier;
		public float frictionIntensity;
		public float damperEffect;
		public float frictionEffect;
		public float frictionMaxSpeed;
		public bool  enableRumble;
		public float rumbleIdleIntensity;
		public float rumbleMinIntensity;
		public float rumbleMaxIntensity;
		public float rumbleMinFrequency;
		public float rumbleMaxFrequency;
		public float rumbleMaxVehicleSpeed;
		public float rumbleSuspensionGain;
		public float rumbleSuspensionCutSpeed;
		public float rumbleSuspensionMaxSpeed;
		public bool  stallRumbleEffect;
		public float stallMaxIntensity;
		public float stallIntensityRpmRatio;
		public float stallFrequencyRpmRatio;
		/// <summary>
		/// The remaining fields set up the individual test effects. Each is an enable switch
		/// followed by int parameters, except the two sine frequency values, which are floats.
		/// </summary>
		public bool  enableTestEffects;
		public bool  enableForce;
		public int   force;
		public bool  enableSpring;
		public int   springSlopeSummand;
		public int   springSlopeFactor;
		public int   springSaturationSummand;
		public int   springSaturationFactor;
		public bool  enableDamper;
		public int   damperCoefficientSummand;
		public int   damperCoefficientFactor;
		public bool  enableFriction;
		public int   frictionCoefficientSummand;
		public int   frictionCoefficientFactor;
		public bool  enableInertia;
		public int   inertiaCoefficientSummand;
		public int   inertiaCoefficientFactor;
		public bool  enableSine;
		public int   sineMagnitudeSummand;
		public int   sineMagnitudeFactor;
		public float sineFrequencySummand;
		public float sineFrequencyFactor;
	}
	
	/// <summary>
	/// File.ReadAllText throws if the file is missing or unreadable, and a parse error from
	/// JsonUtility also propagates. In both cases the device input is unchanged, since copying
	/// starts only after parsing.
	/// </summary>
	public static void LoadFromJSON(string fileName, JALTALOR_VPWheelDeviceInput vpWheelDeviceInput) {

		WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fileName));

		string simucubeFileSettingsJson = File.ReadAllText(fileName);

		// FromJson builds a new object on each call, so nothing from an earlier load carries into
		// this one.
		SimucubeFileSettings simucubeFileSettings = JsonUtility.FromJson<SimucubeFileSettings>(simucubeFileSettingsJson);

		// Each field is copied unconditionally, so a key missing from the file sets the matching
		// device setting to 0 or false. A file holding only forceIntensity 0.8 would zero every
		// other setting.
		vpWheelDeviceInput.configuredWheelRange = simucubeFileSettings.configuredWheelRange;
		vpWheelDeviceInput.logicalTireWidth = simucubeFileSettings.logicalTireWidth;
		vpWheelDeviceInput.forceIntensity = simucubeFileSettings.forceIntensity;
		vpWheelDeviceInput.weightIntensity = simucubeFileSettings.weightIntensity;
		vpWheelDeviceInput.nonLinearBias = simucubeFileSettings.nonLinearBias;
		vpWheelDeviceInput.reverseMultiplier = simucubeFileSettings.reverseMultiplier;
		vpWheelDeviceInput.frictionIntensity = simucubeFileSettings.frictionIntensity;
		vpWheelDeviceInput.damperEffect = simucubeFileSettings.damperEffect;
		vpWheelDeviceInput.frictionEffect = simucubeFileSettings.frictionEffect;
		vpWheelDeviceInput.frictionMaxSpeed = simucubeFileSettings.frictionMaxSpeed;
		vpWheelDeviceInput.enableRumble = simucubeFileSettings.enableRumble;
		vpWheelDeviceInput.rumbleIdleIntensity = simucubeFileSettings.rumbleIdleIntensity;
		vpWheelDeviceInput.rumbleMinIntensity = simucubeFileSettings.rumbleMinIntensity;
		vpWheelDeviceInput.rumbleMaxIntensity = simucubeFileSettings.rumbleMaxIntensity;
		vpWheelDeviceInput.rumbleMinFrequency = simucubeFileSettings.rumbleMinFrequency;
		vpWheelDeviceInput.rumbleMaxFrequency = simucubeFileSettings.rumbleMaxFrequency;
		vpWheelDeviceInput.rumbleMaxVehicleSpeed = simucubeFileSettings.rumbleMaxVehicleSpeed;
		vpWheelDeviceInput.rumbleSuspensionGain = simucubeFileSettings.rumbleSuspensionGain;
		vpWheelDeviceInput.rumbleSuspensionCutSpeed = simucubeFileSettings.rumbleSuspensionCutSpeed;
		vpWheelDeviceInput.rumbleSuspensionMaxSpeed = simucubeFileSettings.rumbleSuspensionMaxSpeed;
		vpWheelDeviceInput.stallRumbleEffect = simucubeFileSettings.stallRumbleEffect;
		vpWheelDeviceInput.stallMaxIntensity = simucubeFileSettings.stallMaxIntensity;
		vpWheelDeviceInput.stallIntensityRpmRatio = simucubeFileSettings.stallIntensityRpmRatio;
		vpWheelDeviceInput.stallFrequencyRpmRatio = simucubeFileSettings.stallFrequencyRpmRatio;


		// Each enable switch is copied together with its parameters, so a file that disables an
		// effect still overwrites that effect's parameters.
		vpWheelDeviceInput.enableTestEffects = simucubeFileSettings.enableTestEffects;

		vpWheelDeviceInput.enableForce = simucubeFileSettings.enableForce;
		vpWheelDeviceInput.force = simucubeFileSettings.force;

		vpWheelDeviceInput.enableSpring = simucubeFileSettings.enableSpring;
		vpWheelDeviceInput.springSlopeSummand = simucubeFileSettings.springSlopeSummand;
		vpWheelDeviceInput.springSlopeFactor = simucubeFileSettings.springSlopeFactor;
		vpWheelDeviceInput.springSaturationSummand = simucubeFileSettings.springSaturationSummand;
		vpWheelDeviceInput.springSaturationFactor = simucubeFileSettings.springSaturationFactor;

		vpWheelDeviceInput.enableDamper = simucubeFileSettings.enableDamper;
		vpWheelDeviceInput.damperCoefficientSummand = simucubeFileSettings.damperCoefficientSummand;
		vpWheelDeviceInput.damperCoefficientFactor = simucubeFileSettings.damperCoefficientFactor;

		vpWheelDeviceInput.enableFriction = simucubeFileSettings.enableFriction;
		vpWheelDeviceInput.frictionCoefficientSummand = simucubeFileSettings.frictionCoefficientSummand;
		vpWheelDeviceInput.frictionCoefficientFactor = simucubeFileSettings.frictionCoefficientFactor;

		vpWheelDeviceInput.enableInertia = simucubeFileSettings.enableInertia;
		vpWheelDeviceInput.inertiaCoefficientSummand = simucubeFileSettings.inertiaCoefficientSummand;
		vpWheelDeviceInput.inertiaCoefficientFactor = simucubeFileSettings.inertiaCoefficientFactor;

		vpWheelDeviceInput.enableSine = simucubeFileSettings.enableSine;
		vpWheelDeviceInput.sineMagnitudeSummand = simucubeFileSettings.sineMagnitudeSummand;
		vpWheelDeviceInput.sineMagnitudeFactor = simucubeFileSettings.sineMagnitudeFactor;
		vpWheelDeviceInput.sineFrequencySummand = simucubeFileSettings.sineFrequencySummand;
		vpWheelDeviceInput.sineFrequencyFactor = simucubeFileSettings.sineFrequencyFactor;

	}
}
