/*
 * Reparents each handlebar light element under the handlebar transform and does nothing if either
 * getter returns null. The lights getter is only invoked once a handlebar has been found.
 */
using System;
using UnityEngine;

public static class VehicleLightsUtils
{
	public static void PositionHandlebarLights(Func<HandlebarDescriptor> getHandlebarFunc, 
		Func<HandlebarElementsDescriptor> getHandlebarLightsFunc)
	{
		var handlebarDescriptor = getHandlebarFunc.Invoke();
		if (handlebarDescriptor == null)
		{
			return;
		}
		
		var handlebarLightsDescriptor = getHandlebarLightsFunc.Invoke();
		if (handlebarLightsDescriptor == null)
		{
			return;
		}
		
		foreach (var handlebarElement in handlebarLightsDescriptor.handlebarElements)
		{
			handlebarElement.SetParent(handlebarDescriptor.handlebar);
		}
	}
}
