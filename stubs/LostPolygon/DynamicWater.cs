// Stand-in for the Dynamic Water System asset's water component: a marker component; no water is simulated.
using UnityEngine;

namespace LostPolygon.DynamicWaterSystem
{
    public class DynamicWater : MonoBehaviour { }
}
