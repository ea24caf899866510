/*
 * Static registry that maps each window Id to the BaseWindow subclass added for it, and groups ids
 * into the categories the manager lists. The static constructor fills both dictionaries once,
 * before any member is used, so GetTypeForId and GetIdsForCategory read fixed tables. AllIds and
 * AllCategories return every enum value in numeric order, as a new list on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENVENIA.PerformanceDebugger.Windows
{
	public class WindowsID
	{
		#region Windows Enums
		
		/// <summary>
		/// The manager draws one button per category except None, in numeric order. None marks that
		/// no category is open and has no list in categories, so GetIdsForCategory(None) would
		/// throw KeyNotFoundException.
		/// </summary>
		public enum Category
		{
			System = 0,
			Settings = 1,
			Services = 2,
			Debug = 3,
			Others = 4,
			None = 5
		}
		
		/// <summary>
		/// These values become GUI window ids and are written to saved layouts as ints, so
		/// renumbering an entry changes which window a saved layout reopens.
		/// </summary>
		public enum Id
		{
			FPS = 1,
			Resolution = 2,
			SystemInfo = 3,
			QualitySettings = 4,
			RenderSettings = 5,
			Cameras = 6,
			CamerasPosition = 7,
			RearviewsPosition = 8,
			Rearviews = 9,
			LODGroups = 10,
			Shaders = 11,
			Vegetation = 12,
			VegetationLOD = 13,
			Bundle = 14,
			LoadedBundles = 15,
			Memory = 16,
			Materials = 17,
			Scenes = 18,
			Input = 19,
			VR = 20,
			Culling = 21,
			GlobalShaderVariables = 22,
			VRCalibration = 23,
			UserVehicle = 24,
			SelrozoDynamic = 25,
			Audio = 26,
			Babel = 27,
			Physics = 28,
			Help = 29, 
			Save = 30,
			Terrain = 31,
			Traffic = 32,
			Environment = 33,
			Locution = 34,
			Registry = 35,
			VehicleDynamics = 36,
			PostProcessV2 = 37,
			Antialiasing = 38,
			Lights = 39,
			SpecialScreens = 40,
			WindshieldUserVehicle = 41,
			MotorcycleFileSettings = 42,
			FrameRate = 43,
			RG31IgnitionDebug = 44,
			LMVIgnitionDebug = 45,
			InputDebug = 46,
			ExcavatorDynamic = 47,
			SeceneryCargoManager = 48,
			BabelDashboards = 49,
			SimucubeFileSettings = 50,
			TrainingManagerDebug = 51
		}

		#endregion

		#region Windows Set-up
		//Fill the following dictionary with the windows you add to the debugger
		//IDs need to match
		#region Windows Dictionary
		private static Dictionary<Id, Type> windows;

		/// <summary>
		/// Runs once, before the first access to any static member.
		/// </summary>
		static WindowsID()
		{
			FillDictionary();
		}
		
		private static void FillDictionary()
		{
			// The types are registered first, then the categories; each call replaces both tables
			// rather than merging into them.
			FillWindowsIds();
			
			// List order is the button order inside a category. Every id listed here needs an
			// entry in windows, or clicking its button throws. An id that has a type but no
			// category, such as LODGroups or VehicleDynamics, gets no menu button but can still be
			// reopened from a saved layout.
			categories = new Dictionary<Category, List<Id>>
			{
				{
					Category.System,
					new List<Id>
					{
						Id.FPS,
						Id.Memory,
						Id.SystemInfo,
						Id.Resolution
					}
				},

				{
					Category.Settings,
					new List<Id>
					{
						Id.QualitySettings,
						Id.RenderSettings
					}
				},
				{
					Category.Services,
					new List<Id>
					{
						Id.Bundle,
						Id.Audio,
						Id.Locution,
						Id.Rearviews,
						Id.RearviewsPosition,
						Id.Cameras,
						Id.CamerasPosition,
						Id.Culling,
						Id.Environment,
						Id.Vegetation,
						Id.Terrain,
						Id.UserVehicle,
						Id.Traffic,
						Id.VR,
						Id.Registry,
						Id.SpecialScreens,
						Id.Save,
						Id.WindshieldUserVehicle,
						Id.FrameRate,
					}
				},
				{
					Category.Debug,
					new List<Id>
					{
						Id.Babel,
						Id.Scenes,
						Id.Physics,
						Id.LoadedBundles,
						Id.Materials,
						Id.GlobalShaderVariables,
						Id.Antialiasing,
						Id.PostProcessV2,
						Id.Lights,
						Id.Help,
						Id.InputDebug,
						Id.BabelDashboards
					}
				},
				{
					Category.Others,
					new List<Id>
					{
						Id.VRCalibration,
						Id.SelrozoDynamic,
						Id.MotorcycleFileSettings,
						Id.RG31IgnitionDebug,
						Id.LMVIgnitionDebug,
						Id.ExcavatorDynamic,
						Id.SeceneryCargoManager,
						Id.SimucubeFileSettings,
						Id.TrainingManagerDebug
					}
				}
			};
		}

		private static void FillWindowsIds()
		{
			// Dictionary.Add throws ArgumentException on a repeated key, so each Id can be
			// registered only once.
			windows = new Dictionary<Id, Type>();
			windows.Add(Id.FPS, typeof(FPSWindow));
			windows.Add(Id.Help, typeof(HelpWindow));
			windows.Add(Id.Resolution, typeof(ResolutionWindow));
			windows.Add(Id.SystemInfo, typeof(SystemInfoWindow));
			windows.Add(Id.QualitySettings, typeof(QualitySettingsWindow));
			windows.Add(Id.RenderSettings, typeof(RenderSettingsWindow));
			windows.Add(Id.Cameras, typeof(CamerasWindow));
			windows.Add(Id.CamerasPosition, typeof(CamerasPositionWindow));
			windows.Add(Id.Rearviews, typeof(RearviewsWindow));
			windows.Add(Id.RearviewsPosition, typeof(RearviewPositionsWindow));
			windows.Add(Id.LODGroups, typeof(LODGroupWindow));
			windows.Add(Id.Vegetation, typeof(VegetationWindow));
			windows.Add(Id.Terrain, typeof(TerrainWindow));
			windows.Add(Id.Bundle, typeof(BundleWindow));
			windows.Add(Id.LoadedBundles, typeof(LoadedBundleWindow));
			windows.Add(Id.Memory, typeof(MemoryWindow));
			windows.Add(Id.Scenes, typeof(ScenesWindow));
			windows.Add(Id.VR, typeof(VRWindow));
			windows.Add(Id.Culling, typeof(CullingWindow));
			windows.Add(Id.GlobalShaderVariables, typeof(GlobalShaderVariablesWindow));
			windows.Add(Id.VRCalibration, typeof(VRCalibrationWindow));
			windows.Add(Id.ExcavatorDynamic, typeof(ExcavatorDynamicsWindow));
			windows.Add(Id.SelrozoDynamic, typeof(SelrozoDynamicsWindow));
			windows.Add(Id.UserVehicle, typeof(UserVehicleWindow));
			windows.Add(Id.Materials, typeof(MaterialsWindow));
			windows.Add(Id.Audio, typeof(AudioWindow));
			windows.Add(Id.Babel, typeof(BabelWindow));
			windows.Add(Id.Registry, typeof(RegistryWindow));
			windows.Add(Id.Traffic, typeof(TrafficWindow));
			windows.Add(Id.Environment, typeof(EnvironmentWindow));
			windows.Add(Id.Locution, typeof(LocutionWindow));
			windows.Add(Id.Save, typeof(SaveWindow));
			windows.Add(Id.VehicleDynamics, typeof(VehicleDynamicsWindow));
			windows.Add(Id.Physics, typeof(PhysicsWindow));
			windows.Add(Id.Antialiasing, typeof(AntialiasingWindow));
			windows.Add(Id.PostProcessV2, typeof(PostProcessV2Window));
			windows.Add(Id.Lights, typeof(LightsWindow));
			windows.Add(Id.SpecialScreens, typeof(SpecialScreenWindow));
			windows.Add(Id.WindshieldUserVehicle, typeof(WindshieldUserVehicleWindow));
			windows.Add(Id.MotorcycleFileSettings, typeof(MotorcycleFileSettingsWindow));
			windows.Add(Id.FrameRate, typeof(FrameRateWindow));
			windows.Add(Id.RG31IgnitionDebug, typeof(RG31IgnitionDebugWindow));
			windows.Add(Id.LMVIgnitionDebug, typeof(LMVIgnitionDebugWindow));
			// Id names need not match type names: InputDebug opens RewiredInputDebugWindow.
			windows.Add(Id.InputDebug, typeof(RewiredInputDebugWindow));
			windows.Add(Id.SeceneryCargoManager, typeof(SceneryCargoManagerDebugWindow));
			windows.Add(Id.SimucubeFileSettings, typeof(SimucubeFileSettingsWindow));
			windows.Add(Id.BabelDashboards, typeof(BabelDashboardsDebugWindow));
			windows.Add(Id.TrainingManagerDebug, typeof(TrainingManagerDebugWindow));
		}
		#endregion
		
		#region Categories Dictionary
		private static Dictionary<Category, List<Id>> categories;
		#endregion
		#endregion
		
		
		public static List<Id> AllIds()
		{
			// Enum.GetValues returns the values sorted by number, so the list runs from FPS (1) to
			// TrainingManagerDebug (51); the manager uses its count of 51 to size its height.
			return Enum.GetValues(typeof(Id)).Cast<Id>().ToList();
		}
		public static List<Category> AllCategories()
		{
			return Enum.GetValues(typeof(Category)).Cast<Category>().ToList();
		}
		public static Type GetTypeForId(Id id)
		{
			// Throws KeyNotFoundException for an Id with no registered type.
			return windows[id];
		}
		public static List<Id> GetIdsForCategory(Category category)
		{
			// Returns the stored list itself rather than a copy, so a caller that changes it also
			// changes the menu.
			return categories[category];
		}
	}
}
