using UnityEngine;

/// <summary>
/// This class provides a way to configure the MicrosplatVolume component by using shader global parameters.
/// It moidifies the global shader parameters of the microsplat particulates.
/// </summary>
public class MicrosplatParticulateModifier
{
	[System.Serializable]
	public struct MicrosplatParticulateProperties
	{
		[SerializeField]
		[Tooltip("Direction of wind particulate flow in radians. Should not be animated at runtime.")]
		public float wind_particulate_rotation;

		[SerializeField]
		[Tooltip("Strength of wind particulate effect.Zero to one values expected.")]
		[Range(0.0f, 1.0f)]
		public float wind_particulate_strength;

		[SerializeField]
		[Tooltip("Strength of snow particulate effect. Zero to one values expected.")]
		[Range(0.0f, 1.0f)]
		public float snow_particulate_strength;
	}

	public float DefaultWindParticulateRotation;
	public float DefaultWindParticulateStrength;
	public float DefaultSnowParticulateStrength;

	public MicrosplatParticulateModifier() { }

	/// <summary>
	/// Values are passed through unclamped; the 0 to 1 ranges on the struct only limit inspector
	/// editing.
	/// </summary>
	public void Update(float windParticulateRotation, float windParticulateStrength, float snowParticulateStrength)
	{
		Shader.SetGlobalFloat("_Global_WindParticulateRotation", windParticulateRotation);
		Shader.SetGlobalFloat("_Global_WindParticulateStrength", windParticulateStrength);
		Shader.SetGlobalFloat("_Global_SnowParticulateStrength", snowParticulateStrength);
	}

}
