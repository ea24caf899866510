/*
 * Descriptor holding one Inspector-assigned ImagesArray of engine heating images.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_GP_EngineHeatingByImage : AbstractHComponentDescriptor
    {
        public ImagesArray engineHeatingImages;
    }
}
