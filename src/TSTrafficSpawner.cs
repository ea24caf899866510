// Stand-in for the traffic-system asset's spawner: its settings, the car arrays and the start/remove hooks subclasses override; cars are kept, none is driven.
using System;
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
    public TSMainManager manager;
    public bool initializeOnStart = true;
    public bool close;
    public int amount = 40;
    public int totalAmountOfCars = 40;
    public int Amount { get => amount; set => amount = value; }
    public float maxDistance = 445f;
    public float offset = 5f;
    public float closerRange = 25f;
    public float refreshTime = 0.02f;
    public bool respawnIfUpSideDown = true;
    public float respawnUpSideDownTime = 2f;
    public float respawnAltitude = 0.3f;
    public bool disableMultiThreading;
    public Vector3 globalPointOffset;
    public int carsCheckedPerFrame = 40;
    public float initialNotSpawningRadius = 10f;
    public Vector3 unusedCarsPosition;

    public TSTrafficAI[] trafficCars = new TSTrafficAI[0];
    public Transform[] trafficCarsTransform = new Transform[0];
    public bool[] trafficCarsFarIndexes = new bool[0];
    public Vector3[] trafficCarsPositions = new Vector3[0];
    public TSTrafficVolume[] trafficVolumes = new TSTrafficVolume[0];
    public TSEventTrigger[] eventTriggers = new TSEventTrigger[0];
    public bool weHaveEventTriggers;
    public Transform trafficCarsParent;
    public Vector3 myPosition;
    public int currentVolume = -1;
    protected float maxDistanceSQRMax;
    protected float maxDistanceSQRMin;
    protected int _totalFarCars;
    private int carsAdded;

    /// <summary>
    /// When no manager is assigned, the first TSMainManager found in the scene is used.
    /// </summary>
    protected virtual void Awake() { if (manager == null) manager = FindObjectOfType<TSMainManager>(); }

    /// <summary>
    /// Runs on every enable. Each InitializeMe creates a new "Traffic Cars" parent and resets the
    /// car count.
    /// </summary>
    protected virtual void OnEnable() { if (initializeOnStart) InitializeMe(); }

    protected virtual void Update() { }

    protected virtual void OnDestroy() { }

    public void InitializeMe()
    {
        trafficCarsParent = new GameObject("Traffic Cars").transform;
        eventTriggers = FindObjectsOfType<TSEventTrigger>();
        weHaveEventTriggers = eventTriggers.Length > 0;
        // Restarts the fill index, so AddTrafficCar writes again from slot 0.
        carsAdded = 0;
        AddCarsStart();
    }

    protected virtual void AddCarsStart()
    {
        // totalAmountOfCars is never left below amount.
        if (totalAmountOfCars < amount) totalAmountOfCars = amount;
        // Squared limits allow distance checks without a square root, with a band of ±offset
        // around maxDistance. With the defaults 445 and 5 they are 450² = 202500 and 440² =
        // 193600.
        maxDistanceSQRMax = (maxDistance + offset) * (maxDistance + offset);
        maxDistanceSQRMin = (maxDistance - offset) * (maxDistance - offset);
        Initialize();
    }

    protected void Initialize() { }

    public virtual GameObject InstantiateVehicle(GameObject gameObject) => Instantiate(gameObject);

    protected virtual void InitializeVehicle(ref GameObject car) { }

    protected void AddTrafficCar(ref TSTrafficAI car)
    {
        // The arrays are never grown: once trafficCars is full, further cars are not stored. The
        // transform is stored only if trafficCarsTransform reaches that slot.
        if (carsAdded >= trafficCars.Length) return;
        trafficCars[carsAdded] = car;
        if (carsAdded < trafficCarsTransform.Length) trafficCarsTransform[carsAdded] = car.transform;
        carsAdded++;
    }

    protected virtual void RemoveCar(int carIndex)
    {
        // An index out of range or an empty slot is ignored.
        if (carIndex < 0 || carIndex >= trafficCars.Length || trafficCars[carIndex] == null) return;
        trafficCars[carIndex].Enable(false);
        // A car adds to _totalFarCars only the first time it is marked far, so repeated removals
        // do not count it twice.
        if (carIndex < trafficCarsFarIndexes.Length && !trafficCarsFarIndexes[carIndex]) { trafficCarsFarIndexes[carIndex] = true; _totalFarCars++; }
    }

    protected Bounds CarSize(GameObject car)
    {
        Renderer[] renderers = car.GetComponentsInChildren<Renderer>();
        // With no renderers the size is zero, centred on the car's position.
        if (renderers.Length == 0) return new Bounds(car.transform.position, Vector3.zero);
        Bounds bounds = renderers[0].bounds;
        // Grows the first renderer's world-space bounds to take in every other renderer.
        for (int i = 1; i < renderers.Length; i++) bounds.Encapsulate(renderers[i].bounds);
        return bounds;
    }

    protected bool CheckTrafficVolume(out int volume, Vector3 position)
    {
        volume = -1;
        return true;
    }

    protected void AssignCarToEvenTrigger(TSTrafficAI car, int carIndex) { }
}
