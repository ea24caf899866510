/*
 * While the key is held at Ignite with the engine stopped, blocks the ignition controller until
 * timeToPrelubricate seconds of frame time have built up, then releases it. Letting go of Ignite,
 * or the engine running, releases any block this object holds and resets the timer. Update runs
 * every frame but does nothing until SetVehicle has run.
 */
using UnityEngine;

namespace VehicleDynamics
{

    public class HydraulicsPrelubrication : MonoBehaviour, IHydraulicsPrelubrication, IVehicleReliant
    {
        private IIgnitionControllerWithBlocker ignitionController;
        private IEngine engine;

        private bool _initialized;
        public float timeToPrelubricate = 6f;
        public bool IsPrelubricating { get; private set;}
        private bool isPrelubricating;
        private float prelubricationTime;
        public void SetVehicle(Vehicle vehicle)
        {
            this.ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            this.engine = vehicle.GetInteriorComponent<IEngine>();
            this._initialized = true;
        }

        void Update()
        {
            if (_initialized)
            {
                if (ignitionController.KeyStatus == IgnitionState.Ignite && !engine.IsWorking())
                {
                    if (prelubricationTime < timeToPrelubricate)
                    {
                        // The block is only taken if the ignition is not already blocked, but the
                        // timer advances either way. With the default of 6, the block ends after
                        // about 6 seconds at Ignite.
                        if (!this.IsPrelubricating && !ignitionController.IsBlocked)
                        {
                            ignitionController.SetBlocked(this, true);
                            this.IsPrelubricating = true;
                        }
                        prelubricationTime += UnityEngine.Time.deltaTime;
                    }
                    else if(this.IsPrelubricating)
                    {
                        ignitionController.SetBlocked(this, false);
                        this.IsPrelubricating = false;
                    }
                }
                else
                {
                    if(this.IsPrelubricating)
                    {
                        ignitionController.SetBlocked(this, false);
                        this.IsPrelubricating = false;
                    }
                    // The timer is reset so that every new start attempt waits the full time
                    // again.
                    prelubricationTime = 0f;
                }
            }
        }
    }
}
