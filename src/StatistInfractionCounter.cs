/*
 * Counts infractions of one id by listening to the infraction service instead of the data bus.
 * Each event for that id stores the count carried by the event.
 */
using TellaDor.Services;
using TellaDor.Services.Infraction;

public class StatistInfractionCounter : Statist
{
    private IInfractionService infractionService;
    private InfractionId id;
    protected int counter;

    public StatistInfractionCounter(string header, InfractionId id, IInfractionService infractionService) : base(header)
    {
        this.infractionService = infractionService;
        this.id = id;
        _key = null;
    }

    public override void SubscribeBus(IDataBusService busService)
    {
        // The bus argument is ignored, so busService stays null.
        infractionService.SubscribeAnyInfraction(Callback);
    }

    public override void OnDisable()
    {
        infractionService.UnSubscribeAnyInfraction(Callback);
    }

    /// <summary>
    /// Nothing is registered with the bus, so this is never reached through a subscription here.
    /// </summary>
    protected override void OnChangedValue(DataBusObject obj)
    {

    }

    protected virtual void Callback(InfractionEventData data)
    {
        if (data.Id.Equals(id))
        {
            // The count is assigned, not incremented, so the result is the event's own running
            // count.
            counter = data.Count;
        }
    }
    public override object GetResponse()
    {
        return counter;
    }
}
