/*
 * Builds and edits a circuit line made of nodes, projects it onto the ground, draws it with a
 * LineRenderer and saves its data as XML. A factory constructs the controller, and
 * InitCreatedFromFactoryCircuitLine then turns editing on, creates the first node and picks the
 * ground layer mask. While editing, nodes are appended, inserted between two neighbours at the
 * nearest floor point, or deleted, and ids are renumbered to list positions after each insert or
 * delete. Setting EditionStatus to false runs OnLineClosed, which takes the floor path from a
 * raycast or from serialized floor points. It then computes per-segment lengths and percents,
 * draws the line and bakes a mesh collider for it. In simulator mode, SetLineFromOutside draws a
 * given point list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using UnityEngine;
using UnityEngine.Networking;

using Zenject;

using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;

namespace RouteCreator
{
    /// <summary>
    /// Implements IXmlSerializable so that an enclosing XmlSerializer can round-trip the line data
    /// through ReadXml and WriteXml.
    /// </summary>
    public class CircuitLineController : IXmlSerializable
    {
        /// <summary>
        /// Optional injection, but OnLineClosed, Initialize, InitCreatedFromFactoryCircuitLine and
        /// LineRendererTMModeSet all dereference it without a null check.
        /// </summary>
        [InjectOptional]
        TrainingManagerEditorCircuitLinesManager _lineManager;

        [InjectOptional]
        TmCircuitLineNode.NodeFactory _nodeFactory;

        [InjectOptional]
        CircuitLineRenderer.CircuitLineRendererFactory _lineRenderFactory;

        [InjectOptional]
        protected ITrainingManagerEditorSceneService _tmSceneService;

        /// <summary>
        /// Supplies the TM and simulator materials, the default line width, the simulator line
        /// height and the renderer prefab.
        /// </summary>
        [Inject]
        CircuitLinesInstaller.CircuitLineSettings _settings;
        [Inject]
        public IGameObjectCreationService _goCreationService;
        [Inject]
        ISimulatorModes simMode;

        TmCircuitLine _lineData;

        public TmCircuitLine lineData
        {
            get
            {
                return _lineData;
            }
            set
            {
                _lineData = value;
            }
        }

        float pathPosition;
        RaycastHit hit;
        RaycastHit hit2;
        Vector3 floorPosition;
        Vector3 floorPosLookAt;

        float pathLength;
        float pathStraightRouteLenght;
        bool _nodesInserted;

        float _deltaPath;

        bool _editionStatus;
        /// <summary>
        /// Setting this to false runs OnLineClosed every time, including when it is already false,
        /// so closing again recomputes the floor path and redraws.
        /// </summary>
        public bool EditionStatus
        {
            get
            {
                return _editionStatus;
            }

            set
            {
                _editionStatus = value;
                if (!_editionStatus)
                    OnLineClosed();
            }
        }

        public int CurrentNode { get; private set; }

        /// <summary>
        /// Per-segment lengths and their fractions of the whole route, filled by OnLineClosed;
        /// GetCurrentNode and GetNeighborNodeIndexes read the fractions as a running sum.
        /// </summary>
        float[] _routePartialPaths;
        float[] _routePartialPercents;

        /// <summary>
        /// Raycast mask for floor projection, set by Initialize; SetFloorPath hits nothing useful
        /// until Initialize has run.
        /// </summary>
        int _groundLayerMask;

        /// <summary>
        /// Becomes true only at the end of a successful OnLineClosed.
        /// </summary>
        public bool _isClosed = false;
        /// <summary>
        /// Largest vertical gap between a path point and its floor hit, plus the final start
        /// offset.
        /// </summary>
        public float _rayCastMaxLenght;
        /// <summary>
        /// Ground-level points that the renderer draws; set by SetFloorPath, by OnLineClosed from
        /// serialized data, or by SetLineFromOutside.
        /// </summary>
        public Vector3[] _floorPath;

        /// <summary>
        /// When true, OnLineClosed copies the stored floorPoints instead of raycasting.
        /// </summary>
        public bool _isRouteSetFromSerialized = false;

        /// <summary>
        /// Drops each point of the reduced renderer path straight down onto the ground mask and
        /// stores the hits in both lineData.floorPoints and _floorPath. Disabled terrain colliders
        /// are switched on first so that their terrain can be hit.
        /// </summary>
        void SetFloorPath()
        {
            Vector3[] reducedPath = RoutesCreatorUtilities.getPathPoints(lineData.lineRendererPath);

            List<float> rayMaxLenghts = new List<float>();
            List<Vector3> floorPath = new List<Vector3>();

            int raycastStartOffset = 1;

            RaycastHit raycastResult;

            Vector3 pointCheck = Vector3.zero;

            //enable inactive terrain colliders if they exist
            rayLength = 32;
            // FindObjectsOfTypeAll also returns inactive objects, so colliders on disabled terrain
            // are found as well.
            var terrainColliders = Resources.FindObjectsOfTypeAll(typeof(TerrainCollider)) as Collider[];
            List<Collider> newObjects = new List<Collider>();
            foreach (TerrainCollider tc in terrainColliders)
            {
                if (!tc.enabled)
                {
                    tc.enabled = true;
                    newObjects.Add(tc);
                }

            }

            foreach (Vector3 point in reducedPath)
            {
                bool raycastHit = false;

                //We raycast from a point in space in order to make sure that we get the height of the terrain
                //even when the initial point in space is too high
                if (Physics.Raycast(point + Vector3.up * raycastStartOffset, -Vector3.up, out raycastResult, rayLength, _groundLayerMask))
                {
                    pointCheck = raycastResult.point;
                    raycastHit = true;
                }

                //in case it is not a terrain the first ray will be way too high in case the route is on top of a building so we try to cast again from the closest point to the floor
                if (!raycastHit)
                {
                    // Doubles the start height and the ray length together. From 1/32 this goes
                    // 2/64, 4/128, 8/256, 16/512, 32/1024 and then stops, because the length is no
                    // longer below 1000.
                    do
                    {
                        raycastStartOffset *= 2;
                        rayLength *= 2;
                        raycastHit = Physics.Raycast(point + Vector3.up * raycastStartOffset, -Vector3.up, out raycastResult, rayLength, _groundLayerMask);
                    }
                    while (!raycastHit && raycastStartOffset < rayLength && rayLength < 1000);

                    // On a miss this returns before assigning _floorPath; OnLineClosed detects
                    // that by reference and keeps the previous path.
                    if (!raycastHit)
                    {
                        Debug.LogError(String.Format("Raycast did not hit for point {0}",point));
                        return;
                    }
                    else
                        pointCheck = raycastResult.point;
                }

                float dbgDist = Vector3.Magnitude(point - pointCheck);
                rayMaxLenghts.Add(dbgDist);
                floorPath.Add(pointCheck);
            }
            lineData.floorPoints = floorPath;
            _floorPath = floorPath.ToArray(); 
            // Max throws InvalidOperationException if the reduced path was empty.
            _rayCastMaxLenght = rayMaxLenghts.Max() + raycastStartOffset;

            // Returns the colliders enabled above to their disabled state.
            newObjects.ForEach(delegate (Collider col)
            {
                col.enabled = false;
            });
        }

        /// <summary>
        /// Starting ray length; SetFloorPath resets it to 32 and may double it for a point.
        /// </summary>
        private float rayLength = 32;

        /// <summary>
        /// Runs consistency checks on the computed route and returns true only if every check
        /// holds. The checks are: the percents sum to within 0.001 of 1 from below, each
        /// node-to-node length equals the stored partial, the partial lengths add up to pathLength,
        /// and node distances never decrease along the path.
        /// </summary>
        bool iTweenMethodsDebug()
        {
            List<float> partialNodePaths = new List<float>();

            bool routeSumOFPartialPathsIsCorrect = true;

            for (int i = 1; i < lineData.controlPath.Length; i++)
            {
                float currentNodePath = RoutesCreatorUtilities.getPartialPathLength(lineData.lineRendererPath, lineData.controlPath[i].position);
                float lastNodePath = RoutesCreatorUtilities.getPartialPathLength(lineData.lineRendererPath, lineData.controlPath[i - 1].position);

                partialNodePaths.Add(currentNodePath - lastNodePath);

                if (lastNodePath > currentNodePath && routeSumOFPartialPathsIsCorrect)
                {
                    routeSumOFPartialPathsIsCorrect = false;
                }
            }

            // True whenever the percent sum minus 1 is below 0.001, so sums under 1 also pass.
            bool sumOfPartialPercentagesNotEqalOne = (_routePartialPercents.ToList().Sum() - 1) < 0.001f;

            bool assertPartialPathsCheck = _nodesInserted == true || RoutesCreatorUtilities.PathLength(lineData.controlPath) == RoutesCreatorUtilities.PathLength(lineData.lineRendererPath);
            float partialPathsSum = _routePartialPaths.ToList().Sum();
            bool lineLengthCheckPeck = partialPathsSum == pathLength;

            bool partialAndActualNodePathMissmatch = false;
            int count = 0;

            // Ends true only if the list is non-empty and every entry equals the stored value
            // exactly; the first mismatch sets false and stops.
            foreach (float line in partialNodePaths)
            {
                if (line != _routePartialPaths[count])
                {
                    partialAndActualNodePathMissmatch = false;
                    break;
                }
                else
                {
                    partialAndActualNodePathMissmatch = true;
                }

                count++;
            }

            List<bool> checksPassed = new List<bool>() { sumOfPartialPercentagesNotEqalOne, partialAndActualNodePathMissmatch,  lineLengthCheckPeck, assertPartialPathsCheck, routeSumOFPartialPathsIsCorrect };

            return !checksPassed.Contains(false);
        }

        /// <summary>
        /// Needs EditionStatus handling, lineData nodes and, on the raycast branch, a ground mask
        /// from Initialize. The floor path must exist before lengths are computed and before
        /// LineRendererTMModeSet draws it.
        /// </summary>
        public void OnLineClosed()
        {
            if (_isRouteSetFromSerialized)
            {
                _floorPath = new Vector3[lineData.floorPoints.Count()];
                _floorPath = lineData.floorPoints.ToArray();
            }
            else
            {
                Vector3[] previousFloorPath = _floorPath;
                // A placeholder array that SetFloorPath replaces on success; an unchanged
                // reference means the projection failed.
                _floorPath = new Vector3[RoutesCreatorUtilities.getPathPoints(lineData.lineRendererPath).Length];
                Vector3[] unprojectedFloorPath = _floorPath;
                SetFloorPath();
                if (_floorPath == unprojectedFloorPath)
                {
                    _floorPath = previousFloorPath;
                    return;
                }
            }

            // A line with fewer than two nodes has no segments, so it is left unclosed.
            if (lineData.nodes.nodeCount < 2)
            {
                return;
            }

            pathLength = RoutesCreatorUtilities.PathLength(_floorPath);
            pathStraightRouteLenght = RoutesCreatorUtilities.PathStraightRouteLength(lineData.controlPath);

            _nodesInserted = lineData.nodes.NodesInserted();

            // With inserted nodes, partials are measured along the floor path; otherwise only the
            // control path is used.
            _routePartialPaths = (_nodesInserted) ? RoutesCreatorUtilities.PathPartialLengths(lineData.controlPath, _floorPath) : RoutesCreatorUtilities.PathPartialLengths(lineData.controlPath);
            _routePartialPercents = (_nodesInserted) ? RoutesCreatorUtilities.PathPartialPercents(lineData.controlPath, _floorPath) : RoutesCreatorUtilities.PathPartialPercents(lineData.controlPath);

            lineData.nodes.ForEach(delegate (TmCircuitLineNode node)
            {
                node.SetNodeUITransform();
            });

            LineRendererTMModeSet();

            lineData.nodes.ForEach(delegate (TmCircuitLineNode node)
            {
                node.SetNodeSprites();
            });

            _lineManager.DestroyDistanceToNextNodeCanvas();
            _isClosed = true;
        }

        /// <summary>
        /// In TM mode this also creates the mesh that LineRendererTMModeSet bakes into, so that
        /// method relies on this branch having run.
        /// </summary>
        public void Initialize()
        {
            if (simMode.IsTrainingManagerMode())
            {
                _groundLayerMask = _lineManager.groundLayerMask;
                _mesh = new Mesh();
            }
            else
            {
                // ground colliders
                int pGround = 1 << LayerMask.NameToLayer("P_Ground");
                int pSand = 1 << LayerMask.NameToLayer("P_SandTerrain");
                int pGroundEdith = 1 << LayerMask.NameToLayer("P_GroundTerrain");
                _groundLayerMask = pGround | pSand | pGroundEdith;
            }
        }

        /// <summary>
        /// Constructor that the factory uses through injection; the real setup happens afterwards
        /// in InitCreatedFromFactoryCircuitLine.
        /// </summary>
        [Inject]
        public CircuitLineController(Vector3 initPos)
        {

        }

        /// <summary>
        /// Gives XmlSerializer the parameterless constructor it needs to instantiate this type.
        /// </summary>
        public CircuitLineController()
        {

        }

        /// <summary>
        /// EditionStatus must be true before CreateCircuitLineNode, which returns early otherwise;
        /// the new node then becomes the manager's selected node.
        /// </summary>
        public void InitCreatedFromFactoryCircuitLine(Vector3 initPos)
        {
            EditionStatus = true;

            int newLineId = System.Guid.NewGuid().GetHashCode();

            lineData = new TmCircuitLine(initPos, newLineId, _lineManager.GetAvailableLineNameId());

            CreateCircuitLineNode(initPos);

            _lineManager._selectedNode = _lineData.nodes[0];

            Initialize();

        }

        /// <summary>
        /// The new id equals the current node count, so appended nodes are numbered 0, 1, 2 in
        /// order.
        /// </summary>
        public void CreateCircuitLineNode(Vector3 pos)
        {
            if (!EditionStatus) return;

            int newNodeId = lineData.nodes.nodeCount;

            int lineId = lineData.Id;

            TmCircuitLineNode circuitLineNode = _nodeFactory.Create(pos, newNodeId, lineId);
            circuitLineNode.transform.position = pos;
            circuitLineNode.Nodepos = pos;

            circuitLineNode.name = $"tmCircuitLineNode_{newNodeId}_fromLine_{lineId}";
            lineData.nodes.Add(circuitLineNode);
            circuitLineNode.DistancePanelInstantiate();
        }

        /// <summary>
        /// Rebuilds a node from serialized settings. The name uses serializedNode.Id and
        /// lineData.Id, while the factory receives nodeId and routeId.
        /// </summary>
        public void InitializeCircuitLineNode(Vector3 pos,int nodeId, int routeId, Settings serializedNode)
        {
            if (!EditionStatus) return;

            TmCircuitLineNode circuitLineNode = _nodeFactory.Create(pos, nodeId, routeId);
            circuitLineNode.transform.position = pos;

            circuitLineNode.name = (serializedNode.IsPartOfLineRenderPath == true) ? string.Format("tmCircuitLineNode_{0}_fromLine_{1}", serializedNode.Id, lineData.Id) : string.Format("InsertedNode_{0}_fromLine_{1}", serializedNode.Id, lineData.Id);

            //Aply serialized Settings
            circuitLineNode.Settings = serializedNode;
            
            lineData.nodes.Add(circuitLineNode);
        }

        /// <summary>
        /// Blue is the renderer path and green is the projected floor path.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (ObjectUtil.IsNotNull(lineData.controlPath))
            {
                RoutesCreatorUtilities.DrawPath(lineData.lineRendererPath, Color.blue);
            }
            if (ObjectUtil.IsNotNull(_floorPath) && _floorPath.Length != 0)
            {
                RoutesCreatorUtilities.DrawPath(_floorPath, Color.green);
            }
        }

        Vector3 GetPointOnPath(Transform[] path, float percent)
        {
            return RoutesCreatorUtilities.PointOnPath(path, percent);
        }

        /// <summary>
        /// Inclusive prefix sum: for [0.2, 0.3, 0.5] and node 1, this returns 0.5.
        /// </summary>
        float SumOfElementsUntilSelfNodeIncluded(float[] array, int node)
        {
            float sum = 0;

            for (int i = 0; i <= node; i++)
            {
                sum += array[i];
            }

            return sum;
        }

        /// <summary>
        /// Returns the first index whose running percent reaches pathPos. For [0.2, 0.3, 0.5] and
        /// 0.4, it gives 1. A pathPos above the total runs past the array and throws
        /// IndexOutOfRangeException.
        /// </summary>
        int GetCurrentNode(float pathPos)
        {
            int currentNode = 0;

            while (pathPos > SumOfElementsUntilSelfNodeIncluded(_routePartialPercents, currentNode))
            {
                currentNode++;
            }

            return currentNode;
        }

        /// <summary>
        /// Starts on the wrapper element that the enclosing serializer wrote, reads the inner
        /// CircuitLineData element into lineData, and then consumes the wrapper end tag, matching
        /// what WriteXml produces.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();//out of line id

            XmlRootAttribute xRoot = new XmlRootAttribute();
            xRoot.ElementName = "CircuitLineData";
            XmlSerializer x = new XmlSerializer(typeof(TmCircuitLine), xRoot);
            lineData = (TmCircuitLine)x.Deserialize(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the inner element; the wrapper element is written by the calling serializer.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlRootAttribute xRoot = new XmlRootAttribute();
            xRoot.ElementName = "CircuitLineData";
            XmlSerializer x = new XmlSerializer(typeof(TmCircuitLine), xRoot);
            x.Serialize(writer, lineData);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }


        /// <summary>
        /// Makes every id equal its list index after an insert or delete and renames the game
        /// objects in this format.
        /// </summary>
        public void NodeIdsReset()
        {
            for (int i = 0; i < lineData.nodes.nodeCount; i++)
            {
                lineData.nodes[i].Id = i;

                lineData.nodes[i].gameObject.name = (lineData.nodes[i].IsPartOfLineRenderPath == true) ? string.Format("tmFreeRouteNode_{0}_fromRoute_{1}", i, lineData.Id) : string.Format("InsertedNode_{0}_fromRoute_{1}", i, lineData.Id);
            }
        }

        public NetworkInstanceId networkId;

        /// <summary>
        /// Reused for every bake in LineRendererTMModeSet; created only in TM mode by Initialize.
        /// </summary>
        Mesh _mesh;

        /// <summary>
        /// Renderers are cached in the manager per line id and created only on first use.
        /// </summary>
        public void LineRendererTMModeSet()
        {
            if (!_lineManager._lineRenderers.ContainsKey(lineData.Id))
            {
                _lineManager._lineRenderers[lineData.Id] = _lineRenderFactory.Create();
                _lineManager._lineRenderers[lineData.Id].gameObject.name += "_Route_" + lineData.Id;
            }

            LineRenderer lineRenderer = _lineManager._lineRenderers[lineData.Id]._unityEngineLineRender;

            lineRenderer.material = _settings.TMModeMaterial;
            lineRenderer.material.color = lineData.LineColor;
            // -1 marks an unset width; the default is written back into lineData so it is kept.
            if (lineData.LineWidth == -1) lineData.LineWidth = _settings.defaultLineWidth;
            lineRenderer.startWidth = lineData.LineWidth;
            lineRenderer.endWidth = lineData.LineWidth;

            MeshCollider circuitLineMeshCollider = _lineManager._lineRenderers[lineData.Id]._meshCollider;
            lineRenderer.positionCount = _floorPath.Length;
            lineRenderer.SetPositions(_floorPath);
            // The line is baked from the camera's view and used as the collider mesh, so physics
            // raycasts can hit the drawn line.
            lineRenderer.BakeMesh(_mesh, _lineManager._cam, false);
            circuitLineMeshCollider.sharedMesh = _mesh;
        }

        /// <summary>
        /// Simulator-mode drawing: creates a new renderer object on each call, faces it to the
        /// camera and raises each point by lineHeightInSimMode.
        /// </summary>
        public void SetLineFromOutside(Vector3[] pathPoints, float lineWidth, Color lineColor)
        {
            LineRenderer lineRenderer = _goCreationService.Create(_settings.circuitLineRenderer).GetComponent<CircuitLineRenderer>()._unityEngineLineRender;
            lineRenderer.alignment = LineAlignment.View;
            lineRenderer.material = _settings.SimModeMaterial;
            lineRenderer.positionCount = pathPoints.Length;

            for (int i = 0; i < pathPoints.Length; i++)
            {
                // Changes the caller's array in place, and _floorPath then refers to that same
                // raised array.
                pathPoints[i].y = pathPoints[i].y + _settings.lineHeightInSimMode;
            }

            _floorPath = pathPoints;

            lineRenderer.SetPositions(pathPoints);

            lineRenderer.startWidth = lineWidth;
            lineRenderer.endWidth = lineWidth;

            lineRenderer.material.color = lineColor;
        }

        /// <summary>
        /// Squared distances avoid square roots. Duplicate points collapse into one dictionary key,
        /// and an empty _floorPath makes Aggregate throw InvalidOperationException.
        /// </summary>
        Vector3 GetNearestPathPoint(Vector3 rayCastHitPoint)
        {
            Dictionary<Vector3, float> distancesToPoint = new Dictionary<Vector3, float>();

            _floorPath.ToList().ForEach(delegate (Vector3 point)
            {
                distancesToPoint[point] = Vector3.SqrMagnitude(point - rayCastHitPoint);
            });

            KeyValuePair<Vector3, float> nearestPoint = distancesToPoint.Aggregate((l, r) => l.Value < r.Value ? l : r);

            return nearestPoint.Key;

        }

        /// <summary>
        /// Returns the indexes of the two nodes that enclose the floor point nearest the click, or
        /// (-1, -1) if that point matches a control node position or no segment contains it.
        /// </summary>
        Tuple<int, int> GetNeighborNodeIndexes(Vector3 clickedPoint)
        {
            Vector3 nearestPoint = GetNearestPathPoint(clickedPoint);


            List<Vector3> controlPathWithoutInserts = lineData.controlPath.ToList().Select(delegate (Transform element) { return element.position; }).ToList();


            if (controlPathWithoutInserts.Contains(nearestPoint))
            {
                return new Tuple<int, int>(-1, -1);
            }

            // Running percents from [0.2, 0.3, 0.5] are [0.2, 0.5, 1.0]. A nearest point at 0.1
            // takes the first branch and yields (0, 1), while 0.35 matches i = 0 in the loop and
            // yields (1, 2). Exact boundary values match neither test.
            float nearestAsPercent = RoutesCreatorUtilities.getPathPointPercent(_floorPath, nearestPoint);
            float sum = 0;
            List<float> partialPercentages = new List<float>();
            foreach (var element in _routePartialPercents.ToList())
            {
                sum += element;
                partialPercentages.Add(sum);
            }

            int minIndex = -1;
            int maxIndex = -1;
            if (nearestAsPercent > 0 & nearestAsPercent < partialPercentages.ElementAt(0))
            {
                minIndex = 1;
                maxIndex = (minIndex + 1);
            }
            else
            {
                for (int i = 0; i < partialPercentages.Count() - 1; i++)
                {
                    if (partialPercentages.ElementAt(i) < nearestAsPercent &&
                    nearestAsPercent < partialPercentages.ElementAt(i + 1))
                    {
                        minIndex = i + 2;
                        maxIndex = minIndex + 1;
                        break;
                    }
                }
            }

            if (minIndex == -1 || maxIndex == -1)
            {
                Debug.LogError("Neighbor index find in path error");
                return new Tuple<int, int>(-1, -1);
            }

            return new Tuple<int, int>(minIndex - 1, maxIndex - 1);

        }

        /// <summary>
        /// Logs, at error level, the percent of the nearest floor point measured along the control
        /// path.
        /// </summary>
        public void DebugLogNearestPointAndPercentage(Vector3 point)
        {
            Vector3 nearestPoint = GetNearestPathPoint(point);
            Debug.LogError(RoutesCreatorUtilities.getPathPointPercent(lineData.controlPath, nearestPoint));
        }

        /// <summary>
        /// The new node is snapped to the nearest floor point and placed at the later neighbour's
        /// index, so it sits between the two. IsPartOfLineRenderPath false gives it the
        /// InsertedNode name when NodeIdsReset renumbers.
        /// </summary>
        public void InsertNodeInPoint(Vector3 clickedPoint)
        {
            if (!EditionStatus) return;

            Tuple<int, int> neighborIndex = GetNeighborNodeIndexes(clickedPoint);

            if (!neighborIndex.Equals(new Tuple<int, int>(-1, -1)))
            {
                int newNodeId = neighborIndex.Item2;
                int lineId = lineData.Id;

                Vector3 nearestPoint = GetNearestPathPoint(clickedPoint);

                TmCircuitLineNode circuitLineNode = _nodeFactory.Create(nearestPoint, newNodeId, lineId);
                circuitLineNode.transform.position = nearestPoint;
                circuitLineNode.IsPartOfLineRenderPath = false;

                lineData.nodes.Insert(neighborIndex.Item2, circuitLineNode);

                NodeIdsReset();
            }
        }

        /// <summary>
        /// Removes the node and renumbers the rest, so ids stay contiguous.
        /// </summary>
        public void DeleteNode(TmCircuitLineNode node)
        {

            if (node.IsTheFirst())
            {
                lineData.nodes.Find(delegate (TmCircuitLineNode nodeElement) { return nodeElement.Id == 1; });
            }

            lineData.nodes.Remove(node);

            NodeIdsReset();
        }

        /// <summary>
        /// Zenject factory whose Vector3 argument feeds the injected constructor.
        /// </summary>
        public class LineControllerFactory : Factory<Vector3, CircuitLineController>
        {
        }
    }
}
