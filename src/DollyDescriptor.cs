/*
 * Lists dolly transforms. In the editor it logs an error when the list is null or empty, or when
 * the base null-field check fails.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class DollyDescriptor : BaseVehicleDescriptor
{
	public List<Transform> Dollies;
	
	public override bool ValidateDescriptor()
	{
		ValidateMsg = string.Empty;
		string ObjectsToCheckMsg = string.Empty;

		// An empty list fails before the base check runs, so the message holds only the title.
		if (ObjectUtil.IsNull(Dollies) || Dollies.Count < 1)
		{
			ValidateMsg += Title();
			ValidateMsg += ObjectsToCheckMsg;
			return false;
		}
		
		return base.ValidateDescriptor();
	}	
	
	void OnValidate()
	{
		if (!ValidateDescriptor())
		{
			Debug.LogError("DollyDescriptor error in: " + gameObject.name + " .Please check.", gameObject);
		}
	}
}
