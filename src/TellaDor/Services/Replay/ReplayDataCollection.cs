using TellaDor.Services.Replay.DataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// ReplayDataCollection is a generic for storing replay read data
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReplayDataCollection<T> where T : ReplayBaseData
    {
        /// <summary>
        /// This dictionary is used to load the recorded data
        /// </summary>
        private Dictionary<int, T> loadCollection;

        /// <summary>
        /// This list is used once the recording has been read
        /// </summary>
        private List<T> timeLine;


        /// <summary>
        /// Both the load dictionary and the timeline must be filled before reads; the timeline
        /// stays null until FinishTimeline or FinishTimelineEvents runs, so Get, TryGet and
        /// GetCurrentAndNext throw before that.
        /// </summary>
        public ReplayDataCollection()
        {
            loadCollection = new Dictionary<int, T>();
        }

        public void Add(int index, T data)
        {
            // Each index may be added once; a duplicate index throws from Dictionary.Add.
            loadCollection.Add(index, data);
        }

        public T Get(int index)
        {
            return timeLine[index];
        }

        public bool TryGet(int index, out T value)
        {
            // Only the upper bound is checked, so a negative index still throws from the list
            // indexer.
            if (timeLine.Count > index)
            {
                value = timeLine[index];
                return true;
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Scans timeline positions after currentIndex but returns the raw loaded entry, not the
        /// interpolated one; yields null and -1 when no later recorded index exists.
        /// </summary>
        public T GetNextValid(int currentIndex, out int collectionIndex)
        {
            for (int i = currentIndex + 1; i < timeLine.Count; i++)
            {
                // Only indices that were actually recorded count as valid, even though the
                // timeline has an entry at every index.
                if (loadCollection.ContainsKey(i))
                {
                    collectionIndex = i; 
                    return loadCollection[i];
                }
            }
            collectionIndex = -1;
            return null;
        }

        public List<T> GetEventsList()
        {
            return loadCollection.Values.ToList();
        }

        public void GetCurrentAndNext(int time, out T current, out T next)
        {
            int first = time;
            // At the last index, next equals current so interpolation holds the final value
            // instead of reading past the end.
            int second = time + 1 >= timeLine.Count ? time : time + 1;
            current = timeLine[first];
            next = timeLine[second];
        }

        /// <summary>
        /// This function converts our LoadDictionary into TimeList
        /// </summary>
        /// <param name="lastIndex"></param>
        public void FinishTimeline(int lastIndex)
        {
            // We initialize our List with a default capacity
            timeLine = new List<T>(lastIndex + 1);

            // We retrieve all the keys from our dictionary
            List<int> keys = loadCollection.Keys.ToList();
            // Keys are taken in dictionary enumeration order, which is treated as ascending record
            // index; an empty dictionary throws here.
            int processIndex = 0;
            int indexToCopy = keys[processIndex];
            T current = loadCollection[indexToCopy];
            // Fills every index from 0 to lastIndex, so the timeline length is lastIndex + 1
            // whatever the record rate was.
            for (int i = 0; i <= lastIndex; i++)
            {
                // If the current index is the one that forced serialization, we retrieve its data
                if(i == indexToCopy)
                {
                    current = loadCollection[indexToCopy];

                    // If there are more entries to serialize
                    if(processIndex + 1 < keys.Count)
                    {
                        indexToCopy = keys[++processIndex];
                    }
                }

                // The segment runs from the previous key to the next key; with keys 0, 4, 8 and i
                // = 2, low is 0, high is 4 and the factor is 0.5.
                int lowIndex = keys[processIndex != 0 ? processIndex - 1 : 0];

                // At the last key low and high can be equal after the final step, so the scale
                // span becomes zero.
                float interpolation = MathUtils.Scale(i, lowIndex, indexToCopy, 0.0f, 1.0f);
                // The gap between keys is passed too, so a data type can tell how many frames it
                // spans.
                timeLine.Add(current.Interpolate(current, loadCollection[indexToCopy], interpolation, indexToCopy - lowIndex) as T);
            }
        }

        /// <summary>
        /// Event timelines are not interpolated: indices without a recorded entry all share the one
        /// emptyElement instance.
        /// </summary>
        public void FinishTimelineEvents(int lastIndex, T emptyElement)
        {
            // We initialize our List with a default capacity
            timeLine = new List<T>(lastIndex + 1);


            // We retrieve all the keys from our dictionary
            List<int> keys = loadCollection.Keys.ToList();
            int processIndex = 0;
            // With no recorded events the timeline stays empty, so TryGet returns false for every
            // index.
            if (keys.Count <= 0)
                return;
            int indexToCopy = keys[processIndex];
            for (int i = 0; i <= lastIndex; i++)
            {
                // If the current index is the one that forced serialization, we retrieve its data
                if (i == indexToCopy)
                {
                    T current = loadCollection[indexToCopy];

                    // If there are more entries to serialize
                    if (processIndex + 1 < keys.Count)
                    {
                        indexToCopy = keys[++processIndex];
                    }
                    timeLine.Add(current);
                }
                else
                {
                    timeLine.Add(emptyElement);
                }
            }
        }

        /// <summary>
        /// This function returns the last index of the dictionary
        /// </summary>
        /// <returns></returns>
        public int GetLastValidIndex()
        {
            // Relies on dictionary enumeration order to give the highest index.
            return loadCollection.Last().Key;
        }

        /// <summary>
        /// This function cleans the data stored
        /// </summary>
        public void Destroy()
        {
            // Entries in the timeline may be the same objects as in the dictionary, so Clear can
            // run twice on one item.
            foreach (var item in loadCollection.Values)
            {
                item.Clear();
            }

            foreach (var item in timeLine)
            {
                item.Clear();
            }

            loadCollection.Clear();
            timeLine.Clear();

            loadCollection = null;
            timeLine = null;
        }
    }
}
