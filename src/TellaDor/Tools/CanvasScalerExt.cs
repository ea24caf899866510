using UnityEngine.UI;

namespace TellaDor.Tools
{
    /// <summary>
    /// The canvas scaler the GUI service adds to its overlay canvas, whose reference width spans
    /// all the HUD monitors side by side.
    /// </summary>
    public class CanvasScalerExt : CanvasScaler
    {
    }
}
