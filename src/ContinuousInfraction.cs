/*
 * Holds an infraction flag set through SetInfraction and fires the infraction event when
 * FilteredSignalEdge reports a rising edge on that flag. Update polls the edge detector only after
 * Init.
 */
using UnityEngine;

public class ContinuousInfraction : InfractionFSM
{
    private FilteredSignalEdge signalEdge;
    bool isInfringing = false;
    public override bool IsInfringing()
    {
        return isInfringing;
    }

    public override void Init()
    {
        // The detector reads IsInfringing each time it is updated, so SetInfraction only takes
        // effect at the next Update.
        signalEdge = new FilteredSignalEdge(IsInfringing, 0.1f, 0.1f);
        signalEdge.OnHigh += HighFlankDetected;
        _initialized = true;
    }

    private void HighFlankDetected()
    {
        FireInfractionEvent();
    }

    public override void SetInfraction(bool isInfraction)
    {
        this.isInfringing = isInfraction;
    }

    void Update()
    {
        if(!_initialized)
        {
            return;
        }

        signalEdge.Update();
    }
}
