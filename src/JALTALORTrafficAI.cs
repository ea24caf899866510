using UnityEngine;

/// <summary>
/// The project's traffic car AI on top of the traffic system's AI: it keeps the car's size and
/// vehicle type for the spawner, the navigation it reserves lane points through, and gives the
/// car's speed (m/s) to the audio, particles and route follower. A paused car is held at a full
/// stop until it is initialized again.
/// </summary>
public class JALTALORTrafficAI : TSTrafficAI
{
    public TSLaneInfo.VehicleType myVehicleType;

    /// <summary>
    /// Size of the car's bounds, set by the spawner when it places the car.
    /// </summary>
    public float carDepth;
    public float carWidth;
    public float carHeight;

    /// <summary>
    /// Transforms of the front wheels' colliders, which the vehicle factory links one by one: two
    /// unless the prefab gives the car more.
    /// </summary>
    public Transform[] frontWheels = new Transform[2];

    private Rigidbody _rigidbody;
    private TSNavigation _navigation;
    private Vector3 _lastPosition;
    private float _speed;
    private bool _paused;

    /// <summary>
    /// The navigation that reserves and releases the lane points of this car.
    /// </summary>
    public TSNavigation NavigateToWaypoints
    {
        get
        {
            if (_navigation == null)
            {
                _navigation = GetComponent<TSNavigation>();
            }
            return _navigation;
        }
    }

    /// <summary>
    /// Speed of the car in m/s: its rigidbody's speed, or, with no rigidbody, how far it moved in
    /// the last frame. 0 while paused.
    /// </summary>
    public float CarSpeed
    {
        get
        {
            if (_paused)
            {
                return 0f;
            }
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody != null ? _rigidbody.velocity.magnitude : _speed;
        }
    }

    /// <summary>
    /// Basic settings: takes the car's rigidbody and navigation, and starts it moving from where it
    /// stands, with no brake requests and no full stop.
    /// </summary>
    public void Initialize()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _navigation = GetComponent<TSNavigation>();
        _lastPosition = transform.position;
        _speed = 0f;
        _paused = false;
        fullStop = false;
        brakeSpeeds.Clear();
    }

    /// <summary>
    /// Initializes the car when something other than the spawner (a route follower) takes it over.
    /// </summary>
    public void InitializeMe()
    {
        Initialize();
    }

    /// <summary>
    /// Stops the car where it is and holds it at a full stop.
    /// </summary>
    public void Pause()
    {
        _paused = true;
        fullStop = true;
        _speed = 0f;
        if (_rigidbody == null)
        {
            _rigidbody = GetComponent<Rigidbody>();
        }
        if (_rigidbody != null)
        {
            _rigidbody.velocity = Vector3.zero;
        }
    }

    private void Update()
    {
        if (Time.deltaTime > 0f)
        {
            _speed = (transform.position - _lastPosition).magnitude / Time.deltaTime;
        }
        _lastPosition = transform.position;
    }
}
