/*
 * Guards interior component lookups: CheckType accepts only interface types and rejects any type
 * listed in blackList, which Awake fills with VehicleBase. It never returns false; a rejected type
 * throws instead.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    public class BlackList : MonoBehaviour
    {
        Type[] blackList;

        private void Awake()
        {
            #region Castin' size
            Type[] allTypes = { typeof(
                VehicleBase)
            };
            #endregion

            // CheckType reads this array, so it can only be called after Awake has run.
            blackList = allTypes;
        }

        public bool CheckType<T>()
        {
            if (!typeof(T).IsInterface)
            {
                throw new ArgumentNullException(string.Format("{0} must be an interface", typeof(T).Name));
            }

            Type type = typeof(T);

            for (int i = 0; i < blackList.Length; i++)
            {
                if (blackList[i] == type)
                {
                    throw new ArgumentNullException(string.Format("{0} is in the blacklist. It cannot be returned", typeof(T).Name));
                }
            }
            return true;
        }

    }
}
