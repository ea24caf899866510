/*
 * Fans vehicle lifecycle calls out to every behaviour in its serialized container, and serves as
 * the IContainer those behaviours use to look each other up. The expected order is InitMyself,
 * Instantiate, InitWithDependencies and the settings calls, then OnUpdate and OnFixedUpdate each
 * frame. Spawn start and end events are forwarded only after the vehicle service reports the
 * vehicle ready. Dispose, which OnDestroy also runs, detaches those events and disposes each
 * behaviour.
 */
namespace TellaDor.Vehicles
{
    using UnityEngine;
    using VehicleFactory;
    using VehicleDynamics;
    using Zenject;

    public class UserVehicleBehaviourManager : MonoBehaviour, IContainer
    {
        [SerializeField] private Container container;
        private IVehicleService _vehicleService;

        [Inject]
        private void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }
        
        public void InitMyself()
        {
            container.Init();
            container.ForAll(behaviour => behaviour.InitMyself());
        }

        public void Instantiate(Transform parent, VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle,
                                VehicleFactory frontFactory)
        {
            container.ForAll(behaviour =>
                                 behaviour.Instantiate(parent, vehicleFactory, frontUserVehicle, frontFactory));
        }

        public void InitWithDependencies()
        {
            // Passing this manager lets each behaviour resolve components through
            // GetVehicleComponent, which forwards to the container.
            container.ForAll(behaviour => behaviour.InitWithDependencies(this));
            // Spawn handlers are attached only once the vehicle is ready, so behaviours get no
            // StartSpawn or EndSpawn before that.
            _vehicleService.SubscribeVehicleReady(HandleOnVehicleReady);
        }

        public void ApplySerializedSettings()
        {
            container.ForAll(behaviour => behaviour.ApplySerializedSettings());
        }

        public void ApplyParsedSettings()
        {
            container.ForAll(behaviour => behaviour.ApplyParsedSettings());
        }

        public void OnUpdate()
        {
            foreach (IUserVehicleBehaviour behaviour in container)
            {
                behaviour.OnUpdate();
            }
        }

        public void OnFixedUpdate()
        {
            foreach (IUserVehicleBehaviour behaviour in container)
            {
                behaviour.OnFixedUpdate();
            }
        }

        public void Dispose()
        {
            _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            
            foreach (IUserVehicleBehaviour behaviour in container)
            {
                behaviour.Dispose();
            }
        }

        /// <summary>
        /// Lookups are delegated to the serialized container; the manager adds no search of its
        /// own.
        /// </summary>
        public T GetVehicleComponent<T>() where T : class
        {
            return container.GetVehicleComponent<T>();
        }

        public T[] GetVehicleComponents<T>() where T : class
        {
            return container.GetVehicleComponents<T>();
        }

        private void HandleOnVehicleReady()
        {
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        private void HandleOnCompletedSpawn()
        {
            container.ForAll(behaviour => behaviour.EndSpawn());
        }

        private void HandleOnStartSpawn()
        {
            container.ForAll(behaviour => behaviour.StartSpawn());
        }

        private void OnDestroy()
        {
            Dispose();
        }
    }
}
