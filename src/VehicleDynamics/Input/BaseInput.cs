/*
 * Runs a set of input modules as one Unity component. Injection collects the modules, injects each
 * one's dependencies and sets the enabled state. Assigning a user vehicle stores its dynamics,
 * runs the subclass hooks and then hands the vehicle and input service to each module. After that,
 * Update, FixedUpdate and OnDestroy forward to every collected module in array order.
 */
using System.Linq;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using static VehicleDynamics.Utils;
using Zenject;

namespace VehicleDynamics.Input
{
    public abstract class BaseInput : MonoBehaviour, IUserVehicleReliant
    {
        protected IVehicle vehicle;
        protected IInputService inputService;

        private BaseInputModule[] inputModules;
        private int inputModuleCount;

        [Inject]
        public virtual void Init(DiContainer container, IInputService input)
        {
            inputService = input;

            // Collected once here, and every later loop uses this array and its count, so a
            // SetUserVehicle call before injection reaches no module.
            inputModules = GetInputModules();
            inputModuleCount = inputModules.Length;
            for (int i = 0; i < inputModuleCount; i++)
            {
                container.Inject(inputModules[i]);
            }

            DetermineEnabled();
        }

        protected virtual BaseInputModule[] GetInputModules()
        {
            // Modules whose enabled flag is false at injection time are dropped and never get
            // Init, Update or Dispose.
            return ReflectionUtils.GetAllFields<BaseInputModule>(this).Where(inputModule => inputModule.enabled).ToArray();
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            vehicle = userVehicle.Dynamics;
            // InternalInit runs before DetermineEnabled so the hook can set the state that
            // DetermineEnabled reads.
            InternalInit(userVehicle.Dynamics);
            DetermineEnabled();

            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Init(vehicle, inputService);
            }
        }

        protected virtual void InternalInit(IVehicle vehicle) { }
        protected virtual void DetermineEnabled() { }

        protected virtual void Update()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Update();
            }
        }

        protected virtual void FixedUpdate()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].FixedUpdate();
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Dispose();
            }
        }
    }
}
