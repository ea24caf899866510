using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

/// <summary>
/// Controls the attached camera to simulate the behaviour of a mirror,
/// based on the position of the main vehicle camera.
/// </summary>
public class RearviewCameras : MonoBehaviour
{
	readonly string logTag = "RearviewCamera";

	/// <summary>
	/// Maximum allowed rotation angle to rotate the orbit.
	/// It is not an absolute rotation angle in the environment, just a matter of the orbit around the vehicle.
	/// </summary>
	public float m_AllowedRotationAngle = 20;

	/// <summary>
	/// Speed to move the camera orbit when this is being controlled by using the input.
	/// </summary>
	public float m_DegreesPerSecond = 1.5f;

	private Vector3 m_Rotation;
	private Vector3 m_Input = Vector3.zero;
	bool _IsReady;
	private bool m_IsCurrentRearview;

	bool _isVREnabled;
	IAWSCameraService _cameraService;


	// VR Mirror adjust

	RaycastHit[] _hits = new RaycastHit[1];

	public bool InvertHAxis = false;
	public bool InvertVAxis = false;
	public bool _isVrAdjustable = true;

	[Header("VR Reflection")]
	public LayerMask LayersToCheck;

	public bool DebugMode;

	private Transform _vrCamera;

	private Transform _mirror;

