// Stand-in for the traffic-system asset's event trigger: the lane point it watches, the car it holds and the switch for that car's AI.
using UnityEngine;

public class TSEventTrigger : MonoBehaviour
{
    public TSMainManager manager;
    public TSNavigation.TSReservedPoints startingPoint;
    public bool spawnCarOnStartingPoint = true;
    public bool isTriggered;
    public TSTrafficAI tAI;
    public TSNavigation nav;

    public virtual void Awake() { if (manager == null) manager = FindObjectOfType<TSMainManager>(); }

    public virtual void InitializeMe() { }

    public void DisableCarAI() { if (tAI != null) tAI.enabled = false; }

    public void EnableCarAI() { if (tAI != null) tAI.enabled = true; }
}
