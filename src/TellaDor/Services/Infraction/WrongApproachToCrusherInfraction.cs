/*
 * Detects the main vehicle coming up to a mine crusher with a speed above zero and raises an
 * infraction through a FilteredSignalEdge. Each frame, Update steps a three-state check in
 * ApproachedForward: wait for a crusher within approachDistance, sample the speed once, then keep
 * polling until the crusher is gone, which restarts the cycle. The resulting flag feeds the edge,
 * and the edge's OnHigh fires the infraction event.
 */
using System.Collections.Generic;
using Perception;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class WrongApproachToCrusherInfraction : InfractionMonobehaviour
    {
        [SerializeField]
        private float approachDistance;

        private IVehicleService vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleRigidbody vehicleRigidbody;
        private FilteredSignalEdge flankedWrongApproachToCrusher;
        private bool hasApproached = false;
        private bool direccionChecked = false;
        private bool hasInfringed = false;

        private Vector2 vector = new Vector2(0, 180);

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabled until Init, so Update cannot run before the vehicle references and the edge
            // exist.
            this.enabled = false;
        }

        public override void Init()
        {
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedWrongApproachToCrusher = new FilteredSignalEdge(0.1f, 0.1f);
            // The edge's rising output fires the infraction.
            flankedWrongApproachToCrusher.OnHigh += OnflankedWrongApproachToCrusherDetected;
            this.enabled = true;

            _initialized = true;
        }

        private void OnflankedWrongApproachToCrusherDetected()
        {
            FireInfractionEvent();
        }

        private void ApproachedForward()
        {
                // State 1: not near a crusher yet. Poll perception, and reset the speed check and
                // the infraction flag on every frame spent here.
                if (!hasApproached)
                {
                    hasApproached =  _vehiclePerception.HasEntitiesOfTypesAround(new List<Tags> { Tags.MineCrusher }, vector, approachDistance, approachDistance, 0);
                direccionChecked = false;
                hasInfringed = false;
                }
                
                else if(hasApproached && !direccionChecked)
                {
                    // State 2: runs once, on the frame after the crusher is first seen. Any speed
                    // above zero marks the infraction, e.g. 0.5 m/s sets hasInfringed and 0 clears
                    // it.
                    direccionChecked = true;
                    if (vehicleRigidbody.SpeedInMeterPerSecond() > 0)
                    {   
                        hasInfringed = true;
                    }else
                    {
                        hasInfringed = false;
                    }
                    
                }

                else if (hasApproached && direccionChecked)
                {
                    // State 3: hasInfringed keeps its value while the crusher stays in range. Once
                    // it is gone, the next frame is back in state 1, which clears the flag.
                    hasApproached = _vehiclePerception.HasEntitiesOfTypesAround(new List<Tags> { Tags.MineCrusher }, vector, approachDistance, approachDistance, 0);
                }
        }

        void Update()
        {
            if (!_initialized)
                return;

            ApproachedForward();
            bool wrongApproach = hasInfringed;
            flankedWrongApproachToCrusher.Update(wrongApproach);

        }

        public override bool IsInfringing()
        {
            // Reports the edge's RawSignal; this is false before Init creates the edge.
            return flankedWrongApproachToCrusher != null && flankedWrongApproachToCrusher.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // The handler is only attached in Init, so it is detached only when Init ran.
                flankedWrongApproachToCrusher.OnHigh -= OnflankedWrongApproachToCrusherDetected;
            }
            base.Dispose();
        }
    }
}
