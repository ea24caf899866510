/*
 * Tracks what this object touches through Unity collision callbacks and reports it through events.
 * Touching a pallet makes it the current pallet and subscribes to its ground and furniture
 * callbacks. Those callbacks are turned into damaged-load and stop-movement events, and leaving
 * the pallet raises OnPalletOut and drops the subscriptions. Other tagged objects hit on entry are
 * remembered in colliderList, so leaving them raises OnStopMovement.
 */
using TellaDor.Vehicles;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class ForkPalletController : MonoBehaviour
{
	[Inject]
	IVehicleService vehicleService;
	/// <summary>
	/// Filled by CheckMultiTagGO. Each qualifying entry adds one item and each exit of a listed
	/// object removes one.
	/// </summary>
	List<GameObject> colliderList = new List<GameObject>();
	PalletController currentPalletController;

	public event System.Action<GameObject> OnPalletIn;
	public event System.Action OnPalletOut;
	public event System.Action<GameObject, Vector3> OnStopMovement;
	public event System.Action OnDamagedLoad;

	private void OnCollisionExit(Collision collision)
	{		
		// Exit looks for the pallet in the parents, while entry checks only the hit collider
		// itself. A child collider of a pallet therefore raises OnPalletOut without having raised
		// OnPalletIn.
		var tmpPallet = collision.gameObject.GetComponentInParent<PalletController>();
		if (tmpPallet != null)
		{
			if (OnPalletOut != null)
				OnPalletOut();
			// Only the handlers are removed, and currentPalletController keeps pointing at the
			// pallet after it is left.
			if(tmpPallet == currentPalletController)
			{
				currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
				currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
			}
			return;
		}
		
		if (colliderList.Contains(collision.gameObject))
		{
			if (OnStopMovement != null)
				OnStopMovement(collision.gameObject, Vector3.zero);
			colliderList.Remove(collision.gameObject);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		Debug.Log(string.Format("Colision {0}", collision.gameObject.name));
		Vector3 collisionNormal = Vector3.zero;
		// Only a collision with a pallet replaces currentPalletController.
		var enteredPallet = collision.collider.GetComponent<PalletController>();
		if (enteredPallet != null)
		{
			currentPalletController = enteredPallet;
			if (OnPalletIn != null)
				OnPalletIn(currentPalletController.gameObject);
			// Handlers are removed before being added so each entry keeps one subscription; exit
			// removes both, and the hit handler also removes itself when it fires.
			currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
			currentPalletController.OnPalletHitOnGroundOrFurniture += HandleOnPalletHitOnGroundOrFurniture;
			currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
			currentPalletController.OnPalletNoHitOnGroundOrFurniture += HandleOnPalletNoHitOnGroundOrFurniture;
			return;
		}
        
		// Reached only when the hit collider has no PalletController.
		if (CheckMultiTagGO(collision, ref collisionNormal)) {
            if (OnDamagedLoad != null)
				OnDamagedLoad();
		}
	}

	private void HandleOnPalletNoHitOnGroundOrFurniture(Collision collision)
	{
		if(OnStopMovement != null)
			OnStopMovement(collision.gameObject, Vector3.zero);
	}

	private void HandleOnPalletHitOnGroundOrFurniture(Collision collision)
	{
		// Removes itself, so one pallet entry reports a damaged load at most once. The next
		// OnCollisionEnter with the pallet adds it again.
		if (ObjectUtil.IsNotNull(currentPalletController) && currentPalletController.OnPalletHitOnGroundOrFurniture != null)
		{
			currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
		}

		if (OnDamagedLoad != null)
			OnDamagedLoad();
	}

	/// <summary>
	/// Waits two fixed updates, then raises OnStopMovement with the first contact's normal. The
	/// collision must still hold a contact at that point.
	/// </summary>
	IEnumerator DelayedStopMovement(Collision collision)
	{
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		if (OnStopMovement != null) {
			OnStopMovement(collision.gameObject, collision.contacts[0].normal);
		}
	}

	bool CheckMultiTagGO(Collision collision, ref Vector3 collisionNormal)
	{
		bool hasFlagCon = false, hasFlagCargo = false;
		
		MultiTag collisionObjTag = collision.gameObject.GetComponent<MultiTag>();
		// The tag comes from the hit object or, failing that, from its direct parent.
		if (collisionObjTag == null && collision.transform.parent != null)
		{
			collisionObjTag = collision.transform.parent.GetComponent<MultiTag>();
		}
		
		// The result also needs a tag on the direct parent. An object tagged Ground with an
		// untagged parent is still added to colliderList, but the method returns false and
		// OnDamagedLoad is not raised.
		if (collision.transform.parent != null && collision.transform.parent.GetComponent<MultiTag>() != null) {
			hasFlagCargo = true;
		}

		if (collisionObjTag != null)
		{
			if (MultiTagUtils.HasTag(collisionObjTag.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(collisionObjTag.gameObject, Tags.Ground) || MultiTagUtils.HasTag(collisionObjTag.gameObject, Tags.Box) || MultiTagUtils.HasTag(collisionObjTag.gameObject, Tags.Can))
			{
				// The loop ends after its first pass, so a collision adds at most one list item
				// and one normal, and none when it has no contacts.
				for (int i = 0; i < collision.contacts.Length && !hasFlagCon; i++)
				{
					hasFlagCon = true;
					ContactPoint contact = collision.contacts[i];
					collisionNormal = contact.normal.normalized;
					colliderList.Add(collision.gameObject);
				}
			}
		}

		return hasFlagCon && hasFlagCargo;
	}
}
