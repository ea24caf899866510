using Assets.tellador.CommonTools.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-vehicle HUD settings asset. All fields are set in the Inspector and exposed read-only,
/// except the panel entries, which are editable through Add and Remove.
/// </summary>
[Serializable]
public class HUDVehicleData : ScriptableObject
{
    [SerializeField]
    private int _multiplier;
    public int multiplier
    {
        get { return _multiplier; }
    }
    [SerializeField]
    private bool _keepGasolineAngleInBounds;

    public bool keepGasolineAngleInBounds
    {
        get { return _keepGasolineAngleInBounds; }
    }

    [SerializeField]
    private bool _keepHeatAngleInBounds;
    public bool keepHeatAngleInBounds
    {
        get { return _keepHeatAngleInBounds; }
    }

    [SerializeField]
    private bool _keepEconometerAngleInBounds;
    public bool keepEconometerAngleInBounds
    {
        get { return _keepEconometerAngleInBounds; }
    }

    [SerializeField]
    private bool _keepElectricBatteryAngleInBounds;

    public bool keepElectricBatteryAngleInBounds
    {
        get { return _keepElectricBatteryAngleInBounds; }
    }

    [SerializeField]
    private GameObject _instructorEventsPanel;

    public GameObject instructorEventsPanel
    {
        get { return _instructorEventsPanel; }
    }

    [SerializeField]
    private GameObject _telemetryPanel;

    public GameObject telemetryPanel
    {
        get { return _telemetryPanel; }
    }

    [SerializeField]
    private int _steeringWheel;
    public int steeringWheel
    {
        get { return _steeringWheel; }
    }

    [SerializeField]
    private GameObject _pivotDashboardVR;
    public GameObject pivotDashboardVR
    {
        get { return _pivotDashboardVR; }
    }

    /// <summary>
    /// -1 is the default when no touch screen dashboard index has been set for the vehicle.
    /// </summary>
    [SerializeField]
    private int _touchScreenDashboardIndex = -1;
    public int TouchScreenDashboardIndex
    {
        get { return _touchScreenDashboardIndex; }
    }

    [SerializeField]
    private GameObject _additionalIGPanel;
    public GameObject AdditionalIGPanel
    {
        get { return _additionalIGPanel; }
    }

    //Variables para "lo que estoy viendo"

    [SerializeField]
    private bool _lOGear;
    public bool logear
    {
        get { return _lOGear; }
    }

    [SerializeField]
    private bool _lOPreviousGear;
    public bool loPreviousGear
    {
        get { return _lOPreviousGear; }
    }

    public enum PanelType
    {
        DASHBOARD,
        DASHBOARD2,
        DASHBOARD3,
        DASHBOARD_VR,
        INCLINOMETER,
        KEYPAD_HW,
        REARGEAR_CAMERA,
        AIRCONDITIONING
    }

    [SerializeField]
    public Dictionary<PanelType, PanelClass> IntStringMap;
    

    [Serializable]
    public class SerializeDictionary : SerializeDictionary<PanelType, PanelClass> { }

    /// <summary>
    /// Diccionario de paneles, clave el tipo de panel
    /// </summary>
    [SerializeField]
    [HideInInspector]
    SerializeDictionary _panels = new SerializeDictionary();
    /// <summary>
    /// Read-only access to the panel map. Entries are changed through Add and Remove, so each panel
    /// type appears at most once.
    /// </summary>
    public SerializeDictionary<PanelType, PanelClass> Panels { get { return _panels; } }

    /// <summary>
    /// Clase que definirá las propiedades de cada panel
    /// </summary>
    [Serializable]
    public class PanelClass
    {
        [SerializeField]
        GameObject _panel;
        public GameObject Panel { get { return _panel; } set { _panel = value; } }

        /// <summary>
        /// Este panel está (o no) visible en el panel de posición.
        /// </summary>
        [SerializeField]
        bool _showInDynamicTelemetryPanel;
        public bool ShowInDynamicTelemetryPanel { get { return _showInDynamicTelemetryPanel; } set { _showInDynamicTelemetryPanel = value; } }

        [SerializeField]
        string _locutionTitle;
        public string LocutionTitle { get { return _locutionTitle; } set { _locutionTitle = value; } }

