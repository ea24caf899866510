/*
 * Shows overheating smoke after a configurable delay once the vehicle breaks down, and stops it on
 * repair. Zenject injects the object creation, configuration and coroutine services. Setup builds
 * an OverHeatingEvent on the 3D model from its smoke descriptor and reads the delay. Break starts
 * a coroutine owned by this breakdown that waits and then fires the smoke. Repair and Dispose stop
 * this instance's coroutines, so a pending smoke does not fire after either.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using TellaDor.Services;
    using TellaDor.Configuration;
    using Zenject;

    [Serializable]
    public class Overheating : Breakdown
    {
        private IConfiguration _configuration;
        private IGameObjectCreationService _gameObjectCreationService;
        private ICoroutineService _coroutineService;

        private OverHeatingEvent overHeatingEvent;
        private GameObject model;
        private int smokeDelay;
        /// <summary>
        /// smokeDelay receives the config value; _smokeDelay is the value Break uses, and it is 0
        /// when the key is missing.
        /// </summary>
        private int _smokeDelay;


        public override Id Id => Id.Overheating;

        public override string Locution => "Locution_0282";

        [Inject]
        private void Inject(IGameObjectCreationService gameObjectCreationService, IConfiguration configuration, ICoroutineService coroutineService)
        {
            _gameObjectCreationService = gameObjectCreationService;
            _configuration = configuration;
            _coroutineService = coroutineService;
        }
        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            model = userVehicle.Model3D;

            var overHeatSmokeDescriptor = model.GetComponent<OverHeatSmokeDescriptor>();

            overHeatingEvent = new OverHeatingEvent();
            overHeatingEvent.Init(overHeatSmokeDescriptor, model.transform, _gameObjectCreationService);

            // If the key is missing, the else branch sets the delay to zero.
            if (_configuration.TryGetValue("Configuration_OverheatingTime", out smokeDelay))
            {
                _smokeDelay = smokeDelay;
            }
            else
            {
                _smokeDelay = 0;
            }
        }

        public override void Break()
        {
            // Unlike most breakdowns here, the base call comes before the effect.
            base.Break();

            _coroutineService.StartCoroutine(this,DelaySmoke(_smokeDelay));
        }

        public override void Repair()
        {
            base.Repair();

            // The pending delay is stopped first so smoke cannot start after this point, then any
            // smoke already running is stopped.
            _coroutineService.StopAllCoroutines(this);
            overHeatingEvent.StopSmokeEvent();
        }

        private IEnumerator<float> DelaySmoke(int smokeDelay)
        {
            // The wait is in whole seconds, taken from the integer config value.
            yield return CoroutineUtils.WaitForSeconds(smokeDelay);
            overHeatingEvent.FireSmokeEvent();
        }

        public override void Dispose()
        {
            _coroutineService.StopAllCoroutines(this);
        }

    }
}
