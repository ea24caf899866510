using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// A node of the route creator's tree (root, lanes, leaves, popups): built by the dependency
    /// solver under its parent node, knowing the route it edits, the route's editor, the traffic
    /// lanes and the solver that creates its children.
    /// </summary>
    public abstract class Node : MonoBehaviour
    {
        protected Node parent;
        protected Route route;
        protected IRouteEditor routeEditor;
        protected TSLaneInfo[] lanes;
        protected IDependencySolver dependencySolver;

        /// <summary>
        /// Keeps what the node works with, then lets the node build itself in OnCreate.
        /// </summary>
        public void Create(Node parent, Route route, IRouteEditor routeEditor, TSLaneInfo[] lanes, IDependencySolver dependencySolver)
        {
            this.parent = parent;
            this.route = route;
            this.routeEditor = routeEditor;
            this.lanes = lanes;
            this.dependencySolver = dependencySolver;
            OnCreate();
        }

        protected virtual void OnCreate()
        {
        }
    }
}
