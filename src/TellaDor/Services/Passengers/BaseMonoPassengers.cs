/*
 * Manages the common and handicapped passenger sections of one owner, built from place descriptors
 * and looked up by PassengerType. Each section's transfer events are passed on as events tagged
 * with the section's type. During a transfer each section calls TransferAction for every passenger
 * it hands over, and the receiving side gets passengers through Receive. Passengers are drawn from
 * the injected factory and given back to it on release. CreateSections must run before any other
 * member, since every call goes through the fields it sets.
 */
using PathFinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public abstract class BaseMonoPassengers : MonoBehaviour, IPassengersWithHandicapped
    {

        /// <summary>
        /// The two sections that almost every member works on. Only CreateSections sets them, so it
        /// has to run before anything else here is used.
        /// </summary>
        protected PassengersSection commonSection, handicappedSection;

        /// <summary>
        /// Maps each type to its section for the per-type members. It holds only Common and
        /// Handicapped, so any other key throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<PassengerType, PassengersSection> sectionDictionary;

        /// <summary>
        /// The sections that ForceCompleteTransfer and Dispose empty. Subclasses may append extra
        /// sections here so those sweeps release them too, but enumeration and Count still cover
        /// only the two sections above.
        /// </summary>
        protected List<PassengersSection> allSections;

        /// <summary>
        /// The destination of the latest TransferTo call. It is stored before the transfer starts
        /// so that TransferAction overrides can ask it for its place and graph managers.
        /// </summary>
        protected IPassengers otherPassengers;

        /// <summary>
        /// Only subclasses assign the factory and only this class reads it, so passengers are
        /// acquired in RawCreatePassenger and returned in DestroyPassenger.
        /// </summary>
        protected IPassengerFactoryService Factory { private get; set; }

        public event Action<IPassenger> OnAddPassenger;
        public event Action<PassengerType> OnTransferStart;
        public event Action<PassengerType> OnTransferCompleted;

        protected void CreateSections(IEnumerable<PlaceDescriptor> places, Transform parent, Graph common = null, Graph handicapped = null)
        {
            // Groups the descriptors by type. A type with no descriptors gives an empty group, so
            // its section is built with no places rather than failing.
            var boardLookup = places.ToLookup(p => p.Type);

            commonSection = PassengersSection.Create("Common Section", parent, boardLookup[PassengerType.Common], common);
            handicappedSection = PassengersSection.Create("Handicapped Section", parent, boardLookup[PassengerType.Handicapped], handicapped);

            sectionDictionary = new Dictionary<PassengerType, PassengersSection>()
            {
                {PassengerType.Common, commonSection},
                {PassengerType.Handicapped, handicappedSection}
            };

            allSections = new List<PassengersSection>()
            {
                commonSection, handicappedSection
            };

            // Section events carry no type, so each section gets its own handlers, which add the
            // type when they raise the event.
            commonSection.OnTransferStart += HandleCommonTransferStart;
            commonSection.OnTransferCompleted += HandleCommonTransferCompleted;

            handicappedSection.OnTransferStart += HandleHandicappedTransferStart;
            handicappedSection.OnTransferCompleted += HandleHandicappedTransferCompleted;
        }

        protected abstract void TransferAction(IPassenger passenger);

        protected virtual IPassenger CreatePassenger(PassengerType type)
        {
            // The new passenger is added to the section at once, which raises OnAddPassenger.
            var passenger = RawCreatePassenger(type);
            AddPassenger(sectionDictionary[type], passenger);
            return passenger;
        }

        protected IPassenger RawCreatePassenger(PassengerType type)
        {
            // Unlike CreatePassenger, this puts the passenger in no section, so the caller must
            // call AddPassenger.
            return Factory.AcquirePassenger(type);
        }

        protected void AddPassenger(PassengersSection section, IPassenger p)
        {
            section.Add(p);
            OnAddPassenger?.Invoke(p);
        }

        public void Release(PassengerType type, int count)
        {
            Release(sectionDictionary[type], count);
        }

        protected void Release(PassengersSection section)
        {
            // The stop request is cleared before every passenger in the section is released.
            section.ClearRequest();
            Release(section, section.Count);
        }

        protected void Release(PassengersSection section, int count)
        {
            // Removes the last count passengers, walking from the back. With Count 5 and count 2,
            // end is 3, so indices 4 and then 3 are destroyed, and lower indices stay valid while
            // entries are removed.
            int end = section.Count - count;
            for (int i = section.Count - 1; i >= end; i--)
            {
                var passenger = section[i];
                DestroyPassenger(section, passenger);
            }
        }

        protected void DestroyPassenger(PassengersSection section, IPassenger p)
        {
            // The place is freed first, then the passenger leaves the section, and last it goes
            // back to the factory.
            p.ReleasePlace();
            section.Remove(p);
            Factory.ReleasePassenger(p);
        }

        public virtual int CountToBeTransferred(PassengerType type)
        {
            var section = sectionDictionary[type];
            // The base rule is all or nothing: with a stop requested, every passenger in the
            // section counts, otherwise none does.
            if (section.IsStopRequested)
            {
                return section.Count;
            }
            return 0;
        }

        public void TransferTo(IPassengers otherPassengers)
        {
            // Transfers every common passenger and leaves the handicapped section untouched.
            TransferTo(otherPassengers, commonSection.Count);
        }

        public void TransferTo(IPassengers otherPassengers, int count)
        {
            this.otherPassengers = otherPassengers;
            commonSection.Transfer(count, otherPassengers, TransferAction);
        }

        public void TransferTo(IPassengers otherPassengers, int commonCount, int handicappedCount)
        {
            this.otherPassengers = otherPassengers;
            commonSection.Transfer(commonCount, otherPassengers, TransferAction);
            handicappedSection.Transfer(handicappedCount, otherPassengers, TransferAction);
        }

        public void TransferTo(IPassengers otherPassengers, PassengerType type, int count)
        {
            this.otherPassengers = otherPassengers;
            var section = this.sectionDictionary[type];
            section.Transfer(count, this.otherPassengers, TransferAction);
        }

        public void ForceCompleteTransfer()
        {
            foreach (var section in allSections)
            {
                // After a section is forced to finish, it is emptied and its stop request is
                // cleared, including any sections that subclasses added to allSections.
                section.ForceCompleteTransfer();
                Release(section);
            }
        }

        public int TrasferingCount(PassengerType type)
        {
            return sectionDictionary[type].TransferingCount;
        }

        public bool AllTransferedBy(PassengerType type)
        {
            return sectionDictionary[type].AllTransfered;
        }

        public bool AllTransfered
        {
            get
            {
                return commonSection.AllTransfered && handicappedSection.AllTransfered;
            }
        }

        public virtual void RequestStop(PassengerType type)
        {
            sectionDictionary[type].RequestStop();
        }

        public bool IsStopRequested(PassengerType type)
        {
            return sectionDictionary[type].IsStopRequested;
        }

        public bool AnyStopRequest()
        {
            return commonSection.IsStopRequested || handicappedSection.IsStopRequested;
        }

        public void ClearRequest(PassengerType type)
        {
            sectionDictionary[type].ClearRequest();
        }

        public int CountFreePlaces(PassengerType type)
        {
            return sectionDictionary[type].CountFreePlaces();
        }

        public int CountBy(PassengerType type)
        {
            return sectionDictionary[type].Count;
        }

        public int Count
        {
            get { return commonSection.Count + handicappedSection.Count; }
        }

        public GraphManager GetGraphManager(PassengerType type)
        {
            return sectionDictionary[type].GraphManager;
        }

        public virtual PlaceManager GetPlaceManager(PassengerType type)
        {
            return sectionDictionary[type].PlaceManager;
        }
        
        public IEnumerator<IPassenger> GetEnumerator()
        {
            // Yields the common passengers first, then the handicapped ones. Extra sections in
            // allSections are not enumerated.
            return commonSection.Concat(handicappedSection).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region events

        private void HandleCommonTransferStart()
        {
            OnTransferStart?.Invoke(PassengerType.Common);
        }

        private void HandleCommonTransferCompleted()
        {
            OnTransferCompleted?.Invoke(PassengerType.Common);
        }

        private void HandleHandicappedTransferStart()
        {
            OnTransferStart?.Invoke(PassengerType.Handicapped);
        }

        private void HandleHandicappedTransferCompleted()
        {
            OnTransferCompleted?.Invoke(PassengerType.Handicapped);
        }

        #endregion

        public virtual void Dispose()
        {
            // The handlers are unhooked before the sections are emptied.
            commonSection.OnTransferStart -= HandleCommonTransferStart;
            commonSection.OnTransferCompleted -= HandleCommonTransferCompleted;

            handicappedSection.OnTransferStart -= HandleHandicappedTransferStart;
            handicappedSection.OnTransferCompleted -= HandleHandicappedTransferCompleted;

            foreach (var section in allSections)
            {
                Release(section);
            }
        }

        public abstract void Receive(IPassenger p);
    }
}
