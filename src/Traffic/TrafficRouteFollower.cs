/*
 * Drives a traffic vehicle along a predefined route. Play turns the route's points into a
 * lane-and-connector selection list for the vehicle's navigation, starts its traffic AI and
 * attaches route gizmos. Update compares the current lane and waypoint with the route's final
 * point and raises onRouteCompleted on every frame while they match. Each physics step caps the
 * rigidbody speed, and disabling the component removes the gizmos.
 */
using RouteCreator;
using RouteCreator.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using Traffic;
using UnityEngine;
using TellaDor.SimulatorModes;
using Zenject;

namespace Traffic
{
    public class TrafficRouteFollower : MonoBehaviour
    {
        public string routeName;
        private TSLaneInfo[] lanes;
        private RoutePoint lastPoint;
        private float maxSpeed;
        private Rigidbody rb;
        private TSNavigation navigation;
        public List<TSNavigation.TSNextLaneSelection> path;
        private JALTALORTrafficAI tAi;

        public event Action<TrafficRouteFollower> onRouteCompleted;

        /// <summary>
        /// rb, navigation, path, tAi and lastPoint are assigned only here, so Update, FixedUpdate
        /// and Stop depend on Play having run.
        /// </summary>
        public void Play(Route route, TSLaneInfo[] lanes)
        {
            routeName = route.info.name;
            this.lanes = lanes;
            lastPoint = route[route.Count - 1];
            // The route speed is divided by 3.6, so a speed of 36 caps velocity at 10 units per
            // second.
            maxSpeed = route.info.speed / 3.6f;
            rb = GetComponent<Rigidbody>();
            path = Parse(route);
            tAi = GetComponent<JALTALORTrafficAI>();
            tAi.InitializeMe();
            navigation = GetComponent<TSNavigation>();
            navigation.UnreserveAll(true, false);
            navigation.AddNextTrackToPath(path);
            RouteGizmos gizmos = this.gameObject.AddComponent<RouteGizmos>();
            gizmos.SetRoute(route);
            gizmos.drawEdges = true;
            gizmos.drawNodes = true;
            HackForParticleEmitter();
        }

        void HackForParticleEmitter()
        {
            TrafficParticleEmmiter partEmitter = GetComponentInChildren<TrafficParticleEmmiter>();
            if (partEmitter != null)
            {
                partEmitter.InitializeInScene();
            }
        }

        public void Stop()
        {
            tAi.Pause();
        }

        private void Update()
        {
            CheckDistanceToLastPoint();
        }

        private void CheckDistanceToLastPoint()
        {
            if(navigation.currentLane == lastPoint.laneId &&
                navigation.currentWaypoint == lastPoint.pointId)
            {
                onRouteCompleted?.Invoke(this);
            }

        }

        private void FixedUpdate()
        {
            rb.velocity = Vector3.ClampMagnitude(rb.velocity, maxSpeed);
        }

        private List<TSNavigation.TSNextLaneSelection> Parse(Route route)
        {
            List<TSNavigation.TSNextLaneSelection> lanesSelections = new List<TSNavigation.TSNextLaneSelection>();
            // purging all lanes without id and cleaning all adjacent duplicates
            int[] cleanLaneIdsPath = route.Select(point => point.laneId).Where(id => id != -1).ToArray().DistinctAdjacent().ToArray(); 

            // Lane ids -1, 3, 3, 5, -1, 5, 7 become 3, 5, 7, and the result is selection 3,
            // connector 3 to 5, selection 5, connector 5 to 7, selection 7.
            int cleanLanesAmount = cleanLaneIdsPath.Length;
            for (int i = 0; i < cleanLanesAmount; i++)
            {
                int laneId = cleanLaneIdsPath[i];
                // Lane ids index the lanes array directly.
                TSLaneInfo currentLane = lanes[laneId];
                TSNavigation.TSNextLaneSelection laneSelection = new TSNavigation.TSNextLaneSelection(laneId);
                lanesSelections.Add(laneSelection);

                if (i == cleanLaneIdsPath.Length - 1) break;

                int nextLaneId = cleanLaneIdsPath[i + 1];

                // Only the first connector leading to the next lane is added; if none leads there,
                // this step adds no connector entry.
                for (int j = 0; j < currentLane.connectors.Length; j++)
                {
                    if (currentLane.connectors[j].nextLane == nextLaneId)
                    {
                        TSNavigation.TSNextLaneSelection nextLaneSelection = new TSNavigation.TSNextLaneSelection(laneId, j, true);
                        lanesSelections.Add(nextLaneSelection);
                        break;
                    }
                }
            }

            return lanesSelections;
        }

        private void OnDisable()
        {
            // Removes the RouteGizmos component that Play added.
            RouteGizmos gizmos = GetComponent<RouteGizmos>();
            if (gizmos != null)
            {
                Destroy(gizmos);
            }
        }
    }
}