        /// <summary>
        /// Este panel estará (o no) visible en la pantalla de IG.
        /// </summary>
        [SerializeField]
        bool _showInGameScreen;
        public bool ShowInGameScreen { get { return _showInGameScreen; } set { _showInGameScreen = value; } }

        /// <summary>
        /// Posición del panel. NOTA! Esta posición es local respecto a su canvas, pasado por el IS.
        /// </summary>
        [SerializeField]
        Vector3 _localPosition;
        public Vector3 LocalPosition { get { return _localPosition; } set { _localPosition = value; } }

        /// <summary>
        /// Escala del panel. Funciona de forma relativa. Si tiene 2, aumentará de tamaño un 200%
        /// </summary>
        [SerializeField]
        Vector3 _localScale;
        /// <summary>
        /// The scale is relative. For example, (2,2,2) draws the panel at 200% of its size, and
        /// (1,1,1) keeps it unchanged.
        /// </summary>
        public Vector3 LocalScale { get { return _localScale; } set { _localScale = value; } }

        /// <summary>
        /// Si esta a true, permite dejar de forzar la posicion y la escala del objeto, dandole libertad al usuario o a otros sistemas para que puedan ajustarlo a su gusto y que se mantengan, por defecto siempre se le aplica la escala y la posicion que le indique el 
        /// IS (por defecto es false).
        /// </summary>
        [SerializeField]
        bool _overrideAutomaticSystem;
        /// <summary>
        /// When true, the stored position and scale stop being forced, so changes made by the user
        /// or by other systems are kept.
        /// </summary>
        public bool OverrideAutomaticSystem { get { return _overrideAutomaticSystem; } set { _overrideAutomaticSystem = value; } }

        /// <summary>
        /// Si esta a true, significa que el panel es interactuable mediante leap motion (por defecto, false)
        /// </summary>
        [SerializeField]
        bool _isLeapInteractable;
        public bool IsLeapInteractable { get { return _isLeapInteractable; } set { _isLeapInteractable = value; } }
    }

    /// <summary>
    /// Starts with empty entries for DASHBOARD and DASHBOARD_VR only. Any other panel type must be
    /// added before it can be looked up.
    /// </summary>
    [SerializeField]
    public Dictionary<PanelType, PanelClass> EnumObjectLookup = new Dictionary<PanelType, PanelClass>()
    {
        {PanelType.DASHBOARD, new PanelClass() },
        {PanelType.DASHBOARD_VR, new PanelClass() }
    };

    /// <summary>
    /// Monitor donde estarán las cámaras para el fork
    /// </summary>
    [SerializeField]
    int _forkMiniCameraMonitorIndex;
    public int ForkMiniCameraMonitorIndex { get { return _forkMiniCameraMonitorIndex; } }

    [SerializeField]
    GameObject _inGameScreenVR;
    public GameObject InGameScreenVR { get { return _inGameScreenVR; } }

    /// <summary>
    /// Determina si hay alguna posición concreta para el origen de nube de tierra
    /// </summary>
    public Vector3 _dustCloudOffset;

    /// <summary>
    /// Quién es el padre Dust Cloud
    /// </summary>
    public DustCloudParent _dustCloudParent;

    /// <summary>
    /// Chooses which object the dust cloud is parented to. _dustCloudOffset is applied relative to
    /// that parent.
    /// </summary>
    public enum DustCloudParent
    {
        vehicle,
        drivingCameraPivot
    }

    /// <summary>
    /// Añade a la clase un nuevo panel. Se incluyen también los que se sobreescribirán porque van cambiando entre en ejecución
    /// </summary>
    /// <param name="key">Tipo de panel</param>
    public void Add(PanelType key)
    {
        // Adding a key that already exists does nothing, so an existing PanelClass and its
        // settings are never replaced.
        if (!Panels.ContainsKey(key))
        {
            Panels.Add(key, new PanelClass());
        }
    }

    /// <summary>
    /// Elimina del diccionario el panel indicado por el usuario, si existiera
    /// </summary>
    /// <param name="key">Tipo de panel</param>
    public void Remove(PanelType key)
    {
        // Removing a key that is not present does nothing, so no exception is thrown.
        if (Panels.ContainsKey(key))
        {
            Panels.Remove(key);
        }
    }
}
