using UnityEngine;

public class PalletController : MonoBehaviour
{
	/// <summary>
	/// Public delegate fields rather than events, so ForkPalletController can read them and check
	/// them for null.
	/// </summary>
	public System.Action<Collision> OnPalletHitOnGroundOrFurniture;
	public System.Action<Collision> OnPalletNoHitOnGroundOrFurniture;
    private void OnCollisionEnter(Collision collision)
    {
        if (OnPalletHitOnGroundOrFurniture == null)
		    return;

		// Enter and exit both look for a tag in the parents, so a tag placed only on a parent
		// raises both the hit and the no-hit callback.
		MultiTag tag = collision.gameObject.GetComponentInParent<MultiTag>();
		if (tag != null)
		{
			if (MultiTagUtils.HasTag(tag.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(tag.gameObject, Tags.Ground))
			{
				OnPalletHitOnGroundOrFurniture(collision);
			}
		}
    }

	void OnCollisionExit(Collision collision)
	{
		if (OnPalletNoHitOnGroundOrFurniture == null)
			return;

		MultiTag tag = collision.gameObject.GetComponentInParent<MultiTag>();
		if (tag != null)
		{
			if (MultiTagUtils.HasTag(tag.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(tag.gameObject, Tags.Ground))
			{
				OnPalletNoHitOnGroundOrFurniture(collision);
			}
		}
	}
}