	public Vector3 Rotation
	{
		get { return m_Rotation; }
		set
		{
			m_Rotation = value;
			// Clamps x and y to ±m_AllowedRotationAngle; z is kept as given.
			m_Rotation.x = Mathf.Clamp(m_Rotation.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
			m_Rotation.y = Mathf.Clamp(m_Rotation.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);

			transform.localEulerAngles = m_Rotation;
		}
	}

	[Inject]
	void Construct (IAWSCameraService cameraService, IGlobalVRService globalVrService)
	{
		_cameraService = cameraService;

		// DebugMode forces the VR path, which needs the camera service to configure the mirror and
		// the VR camera.
		_isVREnabled = globalVrService.IsVR() || DebugMode;
		if(_isVREnabled) { 
			if (_cameraService.IsServiceReady)
			{
				ConfigureVRCamera();
			}
			else
			{
				_cameraService.OnServiceReady += HandleOnServiceReady;
			}
		}
		else {
			_IsReady = true;
		}
	}

	void HandleOnServiceReady (IService service)
	{
		_cameraService.OnServiceReady -= HandleOnServiceReady;
		ConfigureVRCamera();
	}

	void Awake()
	{

		m_Rotation = transform.localEulerAngles;
	}

	void Update()
	{

		if (_isVrAdjustable) {
			AdjustVRRotation ();
		}
		AdjustRearviewRotation();
	}

	private void AdjustVRRotation()
	{

		// In DebugMode this goes on even before configuration, so _mirror and _vrCamera must
		// already be set.
		if (!_isVREnabled || !_IsReady)
		{
			if (!DebugMode)
				return;
		}

		Vector3 incomingVec = _mirror.position - _vrCamera.position;
		// Casts up to 2 units from the eye toward the mirror and points the camera along the
		// reflection off the first hit.
		if (Physics.RaycastNonAlloc(_vrCamera.position, incomingVec, _hits, 2f,LayersToCheck) > 0)
		{
			RaycastHit hit = _hits[0];
			Vector3 reflectVec = Vector3.Reflect(incomingVec, hit.normal);
			transform.rotation = Quaternion.LookRotation(reflectVec);

			if (DebugMode)
			{
				Debug.DrawRay(_vrCamera.position, incomingVec, Color.blue);
				Debug.DrawRay(hit.point, hit.normal * 5, Color.red);
				Debug.DrawRay(hit.point, reflectVec, Color.yellow);
			}
		}
	}

	void AdjustRearviewRotation()
	{
		if (!m_IsCurrentRearview || !_IsReady)
			return;

		Vector3 newRotation = m_Rotation;

		// Calculate rotation and allowed values with the received input.
		newRotation += m_Input * Time.deltaTime * m_DegreesPerSecond;
		newRotation.x = Mathf.Clamp(newRotation.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
		newRotation.y = Mathf.Clamp(newRotation.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);

		// New rotation value for the camera orbit around the vehicle.
		m_Rotation = newRotation;

		// In VR the PseudoMirror is rotated, and the camera follows through the reflection.
		// Without VR the camera itself is rotated.
		if (_isVREnabled || DebugMode)
		{
			_mirror.localEulerAngles = m_Rotation;
		}
		else
		{
			transform.localEulerAngles = m_Rotation;
		}
	}

	/// <summary>
	/// Sets the input to the manual controller of this camera rearview.
	/// </summary>
	public void SetInput(float horizontal, float vertical)
	{
		// Horizontal input turns about y and vertical about x, each with optional inversion.
		m_Input.y = InvertHAxis ? -horizontal : horizontal;
		m_Input.x = InvertVAxis ? -vertical : vertical;
	}

	/// <summary>
	/// Search vrCamera on vehicle and setup the camera.
	/// </summary>
	private void ConfigureVRCamera()
	{
		_mirror = transform.parent.Find("PseudoMirror");
		if (!_mirror)
		{
			Debug.LogWarning("No existe PseudoMirror");
		}

		Camera[] cameras = _cameraService.MainCamera.GetComponentsInChildren<Camera>();
		bool find = false;
		// Takes the first child camera whose name has no "UI". If none matches, _vrCamera stays
		// unset.
		for (int i = 0; i < cameras.Length && !find; i++)
		{
			var cam = cameras[i];
			if (!cam.name.Contains ("UI")) {
				_vrCamera = cam.transform;
				find = true;
			}
		}
		_IsReady = true;
	}

	public void Activate()
	{
		Debug.Log(logTag + " Activating rearview[" + transform.parent.name + "]");
		m_IsCurrentRearview = true;
	}

	public void DeActivate()
	{
		Debug.Log(logTag + " DeActivating rearview[" + transform.parent.name + "]");
		m_IsCurrentRearview = false;
	}

	public bool CheckSingleMirror(Vector3 min, Vector3 max)
	{
		if (!b_check_coord(m_Rotation.x, min.x, max.x))
			return false;
		
		if (!b_check_coord(m_Rotation.y, min.y, max.y))
			return false;

		return true;
	}

	/// <summary>
	/// Accepts bounds in either order, and the ends are inclusive.
	/// </summary>
	private bool b_check_coord(float nbr_check, float bottom, float top)
	{
		if (bottom > top)
		{
			float temp = top;
			top = bottom;
			bottom = temp;
		}
		return (nbr_check >= bottom && nbr_check <= top);
	}

	/// <summary>
	/// Picks x and y in [outMin, outMax] but outside the inner [inMin, inMax] band. Example: out
	/// -20..20 and in -5..5 gives a draw in -20..10, and any value of -5 or more is shifted by 10.
	/// </summary>
	public void RandomizeSingleMirror(Vector3 inMin, Vector3 inMax, Vector3 outMin, Vector3 outMax)
	{
		// Randomize first random coordinates within corresponding ranges [outMin,outMax-(inMax-inMin)]
		float xRand = Random.Range(outMin.x, outMax.x - (inMax.x - inMin.x));
		float yRand = Random.Range(outMin.y, outMax.y - (inMax.y - inMin.y));

		// Empty zone is placed in the middle, then all we need is to check if the generated random is below the inMin or above inMax
		// if so the generated random is ok
		xRand = ((xRand < inMin.x) ? xRand : xRand + (inMax.x - inMin.x));
		yRand = ((yRand < inMin.y) ? yRand : yRand + (inMax.y - inMin.y));

		var newRot = new Vector3(xRand, yRand, m_Rotation.z);
		m_Rotation = newRot;

		if (_isVREnabled || DebugMode)
		{
			_mirror.localEulerAngles = m_Rotation;
		}
		else
		{
			transform.localEulerAngles = m_Rotation;
		}
	}
}
