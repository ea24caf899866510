/*
 * Registers the triangle object of each triangle joint descriptor on this object or its children
 * as a network child, then removes itself in DefaultConfiguration.
 */
using UnityEngine;

public class TriangleJointSync : NetAuthorityBehaviour
{
	protected override bool ShouldAddBehaviour()
	{
		return GetComponentsInChildren<TriangleJointDescriptor>() != null;
	}

	protected override void AddBehaviourToGameObject()
	{
		TriangleJointDescriptor[] triangleDescriptors = GetComponentsInChildren<TriangleJointDescriptor>();
		foreach (TriangleJointDescriptor descriptor in triangleDescriptors)
		{
			NetGameObjectUtils.AddNetChild(gameObject, descriptor.triangle.gameObject, true);
		}
	}

	protected override void DefaultConfiguration()
	{
		DestroyImmediate(this, true);
	}
}
