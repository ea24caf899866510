/*
 * Keeps the passengers riding the main vehicle. Init builds the common and handicapped sections
 * from the vehicle's board places, using passenger graphs chosen for the current circulation
 * direction. A transfer unboards passengers along this bus's graph into the other side's places. A
 * stop request on an empty section first seats a random number of new passengers, and the number
 * who leave is also drawn at random. The base transfer events are exposed under unboarding names,
 * and Finish releases every passenger.
 */
using PathFinding;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class BusPassengers : BaseMonoPassengers, IBusPassengers
    {
        private IVehicleService vehicleService;
        private IBusTransformParent transformParent;
        private ILocalizationService localizationService;

        [Inject]
        private void Inject(
            IPassengerFactoryService factory,
            IBusTransformParent transformParent,
            IVehicleService vehicleService,
            ILocalizationService localizationService)
        {
            this.Factory = factory;
            this.vehicleService = vehicleService;
            this.transformParent = transformParent;
            this.localizationService = localizationService;
        }

        public void Init()
        {
            // Both graph assets are picked for the circulation direction read from the
            // localization settings.
            var descriptor = vehicleService.MainVehicle.GetComponentInVehicle<PassengersDescriptor>();
            var circulationDirection = localizationService.GetSetting<CirculationDirectionSetting>().CirculationDirectionType;
            var common = vehicleService.StaticInfo.CommonGraph;
            var handicapped = vehicleService.StaticInfo.HandicappedGraph;
            CreateSections(descriptor.boardPassengers, transformParent.Root,
                           common.GetPassengersGraphAsset(circulationDirection).graph,
                           handicapped.GetPassengersGraphAsset(circulationDirection).graph);
        }

        protected override void TransferAction(IPassenger passenger)
        {
            this.Unboard(passenger);
        }

        private void Unboard(IPassenger passenger)
        {
            // The passenger walks this bus's graph but takes the place manager of the destination.
            // For a bus stop, that is the place manager of its unboarding section.
            var graphManager = GetGraphManager(passenger.Type);
            var placeManager = otherPassengers.GetPlaceManager(passenger.Type);
            passenger.Unboard(graphManager, placeManager);
        }

        public override void RequestStop(PassengerType type)
        {
            PassengersSection section = sectionDictionary[type];

            // Only an empty section gets new passengers before the request. With 4 free places,
            // Range(1, 5) yields 1 to 4 new passengers.
            if (section.IsEmpty)
            {
                var freePlacesCount = section.CountFreePlaces();
                var nNewPassengers = UnityEngine.Random.Range(1, freePlacesCount + 1);
                for (int i = 0; i < nNewPassengers; i++)
                {
                    CreatePassenger(type);
                }
            }
            base.RequestStop(type);
        }

        public override int CountToBeTransferred(PassengerType type)
        {
            var section = sectionDictionary[type];
            bool isStopRequested = section.IsStopRequested;
            int count = section.Count;
            // When a stop is requested and the section is not empty, returns a random count from 1
            // to Count. With 3 passengers, that is 1, 2 or 3.
            if (!isStopRequested || count == 0)
                return 0;
            else
                return UnityEngine.Random.Range(1, count + 1);
        }

        protected override IPassenger CreatePassenger(PassengerType type)
        {
            var passenger = base.CreatePassenger(type);
            // Each new passenger reserves a free place and is placed and posed there. Standing
            // passengers also grab, and collisions stay off while on the bus.
            var place = sectionDictionary[type].PlaceManager.GetFreePlace();
            passenger.ReservePlace(place);
            passenger.SetPositionAndRotation(place.Postion, place.Rotation);
            passenger.AnimationController.Set(place.Pose);
            if (place.Pose == Pose.Stand)
            {
                passenger.AnimationController.Grab();
            }
            passenger.DisableCollisions();
            return passenger;
        }

        public event System.Action<PassengerType> OnUnboardingStart
        {
            add
            {
                OnTransferStart += value;
            }
            remove
            {
                OnTransferStart -= value;
            }
        }

        public event System.Action<PassengerType> OnUnboardingCompleted
        {
            add
            {
                OnTransferCompleted += value;
            }
            remove
            {
                OnTransferCompleted -= value;
            }
        }

        public override void Receive(IPassenger p)
        {
            AddPassenger(sectionDictionary[p.Type], p);
        }

        public void Finish()
        {
            Dispose();
        }
    }
}
