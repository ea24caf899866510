// Stand-in for CTS (Complete Terrain Shader) and its profile switcher: keeps the profile; no terrain is shaded, no profile is switched.
using UnityEngine;

namespace CTS
{
    public class CTSProfile : ScriptableObject { }

    public class CompleteTerrainShader : MonoBehaviour
    {
        public CTSProfile Profile;
    }
}

public class CTSProfileSwitcher : MonoBehaviour
{
    public void Switch(CTS.CompleteTerrainShader shader) { }
}
