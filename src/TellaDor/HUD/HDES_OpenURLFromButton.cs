using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Both keys are configuration names, not values: one looks up whether the button is available,
    /// the other the url it opens.
    /// </summary>
    public class HDES_OpenURLFromButton : AbstractHComponentDescriptor
    {
        //sirve para dar informacion sobre si el boton esta disponible
        public Button button;
        [Tooltip("configuration variable that stores if button is available")]
        public string AvailabilityConfigKey;

        [Tooltip("configuration variable that stores one url")]
        public string URLConfigKey;
    }
}
