/*
 * Wraps Unity XR: it reports whether XR is enabled in settings and asks every running XR input
 * subsystem to recenter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;

namespace NorvoVia
{
	public static class VrUtility
	{
		public static bool isPresent
		{
			get { return XRSettings.enabled; }
		}

		public static void Recenter()
		{
			List<XRInputSubsystem> subsystems = new List<XRInputSubsystem>();
			SubsystemManager.GetInstances(subsystems);
			foreach (XRInputSubsystem ss in subsystems)
			{
				ss.TryRecenter();
			}
		}
	}
}
