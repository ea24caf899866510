// Stand-in for Leap Motion (Leap, Leap.Unity, Interaction Engine): no hand tracker is connected; the dictionary keeps its entries.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Leap
{
    public class Controller : IDisposable
    {
        public enum PolicyFlag { OPTIMIZE_HMD = 4 }
        public void ClearPolicy(PolicyFlag policy) { }
        /// <summary>
        /// Does nothing here; Leap's stops the service connection.
        /// </summary>
        public void StopConnection() { }
        public void Dispose() { }
    }
}

namespace Leap.Unity
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}

namespace Leap.Unity.Interaction
{
    public abstract class InteractionController : MonoBehaviour { }
    public class InteractionBehaviour : MonoBehaviour { }

    public struct ReadonlyList<T> : IEnumerable<T>
    {
        private readonly IList<T> list;
        public IEnumerator<T> GetEnumerator() => (list ?? new T[0]).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
