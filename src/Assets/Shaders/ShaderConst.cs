/*
 * Holds the string constants for shader keywords and for material and global shader property
 * names, so callers share one spelling instead of repeating literals. The class has only const
 * strings, with no state or behaviour. The property names fall into groups: base material maps and
 * scalars, a second set with the CM suffix alongside four color masks and four channel entries, UV
 * maps and tiling, and one group each for rain, snow, ice, cracks and oil.
 */
using UnityEngine;

namespace Assets.Shaders
{
    public class ShaderConst
    {
        // PRAGMAS
        public const string GlobalCoordPragma = "GLOBAL_COORD";
        public const string ColorMaskPragma = "COLOR_MASK";
        public const string MAOHSMapPragma = "MAOHS_MAP";
        public const string EmissionPragma = "EMISSION";
        public const string SnowPragma = "SNOW_ON";

        // SHADER VARIABLES
        public const string Mode = "_Mode";
        
        public const string GlobalTiling = "_GlobalTiling";
        public const string AlphaCutoff = "_AlphaCutoff";
        public const string BaseColorMap = "_BaseColorMap";
        public const string MAOHSMap = "_MAOHSMap";
        public const string NormalMap = "_NormalMap";
        public const string EmissionMap = "_EmissionMap";
        public const string Metallic = "_Metallic";
        public const string AmbientOcclusion = "_AmbientOcclusion";
        public const string Smoothness = "_Smoothness";
        public const string EmissionColor = "_EmissionColor";
        /// <summary>
        /// This name and the *Amount names below have no leading underscore, and they equal the
        /// strings GlobalShaderVariables reads and writes as global shader floats, so a rename has
        /// to change both places.
        /// </summary>
        public const string ArtificialLight = "ArtificialLight";

        public const string TilingCM = "_TilingCM"; 
        public const string OffsetCM = "_OffsetCM"; 
        public const string BaseColorCMMap = "_BaseColorCMMap"; 
        public const string MAOHSCMMap = "_MAOHSCMMap"; 
        public const string NormalCMMap = "_NormalCMMap"; 
        public const string ColorMask0 = "_ColorMask0"; 
        public const string ColorMask1 = "_ColorMask1"; 
        public const string ColorMask2 = "_ColorMask2"; 
        public const string ColorMask3 = "_ColorMask3"; 
        public const string ChannelR = "_ChannelR";
        public const string ChannelG = "_ChannelG";
        public const string ChannelB = "_ChannelB";
        public const string ChannelA = "_ChannelA";
        
        public const string LocalUVMap = "_LocalUVRainRSnowGIcyB";
        public const string GlobalUVTiling = "_GlobalUVTiling";
        public const string GlobalUVMap = "_GlobalUVRainROilGDegradedB";
        
        //RAIN
        public const string RainAmount = "RainAmount";
        public const string RainSmoothness = "_RainSmoothness";
        
        //SNOW
        public const string SnowAmount = "SnowAmount";
        public const string SnowColor = "_SnowColor";
        public const string BCAOHSSnowMap = "_BCAOHSSnowMap";
        public const string NormalSnowMap = "_NormalSnowMap";
        public const string IndexArray = "_Index";

        //ICE
        public const string IcyAmount = "IcyAmount";
        public const string IcyColor = "_IcyColor";
        public const string IcySmoothness = "_IcySmoothness";
        public const string IcyNormalMap = "_IcyNormalMap";
        
        //CRACKS
        public const string DegradedAsphaltAmount = "DegradedAsphaltAmount";
        public const string DegradedAsphaltNormalMap = "_DegradedAsphaltNormal";
        
        //OIL
        public const string OilAmount = "OilAmount";
        public const string OilColor = "_OilColor";
        public const string OilSmoothness = "_OilSmoothness";
        public const string OilNormalMap = "_OilNormalMap";
    }
}
