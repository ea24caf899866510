using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Base for the services that live on a GameObject. Keeps the readiness flag and the service
    /// name; each service declares its own OnServiceReady / OnServiceFailed events and raises them.
    /// </summary>
    public abstract class MonoService : MonoBehaviour, IService
    {
        /// <summary>
        /// The last instance of each service type that initialized.
        /// </summary>
        private static readonly Dictionary<Type, MonoService> instances = new Dictionary<Type, MonoService>();

        /// <summary>
        /// Defaults to the full name of the service's type.
        /// </summary>
        public virtual string ServiceName { get { return GetType().FullName; } }

        public bool IsServiceReady { get; protected set; }

        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Registers this instance as the live one of its type. Returns true when the service has
        /// been instanced (or initialized) twice: this instance is still ready from an earlier
        /// initialization, or another live instance of the same type is ready. An instance that has
        /// been destroyed, or whose exercise has ended (no longer ready), does not count.
        /// </summary>
        protected bool CheckInstance()
        {
            if (IsServiceReady)
            {
                return true;
            }
            Type type = GetType();
            MonoService registered;
            if (instances.TryGetValue(type, out registered) && registered != null
                && !ReferenceEquals(registered, this) && registered.IsServiceReady)
            {
                return true;
            }
            instances[type] = this;
            return false;
        }
    }
}
