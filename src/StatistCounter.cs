using System;
using static TellaDor.Services.Statistics.StatisticId;
public class StatistCounter: Statist
{
    protected int counter;
    protected object lastValue = 0;

    public StatistCounter(string header, DataBusKey key) : base(header, key)
    {
    }

    protected override void OnChangedValue(DataBusObject obj)
    {
        lastValue = obj.Value;
        //EXCEPCIÓ PK AL INICIAR LA CLAU RETORNA UN CANVI A "GearNumberOfChanges" i surt amb un més.
        if (obj.Id.key.Equals(GearNumberOfChanges.Header) && (int)obj.Value==0)
        {
            return;
        }
        // Counts every change notification, whatever the value.
        counter++;
    }

    public override object GetResponse()
    {
        return counter;        
    }
}
