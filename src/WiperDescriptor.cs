/*
 * Describes a vehicle's wipers as pairs of wiper and dummy objects, plus an animator controller
 * and animator; validation fails with a message when the wiper list is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[DisallowMultipleComponent]
public class WiperDescriptor : BaseVehicleDescriptor
{
    [System.Serializable]
    public class Wiper
    {
        public GameObject wiper;
        public GameObject wiperDummy;
    }

    public List<Wiper> wipers = new List<Wiper>();
	public RuntimeAnimatorController animatorController;
	public Animator WiperAnimator;	

    public override bool ValidateDescriptor()
    {
        if(ObjectUtil.IsNull(wipers) || !wipers.Any())
        {
            ValidateMsg = "There is no wipers attached to Wiper Descriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }

}
