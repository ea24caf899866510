/*
 * Holds an exercise's route data: one user vehicle route and a list of traffic routes, updated by
 * RouteCreatorManager's completion and delete handlers. Traffic entries are matched by
 * GetHashCode, so AddTraffic replaces an entry with an equal hash instead of appending another,
 * and RemoveTraffic does nothing when no hash matches.
 */
using System.Collections.Generic;
using RouteCreator;

namespace TellaDor.Services.TrainingManager
{
    public class Routes
    {
        public Route userVehicle;
        public List<Route> traffic;

        public Routes()
        {
            userVehicle = new Route();
            traffic = new List<Route>();
        }

        public bool HasTrafficRoutes => traffic.Count > 0;

        public void SetUserVehicle(Route newUserVehicleRoute)
        {
            userVehicle = newUserVehicleRoute;
        }

        public void AddTraffic(Route newTrafficRoute)
        {
            int newTraffIc = traffic.FindIndex(route => route.GetHashCode() == newTrafficRoute.GetHashCode());
            if (newTraffIc != -1)
            {
                traffic[newTraffIc] = newTrafficRoute;
                return;
            }
            traffic.Add(newTrafficRoute);
        }

        public void RemoveTraffic(Route routeToRemove)
        {
            int trafficIndex = traffic.FindIndex(route => route.GetHashCode() == routeToRemove.GetHashCode());
            if (trafficIndex != -1)
            {
                traffic.RemoveAt(trafficIndex);
            }
        }

        public IList<Route> GetTrafficRoutes() => traffic;

        /// <summary>
        /// Clears every route object before emptying the list; the user vehicle Route instance is
        /// kept but cleared.
        /// </summary>
        public void Clear()
        {
            userVehicle.Clear();
            foreach (var route in traffic)
            {
                route.Clear();
            }
            traffic.Clear();
        }
    }
}
