/*
 * Exposes a serialized bl_MMItemInfo reference, assigned in the Inspector, through a read-only
 * property.
 */
using UnityEngine;

namespace minimap
{
	public class PointOfInterestDescriptor : MonoBehaviour
	{
		[SerializeField] private bl_MMItemInfo _itemInfo;

		public bl_MMItemInfo ItemInfo => _itemInfo;
	}
}
