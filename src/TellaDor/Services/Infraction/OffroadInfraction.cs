/*
 * Flags leaving the road with more than a vehicle-type-dependent share of the wheels. Resolve
 * subscribes to the offroad controller's events if the main vehicle has one. Init stores the
 * vehicle and picks the threshold from the configured user vehicle type. OnOffroadDetected
 * compares the share of wheels off the road with that threshold and fires once per episode, using
 * _isInfringing as a latch that OnOnroad, or a share not above the threshold, resets.
 */
using System.Linq;

using Zenject;
using UnityEngine;

using VehicleDynamics;

using VehicleDynamics.Components;

namespace TellaDor.Services.Infraction
{
    public class OffroadInfraction : InfractionMonobehaviour
    {
        public float wheelsPercentForLightVehicles = .10f;
        public float wheelsPercentForMediumVehicles = .25f;
        public float wheelsPercentForHeavyVehicles = .50f;

        IVehicleService vehicleService;
        IVehicle query;
        IOffroad offroadController;
        /// <summary>
        /// Unlike the filter-based infractions, this flag is set directly by the controller events
        /// and is also what IsInfringing returns.
        /// </summary>
        bool _isInfringing;

        float _wheelsPercentOffroadForInfraction;

        [Inject]
        void Resolve(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            offroadController = this.vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IOffroad>();
            if(offroadController!=null)
            {
                offroadController.OnOffroad += OnOffroadDetected;
                offroadController.OnOnroad += OnOnroad;
            }
        }
        
        public override void Init()
        {
            query = vehicleService.MainVehicle.Dynamics;
            CalculateWheelsPercentByVehicleType();
        }

        void CalculateWheelsPercentByVehicleType()
        {
            switch(vehicleService.StaticInfo.HudConfigurationParameters.UserVehicleType)
            {
                case UserVehicleType.Light:
                    _wheelsPercentOffroadForInfraction = wheelsPercentForLightVehicles;
                    break;
                case UserVehicleType.Medium:
                    _wheelsPercentOffroadForInfraction = wheelsPercentForMediumVehicles;
                    break;
                case UserVehicleType.Heavy:
                    _wheelsPercentOffroadForInfraction = wheelsPercentForHeavyVehicles;
                    break;
                default:
                    // Unknown vehicle types fall back to a fixed 0.1, which matches the
                    // light-vehicle value only while that field keeps its initial setting.
                    _wheelsPercentOffroadForInfraction = 0.1f;
                    break;
            }
        }

        void OnOffroadDetected(int numWheelsOffroad)
        {            
            int wheels = query.Wheels.WheelStates().Count();
            // With 4 wheels on a medium vehicle, 1 wheel off the road gives 0.25, which is not
            // above 0.25; 2 wheels give 0.5 and fire.
            if(((float)numWheelsOffroad / (float)wheels) > _wheelsPercentOffroadForInfraction)
            {
                if(_isInfringing)
                    return;
                _isInfringing = true;
                FireInfractionEvent();
            } else
                _isInfringing = false;
        }

        void OnOnroad()
        {
            _isInfringing = false;
        }

        public override bool IsInfringing()
        {
            return _isInfringing;
        }

        public override void Dispose()
        {
            if(offroadController!= null)
            {
                offroadController.OnOffroad -= OnOffroadDetected;
                offroadController.OnOnroad -= OnOnroad;
            }
        }
    }
}
