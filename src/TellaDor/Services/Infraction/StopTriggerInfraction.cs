/*
 * Checks for a full stop inside a stop trigger. Entering the trigger from the right angle starts a
 * coroutine that waits for speed to stay below 1 m/s for one accumulated second. Leaving the
 * trigger fires the infraction if that never happened. There is no edge filter here, so
 * IsInfringing is always false and the event is the only output.
 */
using System.Collections;
using VehicleDynamics;
using UnityEngine;
using Zenject;
using Perception;

namespace TellaDor.Services.Infraction
{
  public class StopTriggerInfraction : InfractionMonobehaviour
  {
    private VehicleDynamics.IVehicleService vehicleService;
    private IVehiclePerceptionController _vehiclePerception;
    private VehicleDynamics.IVehicleRigidbody vehicleRB;
    private bool isInTrigger;
    private bool hasStop;

    [Inject]
    private void Inject(VehicleDynamics.IVehicleService vehicleService)
    {
      this.vehicleService = vehicleService;
      vehicleRB = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
    }

    public override void Init()
    {
      _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
      _vehiclePerception.OnStopTriggerEnterFromRightAngle += OnStopTriggerEnter;
      _vehiclePerception.OnStopTriggerExit += OnStopTriggerExit;
      vehicleService.OnCompletedSpawn += OnRespawn;
      _initialized = true;
    }

    void OnStopTriggerEnter()
    {
      isInTrigger = true;
      StartCoroutine("StopTime");
    }

    IEnumerator StopTime()
    {
      float time = 0;
      while (isInTrigger)
      {
        // Any frame at or above 1 m/s resets the timer, so the second must be continuous. For
        // example, 0.6 s slow, then one fast frame, then 0.5 s slow is not enough.
        if (vehicleRB.SpeedInMeterPerSecond() < 1f && !hasStop)
        {
          time += Time.deltaTime;
          if(time >= 1f)
          {
            hasStop = true;
            break;
          }
        }
        else
        {
          time = 0;
        }

        yield return null;
      }
    }

    void OnStopTriggerExit()
    {
      isInTrigger = false;
      if (!hasStop)
        FireInfractionEvent();

      // Reset on exit so that the next stop trigger needs its own stop.
      hasStop = false;
    }

    void OnRespawn()
    {
      hasStop = false;
    }
    
    public override void Dispose()
    {
      if (_initialized)
      {
        _vehiclePerception.OnStopTriggerEnterFromRightAngle -= OnStopTriggerEnter;
        _vehiclePerception.OnStopTriggerExit -= OnStopTriggerExit;
        vehicleService.OnCompletedSpawn -= OnRespawn;
      }

      base.Dispose();
    }
    
    public override bool IsInfringing()
    {
      return false;
    }
  }
}
