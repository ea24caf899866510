/*
 * Wraps a spawned Unity object that follows a free route. It classifies the object by looking up
 * its runtime name, without "(Clone)", in the settings' character options, then prepares per-type
 * parts: an Animator for pedestrians, bicycles and animals, wheel pivots and material property
 * blocks for vehicles, steering and rolling wheel groups for logsim vehicles, and a radius for
 * balls. The caller sets speed and then calls Move with a floor position; Move places the
 * transform and dispatches a wheel, animation or roll update by type, each reading the speed
 * magnitude. Lights, brakes and blinkers write shader values on the chassis renderer, and blinking
 * runs as a coroutine owned by this instance through the coroutine service.
 */
using Leap;
using TellaDor;
using TellaDor.Graphics;
using TellaDor.Logger;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace RouteCreator
{
    public class FreeRouteCharacter : IAttributesExposable
    {
        #region SERVICES
        /// <summary>
        /// Also assigned from the constructor argument at the end of construction; blinker
        /// coroutines are started and stopped through it with this instance as owner.
        /// </summary>
        [Inject] private ICoroutineService coroutineService;
        #endregion

        #region STRUCTURE

        /// <summary>
        /// Velocity set by the caller through speed; the updates read only its magnitude to turn
        /// wheels, set animator speeds and roll the ball, so its direction does not matter here.
        /// </summary>
        [ExposedField] private Vector3 _characterSpeed = Vector3.zero;
        [ExposedField] private Vector3 _characterAccel = Vector3.zero;

        /// <summary>
        /// Set by SetVehiclePivot: for three-wheel forklifts it is the negated local z of the first
        /// back wheel, for other logsim vehicles it is 0.
        /// </summary>
        public float PivotZTranslation { get; private set; } //This is to set the real front of the vehicle (meshpivot might be different in the middle)
        #region PROPERTIES

        /// <summary>
        /// The setter swaps the Transform that gameObject, eulerAngles and every update read.
        /// </summary>
        public Transform transform
        {
            get => _characterTransf;
            set => _characterTransf = value;
        }
        public GameObject gameObject
        {
            get => _characterTransf.gameObject;
        }

        public Vector3 eulerAngles
        {
            get => _characterTransf.eulerAngles;
            set => _characterTransf.eulerAngles = value;
        }

        public Vector3 speed { get => _characterSpeed; set => _characterSpeed = value; }
        public Vector3 accel { get => _characterAccel; set => _characterAccel = value; }

        public bool isPedestrian
        {
            get => type == AssetType.pedrestrian;
        }
        /// <summary>
        /// Cached in the constructor: true only for vehicle-type assets whose option id is not
        /// Bicycle, so a bicycle has type vehicle but isVehicle false.
        /// </summary>
        public bool isVehicle
        {
            get => _isVehicle;
        }

        public bool isBall
        {
            get => type == AssetType.ball;
        }

        /// <summary>
        /// Cached in the constructor from the option id; true only for vehicle-type assets whose id
        /// is Bicycle.
        /// </summary>
        public bool isBicycle
        { 
            get => _isBicycle;
        }

        public bool isLogsimVehicle
        { 
            get => type == AssetType.logsimVehicle;
        }

        public bool isAnimal
        {
            get => type == AssetType.animal;
        }

        public Animator animator
        {
            get => _charAnimator;
            set => _charAnimator = value;
        }

        /// <summary>
        /// Reading needs lightsGO, which is only looked up for non-bicycle vehicles; writing goes
        /// through SetLights, which also sets the chassis shader value.
        /// </summary>
        public bool lights
        {
            get => lightsGO.activeSelf;
            set => SetLights(value);
        }
        public float distanceTraveled { get => _distanceTraveled; set => _distanceTraveled = value; }

        #endregion

        /// <summary>
        /// Get-only, so it can be assigned only in the constructor, from GetTypeByName.
        /// </summary>
        public AssetType type { get; }

        public SMKTrafficVehicleGraphicsDescriptor graphicsDescriptor => _graphicsDescriptor;

        /// <summary>
        /// Half sizes of the character: fixed values for pedestrians, balls and bicycles, the
        /// chassis renderer's bounds for vehicles.
        /// </summary>
        public Vector3 meshExtents { get => _meshExtents; set => _meshExtents = value; }
        public int accelSign { get => _accelSign; set => _accelSign = value; }

        /// <summary>
        /// Fetched from the same GameObject in the constructor; a missing component is logged.
        /// </summary>
        public TransformSync transformSync { get; private set; }
        public Bounds Bounds { get; set; }

        /// <summary>
        /// Copied from the NetworkIdentity on the same GameObject during construction.
        /// </summary>
        public NetworkInstanceId netId { get; set; }

        #region DCA RELATED
        public bool isDecelerating;
        /// <summary>
        /// Setting runs SetBlinkers, which starts, switches or stops the blinking coroutine;
        /// reading returns the option SetBlinkers last stored.
        /// </summary>
        public LightsOption lightsOption
        { 
            get => _currentOption;
            set => SetBlinkers(value);
        }
        public float pathPosition { get; set; }
        public float deltaPath { get; set; }
        #endregion
        #endregion
        #region PRIVATES
        private SMKTrafficVehicleGraphicsDescriptor _graphicsDescriptor;

        #region LOGSIM VEHICLES RELATED
        /// <summary>
        /// Direction wheels are the ones steered about yaw while turning, forward-only wheels only
        /// roll; which physical group is which depends on isThreeWheelsForkLift in
        /// SetForkLiftWheelsRadius.
        /// </summary>
        private Transform[] logSimVehicleDirectionWheels;
        private float logSimDirWheelRadius;
        private Transform[] logSimVehicleForwardOnlyWheels;
        private float logSimForwardOnlyWheelRadius;
        /// <summary>
        /// One empty parent per direction wheel, placed between the wheel and its old parent so
        /// steering is applied to the helper and rolling to the wheel.
        /// </summary>
        private GameObject[] yawRotHelpers;
        /// <summary>
        /// True when at most one front wheel has an enabled MeshRenderer.
        /// </summary>
        private bool isThreeWheelsForkLift;
        #endregion

        #region VEHICLES RELATED

        /// <summary>
        /// Replaced in SetWheelRadius by the pivots from WheelsPivotDescriptor; the four initial
        /// slots stay empty until then.
        /// </summary>
        private Transform[] vehicleWheelTransforms = new Transform[4];
        /// <summary>
        /// Grows by each frame's roll angle in degrees and is applied as an absolute pitch, so the
        /// wheels' pose can be rebuilt from it at any time.
        /// </summary>
        public float accumPitch; //keep track of how much we've rotated around the x axis
        private Vector3 horizontalForward = Vector3.zero;
        /// <summary>
        /// Horizontal heading from the previous vehicle wheel update; starts at zero.
        /// </summary>
        public Vector3 prevHorizForward = Vector3.zero;
        /// <summary>
        /// Separate blocks for brake and position values and for blinkers; each is read back from
        /// the renderer before writing. Both are created only for non-bicycle vehicles, and
        /// SetLights and the brake methods treat a null _brakesBlock as no vehicle lights.
        /// </summary>
        private MaterialPropertyBlock _brakesBlock;
        private MaterialPropertyBlock _blinkersBlock;

        #endregion

        #region BLINKERS
        /// <summary>
        /// Loop condition of ActiveBlinker; BlinkerSwitchOff clears it, which ends the loop at its
        /// next check.
        /// </summary>
        private bool isBlinking;
        /// <summary>
        /// Handle returned by the coroutine service, kept so SetBlinkers can stop the running
        /// blinker.
        /// </summary>
        private IEnumerator<float> blinkingCoroutine;
        private LightsOption _currentOption;
        #endregion

        #region ANIMALS RELATED
        /// <summary>
        /// Found on animals only; it is disabled and kept from destroying itself, and this class
        /// reads its kmhSpeed.
        /// </summary>
        private CrossingEntityMovement cem;
        /// <summary>
        /// Design speed squared in m²/s²: kmhSpeed / 3.6 converts km/h to m/s, so 7.2 km/h gives 2
        /// m/s and a stored value of 4.
        /// </summary>
        private float msDefaultSpeedSqrMagnitude;
        #endregion


        #region ACESSORS
        /// <summary>
        /// Divisor of the roll angle in UpdateWheelsMovement; set by SetWheelRadius.
        /// </summary>
        private float _wheelRadius;
        private float _ballRadius;
        /// <summary>
        /// Yaw at the previous logsim wheel update; the difference to the current yaw steers the
        /// direction wheels. Seeded in CharConstructSettings for vehicles.
        /// </summary>
        public float lastYRot;
        private Vector3 _meshExtents;
        private int _accelSign = 1;
        private Animator _charAnimator;
        private float _distanceTraveled;

        #endregion

        /// <summary>
        /// Cleared when the logsim wheel setup throws, so Move skips wheel updates for that
        /// character.
        /// </summary>
        private bool isWheelTransformGetOK = true;
        private Transform _characterTransf;
        /// <summary>
        /// Maps option ids to a pair of asset name and asset type; GetTypeByName and
        /// VehicleCharacterId search it by asset name.
        /// </summary>
        private Dictionary<string, Tuple<string, AssetType>> _charOptions;
        private GameObject lightsGO;
        /// <summary>
        /// Appended to the runtime name when no option has the exact name.
        /// </summary>
        private string tmSuffix = "_TM";
        private FreeRoutesInstaller.FreeRouteSettings _settings;

        #endregion
        #region PUBLICS
        public bool firstLookAt; //DIRTY, should be looakAt optional arg
        public bool isStopped;
        #endregion

        #region CTOR
        /// <summary>
        /// Order matters: _charOptions must be set before GetTypeByName, and type and _settings
        /// before CharConstructSettings, which reads _settings.wheelChair and the type flags.
        /// </summary>
        public FreeRouteCharacter(Transform characterTransform, FreeRoutesInstaller.FreeRouteSettings settings, ICoroutineService coroutineService)
        {
            _characterTransf = characterTransform;
            _charOptions = settings.characterOptions;

            if (ObjectUtil.IsNull(type))
            {
                UnityEngine.Debug.LogError("character type not found");
            }

            string entityName = gameObject.name;
            // Strips a trailing "(Clone)", which Unity appends to instantiated copies, so
            // "Van(Clone)" becomes "Van". The name must be at least seven characters long for this
            // Substring.
            string correctedRuntimeEntityName = entityName.Substring(entityName.Length - 7, 7) == "(Clone)" ? entityName.Substring(0, entityName.Length - 7) : entityName;

            type = GetTypeByName(correctedRuntimeEntityName);

            _settings = settings;

            // Only vehicle-type assets look up their option id, which splits them into isVehicle
            // and isBicycle; both stay false for every other type.
            if (type == AssetType.vehicle)
            {
                _isVehicle = type == AssetType.vehicle && VehicleCharacterId() != VehicleFactory.TrafficVehicleInfo.Id.Bicycle;
                _isBicycle = type == AssetType.vehicle && VehicleCharacterId() == VehicleFactory.TrafficVehicleInfo.Id.Bicycle;
            }

            CharConstructSettings();

            transformSync = gameObject.GetComponent<TransformSync>();
            if (ObjectUtil.IsNull(transformSync))
            {
                UnityEngine.Debug.LogError("Null transform sync. The free route character should have the transform sync component");
            }

            // Like TransformSync, the NetworkIdentity is expected on the same GameObject; a
            // missing one is logged.
            NetworkIdentity networkIdentity = gameObject.GetComponent<NetworkIdentity>();
            if (ObjectUtil.IsNull(networkIdentity))
            {
                UnityEngine.Debug.LogError("Null netWorkIdentity. The freeRoute character should have the network identity component");
            }
            netId = networkIdentity.netId;

            this.coroutineService = coroutineService;

        }

        /// <summary>
        /// Each type flag has its own block; a character matches at most one, since the flags come
        /// from the single type and vehicles split on the id.
        /// </summary>
        private void CharConstructSettings()
        {
            if (isPedestrian) //handle pedestrians
            {
                animator = transform.GetComponent<Animator>();
                if (ObjectUtil.IsNull(animator))
                {
                    animator = transform.GetComponentInChildren<Animator>();
                    if (ObjectUtil.IsNull(animator))
                    {
                        UnityEngine.Debug.LogError("Pedestrian with no animator");
                    }
                }
                else
                {
                    // applyRootMotion is turned off so animation clips don't move the transform;
                    // Move sets the position itself.
                    if (!animator.enabled) animator.enabled = true;
                    animator.applyRootMotion = false;
                }

                // The wheelchair, found by matching the configured asset name, gets each
                // MaterialDescriptor child instantiated through CreatorTemplates in Simulation
                // mode, as balls do.
                if (gameObject.name == _settings.wheelChair.name)
                {
                    MaterialDescriptor[] materialDescriptors = gameObject.GetComponentsInChildren<MaterialDescriptor>();

                    for (int i = 0; i < materialDescriptors.Length; ++i)
                    {
                        CreatorTemplates.Instantiate(materialDescriptors[i].gameObject, Mode.Simulation);
                    }
                }

                meshExtents = new Vector3(0.15f, 0.75f, 0.15f);
            }

            if (isVehicle) //handle vehicles
            {
                SetWheelRadius();

                // Seeds the yaw used by the logsim steering update.
                lastYRot = eulerAngles.y;
                // Light flares are the first child of DipLightPivot and start hidden; a missing
                // descriptor or pivot is caught and logged, leaving lightsGO null.
                try
                {
                    _graphicsDescriptor = transform.GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
                    lightsGO = _graphicsDescriptor.DipLightPivot.GetChild(0).gameObject;
                    lightsGO.SetActive(false);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(string.Format("Error with the SMKTrafficVehicleGraphicsDescriptor DipLightPivot: \n {0}", e));
                }
                _brakesBlock = new MaterialPropertyBlock();
                _blinkersBlock = new MaterialPropertyBlock();

                Renderer chasisRend = graphicsDescriptor.ChasisRenderer;

                if (ObjectUtil.IsNull(chasisRend))
                {
                    UnityEngine.Debug.LogError("Vehicle mesh filter cannot be null");
                }
                // Taken from the renderer's world-space bounds, so they include the object's
                // current scale and rotation.
                meshExtents =  chasisRend.bounds.extents;
            }

            if (isBall)
            {
                SetBallRadius();

                MaterialDescriptor[] materialDescriptors = gameObject.GetComponentsInChildren<MaterialDescriptor>();

                for (int i = 0; i < materialDescriptors.Length; ++i)
                {
                    CreatorTemplates.Instantiate(materialDescriptors[i].gameObject, Mode.Simulation);
                }

                meshExtents = new Vector3(0.106f, 0.106f, 0.106f);
            }

            if (isBicycle)
            {

                // The StopWalking flag starts set; Move later changes only animator.speed for
                // bicycles, and StopAnimation sets the flag again.
                animator = transform.GetComponentInChildren<Animator>();
                if (ObjectUtil.IsNull(animator))
                {
                    UnityEngine.Debug.LogError("No animator found in bicicle");
                }
                else
                {
                    animator.SetBool("StopWalking", true);
                }

                meshExtents = new Vector3(0.15f, 0.75f, 0.75f);
            }

            if (isLogsimVehicle)
            {
                // Both steps share one try, so if the wheel lookup throws, SetVehiclePivot is
                // skipped too and wheel updates stay off.
                try
                {
                    SetForkLiftWheelsRadius();
                    SetVehiclePivot();
                }
                catch (Exception e)
                {
                    isWheelTransformGetOK = false;
                    UnityEngine.Debug.LogError(string.Format("error trying to get the logsim vehicle's wheel transforms for the wheel tunrn animation: \n {0}", e));
                }
            }
            

            if (isAnimal)
            {
                animator = transform.GetComponentInChildren<Animator>();
                if (ObjectUtil.IsNull(animator))
                {
                    UnityEngine.Debug.LogError("No animator found in the animal entity");
                }
                else
                {
                    // Starts disabled; UpdateAnimalAnimation enables it only while the route plays
                    // and the animal moves.
                    animator.enabled = false;
                }

                cem = transform.GetComponentInChildren<CrossingEntityMovement>();
                if (ObjectUtil.IsNull(cem))
                {
                    UnityEngine.Debug.LogError("No CrossingEntityMovement component fount in the animal entity");
                }
                else
                {
                    cem.autoDestroy = false;
                    cem.enabled = false;
                }

                msDefaultSpeedSqrMagnitude = Mathf.Pow(cem.kmhSpeed / 3.6f, 2);
            }
        }

        /// <summary>
        /// Each type stops differently: pedestrians through the Speed parameter, bicycles through
        /// StopWalking, animals by disabling the Animator. Vehicles, balls and logsim vehicles are
        /// left as they are.
        /// </summary>
        public void StopAnimation()
        {
            if (isPedestrian)
            {
                animator.SetFloat("Speed", 0);
            }

            if (isBicycle)
            {
                animator.SetBool("StopWalking", true);
            }

            if (isAnimal)
            {
                animator.enabled = false;
            }
        }
        #endregion
        #region STRUCT VALUE UPDATERS
        /// <summary>
        /// Set speed before calling, since every update reads _characterSpeed. isBackwards reverses
        /// wheel spin and steering sign; isRoutePlaying lets pedestrians and animals freeze their
        /// animation. Rotation is left to the caller.
        /// </summary>
        public void Move(Vector3 floorPosition, bool isBackwards, bool isRoutePlaying)
        {
            _ = transform.position;
            transform.position = new Vector3(floorPosition.x, floorPosition.y, floorPosition.z);

            switch (type)
            {
                // The vehicle type covers bicycles too, which have no wheel pivots and instead
                // scale their Animator by speed.
                case AssetType.vehicle:
                    if (!isBicycle)
                    {
                        UpdateWheelsMovement(isBackwards);
                    }
                    else
                    {
                        // Playback rate grows linearly with speed and reaches 1 when the speed
                        // magnitude equals this constant.
                        animator.speed = _characterSpeed.magnitude / 3.958407f;
                    }

                    break;

                case AssetType.pedrestrian:
                    UpdatePedestrianAnimation(isRoutePlaying);
                    break;

                case AssetType.ball:
                    UpdateBallRot();
                    break;

                case AssetType.logsimVehicle:
                    if (isWheelTransformGetOK)
                    {
                        UpdateWheelsMovement(isBackwards);
                    }
                    break;

                case AssetType.animal:
                    UpdateAnimalAnimation(isRoutePlaying);
                    break;
            }
        }

        /// <summary>
        /// Finds the option key whose asset name equals the runtime name, or that name with "_TM",
        /// and parses the key as a TrafficVehicleInfo.Id, so keys must match enum member names. If
        /// neither name matches, the key is null and Enum.Parse throws out of the constructor.
        /// </summary>
        private VehicleFactory.TrafficVehicleInfo.Id VehicleCharacterId()
        {
            string entityName = gameObject.name;
            string correctedRuntimeEntityName = entityName.Substring(entityName.Length - 7, 7) == "(Clone)" ? entityName.Substring(0, entityName.Length - 7) : entityName;
            string id;

            try
            {
                id = _charOptions.First(opt => opt.Value.Item1 == correctedRuntimeEntityName).Key;

            }
            catch (Exception)
            {
                id = _charOptions.FirstOrDefault(opt => opt.Value.Item1 == correctedRuntimeEntityName + tmSuffix).Key;
            }

            return (VehicleFactory.TrafficVehicleInfo.Id)Enum.Parse(typeof(VehicleFactory.TrafficVehicleInfo.Id), id);
        }

        private bool _isVehicle;
        private bool _isBicycle;

        /// <summary>
        /// Splits the WheelsPivotDescriptor wheels into steering and rolling groups, reads one
        /// radius per group, and inserts a yaw helper above each steering wheel.
        /// </summary>
        private void SetForkLiftWheelsRadius()
        {
            WheelsPivotDescriptor vehiclePivotScript = transform.GetComponent<WheelsPivotDescriptor>();

            // With at most one visible front wheel, the vehicle steers with that wheel and rolls
            // on the back wheels; otherwise the back wheels steer and the front wheels roll.
            isThreeWheelsForkLift = vehiclePivotScript.FrontWheels.Where(obj => obj.GetComponent<MeshRenderer>().enabled).Count() <= 1;

            if (isThreeWheelsForkLift)
            {
                logSimVehicleDirectionWheels = vehiclePivotScript.FrontWheels.Where(obj => obj.GetComponent<MeshRenderer>().enabled).ToArray();
                logSimVehicleForwardOnlyWheels = vehiclePivotScript.BackWheels.ToArray();
            }
            else
            {
                logSimVehicleDirectionWheels = vehiclePivotScript.BackWheels.ToArray();
                logSimVehicleForwardOnlyWheels = vehiclePivotScript.FrontWheels.ToArray();
            }

            // Only the first wheel of each group is measured, as half the height of its
            // world-space renderer bounds, and that radius is used for the whole group; an empty
            // group makes index 0 throw.
            logSimDirWheelRadius = logSimVehicleDirectionWheels[0].GetComponent<MeshRenderer>().bounds.extents.y;
            logSimForwardOnlyWheelRadius = logSimVehicleForwardOnlyWheels[0].GetComponent<MeshRenderer>().bounds.extents.y;

            yawRotHelpers = new GameObject[logSimVehicleDirectionWheels.Length];
            int counter = 0;

            // Each helper becomes a child of the wheel's current parent at the wheel's position,
            // then the wheel moves under it; UpdateWheelsMovementLogSim later rotates
            // wheel.parent, which is this helper, to steer.
            logSimVehicleDirectionWheels.ToList().ForEach(transf => {
                yawRotHelpers[counter] = new GameObject("YawHelper");
                TransformUtils.AddChild(transf.parent, yawRotHelpers[counter].transform);
                yawRotHelpers[counter].transform.position = transf.position;
                transf.SetParent(yawRotHelpers[counter].transform);
                counter++;
            });


        }

        /// <summary>
        /// Requires an SMKTrafficVehicleGraphicsDescriptor and at least one pivot, since the radius
        /// is read from wheelRadius[0]; bicycles return before any of this.
        /// </summary>
        public void SetWheelRadius()
        {
            if (isBicycle)
            {
                return;
            }

            bool isSMKVehicle = ObjectUtil.IsNotNull(transform.GetComponent<SMKTrafficVehicleGraphicsDescriptor>());

            bool wheelsHaveSameDiameter = true;

            List<float> wheelRadius = new List<float>();

            if (isSMKVehicle)
            {
                List<VehicleTextureDescriptor.MyList> transformPivots = transform.GetComponent<WheelsPivotDescriptor>().TransformPivots;
                List<Transform> tempArray = new List<Transform>();

                foreach (var myList in transformPivots)
                {
                    // Each radius is half the height of the world-space bounds of the first
                    // MeshRenderer under the pivot.
                    wheelRadius.Add(myList.TransformPivot.GetComponentInChildren<MeshRenderer>().bounds.extents.y);
                    tempArray.Add(myList.TransformPivot);
                }

                vehicleWheelTransforms = tempArray.ToArray();

                // Exact float comparison with the first wheel; any difference switches to the mean
                // below.
                wheelRadius.ForEach(diameter =>
                {
                    if (diameter != wheelRadius[0])
                    {
                        wheelsHaveSameDiameter = false;
                    }
                });
            }

            // Radii 0.3, 0.3, 0.35 and 0.35 give 1.3 / 4 = 0.325; four equal radii of 0.3 give
            // 0.3.
            var averageRadius = wheelsHaveSameDiameter ? wheelRadius[0] : wheelRadius.Sum(radius => radius) / wheelRadius.Count();
            _wheelRadius = averageRadius;

        }

        #region WHEELS ANGULAR SPEEDS Adapter
        //LOGSIM CRAP BEGIN
        public float GetVehicleWheelAngularSpeed(float vehicleLinearSpeed, float wheelRadius)
        {
            // Radians per time unit of the given speed, for example 10 / 0.325 ≈ 30.8; the wheel
            // updates compute the same ratio inline.
            return vehicleLinearSpeed / wheelRadius;
        }

        private void UpdateWheelsMovementLogSim(bool isBackwards)
        {
            int reverseSign = isBackwards ? -1 : 1;

            for (int i = 0; i < logSimVehicleForwardOnlyWheels.Length; i++)
            {
                // Degrees rolled this frame: 2 m/s on radius 0.25 with deltaTime 0.02 gives 0.02 ×
                // 8 × 57.3 ≈ 9.2.
                float angle = Time.deltaTime * (_characterSpeed.magnitude / logSimForwardOnlyWheelRadius) * Mathf.Rad2Deg; //Wheel's angular velocity is the linear velocity over the radius.
                // Multiplied onto localRotation, so rolling accumulates from frame to frame.
                logSimVehicleForwardOnlyWheels[i].localRotation *= Quaternion.Euler(angle * reverseSign, 0, 0);
            }

            for (int i = 0; i < logSimVehicleDirectionWheels.Length; i++)
            {
                float angle = Time.deltaTime * (_characterSpeed.magnitude / logSimDirWheelRadius) * Mathf.Rad2Deg; //Wheel's angular velocity is the linear velocity over the radius.
                float rotYDiff = eulerAngles.y - lastYRot;
                logSimVehicleDirectionWheels[i].localRotation *= Quaternion.Euler(angle * reverseSign, 0, 0);

                int directionMult = isThreeWheelsForkLift ? 1 : -1;
                directionMult *= isBackwards ? -1 : 1;
                // The helper's world rotation is set absolutely to the body rotation plus ten
                // times the yaw change, so steering shows only while turning and returns to
                // straight when the yaw stops changing. The sign flips for rear steering and again
                // when reversing: rotYDiff 1.5 on a four-wheel forklift going forward gives -15
                // degrees.
                logSimVehicleDirectionWheels[i].parent.rotation = transform.rotation * Quaternion.Euler(0, directionMult * rotYDiff * 10, 0);
            }

            // Stored after the loop, so every direction wheel uses the same rotYDiff.
            lastYRot = eulerAngles.y;
        }
        // LOGSIM crap END
        public void UpdateWheelsMovement(bool isBackwards)
        {
            // Both wheel paths are reached from Move; a character is either a vehicle or a logsim
            // vehicle, never both, so only one branch runs.
            if (isVehicle)
            {
                float angle = Time.deltaTime * (_characterSpeed.magnitude / _wheelRadius) * Mathf.Rad2Deg; //Wheel's angular velocity is the linear velocity over the radius.
                horizontalForward = transform.forward;
                horizontalForward.y = 0;
                // Yaw in degrees between the current and previous horizontal forward, measured
                // about world up.
                float rotY = Vector3.SignedAngle(horizontalForward, prevHorizForward, Vector3.up);
                accumPitch += angle; //keep track of how much we've rotated around the x axis

                for (int i = 0; i < vehicleWheelTransforms.Length; i++)
                {
                    int reverseSign = isBackwards ? -1 : 1;   //This is to simulate the wheels going backwards when the vehicle reverses
                    // Steering wheels are recognized by "FL" or "FR" in their GameObject names;
                    // all other pivots only roll.
                    bool directionalWheel = vehicleWheelTransforms[i].gameObject.name.Contains("FL") || vehicleWheelTransforms[i].gameObject.name.Contains("FR");
                    // Clamps to ±4.5 degrees before the ×10 below, so steering is capped at 45:
                    // rotY 6 becomes 4.5 and the wheel yaws 45 in magnitude. rotY is reassigned
                    // inside the loop, so later wheels see the clamped value.
                    rotY = directionalWheel && Mathf.Abs(rotY) > 4.5f ? Mathf.Sign(rotY) * 4.5f : rotY;
                    // Set absolutely from the body rotation, so each frame replaces the wheel pose
                    // rather than adding to it.
                    vehicleWheelTransforms[i].rotation = transform.rotation * Quaternion.Euler(accumPitch * reverseSign, directionalWheel ? rotY * 10 * -reverseSign : 0, 0);    //only the front wheels steer, the back wheels just roll
                }
                prevHorizForward = horizontalForward;
            }

            if (isLogsimVehicle)
            {
                UpdateWheelsMovementLogSim(isBackwards);
            }
        }

        /// <summary>
        /// accumPitch is kept, so the next UpdateWheelsMovement restores the accumulated roll along
        /// with the current steering.
        /// </summary>
        public void WheelsDirReset()
        {
            for (int i = 0; i < vehicleWheelTransforms.Length; i++)
            {
                vehicleWheelTransforms[i].localRotation = Quaternion.identity;
            }
        }
        #endregion
        public void SetLights(bool value)
        {
            // _brakesBlock exists only for non-bicycle vehicles, so other characters log and
            // return here.
            if (_brakesBlock == null)
            {
                UnityEngine.Debug.LogError("MaterialPropertyBlock cannot be null");
                return;
            }

            //flares
            lightsGO?.SetActive(value);
            // _PositionDips is set to 8 when on and 0 when off; the block is read back from the
            // renderer first so other values already on it are kept.
            if (value)
            {
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_brakesBlock);
                _brakesBlock.SetFloat("_PositionDips", 8);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_brakesBlock);
            }
            else
            {
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_brakesBlock);
                _brakesBlock.SetFloat("_PositionDips", 0);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_brakesBlock);
            }
        }

        /// <summary>
        /// Setting the option that is already active does nothing, so the blink phase is not
        /// restarted.
        /// </summary>
        private void SetBlinkers(LightsOption value)
        {
            if (value == LightsOption.off)
            {
                coroutineService.StopCoroutine(this, blinkingCoroutine);
                if (isBlinking)
                {
                    BlinkerSwitchOff();
                }

                _currentOption = value;
                return;
            }

            if (value != _currentOption)
            {
                if (blinkingCoroutine != null) coroutineService.StopCoroutine(this, blinkingCoroutine);
                // Cleared before switching so a lamp left on by the previous option doesn't stay
                // lit; the new coroutine sets isBlinking true again.
                BlinkerSwitchOff();
                _currentOption = value;
                blinkingCoroutine = coroutineService.StartCoroutine(this, ActiveBlinker(_currentOption));
            }
        }

        /// <summary>
        /// Sets _Brakes to 8, and BrakingLightsOff sets it to 0; the null check skips characters
        /// without vehicle blocks.
        /// </summary>
        public void BrakingLightsOn()
        {
            if (_brakesBlock != null)
            {
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_brakesBlock);
                _brakesBlock.SetFloat("_Brakes", 8);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_brakesBlock);
            }
        }

        public void BrakingLightsOff()
        {
            if (_brakesBlock != null)
            {
                _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_brakesBlock);
                _brakesBlock.SetFloat("_Brakes", 0);
                _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_brakesBlock);
            }
        }
        #region CHAR AESTHETIC BEHAVIOUR
        /// <summary>
        /// Round the value to the nearest, unless it is within range. Then round to the middle value
        /// This is specific for user to vehicle wheel angular speed
        /// Example: lowerValueInKmh = 5, upperValueInKmh = 22, range = 5,..10 | middle value = 7.5, Let value = 14.7. 14.7 > 10. Hence It will return 22, cause 8 < 10 hence it will return 5.  
        /// </summary>
        /// <param name="lowerValueInKmh"></param>
        /// <param name="upperValueInKmh"></param>
        /// <returns></returns>
        private float AvoidAnimTranstionSpeed(float lowerValueInKmh, float upperValueInKmh)
        {
            // Speed is converted to km/h and rounded to one decimal in decimal arithmetic. Values
            // strictly between the bounds snap to the lower bound up to the midpoint and to the
            // upper bound above it; values outside pass through. With 5 and 22 the midpoint is
            // 13.5: 3 m/s is 10.8 km/h and gives 5, 4 m/s is 14.4 and gives 22, 1 m/s gives 3.6.
            decimal round = decimal.Round((decimal)_characterSpeed.magnitude * (decimal)3.6, 1);
            decimal middle = decimal.Round(((decimal)(lowerValueInKmh + upperValueInKmh) / 2), 1);

            bool isInbetweenRange = round > (decimal)lowerValueInKmh && round < (decimal)upperValueInKmh;

            return (float)(isInbetweenRange ? (round >= (decimal)lowerValueInKmh && round <= middle ? (decimal)lowerValueInKmh : (decimal)upperValueInKmh) : round);
        }
        private void UpdatePedestrianAnimation(bool isRoutePlaying)
        {
            if (isRoutePlaying)
            {
                // Fed in km/h and snapped, so values strictly between 5 and 22 never reach the
                // Speed parameter.
                animator.SetFloat("Speed", AvoidAnimTranstionSpeed(5, 22));
                if (gameObject.name == _settings.wheelChair.name)
                {
                    // The wheelchair also scales playback by speed in km/h, so 1 m/s plays at 3.6
                    // times.
                    animator.speed = _characterSpeed.magnitude * 3.6f;
                }
            }
            else
            {
                animator.SetFloat("Speed", 0);
            }
        }

        /// <summary>
        /// Rolls the first child mesh about its own right axis through its bounds centre: 1 m/s on
        /// radius 0.1 with deltaTime 0.02 gives 0.2 rad, about 11.5 degrees.
        /// </summary>
        private void UpdateBallRot()
        {
            float angle = Time.deltaTime * (_characterSpeed.magnitude / _ballRadius) * Mathf.Rad2Deg;
            Transform mesh = transform.GetChild(0);

            mesh.RotateAround(mesh.GetComponent<MeshRenderer>().bounds.center, mesh.right, angle);
        }

        private void SetBallRadius()
        {
            // Half the height of the world-space bounds of the first MeshRenderer under the first
            // child, the same child UpdateBallRot rotates.
            MeshRenderer meshFilter = transform.GetChild(0).GetComponentInChildren<MeshRenderer>();

            _ballRadius = meshFilter.bounds.extents.y;
        }

        private void UpdateAnimalAnimation(bool isRoutePlaying)
        {
            animator.enabled = isRoutePlaying && speed.sqrMagnitude != 0;   //Animal simply stopping the animation if Route is not playing. If the agent stops, also stop animation

            // The test compares squares, so the cap applies above about 1.22 times the design
            // speed, the square root of 1.5, and the value is then fixed at 1.5 times the design
            // speed.
            float soft = speed.sqrMagnitude > msDefaultSpeedSqrMagnitude * 1.5f ? cem.kmhSpeed / 3.6f * 1.5f : speed.magnitude;   //if the agent goes faster than 150% the physical speed that it is designed to go, changes the animation to a run. (improvised)
                                                                                                                                   //normalizes the given speed between 0 & 1
            float normalized = soft / ((cem.kmhSpeed / 3.6f) * 1.5f);

            // Since the output range is 0 to 1.5 and the divisor is 1.5 times the design speed,
            // animator.speed equals soft over the design speed: with a design speed of 1 m/s, 0.75
            // m/s plays at 0.75, and a fast animal capped at 1.5 m/s plays at 1.5.
            float lerpedValue = Mathf.Lerp(0, 1.5f, normalized);    //reevaluates the speed value to the animation desired speed. The neutral animation can go up to double it's correct speed, hence the lerp for the lower range
            animator.speed = lerpedValue;
        }

        /// <summary>
        /// Calculates the displacement needed to set the object's origin to the middle of it's wheels. It substracts the Z component of the first wheel of the back wheels array
        /// ONLY USED for ve physical wheels. this is becasue JUST virtual wheeled vehicles define their wheel origins. even that this approach is far from perfect (missing y & x axis translations) this works.
        /// In the end whar matters is the front of the vehicle if the mesh is large and extruded
        /// </summary>
        private void SetVehiclePivot()
        {
            // Moves the root along local z by PivotZTranslation while every child stays where it
            // is in the world: children are detached, the root is parented to a wheel or its
            // parent, shifted in that space, unparented, and the children reattached.
            WheelsPivotDescriptor vehiclePivotScript = transform.GetComponent<WheelsPivotDescriptor>();

            if (isVehicle)   //vehicle KIT object
            {
                PivotZTranslation = vehiclePivotScript.BackWheels[0].localPosition.z + vehiclePivotScript.BackWheels[0].parent.localPosition.z;
            }

            if (isLogsimVehicle)    //logsim vehicle
            {
                // For logsim vehicles the root moves only when it is a three-wheel forklift, by
                // minus the first back wheel's local z.
                PivotZTranslation = isThreeWheelsForkLift ? -vehiclePivotScript.BackWheels[0].localPosition.z : 0;
            }

            Vector3 translation = new Vector3(0, 0, PivotZTranslation);

            List<Transform> tempStore = new List<Transform>();

            foreach (Transform child in _characterTransf)
            {
                tempStore.Add(child);   //first copy our child transforms, otherwise, once we detach, they won't be there to copy
            }

            _characterTransf.DetachChildren();  //We need to detach our childs in order to set the translation on the object before attaching again

            Transform directionalWheelSide = isVehicle ? vehiclePivotScript.BackWheels[0].parent : vehiclePivotScript.BackWheels[0];
            // While parented, localPosition is in the wheel's space, so the z shift below runs
            // along that wheel's axes.
            _characterTransf.SetParent(directionalWheelSide);

            _characterTransf.localPosition += translation;

            // Unparenting keeps the shifted world position before the saved children are attached
            // again.
            _characterTransf.parent = null;
            foreach (Transform child in tempStore)
            {
                child.SetParent(_characterTransf);  //set back our childs to the transform
            }
        }

        /// <summary>
        /// Flips the given shader value between 0 and 8, treating anything not close to 8 as off.
        /// </summary>
        private void BlinkerToggle(string shaderpropertyname)
        {
            _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_blinkersBlock);
            _blinkersBlock.SetFloat(shaderpropertyname, Mathf.Approximately(_blinkersBlock.GetFloat(shaderpropertyname), 8) ? 0 : 8);
            _graphicsDescriptor.ChasisRenderer?.SetPropertyBlock(_blinkersBlock);
        }

        /// <summary>
        /// Runs until isBlinking is cleared; emergency toggles both lamps together, left or right
        /// toggles one. Each step waits blinkingTiming, 0.5 s by default, giving half a second on
        /// and half a second off.
        /// </summary>
        private IEnumerator<float> ActiveBlinker(LightsOption option, float blinkingTiming = 0.5f)
        {
            isBlinking = true;
            _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_blinkersBlock);

            if (option == LightsOption.emergency)   //toggles both blinkers at the same time
            {
                while (isBlinking)
                {
                    BlinkerToggle("_LBlinker");
                    BlinkerToggle("_RBlinker");

                    yield return CoroutineUtils.WaitForSeconds(blinkingTiming);
                }

            }
            else
            {
                string shaderpropertyname = option == LightsOption.left ? "_LBlinker" : "_RBlinker";

                while (isBlinking)
                {
                    BlinkerToggle(shaderpropertyname);

                    yield return CoroutineUtils.WaitForSeconds(blinkingTiming);
                }
            }

            // Reached when isBlinking was cleared during a wait; both lamps are switched off on
            // the way out.
            BlinkerSwitchOff();
        }

        /// <summary>
        /// Writes both blinker values to 0 and clears isBlinking, which ends any ActiveBlinker loop
        /// at its next check.
        /// </summary>
        private void BlinkerSwitchOff()
        {
            _graphicsDescriptor.ChasisRenderer.GetPropertyBlock(_blinkersBlock);
            _blinkersBlock.SetFloat("_LBlinker", 0);
            _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_blinkersBlock);

            _blinkersBlock.SetFloat("_RBlinker", 0);
            _graphicsDescriptor.ChasisRenderer.SetPropertyBlock(_blinkersBlock);

            isBlinking = false;
        }
        #endregion
        #endregion
        #region CLEAN UP
        /// <summary>
        /// Stops every coroutine the service holds for this instance; in this class only
        /// ActiveBlinker is started that way.
        /// </summary>
        public void StopAllCoroutines()
        {
            coroutineService.StopAllCoroutines(this);
        }
        /// <summary>
        /// Runs when the garbage collector finalizes the object; only vehicles ask the service to
        /// stop their coroutines here.
        /// </summary>
        ~FreeRouteCharacter()
        {
            if (isVehicle)
            {
                coroutineService.StopAllCoroutines(this);
            }
        }
        #endregion

        private AssetType GetTypeByName(string name)
        {
            // Pedestrian is the fallback type, so an unmatched name is set up as a pedestrian and
            // looks for an Animator.
            AssetType returnType = AssetType.pedrestrian;

            try
            {
                // An exact name match is tried first. If none is found, the "_TM" variant is
                // tried. If neither matches, FirstOrDefault returns a default pair and the type
                // stays pedestrian.
                var chara = _charOptions.First(character => character.Value.Item1 == name);
                returnType = chara.Value.Item2;
            }
            catch (Exception)
            {
                returnType = _charOptions.FirstOrDefault(character => character.Value.Item1 == name + tmSuffix).Value?.Item2 ?? returnType;
            }
            return returnType;
        }
    }
}
