using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Shared by the plain (non-MonoBehaviour) services of one scene: the error code they report
    /// when they fail to initialize, and the record of which service types have already been
    /// initialized in the scene. The scene installer binds one per scene and the container
    /// disposes it with the scene, which clears the record.
    /// </summary>
    public class ServiceHelper : IDisposable
    {
        /// <summary>
        /// Error code passed to OnServiceFailed when a service cannot initialize.
        /// </summary>
        public const int INITIALIZATION_ERROR = 1;

        private readonly Dictionary<Type, IService> initialized = new Dictionary<Type, IService>();

        /// <summary>
        /// Records the service as initialized in this scene. Returns true when a service of the same
        /// type was recorded before (the service has been instanced twice).
        /// </summary>
        public bool CheckInstance(IService service)
        {
            Type type = service.GetType();
            if (initialized.ContainsKey(type))
            {
                return true;
            }
            initialized.Add(type, service);
            return false;
        }

        public void Dispose()
        {
            initialized.Clear();
        }
    }
}
