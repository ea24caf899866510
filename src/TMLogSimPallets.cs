/*
 * Asset holding a list of pallet descriptors, each pairing a UI name with a placeholder object and
 * a simulation object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TMLogSimPallets : ScriptableObject
{
	[System.Serializable]
	public struct TMPalletDescriptor
	{
		public string palletNameUI;
		public GameObject placeholderGO;
		public GameObject simulationGO;
	}

	public List<TMPalletDescriptor> pallets;
}
