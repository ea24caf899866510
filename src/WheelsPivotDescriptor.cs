/*
 * Splits the wheel pivots from TransformPivots into front and back lists by name, for the wheel
 * texture category set in the constructor.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Text.RegularExpressions;

public class WheelsPivotDescriptor : VehicleTextureDescriptor
{
    public static class OffsetTextures //para las ruedas
    {
        public static Vector2 OffsetY = new Vector2(0f, 0.25f);                
    }                   
    
    private const string RegularExpressionF = "Wheel_F+(L|R)*";
    private const string RegularExpressionB = "Wheel_B+(L|R)*";

    /// <summary>
    /// Serialized but hidden in the inspector, so the split is stored with the object and changed
    /// only through SetWheelsFrontBack.
    /// </summary>
    [SerializeField, HideInInspector]  private List<Transform> frontWheels  = new List<Transform>();
    [SerializeField, HideInInspector]  private List<Transform> backWheels   = new List<Transform>();
    
    public List<Transform> FrontWheels { get { return frontWheels; } }
    public List<Transform> BackWheels { get { return backWheels; } }

    public WheelsPivotDescriptor() 
    {
        _vehicleTextureCategory = AtlasCategory.WHEEL;
    }

    public void SetWheelsFrontBack()
    {
        // Both lists are cleared first so repeated calls rebuild rather than append.
        frontWheels.Clear();
        backWheels.Clear();

        // Only the front pattern is tested, case-insensitively and anywhere in the name; e.g.
        // "wheel_fl" goes to the front list, while "Wheel_BR" or any other name goes to the back
        // list.
        Regex frontTest = new Regex(RegularExpressionF, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        foreach (MyList myList in TransformPivots)
        {
            if(frontTest.Match(myList.TransformPivot.name).Success)
            {
                FrontWheels.Add(myList.TransformPivot);
                continue;
            }

            BackWheels.Add(myList.TransformPivot);
        }
    }
}
