/*
 * A prefab registry and factory for route-editor nodes. Initialize must be called before Create.
 * It collects every Node-typed field of this component into a dictionary keyed by field type,
 * creates the canvas and caches the traffic lanes. SetRoute supplies the route passed to each new
 * node. Create then looks up the prefab for the requested type and instantiates it through the
 * Zenject container, so injection runs. It parents the new node under the given node and hands it
 * the route, editor, lanes and this solver through the node's own Create method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using TellaDor.Services;
using Zenject;
using Sirenix.OdinInspector;

namespace RouteCreator
{
    public class DependencySolver : MonoBehaviour, IDependencySolver
    {
        private DiContainer container;
        public Root root;
        public AllLanes allLanes;
        public LaneFromNode laneFromNode;
        public RouteVisor routeVisor;
        public Lane lane;
        public LaneWithOnlyStartNode laneWithOnlyStartNode;
        public LastPoint lastPoint;
        public ConfirmPopup confirmPopup;
        public Leaf leaf;
        public AlignLeaf alignedLeaf;
        public Connectors connectors;
        public PointLeaf pointLeaf;
        public EditRoutePopup editRoutePopup;

        /// <summary>
        /// Keyed by declared field type, so each Node type maps to one prefab. A second field of
        /// the same type would make Dictionary.Add throw during Initialize.
        /// </summary>
        Dictionary<Type, Node> dictionary;
        private IAWSCameraService cameraService;

        [Inject]
        private void Inject(DiContainer c, IAWSCameraService cameraService, ITrafficService trafficService)
        {
            container = c;
            this.cameraService = cameraService;
            this.trafficService = trafficService;
        }

        public Canvas canvasPrefab;
        private Canvas canvas;
        private ITrafficService trafficService;
        private TSLaneInfo[] lanes;
        private Route route;
        private IRouteEditor routeEditor;

        public void Initialize(IRouteEditor routeEditor)
        {
            dictionary = new Dictionary<Type, Node>();
            GetPrefabs();
            canvas = Instantiate(canvasPrefab);
            // Uses the Camera found among the main camera object's children as the canvas's world
            // camera.
            canvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
            lanes = trafficService.TsMainManager.lanes;
            this.routeEditor = routeEditor;
        }

        public void SetRoute(Route r)
        {
            route = r;
        }

        public T Create<T>(Node parent) where T : Node
        {
            // Throws KeyNotFoundException if no field of type T was registered, or if Initialize
            // has not run.
            var prefab = dictionary[typeof(T)];
            // A null parent leaves the new node at the scene root.
            var parentTransform = parent != null ? parent.transform : null;
            var node = container.InstantiatePrefab(prefab);
            node.transform.parent = parentTransform;
            var component = node.GetComponent<T>();
            component.Create(parent, route, routeEditor, lanes, this);
            return component;
        }

        public Canvas GetCanvas()
        {
            return canvas;
        }

        private void GetPrefabs()
        {
            var bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public
                     | BindingFlags.FlattenHierarchy;
            Type nodeType = typeof(Node);
            // Private, public and inherited fields are all scanned. Any field whose type derives
            // from Node becomes a registry entry.
            var nodeFields = GetType().GetFields(bindingFlags).Where(field => nodeType.IsAssignableFrom(field.FieldType));
            foreach (var field in nodeFields)
            {
                var nodeInstance = (Node)field.GetValue(this);
                // An unassigned prefab field fails Initialize immediately, and the exception
                // message names the field.
                if (nodeInstance == null)
                {
                    throw new NullReferenceException(
                        string.Format("Field {0} is null in Node Factory", field.Name));
                }
                dictionary.Add(field.FieldType, nodeInstance);
            }
        }
    }
}
