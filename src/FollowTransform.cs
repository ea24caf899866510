/*
 * Makes this object copy one transform's position and another's rotation, each with a fixed
 * offset. OnFixedUpdate chooses between Update and FixedUpdate, so only one of them moves the
 * object. Local copies local values as they are, without converting between parents.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    public Transform m_FollowObject;

    public Transform m_RotationObject;

    public Vector3 Offset;

    public Vector3 OffsetRotation;

    public bool Movement = true;

    public bool Rotation = true;

    public bool Local;

    public bool OnFixedUpdate = true;

    private void Update()
    {
        // Nothing moves while m_FollowObject is null, rotation included, even if m_RotationObject
        // is set.
        if (!(m_FollowObject != null) || OnFixedUpdate)
        {
            return;
        }
        if (Movement)
        {
            if (Local)
            {
                base.transform.localPosition = m_FollowObject.localPosition + Offset;
            }
            else
            {
                // Example: a target at (5, 0, 0) with Offset (0, 2, 0) puts this object at (5, 2,
                // 0).
                base.transform.position = m_FollowObject.position + Offset;
            }
        }
        if (Rotation && !(m_RotationObject == null))
        {
            if (Local)
            {
                base.transform.localRotation = m_RotationObject.localRotation * Quaternion.Euler(OffsetRotation);
            }
            else
            {
                // OffsetRotation is multiplied on the right, so it turns about the rotation
                // object's own axes.
                base.transform.rotation = m_RotationObject.rotation * Quaternion.Euler(OffsetRotation);
            }
        }
    }

    private void FixedUpdate()
    {
        if (!(m_FollowObject != null) || !OnFixedUpdate)
        {
            return;
        }
        if (Movement)
        {
            if (Local)
            {
                base.transform.localPosition = m_FollowObject.localPosition + Offset;
            }
            else
            {
                base.transform.position = m_FollowObject.position + Offset;
            }
        }
        if (Rotation && !(m_RotationObject == null))
        {
            if (Local)
            {
                base.transform.localRotation = m_RotationObject.localRotation * Quaternion.Euler(OffsetRotation);
            }
            else
            {
                base.transform.rotation = m_RotationObject.rotation * Quaternion.Euler(OffsetRotation);
            }
        }
    }
}
