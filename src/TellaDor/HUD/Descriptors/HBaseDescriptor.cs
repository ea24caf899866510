/*
 * Empty MonoBehaviour base type for HUD descriptor components, adding no members.
 */
using UnityEngine;

namespace TellaDor.HUD.Descriptors
{
    public class HBaseDescriptor : MonoBehaviour
    {

    }
}
