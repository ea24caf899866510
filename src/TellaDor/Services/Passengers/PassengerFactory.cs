/*
 * Pools network-created passenger bodies, hair and clothing pieces, and wheelchairs under three
 * containers parked at a distant position, then hands bodies out as passengers. Setup creates the
 * containers and requests three wheelchairs and fifty randomly chosen bodies; each spawned body
 * requests one random hair and one random shirt, and OnPoolCreated fires when the hundredth piece
 * arrives. CreateCompositions then moves a gender-matching hair and clothing piece onto each
 * pooled body. CreateDynamicPassenger wraps the first pooled body in a new logic object, and
 * ReleasePassenger returns body and wheelchair to their containers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Passengers {
    public class PassengerFactory {
        //Event
        public event Action OnPoolCreated;

        private IGameObjectCreationService _gameObjectCreationService;
        private IBundleService _bundleService;
        private IPassengerFactoryService _passengerFactoryService;
        private GameObject commonLogicPrefab;
        private GameObject handicappedLogicPrefab;

        private List<PieceDescriptor> _hairs;
        private List<PieceDescriptor> _clothes;
        private List<PassengerDescriptor> _passengers;

        /// <summary>
        /// Number of bodies requested; the piece counter is compared against twice this value.
        /// </summary>
        private int poolSize = 50;

        private GameObject _passengersContainer;
        private GameObject _piecesContainer;
        private GameObject _wheelchairContainer;
        /// <summary>
        /// Setup requests this many wheelchairs, so at most three handicapped passengers can hold
        /// one at a time.
        /// </summary>
        private readonly int wheelchairPoolSize = 3;

        private List<GameObject> _bodies;

        /// <summary>
        /// Counts spawned pieces of both kinds for the OnPoolCreated check.
        /// </summary>
        private int index;

        /// <summary>
        /// Distant parking position, (50000, 50000, 50000), for pooled and released objects.
        /// </summary>
        private Vector3 unusedPosition;

        public PassengerFactory(IGameObjectCreationService gameObjectCreationService,
            IBundleService bundleService,
            IPassengerFactoryService passengerFactoryService,
            GameObject common, GameObject handicapped) {
            _gameObjectCreationService = gameObjectCreationService;
            _bundleService = bundleService;
            _passengerFactoryService = passengerFactoryService;
            commonLogicPrefab = common;
            handicappedLogicPrefab = handicapped;
            _hairs = new List<PieceDescriptor>();
            _clothes = new List<PieceDescriptor>();
            _bodies = new List<GameObject>();
            _passengers = new List<PassengerDescriptor>();
            unusedPosition = new Vector3(50000f, 50000f, 50000f);
        }

        public void Setup() {

            _passengersContainer = new GameObject("PassengersContainer");
            _passengersContainer.transform.position = unusedPosition;

            // The pieces container is moved away but, unlike the other two, never deactivated.
            _piecesContainer = new GameObject("PiecesContainer");
            _piecesContainer.transform.position = unusedPosition;

            _wheelchairContainer = new GameObject("WheelchairContainer");
            _wheelchairContainer.transform.position = unusedPosition;

            CreateWheelchairPool();
            CreatePassengersPool();
        }

        /// <summary>
        /// Pieces enter the lists only through their spawn callbacks, so running this before
        /// OnPoolCreated can leave bodies bare; bodies with no piece of their gender also get none.
        /// </summary>
        public void CreateCompositions() {

            for (var i = 0; i < _passengersContainer.transform.childCount; i++) {

                CreateComposition(_passengersContainer.transform.GetChild(i).GetComponent<PassengerDescriptor>());
            }
        }

        public void CreatePassengersPool() {

            _passengersContainer.SetActive(false);

            _bundleService.LoadAssets(
                _passengerFactoryService.GetPassengers().ToArray(),
                OnAssetLoaded);
        }

        /// <summary>
        /// Each of the poolSize requests picks a loaded asset at random, so the pool can hold
        /// several copies of one model; integer Random.Range excludes its upper bound, so 4 assets
        /// give indexes 0 to 3.
        /// </summary>
        private void OnAssetLoaded(UnityEngine.Object[] obj) {

            var passengers = new List<GameObject>();
            foreach (var element in obj) {
                passengers.Add((GameObject)element);
            }
            for (var i = 0; i < poolSize; i++) {

                _gameObjectCreationService.NetCreate(passengers[UnityEngine.Random.Range(0, passengers.Count)],
                    onPassengerSpawn);
            }
        }

        public void CreateWheelchairPool() {

            _wheelchairContainer.SetActive(false);

            for (var i = 0; i < wheelchairPoolSize; i++) {

                _gameObjectCreationService.NetCreate(
                    _passengerFactoryService.GetWheelchair(),
                    onWheelchairSpawn);
            }
        }

        private void onPassengerSpawn(GameObject passenger) {

            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(_passengersContainer.transform,
                passenger.transform);

            var descriptor = passenger.GetComponent<PassengerDescriptor>();
            _passengers.Add(descriptor);
            _bodies.Add(passenger);

            // A body with no hair or no shirt option requests fewer than two pieces, and the
            // counter then never reaches poolSize × 2, so OnPoolCreated fires only if all 50
            // bodies offer both.
            if (descriptor._hairs.Length != 0) {
                _gameObjectCreationService.NetCreate(
                    descriptor._hairs[UnityEngine.Random.Range(0, descriptor._hairs.Length)].gameObject,
                    onPieceSpawn);
            }
            if (descriptor._shirts.Length != 0) {
                _gameObjectCreationService.NetCreate(
                    descriptor._shirts[UnityEngine.Random.Range(0, descriptor._shirts.Length)].gameObject,
                    onPieceSpawn);
            }

            CreatorTemplates.Instantiate(passenger, SimulatorModes.Mode.Simulation);
        }

        public IPassenger CreateDynamicPassenger(PassengerType type) {

            var passengerDescriptor = Create(type);

            // Any type other than Common gets the handicapped logic prefab.
            var logicPrefab = type == PassengerType.Common ? commonLogicPrefab : handicappedLogicPrefab;
            var logicGO = _gameObjectCreationService.Create(logicPrefab);
            var passenger = logicGO.GetComponent<Passenger>();

            // FSM actions are injected before Setup, and the body is parented under the logic
            // object with a zeroed local pose afterwards.
            logicGO.GetComponentInChildren<FsmInjector>()?.InjectFsmActions();

            passenger.Setup(passengerDescriptor.Animation, passengerDescriptor._passengerType);
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(passenger.transform, passengerDescriptor.transform);

            return passenger;
        }

        public void ReleasePassenger(IPassenger p) {
            // p must be a Passenger; the cast result is used as a Component to reach its children.
            var passenger = (Component)(p as Passenger);

            var descriptor = passenger.GetComponentInChildren<PassengerDescriptor>();
            //Release Wheelchair if needed
            if (descriptor.WheelChair != null) {
                Transform t = descriptor.WheelChair.transform;
                t.position = unusedPosition;
                TransformUtils.AddChild(_wheelchairContainer.transform, t);
                descriptor.WheelChair = null;
            }
            // The body leaves the logic object before the Destroy below, because destroying a
            // GameObject also destroys its children.
            descriptor.transform.position = unusedPosition;
            TransformUtils.AddChild(_passengersContainer.transform, descriptor.transform);
            
            UnityEngine.Object.Destroy(passenger.gameObject);
        }

        private void CreateComposition(PassengerDescriptor passengerDescriptor) {

            // Takes the first piece of the body's gender; the break right after Remove is
            // required, since continuing a foreach over a modified List throws
            // InvalidOperationException.
            foreach (PieceDescriptor t in _hairs) {

                if (t._genderType != passengerDescriptor._genderType) {
                    continue;
                }
                t.transform.SetParent(passengerDescriptor.gameObject.transform);
                _hairs.Remove(t);
                break;
            }

            foreach (PieceDescriptor t in _clothes) {

                if (t._genderType != passengerDescriptor._genderType) {
                    continue;
                }
                t.transform.SetParent(passengerDescriptor.gameObject.transform);
                _clothes.Remove(t);
                break;
            }
        }

        /// <summary>
        /// Needs at least one pooled body: child 0 is taken and unparented, so the next call gets
        /// the following child.
        /// </summary>
        public PassengerDescriptor Create(PassengerType type) {

            var passengerDescriptor =
                _passengersContainer.transform.GetChild(0).GetComponent<PassengerDescriptor>();
            passengerDescriptor.transform.SetParent(null);
            passengerDescriptor.Init(type);

            passengerDescriptor.gameObject.GetComponent<PassengerAnimationController>()
                .Setup(passengerDescriptor, passengerDescriptor._passengerType);

            // A handicapped body that already carries a wheelchair keeps it; otherwise the first
            // pooled wheelchair is moved onto it with a zeroed local pose.
            if (type == PassengerType.Handicapped && passengerDescriptor.WheelChair == null) {
                Transform wheelchairToAssign = _wheelchairContainer.transform.GetChild(0);
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    passengerDescriptor.transform, wheelchairToAssign);
                passengerDescriptor.WheelChair = wheelchairToAssign.gameObject;
            }

            return passengerDescriptor;
        }

        private void onPieceSpawn(GameObject piece) {

            var descriptor = piece.GetComponent<PieceDescriptor>();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(_piecesContainer.transform, piece.transform);
            // Anything not tagged as hair is treated as clothing.
            if (descriptor._pieceType == TypeAssetPassenger.Piece_Hair) {
                _hairs.Add(descriptor);
            } else {
                _clothes.Add(descriptor);
            }

            CreatorTemplates.Instantiate(piece, SimulatorModes.Mode.Simulation);

            index++;
            // The event fires once, when the count equals poolSize × 2, which is 100 with the
            // default pool.
            if (index != poolSize * 2) {
                return;
            }

            if (ObjectUtil.IsNotNull(OnPoolCreated)) {
                OnPoolCreated();
            }
        }

        private void onWheelchairSpawn(GameObject wheelchairSpawned) {

            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(_wheelchairContainer.transform,
                wheelchairSpawned.transform);
        }

        public void Destroy(IPassenger passenger) {
            var passengerReal = passenger as Passenger;
            if (passengerReal != null) {
                var descriptor = passengerReal.GetComponentInChildren<PassengerDescriptor>();
                if (descriptor != null) {
                    Destroy(descriptor);
                }
            }
        }
        
        /// <summary>
        /// Pieces are destroyed first through the creation service, then the body itself.
        /// </summary>
        public void Destroy(PassengerDescriptor passenger) {
            var pieces = passenger.GetComponentsInChildren<PieceDescriptor>();
            foreach (var piece in pieces) {
                _gameObjectCreationService.Destroy(piece.gameObject);
            }
            _gameObjectCreationService.Destroy(passenger.gameObject);
            passenger = null;
        }
        
        /// <summary>
        /// Returns the factory's own list of every spawned body, including those currently handed
        /// out, not a copy.
        /// </summary>
        public List<PassengerDescriptor> GetAllPassengers() {

            return _passengers;
        }
    }
}
