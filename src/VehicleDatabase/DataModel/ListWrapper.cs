using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    /// <summary>
    /// A serializable list that the database collections derive from: list access by index, plus
    /// the unique-add, set and copy operations the collections build on.
    /// </summary>
    [Serializable]
    public class ListWrapper<T> : IEnumerable<T>
    {
        [SerializeField]
        protected List<T> list = new List<T>();

        public int Count => list.Count;

        public T this[int index]
        {
            get => list[index];
            set => list[index] = value;
        }

        public bool IsEmpty() => list.Count == 0;

        public bool IsIndexValid(int index) => index >= 0 && index < list.Count;

        public void Add(T item) => list.Add(item);

        /// <summary>
        /// Adds the item only when the list does not already hold it.
        /// </summary>
        public bool AddUnique(T item)
        {
            if (list.Contains(item))
            {
                return false;
            }
            list.Add(item);
            return true;
        }

        public bool Remove(T item) => list.Remove(item);

        public void RemoveAt(int index) => list.RemoveAt(index);

        /// <summary>
        /// Removes every occurrence of the item.
        /// </summary>
        public int RemoveAll(T item) => list.RemoveAll(x => EqualityComparer<T>.Default.Equals(x, item));

        public bool Contains(T item) => list.Contains(item);

        public int FindIndex(Predicate<T> match) => list.FindIndex(match);

        public void ForEach(Action<T> action) => list.ForEach(action);

        public void Clear() => list.Clear();

        public void Set(int index, T item) => list[index] = item;

        /// <summary>
        /// Sets the element at index unless another element already holds the same value.
        /// </summary>
        /// <returns>If the value was not repeated in any other element</returns>
        public bool SetUnique(int index, T item)
        {
            int found = list.IndexOf(item);
            if (found >= 0 && found != index)
            {
                return false;
            }
            list[index] = item;
            return true;
        }

        public void Swap(int indexA, int indexB)
        {
            T temp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = temp;
        }

        /// <summary>
        /// Replaces the contents with the other list's elements; the lists are not shared.
        /// </summary>
        public virtual void CopyFrom(ListWrapper<T> other)
        {
            list.Clear();
            if (other != null)
            {
                list.AddRange(other.list);
            }
        }

        public IEnumerator<T> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}
