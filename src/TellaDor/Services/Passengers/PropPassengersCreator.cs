/*
 * Spawns one static prop passenger per place and shows a share of them. Create acquires all of
 * them from the factory at once, copies each place's transform and parks them under an inactive
 * parent, so none is visible. Enable(percentage) moves the first share, by index, under an active
 * parent with each place's pose and parks the rest again. Dispose hands every prop back to the
 * factory.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PropPassengersCreator : IEnumerable<PassengerDescriptor>
    {
        private readonly IList<PlaceDescriptor> places;
        private readonly IPassengerFactoryService factory;
        private readonly Transform root;

        private PassengerDescriptor[] passengers;
        private readonly int passengersCount;
        private Transform enabledParent, disabledParent;

        public static PropPassengersCreator Create(IList<PlaceDescriptor> places, IPassengerFactoryService factory, Transform root)
        {
            var creator = new PropPassengersCreator(places, factory, root);
            creator.Create();
            return creator;
        }

        private PropPassengersCreator(IList<PlaceDescriptor> places, IPassengerFactoryService factory, Transform root)
        {
            this.places = places;
            this.factory = factory;
            this.root = root;
            // The count is fixed here, so later changes to the list do not change how many props
            // are created or toggled.
            this.passengersCount = places.Count;
        }

        private void Create()
        {
            passengers = new PassengerDescriptor[passengersCount];
            this.enabledParent = TransformUtils.CreateChild(this.root, "Prop Passengers Enabled");
            this.disabledParent = TransformUtils.CreateChild(this.root, "Prop Passengers Disabled");

            this.enabledParent.SetParent(this.root);
            this.disabledParent.SetParent(this.root);

            // Deactivating this parent hides all its children at once, so a prop is shown or
            // hidden by moving it between the two parents.
            this.disabledParent.gameObject.SetActive(false);

            for (var i = 0; i < passengersCount; i++)
            {
                var place = places[i];
                var passenger = this.factory.AcquirePropPassenger(place.Type);
                TransformUtils.CopyTransform(passenger.transform, place.transform);
                passenger.gameObject.name = string.Format("Prop_Passenger_{0}", i);
                passenger.transform.SetParent(this.disabledParent);
                passengers[i] = passenger;
            }
        }

        public void Enable(float percentage)
        {
            percentage = Mathf.Clamp01(percentage);
            // Values outside 0 to 1 are clamped first. With 10 places and 0.34, RoundToInt(3.4)
            // gives 3, so indices 0 to 2 are enabled and 3 to 9 are disabled.
            var passengersCountToEnable = Mathf.RoundToInt(passengersCount * percentage);

            for (int i = 0; i < passengersCountToEnable; i++)
            {
                Enable(i);
            }

            for (int i = passengersCountToEnable; i < passengersCount; i++)
            {
                Disable(i);
            }
        }

        private void Enable(int index)
        {
            var passenger = passengers[index];
            passenger.transform.SetParent(this.enabledParent);

            var place = places[index];
            // The pose is set on every enable, once the prop is under the active parent.
            passenger.Animation.Set(place.pose);
        }

        private void Disable(int index)
        {
            passengers[index].transform.SetParent(this.disabledParent);
        }
        
        public void Dispose()
        {
            for (int i = passengersCount - 1; i >= 0; i--)
            {
                // Every prop goes back to the factory and the array is dropped, so the creator
                // cannot be enabled or enumerated afterwards.
                this.factory.DestroyPassenger(passengers[i]);
            }
            this.passengers = null;
        }

        public IEnumerator<PassengerDescriptor> GetEnumerator()
        {
            return passengers.Cast<PassengerDescriptor>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
