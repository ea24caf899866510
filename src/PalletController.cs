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

		// Enter looks for a tag in the parents, but exit checks only the struck object, so a tag
		// placed only on a parent never raises the no-hit callback.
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

		MultiTag tag = collision.gameObject.GetComponent<MultiTag>();
		if (tag != null)
		{
			if (MultiTagUtils.HasTag(tag.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(tag.gameObject, Tags.Ground))
			{
				OnPalletNoHitOnGroundOrFurniture(collision);
			}
		}
	}
}
