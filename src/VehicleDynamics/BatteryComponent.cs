/*
 * Tracks a battery fill rate in which 1 is full and 0.02 is the value used for empty.
 */
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
public class BatteryComponent : BaseVehicleComponent, IBattery
{
	private float fillRate = 1;
	
	public float FillRate { get { return fillRate; } }
	
    public void SetFull()
    {
		SetFillRate(1);
	}

    public void SetEmpty()
    {
		// Empty is 0.02, not 0, so SetFillRate(0) does not make IsEmpty return true.
		SetFillRate(0.02f);
	}

    public void SetFillRate(float rate)
    {
		// The rate is stored as given, with no clamping to the 0.02 to 1 range.
		fillRate = rate;
	}

    public bool IsFull()
    {
		return Mathf.Approximately(fillRate, 1);
	}

    public bool IsEmpty()
    {
		return Mathf.Approximately(fillRate, 0.02f);
	}
}
}
