/*
 * Drives one clickable node of a circuit line. Zenject creates it through NodeFactory, passing
 * position, id and line id to Constructor. Id, position, owning line id and render-path flag all
 * live in one Settings object, which is what gets serialized. Clicking a node of a closed line
 * that is not being created opens an edit panel placed near the mouse. Each frame, the last node
 * of a line still being created writes the distance to the mouse ground point into a shared
 * canvas. Other methods pick sprites by whether the node is first, inner or last, and snap the
 * node onto the line's floor path.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using Sirenix.OdinInspector;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RouteCreator
{
    [System.Serializable]
    public class TmCircuitLineNode : MonoBehaviour, INodeType
    {
        [Inject]
        private TrainingManagerEditorCircuitLinesManager _lineManager;
        [Inject]
        private ITrainingManagerEditorSceneService _tmEditorSceneService;
        [Inject]
        private AddItemController _addItemController;
        [Inject]
        private EditCircuitLinesCanvas.EditCircuitLinesCanvasFactory _circuitLineCanvasFactory;
        [Inject]
        private ISimulatorModes simMode;
        [Inject]
        private NodeUISettings _injectedUISettings;
        [Inject]
        private DistanceToNextNodeCanvas.DistanceToNextNodeCanvasFactory _distanceToNextNodeCanvasFactory;
        [Inject]
        private TrainingManager.TMInputToEntitiesManager _tmInputToEntitiesManager;
        [Inject]
        private CircuitLinesInstaller.CircuitLineSettings _circuitLineSettings;
        [Inject]
        private TMRuntimeMenu _tmRuntimeMenu;

        /// <summary>
        /// Zenject calls this with NodeFactory's arguments. It must run before any property is
        /// used, because every property reads _settings. New nodes start in the line-render path.
        /// </summary>
        [Inject]
        public void Constructor(Vector3 nodePosArg, int nodeId, int belongingLineIdArg)
        {
            this._settings = new Settings();
            this.Nodepos = nodePosArg;
            this.Id = nodeId;
            this.BelongingLineId = belongingLineIdArg;
            this.IsPartOfLineRenderPath = true;
        }

        public event OnNodeToRenderPathEvent OnNodeToRendererPathEvent;

        /// <summary>
        /// Id is treated as the node's index in its line: IsTheFirst compares it with 0 and
        /// IsTheLast with the node count minus one.
        /// </summary>
        public int Id
        {
            get { return _settings.Id; }
            set { _settings.Id = value; }
        }

        public Vector3 Nodepos
        {
            get { return _settings.Nodepos; }
            set { _settings.Nodepos = value; }
        }

        public int BelongingLineId
        {
            get { return _settings.BelongingLineId; }
            set { _settings.BelongingLineId = value; }
        }

        public Transform Transform { get { return this.transform; } }

        public bool IsPartOfLineRenderPath
        {
            get { return _settings.IsPartOfLineRenderPath; }
            set { _settings.IsPartOfLineRenderPath = value; }
        }

        public Settings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        [HideInInspector]
        public Vector3 pixelCoorsMousePosOnClick;

        [Header("Node UI settings")]
        [SerializeField]
        private GameObject _nodeButtonGO;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _targetImage;
        [SerializeField]
        private BoxCollider _nodeButtonCollider;
        /// <summary>
        /// The Settings property and the four forwarding properties all read and write this one
        /// object, so assigning Settings changes all of them at once.
        /// </summary>
        public Settings _settings;

        private Vector3 _nearestPoint;
        private float _distance;
        private string _distanceDisplayText;

        private float _distanceToNextNode;

        public void OnButtonClick()
        {
            // Opens the panel only when no item is selected, no line is being created, and the
            // owning line is closed.
            if (!_tmEditorSceneService.IsItemSelected() && 
                !_lineManager._underInitCreationLine && 
                BelongingLine()._isClosed)
            {
                if (ObjectUtil.IsNotNull(_tmEditorSceneService.ItemOptionsPanel))
                {
                    _tmEditorSceneService.HideItemOptionsPanel();
                }

                _addItemController.EnablePanelRecursively(false);
                _tmRuntimeMenu.ShowObjectsPanel(false);
                _lineManager._selectedNode = this;
                _lineManager.getLineFromSelectedNodeTransform().EditionStatus = true;

                EditCircuitLinesCanvas cl = _circuitLineCanvasFactory.Create();

                Transform transf = cl.gameObject.transform.GetComponentInChildren<PanelController>().GetPanelTransform();
                Rect panelRect = (transf as RectTransform).rect;

                TrainingManager.CircuitLinePanelController panelController = cl.gameObject.transform.GetComponentInChildren<TrainingManager.CircuitLinePanelController>();
                Rect vllayoutRect = panelController.verticalLayoutRextTransf.rect;

                float rectWidth = panelRect.width;
                bool isInitNodeORIsLastNode = IsTheFirst() || IsTheLast();

                // Inner nodes subtract the dynamic buttons' heights, while first and last nodes
                // keep the full height. Example: panel 200, layout 150 and two 40-high buttons
                // give 270 for an inner node and 350 for an end node.
                float dynamicButtonsHeight = 0.0f;
                if (!isInitNodeORIsLastNode)
                {
                    panelController.dynamicButtons.ForEach((button) => {
                        dynamicButtonsHeight += button.GetComponent<RectTransform>().rect.height;
                    });
                }
                float rectHeight = panelRect.height + vllayoutRect.height - dynamicButtonsHeight;

                Vector3 panelPos = CalculatePanelPosition(transf, rectWidth, rectHeight);
                transf.position = panelPos;

                // Stores the mouse pixel position at the time of the click.
                pixelCoorsMousePosOnClick = Input.mousePosition;
            }
        }

        /// <summary>
        /// Starts from the mouse position, adding the offsets only when this node has Id 0. The
        /// position is shifted left by the width if it would pass the right edge, and up by the
        /// height if it would pass the bottom. Example: screen width 1920, mouse x 1800 and width
        /// 300 give 2100, so x becomes 1500. Mouse y 100 and height 270 give -170, so y becomes
        /// 370.
        /// </summary>
        Vector3 CalculatePanelPosition(Transform panelTransform, float panelWidth, float panelHeight, float upCorrect = .0f, float leftCorrect = .0f)
        {
            Vector3 pos = new Vector3(leftCorrect, upCorrect, .0f);
            Vector3 mousePos = IsTheFirst() ? Input.mousePosition + pos : Input.mousePosition;
            Rect panelRect = (panelTransform as RectTransform).rect;

            // Si el panel sobrepasa el borde derecho de la pantalla
            if (((mousePos.x + panelWidth)) > Screen.width)
            {
                mousePos.x -= panelWidth;
            }

            // Si el panel sobrepasa el borde inferior de la pantalla
            if ((mousePos.y - panelHeight) < 0)
            {
                mousePos.y += panelHeight;
            }

            return mousePos;
        }

        /// <summary>
        /// The distance canvas is stored on the lines manager, so all nodes share one instance. The
        /// getter fetches the component from that GameObject on every read.
        /// </summary>
        DistanceToNextNodeCanvas DistanceToNextNodeCanvasPrefab
        {
            get { return _lineManager._distanceToNextNodeCanvasPrefab.GetComponent<DistanceToNextNodeCanvas>(); }
            set { _lineManager._distanceToNextNodeCanvasPrefab = value.gameObject; }
        }
        public void DistancePanelInstantiate()
        {
            // The previous shared distance canvas is destroyed before the new one is created and
            // stored.
            _lineManager.DestroyDistanceToNextNodeCanvas();

            DistanceToNextNodeCanvasPrefab = _distanceToNextNodeCanvasFactory.Create();
            Transform transf = DistanceToNextNodeCanvasPrefab.GetComponentInChildren<PanelController>().GetPanelTransform();
            Rect panelRect = (transf as RectTransform).rect;

            float rectWidth = panelRect.width;
            float rectHeight = panelRect.height;
            float addItemRectHeight = _addItemController.GetPanelRectTransform().rect.height;
            // Added to the mouse x in CalculatePanelPosition, this yields the add-item panel's
            // anchored x. Example: anchored x 400 and mouse x 900 give -500, so the result is 400.
            // This offset only applies when this node has Id 0.
            float correctX = _addItemController.GetPanelRectTransform().anchoredPosition.x - Input.mousePosition.x;

            Vector3 panelPos = CalculatePanelPosition(transf, rectWidth, rectHeight, addItemRectHeight, correctX);
            transf.position = panelPos;
        }
        /// <summary>
        /// Returns null outside training manager mode. OnButtonClick,
        /// GetClosestToVerticalFloorPathPoint and NodeHeightCorrect use the result directly.
        /// </summary>
        public CircuitLineController BelongingLine()
        {
            if (simMode.IsTrainingManagerMode())
            {
                return _lineManager.GetLineFromLineId(BelongingLineId);
            }
            else
            {
                return null;
            }
        }
        public bool IsInnerNode()
        {
            var nodesNum = _lineManager.GetLineFromLineId(BelongingLineId).lineData.nodes.Count();
            var id = Id;

            // Example: with 5 nodes, ids 1 to 3 are inner.
            return (id != (nodesNum-1) && id != 0);
        }

        public bool IsTheFirst()
        {
            return Id == 0;
        }

        public bool IsTheLast()
        {
            var line = _lineManager.GetLineFromLineId(BelongingLineId);
            // A line with no nodes reports every node as last.
            return (line.lineData.nodes.Count() <= 0) || (Id == (line.lineData.nodes.Count() - 1));
        }
       
        public void SetNodeSprites()
        {
            // Inner nodes use the middle sprites, then the first node uses the initial sprites,
            // and anything else uses the final ones. A one-node line has Id 0 and is not inner, so
            // it gets the initial sprites.
            this._targetImage.sprite = IsInnerNode() 
                    ? _injectedUISettings.middleNormal 
                    : IsTheFirst() 
                    ? _injectedUISettings.initialNormal 
                    : _injectedUISettings.finalNormal;

            SpriteState spriteState = new SpriteState
            {
                highlightedSprite = IsInnerNode()
                    ? _injectedUISettings.middleHover
                    : IsTheFirst()
                    ? _injectedUISettings.initialHover
                    : _injectedUISettings.finalHover,

                pressedSprite = IsInnerNode()
                    ? _injectedUISettings.middlePressed
                    : IsTheFirst()
                    ? _injectedUISettings.initialPressed
                    : _injectedUISettings.finalPressed,
            };

            this._button.spriteState = spriteState;
        }
        public void MoveUp()
        {
            // Copies the transform position into the settings, then lifts the button that many
            // units above it.
            this.Nodepos = this.transform.position;
            _nodeButtonGO.transform.position = Nodepos + (Vector3.up * _injectedUISettings.nodeButtonFloorSeparation);
        }

        /// <summary>
        /// The cross product's length is the point's distance from the ray's line times the
        /// direction length, and Unity's Ray normalizes the direction. Example: a ray up from the
        /// origin and the point (3, 5, 4) give (4, 0, -3), squared length 25, which is the
        /// horizontal distance 5 squared.
        /// </summary>
        public float DistancePointToLineSqr(Ray ray, Vector3 point)
        {
            return (Vector3.Cross(ray.direction, point - ray.origin)).sqrMagnitude;
        }

        /// <summary>
        /// Picks the floor path point horizontally nearest to the node, ignoring height. An empty
        /// path yields Vector3.zero.
        /// </summary>
        Vector3 GetClosestToVerticalFloorPathPoint()
        {
            Ray vertical = new Ray(transform.position, Vector3.up);
            return BelongingLine()._floorPath
                .ToList()
                .OrderBy(point => DistancePointToLineSqr(vertical, point))
                .FirstOrDefault();
        }

        void NodeHeightCorrect()
        {
            if (ObjectUtil.IsNotNull(BelongingLine()._floorPath))
            {
                var points = BelongingLine()._floorPath.ToList();

                var index = points.IndexOf(GetClosestToVerticalFloorPathPoint());
                var nearestPoint = new Vector3();

                // The fallback runs when the chosen point is not in the list, as with an empty
                // path, where the zero default is absent. It logs, then takes the nearest point by
                // full 3D distance, leaving zero if the path is empty.
                if (index != -1)
                    nearestPoint = points.ElementAt(index);
                else
                {
                    Debug.LogError(string.Format("Point: {0:G9}, {1:G9}, {2:G9} not found",
                        this.transform.position.x,
                        this.transform.position.y,
                        this.transform.position.z));

                    _nearestPoint = Vector3.zero;
                    _distance = float.MaxValue;

                    foreach (var item in points)
                    {
                        if (Vector3.Distance(item, this.transform.position) < _distance)
                        {
                            _distance = Vector3.Distance(item, this.transform.position);
                            _nearestPoint = item;
                        }
                    }

                    nearestPoint = _nearestPoint;

                    Debug.LogError(string.Format("nearest point: {0:G9},{1:G9}, {2:G9}",
                        _nearestPoint.x,
                        _nearestPoint.y,
                        _nearestPoint.z));
                }

                // Snaps the node onto the floor point and stores that position in its settings.
                this.transform.position = nearestPoint;
                this.Nodepos = this.transform.position;
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // Draws _nearestPoint, which only the fallback branch of NodeHeightCorrect assigns.
            Gizmos.DrawSphere(_nearestPoint, 0.5f);
        }

        public void SizeSet()
        {
            float size = _injectedUISettings.nodeButtonSize;
            this._button.transform.localScale = new Vector3(size, size, size);
        }

        public void SetNodeUITransform()
        {
            // MoveUp runs before NodeHeightCorrect, so the button is placed from the position held
            // before snapping.
            MoveUp();
            NodeHeightCorrect();
            SizeSet();
        }

        public void SetNodeUIClickable(bool value)
        {
            _nodeButtonCollider.enabled = value;
        }

        private bool MouseInScreen
        {
            get
            {
                // Strict comparisons, so a mouse exactly on a screen edge counts as outside.
                return Input.mousePosition.x < Screen.width &&
                       Input.mousePosition.x > 0 &&
                       Input.mousePosition.y < Screen.height &&
                       Input.mousePosition.y > 0;
            }
        }

        private Vector3 mouseWorldPos = Vector3.zero;
        private void Update()
        {
            if (MouseInScreen)
            {
                // Only the last node of a line still being created shows the distance to the mouse
                // ground point.
                if (IsTheLast() && _lineManager._underInitCreationLine)
                {

                    if (_tmInputToEntitiesManager.RaycastFromMousePosition(ref mouseWorldPos, _lineManager.groundLayerMask))
                    {
                        // Example: a distance of 12.3456 gives comaPos 2, and the length 7 is
                        // greater than 5, so the text becomes "12.34 m".
                        _distanceToNextNode = Vector3.Distance(Nodepos, mouseWorldPos);

                        // Truncates to two decimals by finding a comma or dot decimal
                        // separator. If neither is found the index is -1, so the first
                        // two characters are kept; a value with fewer than two decimals keeps the
                        // previous text.
                        int comaPos = _distanceToNextNode.ToString().IndexOfAny(new[] { ',', '.' });
                        if (_distanceToNextNode.ToString().Length > (comaPos + 3))
                        {
                            _distanceDisplayText = _distanceToNextNode.ToString().Substring(0, comaPos + 3) + " m";
                        }
                    }
                    else
                    {
                        _distanceDisplayText = "Out of range";
                    }

                    // Writes into the shared canvas stored by DistancePanelInstantiate, which must
                    // already exist.
                    DistanceToNextNodeCanvasPrefab._distanceTextField.text = _distanceDisplayText;
                }
            }
        }

        /// <summary>
        /// The arguments map in order to Constructor's position, node id and owning line id.
        /// </summary>
        public class NodeFactory : Factory<Vector3, int, int, TmCircuitLineNode> { }
    }

    /// <summary>
    /// The per-node data written to XML, listed under circuitLineNode by TmCircuitLine.
    /// </summary>
    [System.Serializable]
    public class Settings
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("belongingLineId")]
        public int BelongingLineId { get; set; }

        [XmlElement("nodePos")]
        public Vector3 Nodepos { get; set; }

        [XmlElement("isPartOfLineRenderPath")]
        public bool IsPartOfLineRenderPath { get; set; }
    }
}
