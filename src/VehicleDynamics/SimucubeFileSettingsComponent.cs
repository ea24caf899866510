/*
 * Builds a per-vehicle settings file path and, when that file exists, loads it into the vehicle's
 * wheel device input component. InjectDependencies must run before InitWithDependencies, which
 * needs the VehicleBase that it stores.
 */
using System.IO;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class SimucubeFileSettingsComponent : BaseVehicleComponent
	{
		private VehicleBase _vehicleBase;
		public FilenameExtension FilenameExtension { get; private set; }

		private string _filename;
		private string _root = "configuration/SimucubeSettings/";
		private string _extension = "txt";

		public override void InjectDependencies(IContainer container)
		{
			Vehicle vehicle = container.GetVehicleComponent<Vehicle>();
			_vehicleBase = vehicle.VehicleBase;
		}

		public override void InitWithDependencies()
		{
			// Application.dataPath is the Assets folder in the editor and the data folder in a
			// player build.
			string path = Path.Combine(Application.dataPath, _root);
			CreateFilename();

			FilenameExtension = new FilenameExtension(path, _filename, _extension);

			Debug.Log("Simucube file path: " + FilenameExtension.FullPath);

			if (File.Exists(FilenameExtension.FullPath))
			{
				LoadFile();
			}
		}

		private void CreateFilename()
		{
			// Example: a vehicle named Truck Sound Variant(Clone) becomes Truck once both words
			// and all spaces are removed.
			_filename = _vehicleBase.name;
			_filename = _filename.Replace("Variant(Clone)", "");
			_filename = _filename.Replace("Sound", "");
			_filename = _filename.Replace(" ", "");
		}

		private void LoadFile()
		{
			JALTALOR_VPWheelDeviceInput jaltalorWheelDevice = (_vehicleBase.GetComponentInChildren<JALTALOR_VPWheelDeviceInput>());
			SimucubeFileSettingsUtils.LoadFromJSON(FilenameExtension.FullPath, jaltalorWheelDevice);
		}
	}
}
