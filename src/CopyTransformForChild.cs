/*
 * Each frame after all Update calls, moves this object to the child's world position and rotation,
 * then zeroes the child's local pose, so the child's movement is passed up to this object.
 */
using UnityEngine;

public class CopyTransformForChild : MonoBehaviour 
{
	[SerializeField]
	private Transform transformChild;

	void LateUpdate ()
	{
		CopyPosition ();
		CopyRotation ();
	}

	void CopyPosition ()
	{
		transform.position = this.transformChild.position;
		this.transformChild.localPosition = Vector3.zero;
	}

	void CopyRotation ()
	{
		transform.rotation = this.transformChild.rotation;
		this.transformChild.localRotation = Quaternion.identity;
	}
}
