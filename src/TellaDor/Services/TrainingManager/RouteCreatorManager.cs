/*
 * Keeps the editor-side route managers of an exercise in step with its Routes data. There is one
 * manager for the user vehicle route and one per traffic route, each made by a Zenject factory
 * bound under the ids "userVehicle" and "traffic". Every manager gets a RouteEditor whose
 * delegates close over that manager, and its completion event writes the finished route back into
 * Routes. InitializeInScene must run first, since userVehicle and routes stay null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using System.Linq;
using UnityEngine;
using RouteCreator;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.TrainingManager
{
	public class RouteCreatorManager : MonoBehaviour
    {
        [Inject] TrainingManagerEditorGlobalService _tmEditorGlobalService;

        public class Factory : Factory<RouteCreator.RouteCreatorManager> { }

        [Inject(Id="userVehicle")] private Factory userVehicleRouteFactory;
        [Inject(Id="traffic")] private Factory trafficRouteFactory;

        [Inject] private ITrainingManagerEditorGlobalService trainingManagerGlobalService;
        
        private Routes routes;

        private RouteCreator.RouteCreatorManager userVehicle;

        /// <summary>
        /// Forwards subscriptions to the user vehicle manager, so adding or removing a handler
        /// before InitializeInScene fails on a null userVehicle.
        /// </summary>
        public event Action<Route> onUserVehicleRouteCompleted
        {
            add => userVehicle.onRouteCompleted += value;
            remove => userVehicle.onRouteCompleted -= value;
        }

        /// <summary>
        /// Takes the exercise's Routes object itself, so the handlers below edit the exercise data
        /// directly. Each saved traffic route gets its own manager, rebuilt for viewing.
        /// </summary>
        public void InitializeInScene()
        {
            routes = trainingManagerGlobalService.Exercise.TrainingManagerExercise.Routes;
            InitUserVehicleRoute();
            foreach (var trafficRoute in routes.GetTrafficRoutes())
            {
                CreateTrafficRouteManager(trafficRoute).RebuildWithRouteVisor();
            }
        }

        private void InitUserVehicleRoute()
        {
            userVehicle = userVehicleRouteFactory.Create();
            Route userVehicleRoute = routes.userVehicle;
            // Deleting the user route removes the manager's root and puts an empty Route in its
            // place, so Routes.userVehicle is not left null.
            RouteEditor userVehicleRouteEditor = new RouteEditor()
            {
                getRoute = () => userVehicle.Route,
                edit = () => userVehicle.RebuildWithEditableLanes(),
                delete = () =>
                {
                    userVehicle.RemoveRoot();
                    routes.userVehicle = new Route();
                }
            };
            userVehicle.Initialize(userVehicleRoute, userVehicleRouteEditor);
            userVehicle.RebuildWithRouteVisor();
            userVehicle.onRouteCompleted += UserRouteCompletedHandler;
        }

        private RouteCreator.RouteCreatorManager CreateTrafficRouteManager(Route trafficRoute)
        {
            // Traffic managers are not kept in a field; the delete delegate holds the reference
            // needed to remove and dispose one.
            RouteCreator.RouteCreatorManager traffic = trafficRouteFactory.Create();
            RouteEditor trafficRouteEditor = new RouteEditor()
            {
                getRoute = () => traffic.Route,
                edit = () => traffic.RebuildWithEditableLanes(),
                delete = () => RemoveTrafficeRoute(traffic),
            };
            traffic.Initialize(trafficRoute, trafficRouteEditor);
            traffic.onRouteCompleted += TrafficRouteCompletedHandler;
            // Sets the global service's reference to this component each time a traffic manager is
            // made.
            _tmEditorGlobalService.TMRouteCreatorManager = this;
            return traffic;
        }

        public void CreateUserVehicleRoute()
        {
            userVehicle.CreateRoute();
            userVehicle.onRouteCompleted += UserRouteCompletedHandler;
        }

        public void CreateTrafficRoute(IEnumerable<VehicleFactory.TrafficVehicleInfo.Id> trafficVehicles)
        {
            Route newTrafficRoute = new Route();
            // The vehicle ids are cast to int and stored in the route info before the new manager
            // starts the route.
            newTrafficRoute.info.vehicleType = Enumerable.ToArray(Enumerable.Cast<int>(trafficVehicles));
            CreateTrafficRouteManager(newTrafficRoute).CreateRoute();
        }

        private void UserRouteCompletedHandler(Route newRoute)
        {
            routes.SetUserVehicle(newRoute);
        }

        private void TrafficRouteCompletedHandler(Route newRoute)
        {
            routes.AddTraffic(newRoute);
        }

        /// <summary>
        /// Removes the route from Routes by hash match, then disposes its manager.
        /// </summary>
        private void RemoveTrafficeRoute(RouteCreator.RouteCreatorManager routeManager)
        {
            routes.RemoveTraffic(routeManager.Route);
            routeManager.Dispose();
        }

        /// <summary>
        /// Unsubscribes and disposes the user vehicle manager; traffic managers are disposed
        /// through their delete delegates.
        /// </summary>
        public void FinalizeInScene()
        {
            userVehicle.onRouteCompleted -= UserRouteCompletedHandler;
            userVehicle.Dispose();
        }

        /// <summary>
        /// True only when exactly one traffic route has this name: names A, B, A give A a count of
        /// 2 and so false.
        /// </summary>
        bool Unique(string name)
        {
            int count = 0;
            foreach (var item in _tmEditorGlobalService.Exercise.TrainingManagerExercise.Routes.traffic)
            {
                if (item.info.name.Equals(name))
                    count++;
            }

            if (count != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Returns 15 as soon as any traffic route name is shared, otherwise 0.
        /// </summary>
        public int Validate()
        {
            var result = 0;
            foreach (var item in _tmEditorGlobalService.Exercise.TrainingManagerExercise.Routes.traffic)
            {
                if (!Unique(item.info.name))
                    return 15;
            }

            return result;
        }
    }
}
