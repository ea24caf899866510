/*
 * Keeps a list of parameterless callbacks sorted by an integer order and calls them lowest order
 * first. Add finds each delegate's place by binary search, so the list stays sorted without
 * re-sorting. Remove drops the first matching entry, and Invoke walks a copy of the list. The +
 * and - operators forward to Add and Remove on the same instance, and the debug flag makes Add and
 * Remove write to Unity's console.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorvoVia
{
    /// <summary>
    /// A version of the generic action type that executes registered delegates in a specified order.
    /// </summary>
    public class SortedAction
    {
        public delegate void Delegate();

        public bool debug = false;

        private List<(Delegate method, int order)> m_delegates = new List<(Delegate method, int order)>();

        /// <summary>
        /// Compares entries by order alone, so the delegate itself plays no part in where an entry
        /// is placed.
        /// </summary>
        private struct DelegateSort : IComparer<(Delegate method, int order)>
        {
            public int Compare((Delegate method, int order) a, (Delegate method, int order) b)
            {
                return a.order.CompareTo(b.order);
            }
        }

        public void Add(Delegate d, int order = 0)
        {
            // When an entry with the same order already exists, the search returns the index of
            // one such entry, and the new delegate goes in front of it.
            int index = m_delegates.BinarySearch((d, order), new DelegateSort());
            if (index < 0)   // If not found, this is the bitwise compliment of the index where it should be inserted.
            {
                index = ~index;
            }
            // An index equal to Count means every existing order is smaller, so the entry is
            // appended.
            if (index == m_delegates.Count)
            {
                m_delegates.Add((d, order));
            }
            else
            {
                m_delegates.Insert(index, (d, order));
            }

            if (debug)
            {
                // Builds one message listing the whole list after insertion, with each entry's
                // position and order.
                string s = $"Added: {d.Method.ReflectedType.Name}.{d.Method.Name} ({order})\nSorted list is:";
                for (int i = 0, cnt = m_delegates.Count; i < cnt; i++)
                {
                    (Delegate method, int order) del = m_delegates[i];
                    s += $"\n#{i} {del.method.Method.ReflectedType.Name}.{del.method.Method.Name} ({del.order})";
                }
                Debug.Log(s);
            }
        }

        /// <summary>
        /// Only the first equal delegate is removed, so a delegate added twice needs two removals.
        /// A delegate that is not present is ignored.
        /// </summary>
        public void Remove(Delegate d)
        {
            for (int i = 0, cnt = m_delegates.Count; i < cnt; i++)
            {
                if (m_delegates[i].method == d)
                {
                    m_delegates.RemoveAt(i);
                    if (debug)
                    {
                        Debug.Log("Removed: " + d.Method.ReflectedType.Name + "." + d.Method.Name);
                    }
                    return;
                }
            }
        }

        public void Invoke()
        {
            (Delegate method, int order)[] snapshot = m_delegates.ToArray();
            for (int i = 0, cnt = snapshot.Length; i < cnt; i++)
            {
                snapshot[i].method();
            }
        }

        /// <summary>
        /// Mutates and returns the same instance, so s += d keeps existing registrations. A null s
        /// throws.
        /// </summary>
        public static SortedAction operator +(SortedAction s, Delegate d)
        {
            s.Add(d, 0);
            return s;
        }

        public static SortedAction operator +(SortedAction s, (Delegate method, int order) method)
        {
            s.Add(method.method, method.order);
            return s;
        }

        public static SortedAction operator -(SortedAction s, Delegate d)
        {
            s.Remove(d);
            return s;
        }
    }
}
