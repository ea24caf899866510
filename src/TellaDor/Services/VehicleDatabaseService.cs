/*
 * Builds, on global initialization, the list of the user's vehicles that have a menu key, each
 * wrapped in a UserVehicleHelper, and then looks them up by key or id. GlobalInitialization must
 * run before any lookup, since UserVehicles stays null until then.
 */
using System.Collections.Generic;
using System.Linq;
using VehicleDatabase;
using VehicleDatabase.DataModel;
using VehicleFactory;
using UnityEngine;

namespace TellaDor.Services
{
	/// <summary>
	/// Servicio de base datos de vehículos.
	/// </summary>
	public class VehicleDatabaseService : MonoBehaviour, IVehicleDatabaseService
	{
		#region Overrides of Service

		[SerializeField] private DataModelManager dataModelManager;

		public string ServiceName => GetType().Name;

		public bool IsServiceReady { get; private set; }

		/// <summary>
		/// Se invoca cuando el servicio esté listo.
		/// </summary>
		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// The list and pieces collection are set before IsServiceReady turns true and
		/// OnServiceReady fires, so ready handlers can already query them.
		/// </summary>
		public void GlobalInitialization()
		{
			CreateCollection();
			PiecesCollection = GetComponent<VehiclePiecesCollection>();
			IsServiceReady = true;
			if (OnServiceReady != null) OnServiceReady(this);
		}

		private void CreateCollection()
		{
			UserVehicles = new List<UserVehicleHelper>();

			var availableVehicles = FilterUserVehicleByKeys(
				VehicleDatabaseHelper.GetAllMenuKeys(),
				dataModelManager.userData.userVehicles);
			
			foreach (var userVehicle in availableVehicles)
			{
				UserVehicleHelper helper = new UserVehicleHelper();
				helper.Init(dataModelManager.userData, userVehicle.id);
				UserVehicles.Add(helper);
			}
		}

		/// <summary>
		/// Keeps vehicles whose key appears in menuKeys, evaluated lazily with one Contains check
		/// per vehicle; e.g. keys {a, b} and vehicles a, c, b give a, b.
		/// </summary>
		private IEnumerable<UserVehicle> FilterUserVehicleByKeys(IEnumerable<string> menuKeys, IEnumerable<UserVehicle> userVehicles)
		{
			return userVehicles.Where(us => menuKeys.Contains(us.key));
		}

		/// <summary>
		/// Returns null when no helper matches; with duplicate keys the first in list order wins.
		/// </summary>
		public UserVehicleHelper GetByMenuKey(string menuKey)
		{
			return UserVehicles.FirstOrDefault(helper => helper.UserVehicle.key == menuKey);
		}

		public UserVehicleHelper GetById(int id)
		{
			return UserVehicles.FirstOrDefault(helper => helper.UserVehicle.id == id);
		}

		/// <summary>
		/// Reads the raw user data rather than the filtered UserVehicles list, so it can return
		/// keys of vehicles that have no menu entry.
		/// </summary>
		public string GetMenuKeyFromId(int id)
		{
			return dataModelManager.userData.userVehicles.GetById(id).key;
		}

		public List<UserVehicleHelper> UserVehicles { get; private set; }
		public VehiclePiecesCollection PiecesCollection { get; private set; }
		#endregion
	}
}
