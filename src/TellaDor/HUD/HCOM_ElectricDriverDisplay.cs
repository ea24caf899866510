/*
 * Shows odometer, trip distance, average speed and travel time as text on a driver display, fed by
 * data bus change events. Each bus handler casts the value to float and sends it to the matching
 * text field through SetTextValue or SetTimeTextValue. Those two write the formatted value or
 * blank the text, depending on engine, animation and key state. DisplayIndicators and
 * ForceDisplayIndicators both re-read the current bus values and push them through the same
 * handlers, so a state change redraws every field.
 */
#region

using UnityEngine.UI;

#endregion

namespace TellaDor.HUD
{
  public class HCOM_ElectricDriverDisplay : GenericPanelHandler
  {
    private HDES_ElectricDriverDisplay _descriptor;
    private DriverDisplay _driverDisplay;
    private bool _sufficientMeanSpeed;
    /// <summary>
    /// Fallback passed to GetValue when a key has no value on the bus.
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

    protected override void SubscribeToBus()
    {
      base.SubscribeToBus();

      databus.SubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
      databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
      databus.SubscribeOnChangeValue(DataBusKey.AverageVelocity, OnAverageVelocity);
      databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, OnTimeTravelInSeconds);
      // Each of these five subscriptions is removed one-for-one in UnsubscribeToBus.
      databus.SubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, OnSufficientMeanSpeed);
    }

    protected override void UnsubscribeToBus()
    {
      base.UnsubscribeToBus();

      databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
      databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
      databus.UnsubscribeOnChangeValue(DataBusKey.AverageVelocity, OnAverageVelocity);
      databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, OnTimeTravelInSeconds);
      databus.UnsubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, OnSufficientMeanSpeed);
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
    /// The state argument is not read; the current engine, animation and key flags decide for each
    /// text whether it shows a value or goes dark.
    /// </summary>
    private void SetDatabusValues(bool state)
    {
      OnOdometer(new DataBusObject(DataBusKey.Odometer, GetValue<float>(DataBusKey.Odometer, DEFAULT_ZERO)));
      OnDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled,
        GetValue<float>(DataBusKey.DistanceTraveled, DEFAULT_ZERO)));
      OnAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity,
        GetValue<float>(DataBusKey.AverageVelocity, DEFAULT_ZERO)));
      OnTimeTravelInSeconds(new DataBusObject(DataBusKey.TimeTravelInSeconds,
        GetValue<float>(DataBusKey.TimeTravelInSeconds, DEFAULT_ZERO)));
    }

    private void SetTextValue(Text text, float value)
    {
      if (ObjectUtil.IsNull(text))
        return;
      // && binds tighter than ||, so this reads: engine running, or initial animation, or key
      // state 0 with the engine off. For example key state 0 with the engine off shows the value,
      // while key state -1 with the engine off shuts the text off.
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

    private void OnOdometer(DataBusObject data)
    {
      // The direct cast requires the bus to hold a boxed float for this key; any other type throws
      // InvalidCastException.
      SetTextValue(_descriptor.OdometerText, (float) data.Value);
    }

    private void OnDistanceTraveled(DataBusObject data)
    {
      SetTextValue(_descriptor.DistanceTraveledText, (float) data.Value);
    }

    private void OnAverageVelocity(DataBusObject data)
    {
      SetTextValue(_descriptor.AverageDistanceText, (float) data.Value);
    }

    private void OnTimeTravelInSeconds(DataBusObject data)
    {
      SetTimeTextValue(_descriptor.TimeTravelText, (float) data.Value);
    }

    private void OnSufficientMeanSpeed(DataBusObject data)
    {
      // Unlike the float handlers, a value of another type is ignored rather than cast.
      if (data.Value is bool)
        _sufficientMeanSpeed = (bool) data.Value;
    }

    #endregion

    private void OnDestroy()
    {
      // Stops the coroutines started for this component when Unity destroys it.
      coroutineService.StopAllCoroutines(this);
    }
  }
}
