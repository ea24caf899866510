using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Container that holds certain behaviours. 
    /// This class is useful when you need to get the reference of only one behaviour, 
    /// and you don't want to create another method with Zenject to get the reference of that component.
    /// </summary>
    [System.Serializable]
    public class Container : IContainer, IEnumerable<IUserVehicleBehaviour>
    {
        /// <summary>
        /// Serialize field to assign in the editor the scripts that inherit from BaseUserVehicleBehaviour.
        /// </summary>
        [SerializeField]
        BaseUserVehicleBehaviour[] behavioursList;

        /// <summary>
        /// Stays null until Init runs, and every lookup before that throws.
        /// </summary>
        List<IUserVehicleBehaviour> interfaceList;

        /// <summary>
        /// Initializes in the editor the list of components.
        /// </summary>
        public void Init()
        {
            interfaceList = behavioursList.Select(t => (IUserVehicleBehaviour)t).ToList();
        }

        public void ForAll(System.Action<IUserVehicleBehaviour> action)
        {
            interfaceList.ForEach(action);
        }

        /// <summary>
        /// Get the behaviour of T type class from the list of the component.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetVehicleComponent<T>() where T : class
        {
            // Returns the first match in behavioursList order, or null when nothing matches.
            foreach (IUserVehicleBehaviour value in interfaceList)
            {
                T ret = value.GetVehicleComponent<T>();
                if (ret != null)
                {
                    return ret;
                }
            }
            return default(T);
        }

        public T[] GetVehicleComponents<T>() where T : class
        {
            List<T> bhvList = new List<T>();
            foreach (IUserVehicleBehaviour value in interfaceList)
            {
                bhvList.AddRange(value.GetVehicleComponents<T>());
            }

            return bhvList.ToArray();
        }

        public IEnumerator<IUserVehicleBehaviour> GetEnumerator()
        {
            return interfaceList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
