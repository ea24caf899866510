/*
 * Descriptor with eleven named inflation light images, from inflationOnLight to shortLight. It
 * also has a lights array created with length 11 that the inspector can resize or fill. Nothing
 * here links the array to the named fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LMVAutomaticInflation : AbstractHComponentDescriptor
    {
        [SerializeField] public Image inflationOnLight;
        [SerializeField] public Image roadLight;
        [SerializeField] public Image trailLight;
        [SerializeField] public Image sandLight;
        [SerializeField] public Image criticLight;
        [SerializeField] public Image burstLight;
        [SerializeField] public Image speedLight;
        [SerializeField] public Image loadLight;
        [SerializeField] public Image emptyLight;
        [SerializeField] public Image longLight;
        [SerializeField] public Image shortLight;

        [SerializeField] public Image[] lights = new Image[11];
    }
}
