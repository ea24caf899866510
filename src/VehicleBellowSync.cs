/*
 * When a bellows descriptor and the transform found by name both exist, each direct child of that
 * transform becomes a network child of this object; DefaultConfiguration then removes the
 * component.
 */
using UnityEngine;

public class VehicleBellowSync : NetAuthorityBehaviour
{
	protected override bool ShouldAddBehaviour()
	{
		var bellowsDescriptor = GetComponent<BellowsDescriptor>();
		var bellowsParent = TransformUtils.FindChildByName(transform, "root");
		return !ObjectUtil.IsNull(bellowsDescriptor) && !ObjectUtil.IsNull(bellowsParent);
	}

	protected override void AddBehaviourToGameObject()
	{
		Transform tmpTransform = TransformUtils.FindChildByName(transform, "root");

		foreach (Transform child in tmpTransform)
		{
			NetGameObjectUtils.AddNetChild(gameObject, child.gameObject, true);
		}
	}

	protected override void DefaultConfiguration()
	{
		DestroyImmediate(this, true);
	}
}
