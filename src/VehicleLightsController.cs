/*
 * Runs the lamps of the main vehicle and its trailers. When the scene flow calls
 * InitializeInScene, setup waits for the vehicle service, instantiates a lights prefab for the
 * main vehicle and for each trailer, and parents each prefab under its vehicle. It then registers
 * one VehicleLight per LightID in _lights, built from the light arrays of all descriptors
 * together. Each light gets a condition delegate (an input button gated by ignition, or a brake,
 * reverse, key or rotary check) and a set method; InitLights calls DoSetMethod(true) once, and
 * Update calls DoSetMethod(false) every frame. Blinker coroutines are tracked per LightID so they
 * can be stopped, and the rotary light also drives a "Rotate" bool on the vehicle's Animator.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

/// <summary>
/// Initialize from IInitializable is left empty; the real setup starts from the orchestrator's
/// InitializeInScene callback.
/// </summary>
public class VehicleLightsController : MonoBehaviour, IVehicleLightsController, IInitializable,TellaDor.Services.IInitializeInScene
{
    [Inject]
    private IVehicleFactoryService vehicleFactoryService;
    [Inject]
    private TellaDor.Services.ICoroutineService coroutineService;
    [Inject]
    private IVehicleService vehicleService;
    [Inject]
    private TellaDor.Services.IInputService inputService;

    /// <summary>
    /// Dynamics of the main vehicle, the source of the gearbox, ignition, brakes and input
    /// components read in InitializeLights.
    /// </summary>
    private IVehicle vehicleQuery = null;
    /// <summary>
    /// Dynamics of the last trailer only; earlier trailers give no input component.
    /// </summary>
    private IVehicle lastTrailerQuery = null;

    private IGearbox gearboxMainVehicle;
    private IVehicleBrakes brakesMainVehicle;
    private IIgnitionController ignitionMainVehicle;

    /// <summary>
    /// Holds the IVehicleInput of the main vehicle and of the last trailer when they exist;
    /// IsBraking switches to a raw axis check when this list is empty.
    /// </summary>
    private List<IVehicleInput> vehicleInputs = new List<IVehicleInput>();

    /// <summary>
    /// The main vehicle's descriptor comes first, then trailer descriptors in trailer order; blink
    /// timing is always read from index 0.
    /// </summary>
    private List<VehicleLightsDescriptor> _descriptors = new List<VehicleLightsDescriptor>();

    /// <summary>
    /// Null when the factory gives no lights prefab; in that case no lights are registered, but
    /// IsReady is still raised.
    /// </summary>
    private VehicleLightsDescriptor _vehicleLights = null;

    /// <summary>
    /// Only lights in this map are updated each frame; Emergency, Rotary, RearGear and CabinLight
    /// can be missing, depending on the vehicle.
    /// </summary>
    private Dictionary<LightID, VehicleLight> _lights = new Dictionary<LightID, VehicleLight>();

    /// <summary>
    /// Entries are added with Dictionary.Add, which throws on an existing key, and are removed
    /// through StopBlink.
    /// </summary>
    private Dictionary<LightID, IEnumerator<float>> blinkCoroutines = new Dictionary<LightID, IEnumerator<float>>();

    public event Action OnReady;

    public bool IsReady { get; private set; }

    private Animator _animator;

    /// <summary>
    /// Input action id of the rotary light, used both as the LightID.Rotary key and in its
    /// GetButton check.
    /// </summary>
    const int RotaryActionName = 447;

    /// <summary>
    /// Set when any descriptor asks for an automatic rotary light; nothing in this class sets it
    /// back to false.
    /// </summary>
    bool _automaticRotaryLight;

    public void Initialize()
    {
    }

    /// <summary>
    /// Zenject calls [Inject] methods after field injection, so the services above are already set
    /// when this registers with the scene flow.
    /// </summary>
    [Inject]
	void Init(TellaDor.Services.IOrchestrator o)
	{
		SubscribeToFlow(o);
    }

    /// <summary>
    /// Behaves like an enum: the private constructor means the static instances below are the only
    /// LightIDs, each holding its input action id.
    /// </summary>
    public class LightID
    {
        private LightID(int inputAction)
        {
            this.inputAction = inputAction;
        }
        public static LightID SideLight = new LightID((int)eActionID.sm_UZPLighting_LIGHT_AbbendlichterEin); //8
        public static LightID DippedBeam = new LightID((int)eActionID.sm_UZPLighting_LIGHT_AbblendlichtEin); //9
        public static LightID FullBeam = new LightID((int)eActionID.sm_UZPLighting_LIGHT_FernlichtEin); //10
        public static LightID FrontFog = new LightID((int)eActionID.sm_UZPLighting_LIGHT_NebelScheinwEin); //13
        public static LightID RearFog = new LightID((int)eActionID.sm_UZPLighting_LIGHT_NebelSchlussleuchteEin); //14
        public static LightID LeftBlinker = new LightID((int)eActionID.sm_UZPLighting_MISC_FahrtrichtungslichtLinksEin); //11
        public static LightID RightBlinker = new LightID((int)eActionID.sm_UZPLighting_MISC_FahrtrichtungslichtRechtsEin); //12
        public static LightID Warning = new LightID((int)eActionID.sm_UZPLighting_LIGHT_WarnblinkleuchtenEin); //7
        public static LightID Brake = new LightID((int)eActionID.sm_UZPLighting_BRAKE_BremslichtEin); //0
        public static LightID RearGear = new LightID((int)eActionID.sm_UZPLighting_GEAR_RearGearLights); //53
        public static LightID Emergency = new LightID((int)eActionID.sm_UZPLighting_MISC_NotlichtEin); //247
        public static LightID Rotary = new LightID(RotaryActionName); //447
        public static LightID LightBurst = new LightID((int)eActionID.sm_UZPLighting_FLASH_Lichthupe1s);//267
        public static LightID FrontWorkLight = new LightID((int)eActionID.sm_UZPLighting_WORK_FrontWorkLightEin); //448
        public static LightID BackWorkLight = new LightID((int)eActionID.sm_UZPLighting_WORK_BackWorkLightEin); //449
        public static LightID CabinLight = new LightID((int)eActionID.sm_UZPLighting_IN_CabinLightEin); //30

        private int inputAction;

        public int InputAction
        {
            get { return inputAction; }
            set { inputAction = value; }
        }
        /// <summary>
        /// Any object that is not a LightID is rejected first; otherwise object reference equality
        /// decides, so each static instance matches only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is LightID))
                return false;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return inputAction;   
        }
    }

    /// <summary>
    /// Returns false for a light that is not registered, for example Rotary on a vehicle without
    /// rotating lights.
    /// </summary>
    public bool GetLightStatus(LightID lightID)
    {
        if (_lights.ContainsKey(lightID))
        {
            return _lights[lightID].CurrentStatus;
        }

        return false;
    }

    /// <summary>
    /// Does nothing for ids that are not registered in _lights.
    /// </summary>
    public void SetLightEnabled(LightID lightID, bool IsEnabled)
    {
        if (_lights.ContainsKey(lightID))
        {
           _lights[lightID].SetEnable(IsEnabled);
        }
    }

    /// <summary>
    /// Takes null when the service was already ready, or the service itself when raised by
    /// OnServiceReady; a non-null argument means this ran from the event, so it removes its own
    /// handler. With no main vehicle it returns before IsReady is set.
    /// </summary>
    void InitializeLights(TellaDor.Services.IService service)
    {
		if (ObjectUtil.IsNotNull(service))
		{
			vehicleService.OnServiceReady -= InitializeLights;
		}
		if (vehicleService.MainVehicle == null) { return; }

		// OnSpawn syncs the rotate animation again after each spawn; OnDestroy removes this
		// handler.
		vehicleService.OnCompletedSpawn += OnSpawn;
		vehicleQuery = vehicleService.MainVehicle.Dynamics;

        var component = vehicleQuery.GetInteriorComponent<IVehicleInput>();
        if (component != null)
        {
          vehicleInputs.Add(component);  
        }
       

        // Any of these can be null: RearGear and CabinLight are only registered when gearbox and
        // ignition exist, and null ignition counts as switched on in the conditions.
        gearboxMainVehicle = vehicleQuery.GetInteriorComponent<IGearbox>();
        ignitionMainVehicle = vehicleQuery.GetInteriorComponent<IIgnitionController>();
        brakesMainVehicle = vehicleQuery.GetInteriorComponent<IVehicleBrakes>();

        // Must run first, because CheckAutomaticRotaryLight, LoadRenderer and AllLightsOfType all
        // read the _descriptors list it fills.
        InstantiateLightsPrefabs();

        CheckAutomaticRotaryLight();

        if (_vehicleLights != null)
        {
            InitLights();
            // Runs after InitLights so that its status check can find Rotary in _lights.
            PositionRotatingLights();
            PositionHandlebarLights();
            SubscribeToInput();
        }

        IsReady = true;
        if (OnReady != null)
            OnReady();
    }

    /// <summary>
    /// Stops at the first descriptor that has AutomaticRotaryLight set.
    /// </summary>
    void CheckAutomaticRotaryLight()
    {
        for (int i = 0; i < _descriptors.Count; i++)
        {
            if (_descriptors[i].AutomaticRotaryLight)
            {
                _automaticRotaryLight = true;
                return;
            }
        }
    }

	void OnSpawn()
    {

        CheckInputAndRotatingLightStatus();
    }

    /// <summary>
    /// Replaces _descriptors with a new list. Trailers are handled only when the main vehicle has a
    /// lights prefab, and TrailerFactories is indexed in step with Trailers.
    /// </summary>
    private void InstantiateLightsPrefabs()
    {

        _descriptors = new List<VehicleLightsDescriptor>();

        _vehicleLights = vehicleFactoryService.MotorVehicleFactory.InstantiateLights();

        if (_vehicleLights != null)
        {
            // If the model has a LightsPrefabParentDescriptor, the prefab goes under its
            // LightsPrefabParent with local position and rotation reset; otherwise it is added
            // straight to the vehicle.
            var lightsPrefabParentDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<LightsPrefabParentDescriptor>();
            var vehicleMeshDesc = vehicleService.MainVehicle.Model3D.GetComponent<VehicleMeshDescriptor>();

            if (lightsPrefabParentDescriptor != null)
            {
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(lightsPrefabParentDescriptor.LightsPrefabParent, _vehicleLights.transform);
            }
            else
            {
                vehicleService.MainVehicle.AddChild(_vehicleLights.transform);
            }
          
            _vehicleLights.Vehicle = vehicleMeshDesc;
            _descriptors.Add(_vehicleLights);

            var numTrailers = vehicleService.Trailers.Length;

            if (numTrailers < 1)
            {
                return;
            }
           
            // A trailer whose factory gives no lights is skipped, so descriptor positions after
            // index 0 need not match trailer indices.
            for (int i = 0; i < vehicleService.Trailers.Length; i++)
            {
                var lights = vehicleFactoryService.TrailerFactories[i].InstantiateLights();
                if (ObjectUtil.IsNotNull(lights))
                {
                    vehicleService.Trailers[i].AddChild(lights.transform);
                    lights.Vehicle = vehicleService.Trailers[i].Model3D.GetComponent<VehicleMeshDescriptor>();
                    _descriptors.Add(lights);
                }
            }

            // Uses the last trailer, for example index 2 when there are three trailers.
            lastTrailerQuery = vehicleService.Trailers[numTrailers - 1].Dynamics;

            var component = lastTrailerQuery.GetInteriorComponent<IVehicleInput>();
            if (component != null)
            {
               vehicleInputs.Add(component);
            }
        }
    }

    /// <summary>
    /// Moves each rotating light into the container at the same index, but only when both counts
    /// are equal; for example, 2 containers and 3 lights log one warning per container and move
    /// nothing. Null containers are skipped with a warning. Then Rotate is reset to false and
    /// synced to the current rotary status.
    /// </summary>
    private void PositionRotatingLights()
    {
        var selectionRotatingLights = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRotatingLightContainerDescriptor>();
        if (ObjectUtil.IsNotNull(selectionRotatingLights))
        {
            var cont = selectionRotatingLights.selectionRotatingLightContainers;
            for(int i=0; i<cont.Count;i++)
            {
                if(ObjectUtil.IsNull(cont[i]))
                    Debug.LogWarning("Rotary container is missing: " + i);
                else if(cont.Count!=_vehicleLights.RotatingLights.Length)
                    Debug.LogWarning("VehicleLightsDescriptor" + _vehicleLights.RotatingLights.Length + " lenght and SelectionRotatingLightContainerDescriptor "+cont.Count+" length is different.");
                else
                {
                    _vehicleLights.RotatingLights[i].transform.SetParent(cont[i]);
                    _vehicleLights.RotatingLights[i].transform.localPosition = Vector3.zero;
                }
            }

            _animator = vehicleService.MainVehicle.GetComponentInVehicle<Animator>();

            if (_animator)
            {
                _animator.SetBool("Rotate", false);
            }
            else
            {
                Debug.LogWarning("Animator is null in " + vehicleService.MainVehicle.Id);
            }

            CheckInputAndRotatingLightStatus();
        }
    }

    private void PositionHandlebarLights()
    {
        // Method groups are passed as delegates, not their results; VehicleLightsUtils decides
        // when to call them.
        Func<HandlebarDescriptor> vehicleDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<HandlebarDescriptor>;

        Func<HandlebarElementsDescriptor> lightElementDescriptor = _vehicleLights.GetComponent<HandlebarElementsDescriptor>;

        VehicleLightsUtils.PositionHandlebarLights(vehicleDescriptor, lightElementDescriptor);
    }
    private void SubscribeToInput()
    {
    }
    private void OnRotaryInputPressed(InputEventData obj)
    {
        AnimateRotatingLights(true);
    }
    private void OnRotaryInputReleased(InputEventData obj)
    {
        AnimateRotatingLights(false);
    }

    /// <summary>
    /// Syncs the animator with the current rotary state; does nothing when Rotary is not
    /// registered.
    /// </summary>
    private void CheckInputAndRotatingLightStatus()
    {
        if (_lights.ContainsKey(LightID.Rotary))
        {
            var rotatingLightStatus = GetLightStatus(LightID.Rotary);

            AnimateRotatingLights(rotatingLightStatus);
        }
    }

    /// <summary>
    /// Writes Rotate only when it differs from the animator's current value, and does nothing
    /// without an animator.
    /// </summary>
    private void AnimateRotatingLights(bool status)
    {
        if (_animator != null)
        {

            if (_animator.GetBool("Rotate") != status)
            {
                _animator.SetBool("Rotate", status);
            }
        }
    }

    /// <summary>
    /// Rebuilds _lights from scratch. Each VehicleLight gets its id, a suffix string, the renderers
    /// of every vehicle, its on-condition, its set method, and the matching lights gathered from
    /// every descriptor.
    /// </summary>
    private void InitLights()
    {
        var renderers = LoadRenderer();

        _lights.Clear();

        _lights.Add(LightID.SideLight, new VehicleLight(LightID.SideLight, "_Position", renderers, CreateTurnOnLightCondition(LightID.SideLight.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.SideLight)));
        _lights.Add(LightID.DippedBeam, new VehicleLight(LightID.DippedBeam, "_Dips", renderers, CreateTurnOnLightCondition(LightID.DippedBeam.InputAction), SetLightsDefaultBehaviour, AllLightsOfType(LightID.DippedBeam)));
        _lights.Add(LightID.FullBeam,   new VehicleLight(LightID.FullBeam, "_Beams", renderers, CreateTurnOnLightCondition(LightID.FullBeam.InputAction), SetLightsDefaultBehaviour,AllLightsOfType(LightID.FullBeam)));
        // Stored under its own LightBurst key and its own input condition, but built with the
        // FullBeam id, the "_Beams" suffix and the full-beam lights, with SetLightBurst as its set
        // method.
        _lights.Add(LightID.LightBurst, new VehicleLight(LightID.FullBeam, "_Beams", renderers, CreateTurnOnLightCondition(LightID.LightBurst.InputAction),SetLightBurst,AllLightsOfType(LightID.FullBeam)));
        _lights.Add(LightID.FrontFog,   new VehicleLight(LightID.FrontFog, "_FFog", renderers, CreateTurnOnLightCondition(LightID.FrontFog.InputAction), SetLightsDefaultBehaviour,AllLightsOfType(LightID.FrontFog)));
        _lights.Add(LightID.RearFog,    new VehicleLight(LightID.RearFog, "_BFog", renderers, CreateTurnOnLightCondition(LightID.RearFog.InputAction), SetLightsDefaultBehaviour,AllLightsOfType(LightID.RearFog)));

        _lights.Add(LightID.LeftBlinker,  new VehicleLight(LightID.LeftBlinker, "_LBlinker", renderers, CreateTurnOnLightCondition(LightID.LeftBlinker.InputAction), SetBlinker,AllLightsOfType(LightID.LeftBlinker)));
        _lights.Add(LightID.RightBlinker, new VehicleLight(LightID.RightBlinker, "_RBlinker", renderers, CreateTurnOnLightCondition(LightID.RightBlinker.InputAction), SetBlinker,AllLightsOfType(LightID.RightBlinker)));
        // Warning gets an empty suffix, and AllLightsOfType finds no lights for it; its set
        // method, SetWarnings, drives both blinkers instead.
        _lights.Add(LightID.Warning, new VehicleLight(LightID.Warning, "", renderers, CreateTurnOnLightCondition(LightID.Warning.InputAction), SetWarnings,AllLightsOfType(LightID.Warning)));

        // Brake uses IsBraking rather than a button, so it is not gated by ignition.
        _lights.Add(LightID.Brake,    new VehicleLight(LightID.Brake, "_Brakes", renderers, IsBraking, SetLightsDefaultBehaviour,AllLightsOfType(LightID.Brake)));
        _lights.Add(LightID.FrontWorkLight,    new VehicleLight(LightID.FrontWorkLight, "_B", renderers, CreateTurnOnLightCondition(LightID.FrontWorkLight.InputAction), SetLightsDefaultBehaviour,AllLightsOfType(LightID.FrontWorkLight)));
        _lights.Add(LightID.BackWorkLight,    new VehicleLight(LightID.BackWorkLight, "_G", renderers, CreateTurnOnLightCondition(LightID.BackWorkLight.InputAction), SetLightsDefaultBehaviour,AllLightsOfType(LightID.BackWorkLight)));

        // Emergency and Rotary are only stored when the main vehicle's own array is non-empty,
        // although their light lists are collected from all descriptors.
        CheckAndAdd(LightID.Emergency, new VehicleLight(LightID.Emergency, "_Emergency", renderers, CreateTurnOnLightCondition(LightID.Emergency.InputAction), SetBlinker,AllLightsOfType(LightID.Emergency)), _vehicleLights.RearEmergencyLights);
        CheckAndAdd(LightID.Rotary, new VehicleLight(LightID.Rotary, "_R", renderers, RotaryLightEnabled, SetLightsDefaultBehaviour,AllLightsOfType(LightID.Rotary)), _vehicleLights.RotatingLights);
       
        if (gearboxMainVehicle != null)       
           _lights.Add(LightID.RearGear, new VehicleLight(LightID.RearGear, "_BackGear", renderers, IsReversing, SetLightsDefaultBehaviour,AllLightsOfType(LightID.RearGear)));
        
        if (ignitionMainVehicle != null)
           _lights.Add(LightID.CabinLight, new VehicleLight(LightID.CabinLight, "_Cabin", renderers, IsKeyOn, SetLightsDefaultBehaviour,AllLightsOfType(LightID.CabinLight)));
   
        // Gives every registered light one pass with DoSetMethod(true) right after registration.
        foreach (var light in _lights.Values)
        {
            light.DoSetMethod(true);
        }
    }

    /// <summary>
    /// Also drives the rotate animation on every check, as a side effect of evaluating the
    /// condition. Automatic mode turns on with ignition On or Drive; otherwise the rotary button
    /// must be held and the ignition must not be Off. Without an ignition controller both count
    /// the ignition as on, as the other light conditions do.
    /// </summary>
    private bool RotaryLightEnabled()
    {
        bool rotaryLightEnabled = false;

        if (_automaticRotaryLight == true)
        {
            rotaryLightEnabled = ignitionMainVehicle == null || ignitionMainVehicle.Status == IgnitionState.On || ignitionMainVehicle.Status == IgnitionState.Drive;
        }
        else
        {
            rotaryLightEnabled = inputService.GetButton(LightID.Rotary.InputAction) && (ignitionMainVehicle == null || ignitionMainVehicle.Status != IgnitionState.Off);
        }
        
        AnimateRotatingLights(rotaryLightEnabled);

        return rotaryLightEnabled;
    }

    /// <summary>
    /// A manual gearbox counts as reversing at any negative gear; an automatic one only in mode R.
    /// Registered only when a gearbox exists.
    /// </summary>
    private bool IsReversing()
    {
        if (gearboxMainVehicle.IsManual())
        {
            return gearboxMainVehicle.Gear() < 0;
        }
        else
        {
            return gearboxMainVehicle.GetAutomaticMode() == GearboxAutomaticGear.R;
        }
    }

    /// <summary>
    /// Captures actionId in a closure. Every call here uses the default, so each button light also
    /// needs the ignition to be missing or not Off, e.g. a pressed FullBeam button with Status Off
    /// gives false.
    /// </summary>
    private Func<bool> CreateTurnOnLightCondition(int actionId, bool needsKeyContact = true)
    {
        if (!needsKeyContact)
        {
            return () => inputService.GetButton(actionId);
        }

        return () => (ignitionMainVehicle == null || ignitionMainVehicle.Status!=IgnitionState.Off) && inputService.GetButton(actionId);
    }

    /// <summary>
    /// Checks KeyStatus rather than Status; registered only when an ignition controller exists.
    /// </summary>
    private bool IsKeyOn()
    {
        return !(ignitionMainVehicle.KeyStatus == IgnitionState.Off);
    }

    /// <summary>
    /// One renderer per descriptor, in descriptor order; each descriptor's Vehicle must already be
    /// set by InstantiateLightsPrefabs.
    /// </summary>
    List<SkinnedMeshRenderer> LoadRenderer()
    {

        var renderers = new List<SkinnedMeshRenderer>();

        foreach (var desc in _descriptors)
        {
            renderers.Add(desc.Vehicle.mainSkinnedMesh);
        }

        return renderers;
    }

    /// <summary>
    /// The VehicleLight is built by the caller either way, but it is stored only when the array is
    /// non-null and non-empty.
    /// </summary>
    void CheckAndAdd(LightID lightId, VehicleLight vehicleLight, Light[] lightDescriptor)
    {
        if (ObjectUtil.IsNotNull(lightDescriptor) && lightDescriptor.Length > 0)
        {
            _lights.Add(lightId, vehicleLight);
        }
    }

    /// <summary>
    /// With inputs, braking is any input braking that is not a hidden brake, or either brake value
    /// above 0.05 (0.06 on the front is enough). Without inputs, input axis 0 above 0.1 counts as
    /// braking.
    /// </summary>
    bool IsBraking()
    {
        if (vehicleInputs.Count > 0)
        {
            bool isBraking = vehicleInputs.Any(input => input.IsBraking() && !input.IsHiddenBrake());

            return isBraking || brakesMainVehicle.FrontBrake > 0.05 || brakesMainVehicle.RearBrake > 0.05;

        }
        else
        {
            return inputService.GetAxis(0) > 0.1f;
        }
    }

    /// <summary>
    /// Joins the matching arrays of every descriptor in order, e.g. main then trailer blinkers. Ids
    /// with no branch here, Warning and LightBurst, give an empty list. AddRange throws on a null
    /// array, so each matched array must exist.
    /// </summary>
    private List<Light> AllLightsOfType(LightID lightType)
    {
        var lights = new List<Light>();

        foreach (var light in _descriptors)
        {
            if (lightType.Equals(LightID.SideLight))
                lights.AddRange(light.PositionLights);

            if (lightType.Equals(LightID.DippedBeam))
                lights.AddRange(light.BeamLights);

            if (lightType.Equals(LightID.FullBeam))
                lights.AddRange(light.FullBeamLights);

            if (lightType.Equals(LightID.FrontFog))
                lights.AddRange(light.FrontFogLights);

            if (lightType.Equals(LightID.RearFog))
                lights.AddRange(light.RearFogLights);

            if (lightType.Equals(LightID.LeftBlinker))
                lights.AddRange(light.LeftBlinkerLights);

            if (lightType.Equals(LightID.RightBlinker))
                lights.AddRange(light.RightBlinkerLights);

            if (lightType.Equals(LightID.Brake))
                lights.AddRange(light.BrakeLights);

            if (lightType.Equals(LightID.RearGear))
                lights.AddRange(light.RearGearLights);

            if (lightType.Equals(LightID.CabinLight))
                lights.AddRange(light.CabinLights);

            if (lightType.Equals(LightID.Emergency))
                lights.AddRange(light.RearEmergencyLights);

            if (lightType.Equals(LightID.Rotary))
                lights.AddRange(light.RotatingLights);
            if (lightType.Equals(LightID.FrontWorkLight))
                lights.AddRange(light.FrontWorkLights);
            if (lightType.Equals(LightID.BackWorkLight))
                lights.AddRange(light.BackWorkLights);
        }

        return lights;
    }
  

	/// <summary>
	/// Every registered light is evaluated again each frame; before setup _lights is empty, so
	/// nothing happens.
	/// </summary>
	public void Update()
    {
        foreach (var light in _lights.Values)
        {
            light.DoSetMethod(false);
        }
    }

    /// <summary>
    /// The set method most lights use: SetLights, then SetShader on the registered light.
    /// </summary>
    void SetLightsDefaultBehaviour(LightID id)
    {
        if (_lights.ContainsKey(id))
        {
            _lights[id].SetLights();
            _lights[id].SetShader();
        }
    }

    /// <summary>
    /// While Warning is on, turn-signal changes are ignored; only Emergency gets through. When on,
    /// a Blink coroutine starts with the main descriptor's blinkTime; when off, any running blink
    /// is stopped and the default look is restored.
    /// </summary>
    public void SetBlinker(LightID blinker)
    {
        if (_lights.ContainsKey(LightID.Warning) && _lights[LightID.Warning].CurrentStatus)
            if (!blinker.Equals(LightID.Emergency))
                return;

        if (_lights.ContainsKey(blinker) && _lights[blinker].CurrentStatus)
        {

            blinkCoroutines.Add(blinker, coroutineService.StartCoroutine(this, _lights[blinker].Blink(_descriptors[0].blinkTime)));
        }
        else
        {
            if (blinkCoroutines.ContainsKey(blinker))
            {
                StopBlink(blinker);
            }
            SetLightsDefaultBehaviour(blinker);
        }
    }

    public void SetLightBurst(LightID burst)
    {
        if (_lights.ContainsKey(burst))
        {
            _lights[burst].Burst();
        }
    }

    /// <summary>
    /// Both blinker coroutines are stopped first, so the two always restart together; when warnings
    /// go off, both blinkers are handed back to DoSetMethod(true).
    /// </summary>
    public void SetWarnings(LightID warning)
    {
        StopBlink(LightID.LeftBlinker);
        StopBlink(LightID.RightBlinker);

        if (_lights.ContainsKey(warning) && _lights[warning].CurrentStatus)
        {
            blinkCoroutines.Add(LightID.LeftBlinker, coroutineService.StartCoroutine(this, _lights[LightID.LeftBlinker].Blink(_descriptors[0].blinkTime)));
            blinkCoroutines.Add(LightID.RightBlinker, coroutineService.StartCoroutine(this, _lights[LightID.RightBlinker].Blink(_descriptors[0].blinkTime)));
        }
        else
        {
            _lights[LightID.RightBlinker].DoSetMethod(true);
            _lights[LightID.LeftBlinker].DoSetMethod(true);
        }

    }


    /// <summary>
    /// Does nothing when no blink is tracked for this id.
    /// </summary>
    private void StopBlink(LightID blinker)
    {
        if (!blinkCoroutines.ContainsKey(blinker))
            return;

        coroutineService.StopCoroutine(this, blinkCoroutines[blinker]);
        blinkCoroutines.Remove(blinker);
    }

    void UnSubscribeInput()
    {
        vehicleService.OnCompletedSpawn -= OnSpawn;
    }

    /// <summary>
    /// Removes the spawn handler before the collections are cleared.
    /// </summary>
    void OnDestroy()
    {
        UnSubscribeInput();
        CleanResources();
    }
    /// <summary>
    /// Each tracked blink enumerator is disposed. Keys are copied with ToList first, because
    /// assigning to the dictionary while enumerating its live Keys would invalidate the enumerator.
    /// </summary>
    private void CleanResources()
    {
        _descriptors.Clear();
        _descriptors = null;
        _lights.Clear();
        _lights = null;
        vehicleInputs.Clear();
        vehicleInputs = null;
        foreach (var linght in blinkCoroutines.Keys.ToList())
        {
            blinkCoroutines[linght].Dispose();
            blinkCoroutines[linght] = null;
        }
    }

    public void SubscribeToFlow(TellaDor.Services.IOrchestrator orchestrator)
	{
		orchestrator.SubscribeInitializeInScene(this);
	}

    /// <summary>
    /// Sets up at once if the vehicle service is ready; otherwise it defers to OnServiceReady,
    /// which InitializeLights then unsubscribes.
    /// </summary>
    public void InitializeInScene()
    {
        if (vehicleService.IsServiceReady)
        {
            InitializeLights(null);
        }
        else
            vehicleService.OnServiceReady += InitializeLights;
    }
}
