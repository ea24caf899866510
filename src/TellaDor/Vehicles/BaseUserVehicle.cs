/*
 * Builds a user-driven vehicle from a factory and brings it to a running state in two phases. The
 * first phase, Initialize(Transform, factory, ...), copies settings from the factory and parents
 * this object. It then creates the physics and 3D model under it, leaves the object inactive and
 * the component disabled, and lets the behaviour manager instantiate. The second phase,
 * Initialize(Action), reactivates the object, wires physics into the dynamics, runs subclass
 * hooks, injects dependencies and applies settings, keeping physics off until the ready helper
 * reports readiness. Only then do Update and FixedUpdate forward ticks to the behaviours and the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleFactory;
using VehiclePhysics;
using Object = UnityEngine.Object;

namespace TellaDor.Vehicles {
    [DisallowMultipleComponent]
    public abstract class BaseUserVehicle : MonoBehaviour, IUserVehicle {
        /// <summary>
        /// Cache keyed by the exact requested type, filled by GetComponentInVehicle and by
        /// subclasses through AddInteriorComponent; it is created only in Initialize().
        /// </summary>
        private Dictionary<Type, object> interiorComponents;
        private List<IUserVehicleBehaviourDeprecated> userVehicleBehaviours;
        /// <summary>
        /// Set once Initialize() finishes instantiating; GetComponentInVehicle throws until then.
        /// </summary>
        private bool instantiateCompleted;
        /// <summary>
        /// Held from Initialize(Action) until OnReady runs it; it may be null, which OnReady
        /// tolerates.
        /// </summary>
        private Action readyCallback;
        private VehicleFactory.VehicleFactory _vehicleFactory;

        protected Vehicle dynamics;
        protected GameObject model3D;
        protected Transform parent;
        protected VehicleBase vehiclePhysics;
        protected VPPIntegration vehicleIntegration;
        protected ParsedSettings parsedSettings;
        protected SerializedSettings serializedSettings;
        protected VehicleReadyHelper vehicleReadyHelper;
        protected UserVehicleBehaviourManager behaviourManager;

        protected IVehiclePerceptionController perceptionController;
        protected IBreakdownController breakdownController;
        public int Id { get; protected set; }
        public Transform Transform { get; private set; }

        public virtual IVehiclePerceptionController PerceptionController => perceptionController;

        public virtual IBreakdownController BreakdownController => breakdownController;

        public IVehicle Dynamics => dynamics;

        public GameObject Model3D => model3D;

        protected void SetVehicleFactory(VehicleFactory.VehicleFactory vehicleFactory) => _vehicleFactory = vehicleFactory;

        public bool IsReady => vehicleReadyHelper.IsReady;

        public bool PhysicsEnabled { get; protected set; }


        /// <summary>
        /// First phase only: the object ends inactive and disabled, and nothing runs per frame
        /// until Initialize(Action) completes.
        /// </summary>
        public virtual void Initialize(Transform transform, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle = null, VehicleFactory.VehicleFactory frontFactory = null, BaseUserVehicle motorVehicle = null) {
            Setup(transform, myFactory);
            Initialize();
            InstantiateInBehaviours(transform, myFactory, frontUserVehicle, frontFactory);
        }
        protected virtual void Setup(Transform p, VehicleFactory.VehicleFactory vehicleFactory) {
            _vehicleFactory = vehicleFactory;
            parent = p;
            parsedSettings = vehicleFactory.ParsedSettings;
            serializedSettings = vehicleFactory.SerializedSettings;
            Id = vehicleFactory.Id;
            SetVehicleFactory(vehicleFactory);
        }
        /// <summary>
        /// The manager must exist somewhere under this object before anything else; without it this
        /// throws before any physics or model is created. Setting enabled to false stops Unity from
        /// calling Update and FixedUpdate, which would otherwise walk behaviours that are not yet
        /// initialised.
        /// </summary>
        protected void Initialize() {
            interiorComponents = new Dictionary<Type, object>();
            vehicleReadyHelper = new VehicleReadyHelper();
            userVehicleBehaviours = new List<IUserVehicleBehaviourDeprecated>();

            behaviourManager = GetComponentInChildren<UserVehicleBehaviourManager>();
            if (behaviourManager == null) {
                throw new NullReferenceException(
                    "UserVehicleBehaviourManager is now mandatory. Please add to the vehicle root");
            }
            behaviourManager.InitMyself();

            Instantiate();
            instantiateCompleted = true;
            enabled = false;
        }

        /// <summary>
        /// Order matters: the model is parented under the physics object's transform, so physics
        /// must exist first. The object is then deactivated until Initialize(Action).
        /// </summary>
        protected virtual void Instantiate() {
            SetRootAndCacheComponents(parent);
            InstantiatePhysics(transform);
            InstantiateModel(vehiclePhysics.transform);
            SetActive(false);
        }

        protected void InstantiateInBehaviours(Transform t, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory) {
            behaviourManager.Instantiate(t, myFactory, frontUserVehicle, frontFactory);
        }

        protected virtual void SetRootAndCacheComponents(Transform p) {
            TransformUtils.AddChild(p, transform);
            dynamics = GetComponent<Vehicle>();
        }

        /// <summary>
        /// The rigidbody starts kinematic with contact processing off, so the vehicle does not
        /// simulate until EnablePhysics. Transform is pointed at the physics object, whose forward
        /// direction SetPosition later uses.
        /// </summary>
        protected virtual void InstantiatePhysics(Transform p) {
            vehicleIntegration = _vehicleFactory.InstantiatePhysics();
            vehiclePhysics = vehicleIntegration.vehicle;

            TransformUtils.AddChild(p, vehiclePhysics.transform);
            vehiclePhysics.disableContactProcessing = true;
            vehiclePhysics.cachedRigidbody.isKinematic = true;

            Transform = vehiclePhysics.transform;
        }

        protected virtual void InstantiateModel(Transform p) {
            model3D = _vehicleFactory.InstantiateGraphics();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, model3D.transform);
        }

        /// <summary>
        /// Second phase. The object is activated first so the calls below work on an active
        /// hierarchy; subclass hooks run before the manager's dependency step, and settings are
        /// applied after injection. vehiclePhysics stays disabled until the ready helper calls
        /// OnReady.
        /// </summary>
        public void Initialize(Action readyCallback) {
            this.readyCallback = readyCallback;
            SetActive(true);
            vehicleIntegration.Apply();
            dynamics.SetVehiclePhysics(vehiclePhysics);
            breakdownController = dynamics.GetInteriorComponent<BaseBreakdownController>();
            InitUserVehicleBehaviours();
            behaviourManager.InitWithDependencies();
            InjectDependencies();

            ApplySerializedSettings();
            ApplyParsedSettings();
            vehiclePhysics.enabled = false;

            vehicleReadyHelper.Initialize(serializedSettings, dynamics, OnReady);
        }

        /// <summary>
        /// Re-enables physics and this component so per-frame forwarding begins, then invokes the
        /// stored callback if one was given.
        /// </summary>
        private void OnReady() {
            vehiclePhysics.enabled = true;
            enabled = true;
            readyCallback?.Invoke();
        }
        private void InjectDependencies() {
            // The solver is scoped to children and is given this vehicle for IUserVehicleReliant
            // under the method name SetUserVehicle.
            DependencySolver dependency = new DependencySolver(gameObject, DependencySolver.WhereToInject.Childrens);
            dependency.AddDependency(typeof(IUserVehicleReliant), "SetUserVehicle", this);
            dependency.Inject();
        }


        /// <summary>
        /// Pushes serializedSettings to every ISerializedSettingsReceiver found under this
        /// transform.
        /// </summary>
        protected virtual void ApplySerializedSettings() {
            foreach (var serializedSettingsReceiver in ComponentUtils.GetInterfacesInChildren<ISerializedSettingsReceiver>(transform)) {
                serializedSettingsReceiver.ApplySettings(serializedSettings);
            }
        }

        /// <summary>
        /// Empty hooks where subclasses apply parsed settings and set up behaviours; both are
        /// called from Initialize(Action).
        /// </summary>
        protected virtual void ApplyParsedSettings() { }

        protected virtual void InitUserVehicleBehaviours() { }

        protected void ResolvePropulsion() {
            PropulsionTypeHelper.Solve(serializedSettings.propulsionType, model3D, vehicleIntegration);
        }

        protected void ResolveOtherDescriptors() {
            foreach (var optionalGameObjectsDescriptor in model3D.GetComponents<OptionalGameObjectsDescriptor>()) {
                optionalGameObjectsDescriptor.Apply();
            }
        }

        protected void SetActive(bool isActive) {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Reads the four load values and the viscosity from parsedSettings, and sets viscosity on
        /// the ICargo component before the load itself.
        /// </summary>
        protected void SetLoad() {
            var loadPercentage = parsedSettings
                .loadPercentage;
            var lateralLoadPosition = parsedSettings
                .lateralLoadPosition;
            var verticalLoadPosition = parsedSettings
                .verticalLoadPosition;
            var longitudinalLoadPosition = parsedSettings
                .longitudinalLoadPosition;
            var viscosity = parsedSettings.viscosity;
            ICargo iCargo = dynamics.GetInteriorComponent<ICargo>();
            iCargo.SetViscosity(viscosity);
            iCargo.SetLoad(loadPercentage, lateralLoadPosition, verticalLoadPosition, longitudinalLoadPosition);
        }

        protected void SetSkin() {
            var meshDescriptor = model3D.GetComponent<VehicleMeshDescriptor>();
            meshDescriptor.SetSkinById(parsedSettings.skin);
        }

        /// <summary>
        /// Each flag decides whether that aid is touched at all; when it is, the parsed value sets
        /// both the enabled and the active state. For example, hasAbs true with parsedSettings.abs
        /// false turns ABS off in both respects, while hasAbs false leaves ABS as it was.
        /// </summary>
        protected void SetAids(bool hasAbs, bool hasAsr, bool hasEsp) {
            var iAids = dynamics.GetInteriorComponent<IAids>();
            if (hasAbs) {
                var abs = parsedSettings.abs;
                iAids.SetAbsEnabled(abs);
                iAids.SetAbsActive(abs);
            }
            if (hasAsr) {
                var asr = parsedSettings.asr;
                iAids.SetAsrEnabled(asr);
                iAids.SetAsrActive(asr);
            }
            if (hasEsp) {
                var esp = parsedSettings.esp;
                iAids.SetEspEnabled(esp);
                iAids.SetEspActive(esp);
            }
        }

        /// <summary>
        /// Setting Transform.parent keeps the world pose in Unity, so the local pose is saved first
        /// and restored after reparenting. The transform t therefore keeps its previous offset, now
        /// relative to the physics transform.
        /// </summary>
        public virtual void AddChild(Transform t) {
            var localPosition = t.localPosition;
            var localRotation = t.localRotation;

            t.parent = vehiclePhysics.transform;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
        }

        /// <summary>
        /// Searches this object's own transform and its active descendants; inactive children are
        /// not included.
        /// </summary>
        public bool IsChild(Transform t) {
            return GetComponentsInChildren<Transform>().Any(child => child == t);
        }

        /// <summary>
        /// Dictionary.Add throws if the same type is registered twice, including a type already
        /// cached by GetComponentInVehicle.
        /// </summary>
        protected void AddInteriorComponent(Type type, object o) {
            interiorComponents.Add(type, o);
        }

        protected void AddUserVehicleBehaviour(IUserVehicleBehaviourDeprecated behaviourDeprecated) {
            userVehicleBehaviours.Add(behaviourDeprecated);
        }
        /// <summary>
        /// Lookup order is the cache, then the behaviour manager, then children including inactive
        /// ones. Only a non-null result is cached, so a miss is searched again on the next call.
        /// Throws if Initialize() has not completed.
        /// </summary>
        public T GetComponentInVehicle<T>() where T : class {
            if (!instantiateCompleted) {
                throw new UserVehicleSpawnException();
            }
            if (interiorComponents.TryGetValue(typeof(T), out var o)) {
                return (T) o;
            }
            T componentInVehicle = behaviourManager.GetVehicleComponent<T>();
            if (componentInVehicle == null) {
                componentInVehicle = GetComponentInChildren<T>(true);
            }
            if (componentInVehicle != null) {
                AddInteriorComponent(typeof(T), componentInVehicle);
            }
            return componentInVehicle;
        }
        /// <summary>
        /// Unlike the single lookup, this requires the ready state and is not cached; inactive
        /// children are included.
        /// </summary>
        public T[] GetComponentsInVehicle<T>() where T : class {
            if (!IsReady) {
                throw new UserVehicleSpawnException();
            }
            return GetComponentsInChildren<T>(true);
        }
        /// <summary>
        /// Clears kinematic mode and reactivates the object before resuming contact processing,
        /// then lets the dynamics refresh its dependencies.
        /// </summary>
        public virtual void EnablePhysics() {
            vehiclePhysics.cachedRigidbody.isKinematic = false;
            SetActive(true);
            vehiclePhysics.disableContactProcessing = false;
            dynamics.RefreshInternalDependencies();
            PhysicsEnabled = true;
        }
        /// <summary>
        /// The first reposition applies the rotation so Transform.forward matches it. The second
        /// shifts back by the front offset so the vehicle's front, not its origin, lands on
        /// position. For example, with a front z of 2 and forward (0,0,1), position (10,0,0)
        /// becomes (10,0,-2).
        /// </summary>
        public virtual void SetPosition(Vector3 position, Quaternion rotation) {
            dynamics.Reposition(position, rotation);

            float offsetToFront = dynamics.VehicleSizeQuery.LocalFrontPosition.z;

            Vector3 correctedPosition = position - offsetToFront * Transform.forward;
            dynamics.Reposition(correctedPosition, rotation);
        }
        /// <summary>
        /// Reverses EnablePhysics: the rigidbody becomes kinematic, the object is deactivated and
        /// contact processing is turned off.
        /// </summary>
        public virtual void DisablePhysics() {
            vehiclePhysics.cachedRigidbody.isKinematic = true;
            PhysicsEnabled = false;
            SetActive(false);
            vehiclePhysics.disableContactProcessing = true;
        }
        public virtual void Dispose() {
            behaviourManager.Dispose();
        }

        /// <summary>
        /// Runs only while the component is enabled, which is after OnReady. Registered behaviours
        /// tick first, in registration order, then the manager; FixedUpdate follows the same order.
        /// </summary>
        void Update() {
            for (int i = 0; i < userVehicleBehaviours.Count; i++) {
                userVehicleBehaviours[i].OnUpdate();
            }
            behaviourManager.OnUpdate();
        }

        void FixedUpdate() {
            for (int i = 0; i < userVehicleBehaviours.Count; i++) {
                userVehicleBehaviours[i].OnFixedUpdate();
            }
            behaviourManager.OnFixedUpdate();
        }
    }
}
