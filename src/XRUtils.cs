/*
 * Reports whether an XR display subsystem is running, and caches the answer from the first call in
 * two static fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;

public static class XRUtils
{
    private static bool _initialized = false;
    private static bool _value;

    public static bool DeviceIsPresent()
    {
        if (_initialized)
        {
            return _value;
        }

        // The flag is set before the scan, so later calls return the first result even after a
        // display starts or stops.
        _initialized = true;
        List<XRDisplaySubsystem> displaySubsystems = new List<XRDisplaySubsystem>();
        SubsystemManager.GetInstances(displaySubsystems);

        foreach (var vrDisplay in displaySubsystems)
        {
            if (vrDisplay.running)
            {
                _value = true;
                return _value;
            }
        }

        _value = false;
        return _value;
    }
}
