/*
 * Descriptor holding rabbit and turtle images, assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_RabbitTurtle : AbstractHComponentDescriptor
    {
        [SerializeField] public Image rabbit;
        [SerializeField] public Image turtle;
    }
}
