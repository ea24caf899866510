/*
 * Marker component with no members; VRUILeapInteractionManager treats a hit whose collider's
 * parent carries it as a panel.
 */
using UnityEngine;

public class VRUIPanel : MonoBehaviour
{
    
}
