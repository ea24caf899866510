/*
 * Adds up the Time.time seconds during which the key's value equals the target value, with each
 * interval counted when the value stops matching.
 */
using System;
using UnityEngine;

public class StatistValueTimer : Statist
{
    protected object value;
    protected bool Value = false;
    protected bool OldValue = false;
    protected float time;
    protected float InitTime;

    public StatistValueTimer(string header, DataBusKey key, object value) : base(header, key)
    {
        this.value = value;
    }

    protected override void OnChangedValue(DataBusObject obj)
    {
        // Matching uses object.Equals, so the boxed types must agree: an int 3 does not equal a
        // float 3. A null value throws.
        Value = obj.Value.Equals(value);

        if (OldValue != Value && Value)
        {
            InitTime = Time.time;
        }
        else if (OldValue != Value && !Value)
        {
            time = time + (Time.time - InitTime);
        }


        OldValue = Value;
    }

    public override void OnFinalValue()
    {
        // The int -99 closes any open interval, unless the target itself equals int -99.
        OnChangedValue(new DataBusObject(_key, -99));
    }

    public override object GetResponse()
    {
        return time;
    }

}
