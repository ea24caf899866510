// Stand-in for the Volumetric Light Beam asset's beam component (SD): a marker component; no beam is drawn.
using UnityEngine;

namespace VLB
{
    public class VolumetricLightBeamSD : MonoBehaviour { }
}
