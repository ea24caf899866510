// Stand-in for the UGUI MiniMap asset's map component: present in a scene, draws nothing.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour { }
