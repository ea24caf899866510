using UnityEngine;

/// <summary>
/// This class provides a way to configure the MicrosplatVolume component by using shader global parameters.
/// It moidifies the global shader parameters of the microsplat snow.
/// </summary>
public class MicrosplatSnowModifier 
{
	[System.Serializable]
	public struct MicrosplatSnowProperties
	{
		[SerializeField]
		[Tooltip("Begin and end height of snow in scene in meters.")]
		public Vector2 snow_minmax_height;
	}

	public Vector2 DefaultMinMaxHeight = Vector2.zero;

	public MicrosplatSnowModifier() { }

	/// <summary>
	/// x is the begin height and y the end height, in meters, per the struct tooltip.
	/// </summary>
	public void Update(Vector2 snowMinMaxHeight)
	{
		Shader.SetGlobalVector("_Global_SnowMinMaxHeight", snowMinMaxHeight);
	}

}
