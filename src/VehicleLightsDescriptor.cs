/*
 * Inspector-filled holder of one vehicle's Light arrays grouped by role, plus a blink period and
 * an automatic-rotary flag. The lights controller reads these through getters, merges them across
 * the main vehicle and its trailers, and sets Vehicle at runtime to the model's mesh descriptor.
 */
using UnityEngine;

public class VehicleLightsDescriptor : MonoBehaviour
{
	/// <summary>
	/// If any descriptor sets this, the controller's rotary light follows the ignition instead of
	/// the held button.
	/// </summary>
	[SerializeField]
	bool _automaticRotaryLight;

	public Light[] positionLights;
	public Light[] beamLights;
	public Light[] fullBeamLights;
	public Light[] rearFogLights;
	public Light[] frontFogLights;
	public Light[] leftBlinkerLights;
	public Light[] rightBlinkerLights;
	public Light[] rearGearLights;
	public Light[] brakeLights;
	public Light[] rearEmergencyLights;
	public Light[] rotatingLights;
    public Light[] frontWorkLights;
    public Light[] backWorkLights;
    /// <summary>
    /// Read directly as a field by the controller; unlike the other arrays it has no getter.
    /// </summary>
    public Light[] CabinLights;

	/// <summary>
	/// Blink period passed to Blink; the controller only reads it from the main vehicle's
	/// descriptor, so trailer values are not used.
	/// </summary>
	public float blinkTime = 0.5f;

    VehicleMeshDescriptor vehicle;

    /// <summary>
    /// Not serialized; the controller assigns it after instantiation and later reads its
    /// mainSkinnedMesh for rendering.
    /// </summary>
    public VehicleMeshDescriptor Vehicle
    {
        set { vehicle = value; }
        get { return vehicle; }
    }

    public Light[] PositionLights
    {
        get { return positionLights; }
    }
    public Light[] BeamLights
    {
        get { return beamLights; }
    }

    public Light[] FullBeamLights
    {
        get { return fullBeamLights; }
    }

    public Light[] RearFogLights
    {
        get { return rearFogLights; }
    }

    public Light[] FrontFogLights
    {
        get { return frontFogLights; }
    }

    public Light[] LeftBlinkerLights
    {
        get { return leftBlinkerLights; }
    }

    public Light[] RightBlinkerLights
    {
        get { return rightBlinkerLights; }
    }

    public Light[] RearGearLights
    {
        get { return rearGearLights; }
    }

    public Light[] BrakeLights
    {
        get { return brakeLights; }
    }

    public Light[] RearEmergencyLights
    {
        get { return rearEmergencyLights; }
    }
    public Light[] RotatingLights
    {
        get { return rotatingLights; }
    }
    public Light[] FrontWorkLights
    {
        get { return frontWorkLights; }
    }
    public Light[] BackWorkLights
    {
        get { return backWorkLights; }
    }
    
    public float BlinkTime
    {
        get { return blinkTime; }
    }

	public bool AutomaticRotaryLight
	{
		get { return _automaticRotaryLight; }
	}
}
