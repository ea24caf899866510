/*
 * Descriptor holding one Inspector-assigned ImagesArray of gasoline images.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_GasolineByImage : AbstractHComponentDescriptor
    {
        public ImagesArray gasolineImages;
    }
}
