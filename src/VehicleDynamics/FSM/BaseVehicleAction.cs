/*
 * Base for PlayMaker actions that, on entering a state, fetch the interior component of type T
 * from the injected service's main vehicle into component, for subclasses to use.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace VehicleDynamics.FSM
{
    [ActionCategory("User Vehicle")]
    public abstract class BaseVehicleAction<T> : FsmStateAction where T : class
    {
        protected T component;

        [Inject]
        private IVehicleService vehicle;


        public override void OnEnter()
        {
            component = vehicle.MainVehicle.Dynamics.GetInteriorComponent<T>();
        }
    }
}
