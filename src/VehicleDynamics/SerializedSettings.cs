/*
 * ScriptableObject asset holding per-vehicle configuration: propulsion and drivetrain flags,
 * cargo, drag, stalling, speed limit, gauge, dashboard and rearview settings, and a config string.
 * Each public field has a read-only property for ISerializedSettings. The nested settings
 * properties return the asset's own objects, so changes made through them change the asset.
 */
using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// Un scriptable object que guarda toda la configuración que no se puede obtener directo de la escena
	/// o que involucra roundcar.
	/// </summary>
	public class SerializedSettings : ScriptableObject, ISerializedSettings
	{
		public PropulsionType propulsionType;
		
		public bool hasGearbox = true;
		public Cargo.Settings cargoSettings;
		public Vector3 asimetricDragCoefficient;
		public bool canStall = true;
		public int speedlimit = 60;

		public Vector3 AsimetricDragCoefficient => asimetricDragCoefficient;

		public Cargo.Settings CargoSettings => cargoSettings;

		public bool CanStall => canStall;

		public int SpeedLimit => speedlimit;

		public bool has4WheelDrive;

		public bool hasDifferentialLock;
		/// <summary>
		/// Defaults to 2.72 and is read through LowRangeGearRatio.
		/// </summary>
		public float lowRangeGearRatio = 2.72f;

		public bool Has4WheelDrive => has4WheelDrive;

		public bool HasDifferentialLock => hasDifferentialLock;

		public float LowRangeGearRatio => lowRangeGearRatio;

		/// <summary>
		/// Gauge settings; the speed and RPM ones derive from the shared gauge Settings class.
		/// </summary>
		public SpeedSerializedSettings.Settings speedSettings;
		public RPMSerializedSettings.Settings rpmSettings;
		public EngineTempSerializedSettings.Settings engineTempSettings;
		public ElectricEnginePowerSerializedSettings.Settings enginePowerSettings;
		public DashboardSettings.Settings dashboardSettings;

		public SpeedSerializedSettings.Settings SpeedSettings => speedSettings;
		public RPMSerializedSettings.Settings RPMSettings => rpmSettings;
		public EngineTempSerializedSettings.Settings EngineTempSettings => engineTempSettings;
		public DashboardSettings.Settings DashboardSettings => dashboardSettings;

		//No se usa.
		[Header("---Sin uso actual---")]
		public RearviewSetting.Settings rearviewSettings;

		public RearviewSetting.Settings RearviewSettings => rearviewSettings;
		public ElectricEnginePowerSerializedSettings.Settings EnginePowerSettings => enginePowerSettings;

		[Header("---Babel Settings---")]
		public string customBabelConfig;

		public string CustomBabelConfig => customBabelConfig;
	}
}
