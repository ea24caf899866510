/*
 * Condenses priority-related stimuli into public flags that other code reads. Init stores
 * enumerables of signal, reserved-node and vehicle stimuli. Each enabled Update enumerates them
 * anew: CheckEnvironment resets and rebuilds the stop, traffic-light and reserved-node flags, and
 * CheckVehiclesBehind does the same for the emergency-vehicle fields. Init must run before the
 * first enabled Update, because the enumerables are iterated without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Perception.Sensor
{
    [Serializable]
    public class PrioritySensor : SensorBase
    {
        [HideInInspector] public bool detectedStop;
        [HideInInspector] public bool detectedTrafficLight;
        [HideInInspector] public TSTrafficLight.LightType detectedTrafficLightColor;

        [HideInInspector] public Stimulus.PrioritySignalStimulus.IntersectionStatus detectedStopStatus;
        [HideInInspector] public Stimulus.PrioritySignalStimulus.IntersectionStatus detectedTrafficLightStatus;

        [HideInInspector] public bool detectedVehicleReservedNode;
        [HideInInspector] public bool detectedPedestrianReservedNode;

        [HideInInspector] public bool isEmergencyVehicleBehind;
        [HideInInspector] public float emergencyVehicleDistance;

        [HideInInspector] public bool detectedRailwayStop;

        /// <summary>
        /// Stored by Init and enumerated again on every Update, so they should reflect the current
        /// stimuli.
        /// </summary>
        IEnumerable<Stimulus.PrioritySignalStimulus> signals;
        IEnumerable<Stimulus.TrafficReservedNodeStimulus> nodes;
        IEnumerable<Perception.Stimulus.TrafficVehicleStimulus> vehicles;

        public void Init(IEnumerable<Stimulus.PrioritySignalStimulus> signalsDetected,
            IEnumerable<Stimulus.TrafficReservedNodeStimulus> nodesDetected,
            IEnumerable<Perception.Stimulus.TrafficVehicleStimulus> vehiclesDetected)
        {
            signals = signalsDetected;
            nodes = nodesDetected;
            vehicles = vehiclesDetected;
        }

        public override void Update()
        {
            // While disabled, the flags keep the values from the last enabled update instead of
            // being cleared.
            if (!enabled) return;
            CheckEnvironment();
            CheckVehiclesBehind();
        }

        private void CheckEnvironment()
        {
            // Resetting first means a signal that is no longer present clears its flag; within one
            // pass, flags only move from false to true.
            detectedStop = false;
            detectedRailwayStop = false;
            detectedTrafficLight = false;
            detectedStopStatus = Stimulus.PrioritySignalStimulus.IntersectionStatus.None;
            detectedTrafficLightStatus = Stimulus.PrioritySignalStimulus.IntersectionStatus.None;
            detectedTrafficLightColor = TSTrafficLight.LightType.NoLights;
            detectedVehicleReservedNode = false;
            detectedPedestrianReservedNode = false;

            // When several signals match, the last one enumerated decides the status and the light
            // colour, while the booleans stay true if any signal matched.
            foreach (var signal in signals)
            {
                CheckSignal(signal);
            }

            foreach (var node in nodes)
            {
                CheckNode(node);
            }
        }

        private void CheckSignal(Stimulus.PrioritySignalStimulus signalDetected)
        {
            // A single signal can set both the stop flag and the traffic-light flag.
            if (signalDetected.ShouldStop)
            {
                detectedStop = true;
                detectedStopStatus = signalDetected.Status;
            }

            if (signalDetected.ShouldDoTrafficLight)
            {
                detectedTrafficLight = true;
                detectedTrafficLightStatus = signalDetected.Status;
                detectedTrafficLightColor = signalDetected.TrafficLightColor;
                // Railway crossings are recognised only by the light object's name containing
                // "Railway"; they still count as an ordinary traffic light as well.
                if (signalDetected.trafficLight.name.Contains("Railway"))
                {
                    detectedRailwayStop = true;
                }
            }
        }

        private void CheckNode(Stimulus.TrafficReservedNodeStimulus node)
        {
            // Each node sets exactly one of the two flags; across several nodes, both can end up
            // true.
            if (node.PedestrianNode)
            {
                detectedPedestrianReservedNode = true;
            }
            else
            {
                detectedVehicleReservedNode = true;
            }
        }

        private void CheckVehiclesBehind()
        {
            isEmergencyVehicleBehind = false;
            // The distance stays 0 when no emergency vehicle is present, so read it only when
            // isEmergencyVehicleBehind is true.
            emergencyVehicleDistance = 0;
            foreach (var vehicle in vehicles)
            {
                // With several emergency vehicles, the last one enumerated supplies the distance.
                if (vehicle.IsEmergencyVehicle())
                {
                    isEmergencyVehicleBehind = vehicle.IsEmergencyVehicle();
                    emergencyVehicleDistance = vehicle.Distance;
                }
            }
        }

        public override void FinalizeInScene()
        {
        }
    }
}
