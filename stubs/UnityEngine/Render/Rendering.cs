// Stand-in for Unity's UnityEngine.Rendering enums: values only.
using System;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only Off and On are defined here; Unity also has TwoSided and ShadowsOnly.
    /// </summary>
    public enum ShadowCastingMode { Off, On }
    public enum BlendMode { Zero = 0, One = 1, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Transparent = 3000 }
    public enum GraphicsDeviceType { Null = 4 }
    [Flags] public enum CopyTextureSupport { None = 0 }
}
