/*
 * Component on a passenger body holding its type, localization, gender, optional rain extras,
 * candidate hair and shirt pieces, walk type count and current wheelchair. Init records the type
 * and subscribes to the vehicle service's spawn completion, which restores the animation's last
 * pose when a wheelchair is attached; OnDestroy unsubscribes only if Init ran.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Passengers {
    public class PassengerDescriptor : MonoBehaviour {
        
        [SerializeField]
        public PassengerType _passengerType;
        
        [SerializeField]
        public LocalizationType _localizationType;

        [SerializeField]
        public GenderType _genderType;
        
        [SerializeField]
        public GameObject _rainExtras;

        [SerializeField]
        public PieceDescriptor[] _hairs;

        [SerializeField]
        public PieceDescriptor[] _shirts;

        [SerializeField]
        public int _walkTypes;

        [Inject] 
        private IEnvironmentService environmentService;
        [Inject] 
        private IVehicleService _vehicleService;

        /// <summary>
        /// Set and cleared by the passenger factory when a wheelchair is attached or returned.
        /// </summary>
        public GameObject WheelChair;

        public PassengerAnimationController Animation { get; set; }

        private bool initialized;

        public void Init(PassengerType passengerType) {

            _passengerType = passengerType;
            _vehicleService.OnCompletedSpawn += _vehicleService_OnCompletedSpawn;
            initialized = true;
        }

        private void _vehicleService_OnCompletedSpawn() {

            if (WheelChair != null) {
                Animation.SetLastPose();
            }
        }

        private void OnDestroy() {

            if (initialized) {
                _vehicleService.OnCompletedSpawn -= _vehicleService_OnCompletedSpawn;
            }
        }
    }
}
