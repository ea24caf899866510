using UnityEngine;

namespace VLB
{
	#region Enums
	/// <summary>
	/// Disabled leaves beams without noise; WorldSpace and LocalSpace pick the frame the noise is
	/// sampled in.
	/// </summary>
	public enum NoiseMode
	{
		Disabled,
		WorldSpace,
		LocalSpace
	}

	public enum ColorMode
	{
		Flat,
		Gradient
	}

	public enum MeshType
	{
		Shared,
		Custom
	}

	/// <summary>
	/// Dimension of a beam geometry (3D or 2D). 3D by default. 2D generates a thin plane instead of a mesh.
	/// </summary>
	public enum Dimensions
	{
		Dim3D,
		Dim2D
	}

	/// <summary>
	/// Color of the cookie's channel to use.
	/// </summary>
	public enum CookieChannel
	{
		Red,
		Green,
		Blue,
		Alpha,
		RGBA
	}

	/// <summary>
	/// Linear and Quadratic share 0 and 1 with AttenuationEquationHD, so a cast between the two
	/// keeps those; Blend (2) has no HD counterpart.
	/// </summary>
	public enum AttenuationEquation
	{
		Linear = 0,
		Quadratic = 1,
		Blend = 2,
	}

	public enum AttenuationEquationHD
	{
		Linear = 0,
		Quadratic = 1,
	}

	/// <summary>
	/// Direction of the particles movement (not tested yet, for experimentation only).
	/// </summary>
	public enum ParticlesDirection
	{
		Random,
		LocalSpace,
		WorldSpace
	}

	public enum ShaderAccuracy
	{
		Fast,
		High
	}
	
	public enum BlendingMode
	{
		Additive,
		SoftAdditive,
		TraditionalTransparency,
	}

	/// <summary>
	/// Alignment of the beam plane (only when the beam dimension is 2D)
	/// </summary>
	public enum PlaneAlignment
	{
		/// <summary>
		/// Surface and Beam only matter when the beam dimension is Dim2D.
		/// </summary>
		Surface, // surface normal at the hit point
		Beam,	 // turned toward the beam spot
	}

	/// <summary>
	/// Bit 0 (value 1) is unused: the first flag is 1 &lt;&lt; 1. Every flag from Intensity to
	/// ShadowProps belongs to exactly one of the two groups below, so a new flag must be added to
	/// one of them or All will not include it.
	/// </summary>
	[System.FlagsAttribute]
	public enum DirtyProps
	{
		None			= 0,			//binary: 000000
											    
		Intensity				= 1 << 1,   //binary: 000010 = 2
		HDRPExposureWeight		= 1 << 2,   //binary: 000100 = 4
		ColorMode				= 1 << 3,   //binary: 001000 = 8
		Color					= 1 << 4,   //binary: 010000 = 16
		BlendingMode			= 1 << 5,   //binary: 100000 = 32
		Cone					= 1 << 6,   //binary: 1000000 = 64
		SideSoftness			= 1 << 7,	//binary: 10000000 = 128
		Attenuation				= 1 << 8,	//binary: 100000000 = 256
		Dimensions				= 1 << 9,	//binary: 1000000000 = 512
		RaymarchingQuality		= 1 << 10,	//binary: 10000000000 = 1024
		Jittering				= 1 << 11,	//binary: 100000000000 = 2048
		NoiseMode				= 1 << 12,	//binary: 1000000000000 = 4096
		NoiseIntensity			= 1 << 13,  //binary: 10000000000000 = 8192
		NoiseVelocityAndScale	= 1 << 14,	//binary: 100000000000000 = 16384
		CookieProps				= 1 << 15,  //binary: 1000000000000000 = 32768
		ShadowProps				= 1 << 16,  //binary: 10000000000000000 = 65536

