using TellaDor.Services;
using Zenject;
using TellaDor.HUD;
using UnityEngine;
using VehicleDynamics;

/// <summary>
/// This script relocates user vehicle if click happens in minimap
/// </summary>
public class MinimapUserVehicleRelocation : MonoBehaviour
{
    /// <summary>
    /// Future layers map when get masks working good
    /// </summary>
    public LayerMask layerMask;
    /// <summary>
    /// Nearest point in road layer where the user clicks
    /// </summary>
    private Vector3 _nearestPoint;
    /// <summary>
    /// Point in road where vehicle will face
    /// </summary>
    private Vector3 _succesivePoint;
    /// <summary>
    /// Minimize Service Reference
    /// </summary>
    private IMiniMapService _minimapService = null;
    /// <summary>
    /// Traffic service
    /// </summary>
    private ITrafficService _trafficService = null;
    /// <summary>
    /// Vehicle spawner service
    /// </summary>
    private IVehicleSpawnerService _vehicleSpawnerService;
    /// <summary>
    /// Stays false until the traffic manager is available, so Update ignores clicks before the lane
    /// data can be searched.
    /// </summary>
    private bool isScriptReady = false;
    /// <summary>
    /// Minimap Camera Reference
    /// </summary>
    Camera _camera;
    /// <summary>
    /// ITS Manager Reference
    /// </summary>
    TSMainManager _iTSManager;
    /// <summary>
    /// Screen Offset GUI Service
    /// </summary>
    IGUIService _guiService = null;
    /// <summary>
    /// Monitor Offset with respect to origin
    /// </summary>
    Vector3 _offsetScreen;
    /// <summary>
    /// Mouse Position with respect to monitor canvas
    /// </summary>
    Vector3 _mousePosition;
    /// <summary>
    /// Built once in InitPopupMessage and reused for every request; only the message text changes
    /// per call.
    /// </summary>
    private PopUpData _pdata;
    private Vector3 _posRespawn;
    private Quaternion _rotRespwn;
    /// <summary>
    /// Infinite range, so any hit on the masked layers counts however far it is from the minimap
    /// camera.
    /// </summary>
    private float _maxDistance = Mathf.Infinity;
    /// <summary>
    /// Inject service reference from VehicleDataBinder
    /// </summary>
    public void Initialize(IMiniMapService minimapService, ITrafficService trafficService, IVehicleSpawnerService vehicleSpawnerService, IGUIService guiService)
    {
        _minimapService = minimapService;
        _trafficService = trafficService;
        _vehicleSpawnerService = vehicleSpawnerService;
        _guiService = guiService;
        // Needs at least two monitors in the GUI service; index 1 is the display holding the
        // minimap, and only its x offset is used.
        GetOffsetScreen(guiService);
        InitializeCamera();
        InitPopupMessage();

        // The traffic manager may start after this component, so either bind now or wait for the
        // ready event.
        if (_trafficService.IsServiceReady)
        {
            InitializeITs();
        }
        else
        {
            _trafficService.OnServiceReady += OnTrafficServiceReady;
        }
    }
    private void GetOffsetScreen(IGUIService guiService)
    {
        _offsetScreen = guiService.GetMonitors[1].m_localPosition.x * Vector3.right;
    }

    void InitializeITs()
    {
        _iTSManager = _trafficService.TsMainManager;
        isScriptReady = true;
    }
    void InitializeCamera()
    {
        _camera = _minimapService.MiniMap.MinimapCamera;
    }
    private void OnTrafficServiceReady(IService service)
    {
        // Unsubscribes first so the handler runs only once even if the event fires again.
        _trafficService.OnServiceReady -= OnTrafficServiceReady;
        InitializeITs();
    }
    
