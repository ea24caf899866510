/*
 * Every frame, copies the target's world position and rotation onto this object, so it follows
 * exactly with no smoothing; nothing moves while target is null.
 */
using UnityEngine;


public class DirectTransformTracking : MonoBehaviour
{

	public Transform target;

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
		if (target != null)
		{
			m_self.position = target.position;
			m_self.rotation = target.rotation;
		}

	}

}
