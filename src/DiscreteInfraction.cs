/*
 * Fires the infraction event once for each SetInfraction(true) made after Init. IsInfringing then
 * reads true until the next frame, when a coroutine clears it. Calls with false are ignored.
 */
using UnityEngine;

public class DiscreteInfraction : InfractionFSM
{
    bool isInfringing = false;

    public override void SetInfraction(bool isInfraction)
    {
        if (_initialized && isInfraction)
        {
            isInfringing = true;
            FireInfractionEvent();
            StartCoroutine(SetInfractionToFalse());
        }
    }

    public override bool IsInfringing()
    {
        return isInfringing;
    }

    public override void Init()
    {
        _initialized = true;
    }

    private System.Collections.IEnumerator SetInfractionToFalse()
    {
        // Waits one frame, so the true value is visible for the rest of the current frame.
        yield return null;
        isInfringing = false;
    }
}
