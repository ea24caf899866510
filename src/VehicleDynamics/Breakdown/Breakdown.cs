/*
 * Base type for one vehicle fault. It holds the broken flag, the vehicle it acts on and the break
 * and repair events. Subclasses override Break and Repair to change the vehicle, then call the
 * base versions to set the flag and raise the event.
 */
using TellaDor.Vehicles;
using System;

namespace VehicleDynamics.Breakdown
{
    public abstract class Breakdown
    {
        public abstract Id Id { get;}
        public abstract string Locution { get;}
       
        protected IUserVehicle userVehicle;
        protected IVehicle vehicle;
        public object customData;
        public bool enabled = true;
        protected bool isBrokenDown = false;
        /// <summary>
        /// Clears the flag without raising OnRepair, so a fault that was broken before Setup
        /// becomes repaired silently.
        /// </summary>
        public virtual void Setup(IUserVehicle usrVehicle)
        {
            isBrokenDown = false;
            userVehicle = usrVehicle;
            vehicle = userVehicle.Dynamics;
        }

        public virtual bool IsBrokenDown => isBrokenDown;
        public virtual void Break()
        {
            isBrokenDown = true;
            FireOnBreakDown();
        }
        public virtual void Repair() {
            isBrokenDown = false;
            FireOnRepair();
        }
        /// <summary>
        /// Chooses the branch through the virtual IsBrokenDown, so a subclass that overrides it
        /// changes which branch runs.
        /// </summary>
        public void Toogle()
        {
            if (IsBrokenDown)
            {
                Repair();
            }
            else
            {
                Break();
            }
        }
        public event System.Action<Breakdown> OnBreakDown;
        public event System.Action<Breakdown> OnRepair;
        
        protected void FireOnBreakDown()
        {
            OnBreakDown?.Invoke(this);
        }

        protected void FireOnRepair()
        {
            OnRepair?.Invoke(this);
        }
        
        public virtual void Dispose()
        {
            
        }
    }
}
