/*
 * Adds up the Time.time seconds during which the key's value is active, meaning a non-zero float
 * or true. Each on-to-off change adds the length of the interval that just ended.
 */
using System;
using UnityEngine;

public class StatistActiveTimer : Statist
{
    protected bool Value = false;
    protected bool OldValue = false;
    protected float time;
    protected float InitTime;

    public StatistActiveTimer(string header, DataBusKey key) : base(header, key)
    {
    }

    protected override void OnChangedValue(DataBusObject obj)
    {
        // A value that is neither float nor bool leaves the previous state unchanged.
        if (obj.Value is float)
        {
            Value = (float)obj.Value != 0f;
        }
        if (obj.Value is Boolean)
        {
            Value = Convert.ToBoolean(obj.Value);
        }

        if (OldValue != Value && Value)
        {
            InitTime = Time.time;
        }
        else if (OldValue!=Value && !Value)
        {
            // For example, on at 10 s and off at 14 s adds 4.
            time = time + (Time.time - InitTime);
        }


        OldValue = Value;
    }
  
    public override void OnFinalValue()
    {
        // Feeding 0 closes an interval that is still open, so it is counted.
        OnChangedValue(new DataBusObject(_key, 0f));
    }

    public override object GetResponse()
    {       
        return time;
    }
}
