/*
 * Moves a pooled crossing entity straight ahead at kmhSpeed, keeps it seated on ground layers, and
 * sends it back to its pool after a timeout or a crash. Initialize starts the ground-following
 * coroutine only in simulation mode and otherwise disables the component. Active stores the pool
 * parent and, half a second later, restarts that coroutine and arms the timed return. A hit from
 * the user vehicle hands the body to physics and shortens the return to three seconds. OnDisable
 * undoes that state, so a reused entity starts from its parked state.
 */
using System.Collections;
using Sirenix.OdinInspector;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public class CrossingEntityMovement : MonoBehaviour, IInitializable
{
    public float kmhSpeed;


    const float COLLISION_DESTROY_TIME = 3f;
    /// <summary>
    /// Every instance shares this value through the static Autodestroy_time property, and each
    /// DestroyByTime call schedules the return this many seconds ahead.
    /// </summary>
    private static float autodestroy_time = 15f;
    public bool autoDestroy = true;

    

    public Animator Animator { get; private set; }

    [Inject]
    private ISimulatorModes _simMode;

    [Inject]
    private IGameObjectCreationService _gameObjectCreationService;  

    [Inject]
    private IConfiguration _configuration;

    public static float Autodestroy_time
    {
        get { return autodestroy_time; }
        set { autodestroy_time = value; }
    }

    public TCrossingEntityType Type;
    bool _stop;

    GameObject entitiesPool;

    /// <summary>
    /// This is the largest angle in degrees between the entity's up axis and the ground normal that
    /// is still followed. Steeper ground resets the entity upright to world up instead.
    /// </summary>
    [SerializeField, Range(0f, 360f)] float _angleTolerance = 40f;

    public bool AutoDestroy { get => autoDestroy; set => autoDestroy = value; }
    public bool Stop { get => _stop; set => _stop = value; }

    public void StopAnimation()
    {
        if (Animator != null)
        {
            Animator.enabled = false;
        }
    }

    protected void Awake()
    {
        Animator = GetComponentInChildren<Animator>();
    }

    public void Initialize()
    {
        if (IsProductWithTraffic())
        {
            StartCoroutine(UpdateYPosition());
        }
        else
        {
            enabled = false;
        }
    }
    
    public void Active(GameObject parent)
    {
        entitiesPool = parent;
        Invoke(nameof(InitCoroutine), 0.5f);
    }
    public void InitCoroutine()
    {
        StopAllCoroutines();
        StartCoroutine(UpdateYPosition());
        DestroyByTime();
    }

    public void DestroyByTime()
    {
        // Forces autoDestroy on and cancels any pending return, so this replaces the earlier timer
        // rather than adding a second one.
        autoDestroy = true;
        CancelInvoke(nameof(DestroyEntity));
        Invoke(nameof(DestroyEntity), autodestroy_time);
    }

    bool IsProductWithTraffic()
    {
        return _simMode.IsSimulationMode();
    }

    protected virtual void Update()
    {
        if (!_stop)
        {
            // kmhSpeed is converted by the VehicleDynamics.Utils factor and scaled by the subclass
            // hook. The result is applied each frame along the local forward axis.
            float moveSpeed = kmhSpeed / VehicleDynamics.Utils.MeterPerSecond2KilometerPerHour;

            moveSpeed = moveSpeed * GetCorrectiveSpeedValue();

            transform.Translate(Vector3.forward * (Time.deltaTime * moveSpeed));
        }
    }

    IEnumerator UpdateYPosition()
    {
        WaitForSeconds waitTime = new WaitForSeconds(0.1f);

        var verticalError = 0.3f; // 30cm
        var verticalOffset = 5f;
        var raycastMaxDistance = 20f;
        var horizontalOffset = 0.7f;

        LayerMask raycastLayerMask = 1 << LayerMask.NameToLayer("P_Ground");
        raycastLayerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");

        while (enabled)
        {
            if (Physics.Raycast(transform.position + Vector3.up * verticalOffset, Vector3.up*-1, out var center, raycastMaxDistance, raycastLayerMask))
            {
                bool move = true;

                // Two extra rays, 0.7 m ahead and 0.7 m behind, sample the slope. If either ray
                // misses, move stays true and the centre hit is used alone.
                if (Physics.Raycast(transform.position + Vector3.up * verticalOffset + transform.forward * horizontalOffset, Vector3.up*-1, out var front, raycastMaxDistance, raycastLayerMask)
                    &&
                    Physics.Raycast(transform.position + Vector3.up * verticalOffset - transform.forward * horizontalOffset, Vector3.up * -1, out var back, raycastMaxDistance, raycastLayerMask))
                {
                    var deltaFront = back.point.y - center.point.y;
                    var deltaBack = center.point.y - front.point.y;

                    // Snapping is skipped only when the centre is a bump or dip of at least 0.3 m
                    // on both sides. Example: back 0, centre 0.5, front 0 gives -0.5 and 0.5, a
                    // negative product, so there is no move. A ramp of 0, 0.5, 1 gives -0.5 and
                    // -0.5, a positive product, so the entity moves.
                    move = Mathf.Abs(deltaFront) < verticalError || Mathf.Abs(deltaBack) < verticalError || deltaBack * deltaFront > 0;
                }
                        
                if (move)
                {
                    if (Vector3.Angle(transform.up, center.normal) <= _angleTolerance) 
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, center.normal) * transform.rotation;
                    }
                    else
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
                    }
                    transform.position = new Vector3(transform.position.x, center.point.y + 0.02f, transform.position.z);
                }
            }
            yield return waitTime;
        }
    }

    /// <summary>
    /// Does not destroy anything: it reparents the entity under entitiesPool, which Active sets,
    /// and zeroes its local position and rotation.
    /// </summary>
    public void DestroyEntity()
    {
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(entitiesPool.transform, transform);
    }

    /// <summary>
    /// Subclasses override this to scale the speed; the base multiplier is 1.
    /// </summary>
    protected virtual float GetCorrectiveSpeedValue()
    {
        return 1f;
    }

    /// <summary>
    /// Only the first hit by a P_UserVehicle collider counts, because _stop is set here and checked
    /// first. The body then falls under gravity, and Update stops translating it.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!_stop)
        {
            if (collision.collider.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle"))
            {
                _stop = true;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().useGravity = true;
                StopAnimation();
                StopAllCoroutines();

                if (autoDestroy)
                {
                    CancelInvoke(nameof(DestroyEntity));
                    Invoke(nameof(DestroyEntity), COLLISION_DESTROY_TIME);
                }
            }
        }
    }

    /// <summary>
    /// Restores the kinematic, animated, moving state, parks the entity at the configured
    /// unused-assets position and drops any pending return.
    /// </summary>
    public void OnDisable()
    {
        _stop = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().useGravity = false;
        if (Animator != null)
        {
            Animator.enabled = true;
        }
        if (_configuration != null)
        {
            transform.position = _configuration.GetSetting<TellaDor.Services.SceneryService.BasicScenerySetting>().unusedAssetsPosition;
        }
        CancelInvoke(nameof(DestroyEntity));
        StopAllCoroutines();
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }
}
