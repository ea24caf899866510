using UnityEngine;

/// <summary>
/// This class provides a way to configure the MicrosplatVolume component by using shader global parameters.
/// It moidifies the global shader parameters of the microsplat water.
/// </summary>
public class MicrosplatWaterModifier
{
	[System.Serializable]
	public struct MicrosplatWaterProperties
	{
		[SerializeField]
		[Tooltip("Maximum puddles in the scene. Zero to one values expected.")]
		[Range(0.0f, 1.0f)]
		public float puddle_params;

		[SerializeField]
		[Tooltip("Maximum height of streams. Zero to one values expected.")]
		[Range(0.0f, 1.0f)]
		public float stream_max;

		[SerializeField]
		[Tooltip("Rain drop intensity. Zero to one values expected.")]
		[Range(0.0f, 1.0f)]
		public float rain_intensity;
	}

	public float DefaultPuddleParams;
	public float DefaultStreamMax;
	public float DefaultRainIntensity;

	public MicrosplatWaterModifier() { }

	/// <summary>
	/// Global floats affect every shader reading them; values are not clamped here even though the
	/// struct expects 0 to 1.
	/// </summary>
	public void Update(float puddleParams, float streamMax, float rainIntensity)
	{
		Shader.SetGlobalFloat("_Global_PuddleParams", puddleParams);
		Shader.SetGlobalFloat("_Global_StreamMax", streamMax);
		Shader.SetGlobalFloat("_Global_RainIntensity", rainIntensity);
	}

}
