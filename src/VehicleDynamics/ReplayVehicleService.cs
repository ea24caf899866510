/*
 * Supplies vehicle information during replay, where no vehicle is created and the vehicle list
 * stays empty. InitializeInScene either waits for the replay file manager's session-loaded event
 * or, when the session is already there, continues at once. Both paths end in ReplayFileReady,
 * which looks up the session's vehicle menu key in the vehicle database, stores the result as both
 * RemoteStaticInfo and StaticInfo, and then calls NotifyReady. Callbacks passed to
 * SubscribeVehicleReady before that point are queued and run once; later ones run immediately. The
 * user-vehicle and remote-vehicle members give null, false or default values, or do nothing.
 */
namespace VehicleDynamics
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using TellaDor.Services;
	using TellaDor.Services.Replay;
	using TellaDor.Vehicles;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using Zenject;
	
	public class ReplayVehicleService : MonoService, IVehicleService
	{
		[Inject] private IVehicleDatabaseService _vehicleDatabaseService;
		/// <summary>
		/// Its Session carries the recorded vehicle's menu key; while Session is null, readiness
		/// waits on OnSessionInfoLoaded.
		/// </summary>
		[Inject] private ReplayFileManager _replayFile;

		#region public Events

		public event ServiceReady OnReplayServiceReady;

		#endregion
		
		#region Event Overrides

		public VehicleDatabase.UserVehicleHelper StaticInfo { get; private set; }
		
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
		#endregion

		#region IVehicleService Interface

		public void InitializeInScene(TellaDor.IExerciseConfiguration exerciseConfiguration)
		{
			// The list is created here and never filled, so enumeration yields nothing;
			// enumerating before this call would hit a null list.
			_vehicles = new List<BaseUserVehicle>();

			if (ObjectUtil.IsNull(_replayFile.Session))
			{
				// The handler removes itself on its first call, so ReplayFileReady runs once for
				// this subscription.
				_replayFile.OnSessionInfoLoaded += OnSessionInfoLoaded;
			}
			else
			{
				ReplayFileReady();
			}
		}

		private void OnSessionInfoLoaded()
		{
			// Unsubscribing before ReplayFileReady means a later raise of the event does not
			// repeat the lookup or the ready notification.
			_replayFile.OnSessionInfoLoaded -= OnSessionInfoLoaded;
			ReplayFileReady();
		}

		private void ReplayFileReady()
		{
			// GetByMenuKey is called once for the null test and again for the value; a key missing
			// from the database leaves both info properties null.
			RemoteStaticInfo = ObjectUtil.IsNotNull(_vehicleDatabaseService.GetByMenuKey(
				_replayFile.Session.Vehicle)) ? _vehicleDatabaseService.GetByMenuKey(_replayFile.Session.Vehicle) : null;
			StaticInfo = RemoteStaticInfo;
			// NotifyReady always passes its check here, because IsVehicleServiceReady returns
			// true.
			NotifyReady();
		}

		public void FinalizeInScene()
		{
		}

		public void OnExerciseEndInScene()
		{
		}

		public IEnumerator<IUserVehicle> GetEnumerator() => _vehicles.Cast<IUserVehicle>().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		
		#endregion

		public VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; private set; }

		#region IObservabbleService Interface

		private List<Action> vehicleReadyObservers;

		private List<BaseUserVehicle> _vehicles;
		
		/// <summary>
		/// A null callback is ignored, a callback made after readiness runs at once, and any other
		/// is queued for NotifyReady.
		/// </summary>
		public void SubscribeVehicleReady(Action callback)
		{
			if (callback == null) return;

			if (IsServiceReady)
			{
				callback();
				return;
			}

			if (vehicleReadyObservers == null)
			{
				vehicleReadyObservers = new List<Action>();
			}
			vehicleReadyObservers.Add(callback);
		}

		private void NotifyReady()
		{
			if (IsVehicleServiceReady())
			{
				IsServiceReady = true;
				if (vehicleReadyObservers != null)
				{
					foreach (var action in vehicleReadyObservers)
					{
						action();
					}
					// Clearing empties the queue; later subscribers take the IsServiceReady branch
					// instead.
					vehicleReadyObservers.Clear();
				}
				OnServiceReady?.Invoke(this);
				Debug.Log("User Vehicle loaded");
			}
		}

		/// <summary>
		/// Readiness depends only on NotifyReady being reached after the session info is available.
		/// </summary>
		private bool IsVehicleServiceReady()
		{
			return true;
		}

		#endregion

		#region IUserVehicleService Interface

		// Not in service reference
		public bool IsSpawning {get;}
		public event Action OnStartSpawn;
		public event Action OnCompletedSpawn;

		public bool HasTrailers { get; }
		public IUserVehicle MainVehicle { get; }
		public IUserVehicle[] Trailers { get; }
		public IUserVehicle LastVehicle { get; }

		/// <summary>
		/// No vehicle is held here, so no transform maps to a user vehicle.
		/// </summary>
		public IUserVehicle GetUserVehicleWithChild(Transform t)
		{
			return null;
		}
		
		public void AddTransformSync(TransformSync sync)
		{
		}

		public void RemoveTransformSync(TransformSync sync)
		{
		}

		#endregion

		#region IRemoteVehicleService

		public event Action OnRemoteVehicle;

		/// <summary>
		/// No remote vehicle is bound during replay, so no transform belongs to one.
		/// </summary>
		public bool IsRemoteVehicle(Transform t)
		{
			return false;
		}

		public IRemoteVehicleHelper RemoteMotorVehicle { get; }

		#endregion
	}
}
