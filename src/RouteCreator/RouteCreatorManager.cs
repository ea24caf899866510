using System;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// Edits one route (the user vehicle's or a traffic route) on the traffic lanes: its prefab
    /// carries the DependencySolver that builds the node tree, and the tree is rebuilt either to
    /// show the route (RouteVisor) or to edit it on the lanes (AllLanes).
    /// </summary>
    public class RouteCreatorManager : MonoBehaviour, IDisposable
    {
        [SerializeField] private DependencySolver dependencySolver;

        private Root root;

        /// <summary>
        /// Raised with the route when its creation or edition is completed.
        /// </summary>
        public event Action<Route> onRouteCompleted;

        public Route Route { get; private set; }

        /// <summary>
        /// Must run before any rebuild: prepares the solver (canvas, lanes) and gives it the route.
        /// </summary>
        public void Initialize(Route route, IRouteEditor routeEditor)
        {
            if (dependencySolver == null)
            {
                dependencySolver = GetComponent<DependencySolver>();
            }
            dependencySolver.Initialize(routeEditor);
            SetRoute(route);
        }

        /// <summary>
        /// Starts a new route with the current route's info and no points, edited on the lanes.
        /// </summary>
        public void CreateRoute()
        {
            Route newRoute = new Route();
            if (Route != null)
            {
                newRoute.info = Route.info;
            }
            SetRoute(newRoute);
            RebuildWithEditableLanes();
        }

        public void RebuildWithRouteVisor()
        {
            Rebuild<RouteVisor>();
        }

        public void RebuildWithEditableLanes()
        {
            Rebuild<AllLanes>();
        }

        /// <summary>
        /// Destroys the node tree; the route itself is kept.
        /// </summary>
        public void RemoveRoot()
        {
            if (root != null)
            {
                Destroy(root.gameObject);
                root = null;
            }
        }

        public void Dispose()
        {
            RemoveRoot();
            Destroy(gameObject);
        }

        private void SetRoute(Route route)
        {
            Route = route;
            dependencySolver.SetRoute(route);
        }

        private void Rebuild<T>() where T : Node
        {
            RemoveRoot();
            root = dependencySolver.Create<Root>(null);
            dependencySolver.Create<T>(root);
        }
    }
}
