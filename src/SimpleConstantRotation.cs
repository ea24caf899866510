using UnityEngine;
using NorvoVia;

/// <summary>
/// Simple component that rotates a transform at a constant rate until disabled or destroyed.
/// If "Target" is not assigned it will rotate its own transform.
/// </summary>
public class SimpleConstantRotation : MonoBehaviour
{
	public Transform target;
	public MathUtility.Axis localAxis = MathUtility.Axis.Forward;
	public float rate = 10.0f;

	void OnEnable()
	{
		if (target == null) target = transform;
	}

	void Update()
	{
		if (target != null)
		{
			// Rotate takes degrees, so rate is degrees per second, and scaling by deltaTime makes
			// the speed independent of frame rate.
			target.Rotate(MathUtility.Vector(localAxis), rate * Time.deltaTime);
		}
	}
}
