/*
 * Flags using the retarder while the environment has a slippery or degraded surface modifier. Init
 * creates the filter, resolves vehicle input and subscribes to environment configuration changes.
 * OnEnvConfiguration sets _badTerrain from the applied modifiers, and Update refreshes
 * _activeRetarder from input whenever the vehicle service is ready. The combination of the two
 * flags feeds the filter, whose OnHigh edge fires the infraction.
 */
using TellaDor.Services.EnvironmentService;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;



namespace TellaDor.Services.Infraction
{
    public class RetarderInfraction : InfractionMonobehaviour
    {
        IVehicleService _vehicleService;
        IVehicle _query;
        IVehicleInput _vehicleInput;
        IEnvironmentService _environmentService;
        FilteredSignalEdge _flankedIsBadRetarder;
        bool _activeRetarder;
        bool _badTerrain;

        /// <summary>
        /// Modifier types that make the terrain count as bad; any other modifier type is ignored.
        /// </summary>
        List<EnvironmentParams.TModifiers> badModifiers = new List<EnvironmentParams.TModifiers>
        {
            EnvironmentParams.TModifiers.ICY,
            EnvironmentParams.TModifiers.OIL,
            EnvironmentParams.TModifiers.SNOW,
            EnvironmentParams.TModifiers.AQUAPLANING,
            EnvironmentParams.TModifiers.ICY_ADHERENCE,
            EnvironmentParams.TModifiers.DEGRADED_ASPHALT
        };

        [Inject]
        void Inject(IVehicleService vehicleService,IEnvironmentService environmentService)
        {
            _vehicleService = vehicleService;
            _environmentService = environmentService;
        }

        public override void Init()
        {
            _flankedIsBadRetarder = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedIsBadRetarder.OnHigh += OnBadRetarderDetected;
            _query = _vehicleService.MainVehicle.Dynamics;
            _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            // No current configuration is applied at Init, so _badTerrain stays false until the
            // first change event.
            _environmentService.OnEnvConfiguration += OnEnvConfiguration;
            _initialized = true;
        }

        void OnEnvConfiguration(IEnvironmentConfiguration environmentconfiguration)
        {            
            // Reset before scanning so that a configuration without bad modifiers clears an
            // earlier true; an empty modifier list leaves it false.
            _badTerrain = false;
            foreach (IModifierEnvironment modifier in environmentconfiguration.ModifiersApplied)
            {
                if (badModifiers.Contains(modifier.ModifierType))
                {
                    _badTerrain = true;
                    break;
                }
            }
        }

        void OnBadRetarderDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if(!_initialized)
                return;
            if (_vehicleService.IsServiceReady)
                _activeRetarder = _vehicleInput.RetarderPosition() != 0;
            _flankedIsBadRetarder.Update(_activeRetarder && _badTerrain);
        }

        public override bool IsInfringing()
        {
            return ObjectUtil.IsNotNull(_flankedIsBadRetarder) && _flankedIsBadRetarder.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
                _flankedIsBadRetarder.OnHigh -= OnBadRetarderDetected;
            base.Dispose();
        }
    }
}