		/// <summary>
		/// Ten flags whose changes are grouped apart from the six in OnlyMaterialChangeOnly;
		/// together they give 0x1FFFE.
		/// </summary>
		AllWithoutMaterialChange = Intensity | HDRPExposureWeight | Color | Cone | SideSoftness | Jittering | NoiseIntensity | NoiseVelocityAndScale | CookieProps | ShadowProps,
		OnlyMaterialChangeOnly   = ColorMode | BlendingMode | Attenuation | Dimensions | RaymarchingQuality | NoiseMode,
		All = AllWithoutMaterialChange | OnlyMaterialChangeOnly,
	}

	public enum RenderingMode
	{
		MultiPass,
		Default,
		GPUInstancing,
		SRPBatcher,
	}

	public enum ShaderMode
	{
		SD,
		HD
	}

	public enum RenderPipeline
	{
		BuiltIn,
		URP,
		HDRP
	}

	/// <summary>
	/// The numbers are Unity's built-in render queue values; Custom (0) is not a queue, so a caller
	/// has to supply its own value.
	/// </summary>
	public enum RenderQueue
	{
		Custom = 0,
		Background = 1000,
		Geometry = 2000,
		AlphaTest = 2450,
		GeometryLast = 2500,
		Transparent = 3000,
		Overlay = 4000,
	}

	/// <summary>
	/// The numeric values 0, 1 and 2 are part of the contract, so reordering members changes what
	/// stored settings mean.
	/// </summary>
	public enum FeatureEnabledColorGradient
	{
		Off = 0,
		HighOnly = 1,
		HighAndLow = 2
	}

	/// <summary>
	/// Dynamic Occlusion can be expensive on CPU (Raycast + Mesh update), this option will help optimize performance.
	/// </summary>
	[System.FlagsAttribute]
	public enum DynamicOcclusionUpdateRate
	{
		Never			            = 1 << 0,       //binary: 001 = 1    recalculation only executed manually
		OnEnable					= 1 << 1,		//binary: 010 = 2    recalculation every time the component is enabled
		OnBeamMove					= 1 << 2,       //binary: 100 = 4    recalculation every time the beam moved in the previous frame
		EveryXFrames				= 1 << 3,		//binary: 1000 = 8   recalculation every X frames (see property 'everyXFrames')
		OnBeamMoveAndEveryXFrames	= (1 << 2) | (1 << 3),		//binary: 1100 = 12   OnBeamMove + EveryXFrames
	}

	/// <summary>
	/// This uses the same bit layout as DynamicOcclusionUpdateRate, including the missing zero
	/// value, so a cast between the two keeps its meaning.
	/// </summary>
	[System.FlagsAttribute]
	public enum ShadowUpdateRate
	{
		Never = 1 << 0,       //binary: 001 = 1    recalculation only executed manually
		OnEnable = 1 << 1,      //binary: 010 = 2    recalculation every time the component is enabled
		OnBeamMove = 1 << 2,		//binary: 100 = 4    recalculation every time the beam moved in the previous frame
		EveryXFrames = 1 << 3,      //binary: 1000 = 8   recalculation every X frames (see property 'everyXFrames')

		OnBeamMoveAndEveryXFrames = (1 << 2) | (1 << 3),      //binary: 1100 = 12   OnBeamMove + EveryXFrames   
	}

	public static class MaterialModifier
	{
		/// <summary>
		/// Called with the object that receives the SetMaterialProp calls.
		/// </summary>
		public delegate void Callback(Interface owner);

		/// <summary>
		/// nameID is an integer property id rather than a name string; there is one overload for
		/// each value type a material property can hold.
		/// </summary>
		public interface Interface
		{
			void SetMaterialProp(int nameID, float value);
			void SetMaterialProp(int nameID, Vector4 value);
			void SetMaterialProp(int nameID, Color value);
			void SetMaterialProp(int nameID, Matrix4x4 value);
			void SetMaterialProp(int nameID, Texture value);
		}
	}
	#endregion
}
