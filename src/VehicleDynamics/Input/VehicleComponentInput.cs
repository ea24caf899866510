/*
 * Generic base that finds the vehicle's interior component of type T at Init, runs the subscribe
 * hook, and sets isReady when an input service exists and the module is enabled. Dispose runs the
 * unsubscribe hook.
 */
using System;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class VehicleComponentInput<T> : BaseInputModule where T : class
    {
		protected T component;

		public override void Init(IVehicle v, IInputService inputService)
        {
			base.Init(v, inputService);
			component = v.GetInteriorComponent<T>();
			SubscribeToInputEvents();
			isReady = inputService != null && enabled;
        }

		public override void Dispose()
		{
			UnsubscribeToInputEvents();
		}

		protected virtual void SubscribeToInputEvents()
		{
		}

		protected virtual void UnsubscribeToInputEvents()
		{
		}

		public override bool IsReady()
		{
			return base.IsReady() && enabled;
		}
    }
}
