/*
 * Unity trigger that, on its first entry, waits for the car reserving the starting point, stops it
 * with its AI disabled for stopTime seconds, then restores the AI and forgets the car.
 */
using System.Collections;
using UnityEngine;

public class TSEventTriggerSuddenBrake : TSEventTrigger
{
    public float stopTime = 10f;

    WaitForSeconds stopWait;

    private void OnTriggerEnter()
    {
        if (!isTriggered)
        {
            StartCoroutine(CheckForPointsCarReference());
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Created once here, so changes to stopTime after Awake do not affect the wait.
        stopWait = new WaitForSeconds(stopTime);
    }

    public override void InitializeMe()
    {
        spawnCarOnStartingPoint = false;
    }

    IEnumerator CheckForPointsCarReference()
    {
        isTriggered = true;

        // Polls once per frame; break leaves before the yield, so braking starts in the same frame
        // the reserving car is found.
        while (tAI == null)
        {
            if(manager.lanes[startingPoint.lane].points[startingPoint.point].carwhoReserved != null)
            {
                tAI = manager.lanes[startingPoint.lane].points[startingPoint.point].carwhoReserved;
                nav = tAI.GetComponent<TSNavigation>();

                break;
            }

            yield return null;
        }

        DisableCarAI();

        tAI.GetComponent<TSSimpleCar>().OnAIUpdate(0, 1,0, false);

        yield return stopWait;

        EnableCarAI();

        tAI = null;
    }
}
