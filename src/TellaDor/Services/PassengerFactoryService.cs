/*
 * Builds a PassengerFactory from two serialized passenger templates and the injected creation and
 * bundle services, then exposes it for acquiring and releasing static descriptors and dynamic
 * passengers. Readiness is split: IsServiceReady is set right after Setup, but OnServiceReady
 * fires only once the factory reports its pool created and compositions have been built. Passenger
 * names come from a serialized list, filtered by the configured country.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.Passengers;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace TellaDor.Services
{
	public class PassengerFactoryService : MonoService, IPassengerFactoryService
	{
		[FormerlySerializedAs("passengerLogic")] [SerializeField] private Passenger commonLogic;
		[SerializeField] private Passenger handicappedLogic;
		public PassengerFactory _passengerFactory { get; private set; }
		[SerializeField] public List<string> _passengerNames;
		[SerializeField] public GameObject _wheelChair;
		[Inject] private IGameObjectCreationService _gameObjectCreationService;
		[Inject] private IBundleService _bundleService;
		[Inject] private IConfiguration _configuration;

		public PassengerFactory PassengerFactory => _passengerFactory;
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			_passengerFactory = new PassengerFactory(_gameObjectCreationService, _bundleService,
				this, commonLogic.gameObject, handicappedLogic.gameObject);
			// The handler is attached before Setup, so a pool-created notification raised during
			// Setup still reaches it.
			_passengerFactory.OnPoolCreated += _passengerFactory_OnPoolCreated;
			_passengerFactory.Setup();
			
			IsServiceReady = true;
		}

		private void _passengerFactory_OnPoolCreated()
		{
			_passengerFactory.CreateCompositions();

			if (OnServiceReady.IsNotNull())
			{
				OnServiceReady(this);
			}
		}

		public PassengerDescriptor AcquirePropPassenger(PassengerType type)
		{
			return _passengerFactory.Create(type);
		}

		public void DestroyPassenger(PassengerDescriptor passenger)
		{
			_passengerFactory.Destroy(passenger);
		}

		public List<string> GetPassengers()
		{
			// When Configuration_Country equals BH, FindAll returns a new list of only the names
			// containing Male; otherwise, including when the key is missing, the serialized list
			// itself is returned.
			if (_configuration.TryGetValue("Configuration_Country", out string country))
			{
				if (country.Equals("BH"))
				{
					return _passengerNames.FindAll(x => x.Contains("Male"));
				}
			}

			return _passengerNames;
		}

		public List<PassengerDescriptor> GetAllPassengers() { return _passengerFactory.GetAllPassengers(); }

		public GameObject GetWheelchair() { return _wheelChair; }

		public IPassenger AcquirePassenger(PassengerType type)
		{
			return _passengerFactory.CreateDynamicPassenger(type);
		}

		public void ReleasePassenger(IPassenger passenger)
		{
			_passengerFactory.ReleasePassenger(passenger);
		}


		public void FinalizeInScene()
		{
			
		}

		/// <summary>
		/// Only readiness is reset; the factory and its event subscription stay in place.
		/// </summary>
		public void OnExerciseEndInScene()
		{
			IsServiceReady = false;
		}
	}
}
