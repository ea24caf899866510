/*
 * Moves the front and rear bone transforms to follow the main vehicle's wheel suspension
 * compression. The component stays disabled from injection until the vehicle service reports the
 * vehicle ready. OnVehicle then looks up the input and wheel components and the two wheel indexes
 * and enables it, which keeps Update from running until _wheels is set. Awake stores each bone's
 * rest height, and Update adds the scaled compression to it.
 */
using UnityEngine;
using Zenject;
using static VehiclePhysics.VehicleBase;
using VehicleDynamics;

[DisallowMultipleComponent]
public class SuspensionDescriptor : BaseVehicleDescriptor
{
    public Transform FrontBoneTransform;
    public Transform RearBoneTransform;


    [Range(0f, 1f)]
    public float frontCompression = 0;
    [Range(0f, 1f)]
    public float rearCompression = 0;
    [Range(0f, 20f)]
    public float maxCompressionAngle = 10;
    [Range(-1f, 1f)]
    public float ratioF = 0;
    [Range(-1f, 1f)]
    public float ratioR = 0;
    private IVehicleService _vehicleService;
    private IVehicleInput _vehicleInput;
    private IWheels _wheels;
    private int _frontWheelIndex;
    private int _rearWheelIndex;

    private float _frontY;
    private float _rearY;

    public float debugRearCompression;
    public float debugFrontCompression;

    [Inject]
    private void Resolve(IVehicleService vehicleService)
    {
        enabled = false;

        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicle);
    }
    void Awake()
    {
        _frontY = FrontBoneTransform.localPosition.y;
        _rearY = RearBoneTransform.localPosition.y;
    }
    void OnVehicle()
    {
        _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        _wheels = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();

        // The indexes are looked up with arguments 0 and 1 and are used as front and rear in
        // Update.
        _frontWheelIndex = _wheels.GetWheelIndex(0, WheelPosition.Default);
        _rearWheelIndex = _wheels.GetWheelIndex(1, WheelPosition.Default);

        enabled = true;
    }

    void Update()
    {
        WheelState frontWheelState = (WheelState)_wheels.WheelStates()[_frontWheelIndex];
        WheelState rearWheelState = (WheelState)_wheels.WheelStates()[_rearWheelIndex];
        debugFrontCompression = frontWheelState.suspensionCompression;
        debugRearCompression = rearWheelState.suspensionCompression;
        // The offset is compression times ratio. For example, 0.4 × 0.5 = 0.2 above the rest
        // height. A negative ratio lowers the bone.
        float frontVerticalOffset = frontWheelState.suspensionCompression * ratioF;
        float rearVerticalOffset = rearWheelState.suspensionCompression * ratioR;

        // At 60 fps deltaTime is about 0.0167, so t is 0.5 and the bone covers half the remaining
        // distance each frame. Below 30 fps t exceeds 1, Lerp clamps it, and the bone snaps to the
        // target.
        float smoothFactor = 30 * Time.deltaTime;

        Vector3 frontPos = FrontBoneTransform.localPosition;
        FrontBoneTransform.localPosition = new Vector3(
            frontPos.x
            , Mathf.Lerp(FrontBoneTransform.localPosition.y, _frontY + frontVerticalOffset, smoothFactor)
            ,frontPos.z
            );

        Vector3 rearPos = RearBoneTransform.localPosition;
        RearBoneTransform.localPosition = new Vector3(
            rearPos.x
            , Mathf.Lerp(RearBoneTransform.localPosition.y, _rearY + rearVerticalOffset, smoothFactor)
            ,rearPos.z
            );


        // The tilt comes from the inspector value rearCompression, not from the wheel state. For
        // example, 10 × 0.5 = 5 degrees about X.
        float compressionAngle = maxCompressionAngle * rearCompression;
        RearBoneTransform.localRotation = Quaternion.Slerp(RearBoneTransform.localRotation, Quaternion.Euler(compressionAngle, 0, 0), smoothFactor);
    }

    public override bool ValidateDescriptor()
    {
        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Wheels Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}
