/*
 * Chooses a per-vehicle settings file from serialized entries whose vehicle id matches the
 * exercise's VEHICLE_TYPE parameter, then lets a subclass load or create that file. The abstract
 * base registers with the orchestrator during injection. When the orchestrator calls
 * InitializeInScene, it builds a FilenameExtension under Application.dataPath from the matched
 * entry and then calls LoadFile. The excavator subclass calls GetSettingsFromVehicle with
 * defaultSettings, then loads the JSON file into the loader control and excavator when the file
 * exists, or writes it when it does not.
 */
using System.IO;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
	using TellaDor.Services;
	using VehiclePhysics.Specialized;

	public class ExcavatorSettingsFromFileManager : VehicleSettingsFromFileManager
	{
		public ExcavatorSettingsFileUtils.ExcavatorDynamicsSettings defaultSettings;
		
		protected override void LoadFile()
		{
			// With no entry matching the vehicle type, the file name is null and nothing is read
			// or written.
			if (filenameExtension == null) return;

			// MainVehicle must already exist when the orchestrator calls InitializeInScene.
			IExcavator excavator = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavator>();
			
			ExcavatorLoaderControl loaderControl = vehicleService.MainVehicle.GetComponentInVehicle<ExcavatorLoaderControl>();
			ExcavatorSettingsFileUtils.GetSettingsFromVehicle(defaultSettings, loaderControl, excavator);
			// An existing file takes precedence; otherwise WriteToJSON creates it from the loader
			// control and excavator, so the next run loads that file.
			if (File.Exists(filenameExtension.FullPath))
			{
				ExcavatorSettingsFileUtils.LoadFromJSON(filenameExtension.FullPath, loaderControl, excavator);
				return;
			}
			
			ExcavatorSettingsFileUtils.WriteToJSON(filenameExtension.FullPath, loaderControl, excavator);
		}
	}

	public abstract class VehicleSettingsFromFileManager : MonoBehaviour, IInitializeInScene
	{
		[SerializeField] private VehicleSettingsRoot[] vehiclesToSet;

		protected FilenameExtension filenameExtension;
		

		#region Public Methods

		protected IVehicleService vehicleService;
		private IContextService contextService;

		/// <summary>
		/// Subscribing during injection means InitializeInScene later arrives from the
		/// orchestrator.
		/// </summary>
		[Inject]
		public void Inject(IOrchestrator o,
			IVehicleService vehicleService, IContextService contextService)
		{
			this.vehicleService = vehicleService;
			this.contextService = contextService;
			SubscribeToFlow(o);
		}

		public FilenameExtension FilenameExtension
		{
			get
			{
				return filenameExtension;
			}
		}
		
		#endregion

		#region Private Methods

		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeInitializeInScene(this);
		}

		public void InitializeInScene()
		{
			// The file name is resolved before LoadFile, because subclasses read the field.
			filenameExtension = GetFilenameExtension();
			LoadFile();
		}
		
		protected abstract void LoadFile();

		private FilenameExtension GetFilenameExtension()
		{
			foreach (VehicleSettingsRoot vehicleSetting in vehiclesToSet)
			{
				// The first entry whose userVehicleId equals the VEHICLE_TYPE parameter wins;
				// later duplicates are ignored.
				if (contextService.OriginalExerciseParameteres["VEHICLE_TYPE"] == vehicleSetting.userVehicleId)
				{
					// The directory is the entry's root under Application.dataPath, kept separate
					// from the file name and extension.
					return new FilenameExtension( 
						Path.Combine(
							Application.dataPath, 
							vehicleSetting.fileSettings.root), 
						vehicleSetting.fileSettings.filename,
						vehicleSetting.fileSettings.extension
					); 
				}
			}
			return null;
		}
		#endregion
	}
}