    void Update()
    {
        if (isScriptReady && Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButtonDown(0))
        {
            // Input.mousePosition spans the whole desktop; subtracting the second monitor's x
            // offset gives camera pixels. With an offset of 1920, a click at x 2000 becomes x 80.
            _mousePosition = Input.mousePosition - _offsetScreen;

            if (_camera.pixelRect.Contains(_mousePosition))
            {
                TryToRelocateUserVehicle(_mousePosition);
            }
        }
    }
    /// <summary>
    /// Try to relocate the user vehicle with a mouse click in the map layer
    /// </summary>
    /// <param name="mousePosition">Mouse position with respect to origin</param>
    void TryToRelocateUserVehicle(Vector3 mousePosition)
    {
        RaycastHit hit;

        // The clicked point itself is used as the spawn position; the lane search only supplies
        // the facing direction.
        if (Physics.Raycast(_camera.ScreenPointToRay(mousePosition), out hit, _maxDistance, layerMask))
        {
            string info = string.Empty;
            FindNearestPoint(hit.point, ref info);

            //Calculate the forward rotation for the vehicle
            Vector3 direction = _succesivePoint - _nearestPoint;
            // If the nearest point and its successor coincide, the direction is zero and
            // LookRotation yields identity.
            Quaternion forwardRotation = Quaternion.LookRotation(direction.normalized);
            RequestRelocateVehicle(hit.point, forwardRotation, "Locution_2057");

        }
    }
    /// <summary>
    /// Finds the nearest point in the road where to relocate the vehicle which is clicked
    /// </summary>
    void FindNearestPoint(Vector3 point, ref string info)
    {
        float minDistance = Mathf.Infinity;

        for (int i = 0; i < _iTSManager.lanes.Length; i++)
        {
            TSLaneInfo lane = _iTSManager.lanes[i];

            if (IsAPedestrianLane(lane))
            {
                continue;
            }


            // Each middle point is paired with the next point along the lane, and the last one
            // with the lane end, so the pair always gives the travel direction.
            for (int j = 0; j < lane.middlePoints.Count; j++)
            {
                float distance = Vector3.Distance(lane.middlePoints[j], point);


                if (j < lane.middlePoints.Count - 1)
                {
                    CompareDistances(distance, ref minDistance, lane.middlePoints[j], lane.middlePoints[j + 1]);
                }
                else
                {
                    CompareDistances(distance, ref minDistance, lane.middlePoints[j], lane.EndPoint);
                }
            }


            float start = Vector3.Distance(lane.StartingPoint, point);
            // Assumes every non-pedestrian lane has at least one middle point; an empty list
            // throws here.
            CompareDistances(start, ref minDistance, lane.StartingPoint, lane.middlePoints[0]);


            float end = Vector3.Distance(lane.EndPoint, point);
            // The lane end is a candidate only when a connector exists to supply the next point,
            // and that connector's first middle point is used.
            if (lane.connectors.Length != 0)
            {
                CompareDistances(end, ref minDistance, lane.EndPoint, lane.connectors[0].middlePoints[0]);
            }
        }
    }
    private bool IsAPedestrianLane(TSLaneInfo lane)
    {
        // vehicleType is a flag set, so any lane that allows pedestrians is skipped, even if
        // vehicles share it.
        return (TSLaneInfo.VehicleType.Pedestrians & lane.vehicleType) > 0;
    }
    /// <summary>
    /// Compares this point with candidates
    /// </summary>
    void CompareDistances(float d1, ref float d2, Vector3 p1, Vector3 p2)
    {
        // Strict comparison keeps the first candidate found when distances tie.
        if (d1 < d2)
        {
            _nearestPoint = p1;
            _succesivePoint = p2;
            d2 = d1;
        }
    }
    private void InitPopupMessage()
    {
        _pdata = ScriptableObject.CreateInstance<PopUpData>();
        _pdata.title = "Locution_0045";
        _pdata.closeAt = 5f;
        _pdata.hideScreenOnShow = false;
        _pdata.autoClose = true;
        // The button layout code is interpreted by the popup prefab; CloseFunction handles the
        // ACCEPT and CANCEL signals.
        _pdata.buttons = 3;
        // On auto-close after 5 seconds the popup reports CANCEL, so no relocation happens without
        // an explicit accept.
        _pdata.defaultButtonSignal = "CANCEL";
    }

    public void RequestRelocateVehicle(Vector3 pos, Quaternion rot, string message)
    {
        // Stored so the popup callback, which runs later, spawns at the values from this request;
        // a newer request overwrites them.
        _posRespawn = pos;
        _rotRespwn = rot;
        _pdata.message = message;
        _guiService.ShowPopup(_pdata, "DefaultBlockPopupPrefab", CloseFunction);
    }

    private bool CloseFunction(string val)
    {
        switch (val)
        {
            case "ACCEPT":
                // Spawning goes through the network request, so the server decides the relocation
                // rather than this client.
                _vehicleSpawnerService.NetRequestSpawnAt(_posRespawn, _rotRespwn);
                // Returns true only for CANCEL; ACCEPT and unknown signals return false, and the
                // popup service interprets that result.
                return false;
            case "CANCEL":
                return true;
            default:
                return false;
        }

    }


}
