/*
 * Keeps the people waiting at one bus stop and those who have just left a bus there. Besides the
 * two boarding sections from the base class, it holds two unboarding sections and appends them to
 * allSections so that releases cover them. Receive and GetPlaceManager both point at the
 * unboarding sections, so passengers unboarding from a bus end up there. The first stop request
 * for a type spawns a random number of waiting passengers, and a transfer boards them using the
 * bus's graph and place managers. SetNear halts the waiting passengers, and BecomeInvisible
 * releases all four sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TellaDor.Services.Passengers
{
    public class BusStopPassengers : BaseMonoPassengers, IBusStopPassengers
    {
        /// <summary>
        /// One section per type for passengers arriving from a bus, kept apart from the boarding
        /// sections.
        /// </summary>
        protected Dictionary<PassengerType, PassengersSection> unboardingSections;

        /// <summary>
        /// Board place descriptors per type, in list order. BecomeVisible puts new passengers on
        /// the first entries.
        /// </summary>
        private Dictionary<PassengerType, IList<PlaceDescriptor>> boardPlaces;
        /// <summary>
        /// Set by SetNear and cleared by BecomeInvisible. Passengers spawned while it is set are
        /// halted at once.
        /// </summary>
        private bool isNear;

        public static BusStopPassengers Create(IPassengerFactoryService factory, BusStopPassengersDescriptor descriptor)
        {
            var gameObject = new GameObject("Bus Stop Passengers");
            // The object is parented to the descriptor with a reset local transform. Factory is
            // set before Init so that later spawning can draw from it.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(descriptor.transform, gameObject.transform);
            var busStopPassengers = gameObject.AddComponent<BusStopPassengers>();
            busStopPassengers.Factory = factory;
            busStopPassengers.Init(descriptor);
            return busStopPassengers;
        }

        private void Init(PassengersDescriptor descriptor)
        {
            CreateSections(descriptor.boardPassengers, this.transform);

            var unboardingLookup = descriptor.unboardPassengers.ToLookup(p => p.Type);
            var unboardsingCommonSection = PassengersSection.Create("Unboarding Common Section", this.transform, unboardingLookup[PassengerType.Common]);
            var unboardingHandicappedSection = PassengersSection.Create("Unboarding Handicapped Section", this.transform, unboardingLookup[PassengerType.Handicapped]);

            unboardingSections = new Dictionary<PassengerType, PassengersSection>()
            {
                {PassengerType.Common, unboardsingCommonSection},
                {PassengerType.Handicapped, unboardingHandicappedSection}
            };
            // Appending these makes ForceCompleteTransfer, Dispose and BecomeInvisible release
            // unboarding passengers too.
            this.allSections.Add(unboardsingCommonSection);
            this.allSections.Add(unboardingHandicappedSection);

            var boardLookup = descriptor.boardPassengers.ToLookup(p => p.Type);
            boardPlaces = new Dictionary<PassengerType, IList<PlaceDescriptor>>()
            {
                {PassengerType.Common, boardLookup[PassengerType.Common].ToArray()},
                {PassengerType.Handicapped, boardLookup[PassengerType.Handicapped].ToArray()}
            };
        }

        #region events

        public event Action<PassengerType> OnBoardingStart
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

        public event Action<PassengerType> OnBoardingCompleted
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

        #endregion

        public void Halt()
        {
            // Enumerates only the two boarding sections, so passengers who have arrived from a bus
            // are not halted.
            foreach (var passenger in this)
            {
                passenger.AnimationController.Halt();
            }
        }

        public override void Receive(IPassenger p)
        {
            AddPassenger(unboardingSections[p.Type], p);
        }

        public override PlaceManager GetPlaceManager(PassengerType type)
        {
            // Returns the unboarding section's place manager, so a bus transferring to this stop
            // seats its passengers there.
            return unboardingSections[type].PlaceManager;
        }

        protected override void TransferAction(IPassenger passenger)
        {
            this.Board(passenger);
        }

        private void Board(IPassenger passenger)
        {
            // Both managers come from the bus, so boarding passengers follow the bus's graph into
            // the bus's places.
            var graphManager = otherPassengers.GetGraphManager(passenger.Type);
            var placeManager = otherPassengers.GetPlaceManager(passenger.Type);
            passenger.Board(graphManager, placeManager);
        }

        public override void RequestStop(PassengerType type)
        {
            // The flag is read before the base call sets it, so passengers spawn only on the first
            // request and a repeated request adds none.
            var previousStopRequested = sectionDictionary[type].IsStopRequested;
            base.RequestStop(type);
            if(!previousStopRequested)
                BecomeVisible(type);
        }

        private void BecomeVisible(PassengerType type)
        {
            var section = sectionDictionary[type];
            if (!section.IsStopRequested)
            {
                return;
            }

            var places = boardPlaces[type];
            // Spawns between 1 and places.Count passengers on the first places in order. With 3
            // places, Range(1, 4) yields 1, 2 or 3.
            var newPassengerCount = Random.Range(1, places.Count + 1);
            for (int i = 0; i < newPassengerCount; i++)
            {
                var place = places[i];
                // These passengers reserve no place. They are put at the descriptor's transform,
                // and its HandUpAnimation becomes their DoHalt flag.
                var passenger = RawCreatePassenger(place.Type);
                AddPassenger(section, passenger);

                passenger.SetPositionAndRotation(place.transform.position, place.transform.rotation);
                passenger.DoHalt = place.HandUpAnimation;
                passenger.EnableCollisions();
            }

            // If the bus is already near, the new passengers are halted like those who were
            // present when SetNear ran.
            if (isNear)
            {
                Halt(type);
            }
        }

        protected override IPassenger CreatePassenger(PassengerType type)
        {
            var passenger = base.CreatePassenger(type);
            var place = sectionDictionary[type].PlaceManager.GetFreePlace();
            passenger.ReservePlace(place);
            passenger.SetPositionAndRotation(place.Postion, place.Rotation);
            passenger.AnimationController.Set(place.Pose);
            // Unlike the bus version, this one enables collisions for passengers at the stop.
            passenger.EnableCollisions();
            return passenger;
        }

        public void SetNear()
        {
            isNear = true;
            
            Halt(PassengerType.Common);
            Halt(PassengerType.Handicapped);

        }
        
        private void Halt(PassengerType type)
        {
            foreach (var passenger in sectionDictionary[type])
            {
                passenger.AnimationController.Halt();
            }
        }

        public void BecomeInvisible()
        {
            isNear = false;
            // Releases boarding and unboarding sections alike and clears every stop request.
            foreach (var section in this.allSections)
            {
                Release(section);
            }
        }

        public void Finish()
        {

        }
    }
}
