/*
 * Every frame, sets this object's rotation to a spherical blend of two targets' rotations and
 * leaves its position alone; nothing happens unless both targets are set.
 */
using System;
using UnityEngine;


public class InterpolatedRotationTracking : MonoBehaviour
{

	public Transform target1;
	public Transform target2;
	[Range(0.0f, 1.0f)]
	public float factor = 0.5f;

	private Transform m_self;



	void OnEnable()
	{
		m_self = GetComponent<Transform>();
	}

	//--------------------------------------------------------------------------
	// Update () called every frame
	//--------------------------------------------------------------------------
	void Update()
	{
		if (target1 != null && target2 != null)
		{
			// factor 0 gives target1's rotation, 1 gives target2's and 0.5 the halfway
			// orientation.
			m_self.rotation =Quaternion.Slerp(target1.rotation, target2.rotation, factor);
		}

	}
}
