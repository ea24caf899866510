/*
 * Owns the places of one section, creating one Place per descriptor as a child of its own game
 * object and answering which places are free. The selection methods consider only free places and
 * return null when none is free. None of them reserves the place, so it stays free until the
 * caller reserves it.
 */
using PathFinding;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PlaceManager : MonoBehaviour, IEnumerable<Place>
    {
        private Place[] places;

        public static PlaceManager Create(string name, Transform root, IEnumerable<PlaceDescriptor> places)
        {
            GameObject gameObject = new GameObject(name);
            root.AddChildAndResetItsLocalPositionAndRotation(gameObject.transform);
            PlaceManager placeManager = gameObject.AddComponent<PlaceManager>();
            placeManager.CreatePlaces(places);
            return placeManager;
        }

        public int Count { get { return places.Length; } }

        private void CreatePlaces(IEnumerable<PlaceDescriptor> descriptors)
        {
            // Evaluated once into an array, so later changes to the descriptor sequence are not
            // reflected.
            places = descriptors.Select(CreatePlace).ToArray();
        }

        private Place CreatePlace(PlaceDescriptor d)
        {
            var p = Place.Create(d);
            p.transform.SetParent(transform);
            return p;
        }

        public int CountFreePlaces()
        {
            return places.Count(p => p.IsFree);
        }

        public Place GetFreePlace()
        {
            return RandomPlace();
        }

        /// <summary>
        /// Prefers seats: free seated places come first, then the nearest in the XZ plane. For
        /// example, a seat 5 units away beats a standing place 1 unit away.
        /// </summary>
        public Place GetBetterPlace(Vector3 pos)
        {
            return BetterPlace(pos);
        }

        /// <summary>
        /// Returns the nearest free place by horizontal distance, ignoring pose.
        /// </summary>
        public Place GetClosestPlace(Vector3 target)
        {
            return places.Where(p => p.IsFree).OrderBy(p => p.Postion.DistanceXZ(target)).FirstOrDefault();
        }

        private Place BetterPlace(Vector3 target)
        {
            return places.Where(p => p.IsFree)
                .OrderByDescending(p => p.Pose == Pose.Seat)
                .ThenBy(p => p.Postion.DistanceXZ(target))
                .FirstOrDefault();
        }

        /// <summary>
        /// Sorting by a random key picks a random free place, and all free places are sorted on
        /// each call.
        /// </summary>
        private Place RandomPlace()
        {
            return places.Where(p => p.IsFree)
                .OrderBy(p => UnityEngine.Random.value)
                .FirstOrDefault();
        }

        public IEnumerator<Place> GetEnumerator()
        {
            // Cast only adapts the array to a typed enumerator.
            return places.Cast<Place>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
