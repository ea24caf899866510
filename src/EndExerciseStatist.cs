/*
 * Reports one value read from the data bus under its key at the moment OnFinalValue runs, rather
 * than tracking changes. SubscribeBus only stores the service and registers no change handler, so
 * OnDisable has nothing to undo.
 */
using TellaDor.Services;
using UnityEngine;

public class EndExerciseStatist : Statist
{
    object finalStatistic;

    public EndExerciseStatist(string header, DataBusKey key, string locution) : base(header, key, locution)
    {

    }

    public override void SubscribeBus(IDataBusService busService)
    {
        this.busService = busService;
    }

    public override void OnDisable()
    {
       
    }

    public override void OnFinalValue()
    {
        // With no ready service, finalStatistic keeps its previous value, which is null if never
        // read.
        if (ObjectUtil.IsNotNull(busService) && busService.IsServiceReady)
        {
            DataBusObject bo;
            busService.TryRead(_key.key, out bo);
            // A missing key logs an error and leaves the previous result in place.
            if (bo == null)
            {
                Debug.LogError(string.Format("{0} La clave {1} no se encuentra en el dataBus", GetType(), _key.key));
                return;
            }
            finalStatistic = bo.Value;
        }
    }

    protected override void OnChangedValue(DataBusObject obj)
    {
        
    }
  
    public override object GetResponse()
    {
        return finalStatistic;
    }
}
