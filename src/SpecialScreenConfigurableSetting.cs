/*
 * Settings asset, created from the editor asset menu, that holds one target display index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialScreenProductSetting.asset", menuName = "ProductData/Settings/SpecialScreenProductSetting", order = 3000)]
[System.Serializable]
public class SpecialScreenConfigurableSetting : ConfigurableSetting
{
    public int targetDisplay;

}
