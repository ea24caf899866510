/*
 * Hides the separator object when the popup data has no title (null or empty), then hands display
 * to the base SimplePopup; both Show overloads make the same check.
 */
using UnityEngine;
using TellaDor.HUD;

public class COM_Popup : SimplePopup
{
    public GameObject separator;

    public override void Show(IPopupData data)
    {
        if (string.IsNullOrEmpty(data.title))
        {
            HUDTools.SetActive(separator, false);
        }

        
        
        base.Show(data);
        
    }

    public override void Show(IPopupData data, System.Func<string, bool> callback)
    {
        if (string.IsNullOrEmpty(data.title))
        {
            HUDTools.SetActive(separator, false);
        }

        base.Show(data, callback);
    }
}
