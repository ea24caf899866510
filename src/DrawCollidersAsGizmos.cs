/*
 * Draws this object's solid colliders as editor gizmos in the chosen color.
 */
using UnityEngine;

using NorvoVia;


public class DrawCollidersAsGizmos : MonoBehaviour
{
	public Color color = GColor.green;

	private Collider[] m_colliders;


	private void OnEnable()
	{
		// Clearing the cache makes the next gizmo draw collect the colliders again.
		m_colliders = null;
	}

	private void OnDrawGizmos()
	{
		if (!isActiveAndEnabled)
			return;

		if (m_colliders == null)
			m_colliders = ColliderUtility.GetSolidColliders(transform, false);

		ColliderUtility.DrawColliderGizmos(m_colliders, color, false, false);
	}

}
