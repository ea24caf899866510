/*
 * Helpers that store a shader boolean as a float in a material property block. True is written as
 * 1, and any value above 0.5 reads back as true.
 */
using UnityEngine;

namespace TellaDor.Services.Replay
{
	public class ReplayTrafficVehicleLightsCommon
	{
		public static bool GetPropertyStatus(MaterialPropertyBlock materialPropertyBlock, string property)
		{
			return materialPropertyBlock.GetFloat(property) > .5f;
		}
	
		public static void SetPropertyStatus(Renderer renderer, MaterialPropertyBlock materialPropertyBlock, string property, bool set)
		{
			// Loads the renderer's current block first, so other properties already set on it are
			// kept when the block is written back.
			renderer.GetPropertyBlock(materialPropertyBlock);
			materialPropertyBlock.SetFloat(property, set?1:0);
			renderer.SetPropertyBlock(materialPropertyBlock);
		}
	}
}
