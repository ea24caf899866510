/*
 * Shows odometer, trip distance, average speed and travel time on a driver display, polling the
 * telemetry service each frame instead of subscribing to a data bus. CheckValues compares each
 * telemetry reading with a cached copy and calls the matching handler only when it changes. The
 * handlers send the value to the descriptor's text through SetTextValue or SetTimeTextValue, which
 * show it or blank the text depending on engine, animation and key state. DisplayIndicators and
 * ForceDisplayIndicators push all four current values at once. Two speed flags arrive as floats
 * and are stored as bools.
 */
#region

using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace TellaDor.HUD
{
  public class HCOM_PI_ElectricDriverDisplay : GenericPanelHandlerPI
  {
    private HDES_ElectricDriverDisplay _descriptor;
    private DriverDisplay _driverDisplay;

    /// <summary>
    /// Caches of the last value passed to each handler, all starting at 0; a reading equal to its
    /// cache is not passed on.
    /// </summary>
    private float _odometer;
    private float _distanceTraveled;
    private float _averageVelocity;
    private float _timeTravelInSeconds;
    private bool _sufficientMeanSpeed;
    private bool _sufficientSpeed;
    /// <summary>
    /// Fallback passed to GetValue when telemetry has no reading for an id.
    /// </summary>
    private const float DEFAULT_ZERO = 0f;

    #region classMethods

    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
    {
      _descriptor = (HDES_ElectricDriverDisplay) descriptor;
      _driverDisplay = new DriverDisplay();

      base.InitializeComponent(screen, descriptor);
      Initialized = true;
    }

    protected override void DisplayIndicators(bool state)
    {
      SetDatabusValues(state);
    }

    protected override void ForceDisplayIndicators(bool state)
    {
      SetDatabusValues(state);
    }

    /// <summary>
    /// The state argument is not read; each text decides from the current flags whether it shows a
    /// value or goes dark.
    /// </summary>
    private void SetDatabusValues(bool state)
    {
      OnOdometer(GetValue<float>(TelemetryId.Odometer, DEFAULT_ZERO));
      OnDistanceTraveled(GetValue<float>(TelemetryId.DistanceTraveled, DEFAULT_ZERO));
      OnAverageVelocity(GetValue<float>(TelemetryId.AverageVelocity, DEFAULT_ZERO));
      OnTimeTravelInSeconds(GetValue<float>(TelemetryId.TimeTravelInSeconds, DEFAULT_ZERO));
    }

    private void SetTextValue(Text text, float value)
    {
      if (ObjectUtil.IsNull(text))
        return;
      // && binds before ||, so the value shows while the engine runs, during the initial
      // animation, or at key state 0 with the engine off; key state -1 with the engine off blanks
      // the text.
      if (IsEngineRunning || IsInitialAnimation || KeyState == 0 && !IsEngineRunning)
      {
        _driverDisplay.SetKilometersTextValue(text, value);
      }
      else
        _driverDisplay.ShutOffDisplay(text);
    }

    private void SetTimeTextValue(Text text, float value)
    {
      if (ObjectUtil.IsNull(text))
        return;
      if (IsEngineRunning || IsInitialAnimation || KeyState == 0 && !IsEngineRunning)
      {
        _driverDisplay.SetTimeTextValue(text, value);
      }
      else
        _driverDisplay.ShutOffDisplay(text);
    }

    #endregion

    #region Databus

    private void OnOdometer(float data)
    {
      // SetTextValue repeats this null check, so a missing text is skipped either way.
      if (ObjectUtil.IsNotNull(_descriptor.OdometerText))
        SetTextValue(_descriptor.OdometerText, data);
    }

    private void OnDistanceTraveled(float data)
    {
      if (ObjectUtil.IsNotNull(_descriptor.DistanceTraveledText))
        SetTextValue(_descriptor.DistanceTraveledText, data);
    }

    private void OnAverageVelocity(float data)
    {
      if (ObjectUtil.IsNotNull(_descriptor.AverageDistanceText))
        SetTextValue(_descriptor.AverageDistanceText, data);
    }

    private void OnTimeTravelInSeconds(float data)
    {
      if (ObjectUtil.IsNotNull(_descriptor.TimeTravelText))
        SetTimeTextValue(_descriptor.TimeTravelText, data);
    }

    private void OnSufficientSpeed(bool data)
    {
      // This assignment also updates the cache that CheckValues compares against.
      _sufficientSpeed = data;
    }

    private void OnSufficientMeanSpeed(bool data)
    {
      _sufficientMeanSpeed = data;
    }

    private void CheckValues()
    {
      if (_telemetryService.TryGetValue(TelemetryId.Odometer, out float odometer))
        if (odometer != _odometer)
        {
          _odometer = odometer;
          OnOdometer(odometer);
        }

      if (_telemetryService.TryGetValue(TelemetryId.DistanceTraveled, out float distanceTraveled))
        if (distanceTraveled != _distanceTraveled)
        {
          _distanceTraveled = distanceTraveled;
          OnDistanceTraveled(distanceTraveled);
        }

      if (_telemetryService.TryGetValue(TelemetryId.AverageVelocity, out float averageVelocity))
        if (averageVelocity != _averageVelocity)
        {
          _averageVelocity = averageVelocity;
          OnAverageVelocity(averageVelocity);
        }

      if (_telemetryService.TryGetValue(TelemetryId.TimeTravelInSeconds, out float timeTravelInSeconds))
        if (timeTravelInSeconds != _timeTravelInSeconds)
        {
          _timeTravelInSeconds = timeTravelInSeconds;
          OnTimeTravelInSeconds(timeTravelInSeconds);
        }

      if (_telemetryService.TryGetValue(TelemetryId.SufficientSpeed, out float sufficientSpeed))
      {
        // Any nonzero reading counts as true, so 0 gives false and 1 or 0.5 gives true; the
        // handler itself updates the cache.
        bool value = sufficientSpeed == 0 ? false : true;
        if (value != _sufficientSpeed)
        {
          OnSufficientSpeed(value);
        }
      }

      if (_telemetryService.TryGetValue(TelemetryId.SufficientMeanSpeed, out float sufficientMeanSpeed))
      {
        bool value = sufficientMeanSpeed == 0 ? false : true;
        if (value != _sufficientMeanSpeed)
        {
          OnSufficientMeanSpeed(value);
        }
      }
    }

    #endregion

    /// <summary>
    /// Like the other telemetry gauges, polling waits until InitializeComponent has run.
    /// </summary>
    protected override void Update()
    {
      // Unlike the battery and econometer telemetry gauges, base.Update still runs every frame
      // before initialization.
      base.Update();
      if (!Initialized)
        return;
      CheckValues();
    }
  }
}
