using System;
using UnityEngine;

/// <summary>
/// The user vehicle's windscreen wipers: their current status (0 = stopped, higher = faster) and
/// events when they start (with the wiper's animator) and stop.
/// </summary>
public interface IVehicleWiperManager
{
    event Action<Animator> OnPlayWiper;
    event Action OnStopWiper;

    int GetWiperStatus();
}
