/*
 * Counts rising edges, adding one each time the value goes from zero or below to above zero.
 */
using static TellaDor.Services.Statistics.StatisticId;

public class StatistActiveCounter : StatistCounter
{
    protected bool Value = false;
    protected bool OldValue = false;

    public StatistActiveCounter(string header, DataBusKey key) : base(header, key)
    {
    }

    protected override void OnChangedValue(DataBusObject obj)
    {
        // The value must be a boxed float. Any other type throws InvalidCastException.
        Value = (float)obj.Value > 0f;

        if (OldValue != Value && Value)
        {
            counter++;
        }

        OldValue = Value;
    }

    public override void OnFinalValue()
    {
        // Feeding 0 ends the active state without adding to the count.
        OnChangedValue(new DataBusObject(_key, 0f));
    }
}
