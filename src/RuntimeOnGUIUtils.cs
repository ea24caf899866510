/*
 * Immediate-mode GUILayout helpers for runtime debug panels, so they must be called from OnGUI.
 * None of them keeps any state. Each draws its controls and returns the edited value through an
 * out parameter, and the caller has to pass that value back in on the next call or the edit is
 * lost. Vector and color editors build on the single-value slider and button helpers, one row per
 * component. Sizes are taken as fractions of the screen, not as values from 0 to 100.
 */
using UnityEngine;

public class RuntimeOnGUIUtils
{
    /// <summary>
    /// Every argument is a fraction of the screen: on a 1920x1080 screen, (0.25, 0.5, 0.5, 0.1)
    /// gives x 480, y 540, width 960 and height 108.
    /// </summary>
    public static Rect GenerateAreaRectByScreenPercentages(float xPos, float yPos, float width, float height)
    {
        return new Rect(Screen.width * xPos, Screen.height * yPos, ScreenWidthPixelsByPercentage (width), ScreenHeightPixelsByPercentage (height));
    }

    public static float ScreenWidthPixelsByPercentage(float percentage)
    {
        return (Screen.width * percentage);
    }

    public static float ScreenHeightPixelsByPercentage(float percentage)
    {
        return (Screen.height * percentage);
    }

    public static void PrintVector3Buttons(string title, Vector3 value, Vector3 delta, out Vector3 outValue)
    {
        Vector3 result = new Vector3();
        float outValueX;
        PrintIncrementalButtons(title + " X", value.x, delta.x, out outValueX);
        result.x = outValueX;

        float outValueY;
        PrintIncrementalButtons(title + " Y", value.y, delta.y, out outValueY);
        result.y = outValueY;

        float outValueZ;
        PrintIncrementalButtons(title + " Z", value.z, delta.z, out outValueZ);
        result.z = outValueZ;

        outValue = result;
    }

    /// <summary>
    /// The value runs through both buttons in turn, so the "+" button starts from whatever "-"
    /// produced. With value 1.0 and delta 0.1, a "+" click gives 1.1, and the label shows "1.10".
    /// </summary>
    public static void PrintIncrementalButtons(string title, float value, float delta, out float outValue)
    {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Label(title, GUILayout.Width(150));
        PrintModificableAttributeButton(value, "-", -1.0f * delta, out outValue);
        PrintModificableAttributeButton(outValue, "+", delta, out outValue);
        GUILayout.Label(outValue.ToString("0.00"), GUILayout.Width(50));
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// GUILayout.Button returns true only on the call that handles the click, so the change is
    /// applied once per click.
    /// </summary>
    public static void PrintModificableAttributeButton(float value, string buttonLabel, float modification, out float outValue)
    {
        GUILayout.BeginHorizontal(GUI.skin.box);
        outValue = value;
        if(	GUILayout.Button(buttonLabel))
        {
            outValue += modification;
        }

        GUILayout.EndHorizontal();
    }


    /// <summary>
    /// The slider range is centred on the current value each call, so it moves as the value moves:
    /// value 5 with delta 1 gives 4..6, and after dragging to 6 the next range is 5..7.
    /// </summary>
    public static void PrintIncrementalSlider(string title, float value, float delta, out float outValue, string format = "0.00", float width = 100)
    {
        PrintSlider(title, value, value-delta, value+delta, out outValue, format, width);
    }

    public static void PrintBool(string title, bool value, out bool outValue, float space = 150)
    {   
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Space(space);
        bool result = GUILayout.Toggle(value, title, GUILayout.Width(150));
        GUILayout.EndHorizontal();

        outValue = result;
    }

    public static void PrintTitle(string title, TextAnchor alignment = TextAnchor.UpperLeft,  float space = 25, float width = 500)
    {
        PrintColoredTitle(title, Color.white, alignment, space, width);
    }

    public static void PrintVariable(string title, float space = 0)
    {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Space(space);
        GUILayout.Label(title, GUILayout.Width(150));
        GUILayout.EndHorizontal();
    }

    public static void PrintColoredTitle(string title, Color color, TextAnchor alignment = TextAnchor.UpperLeft,  float space = 25, float width = 500)
    {
        // The label alignment and the color belong to the shared GUI state, so they are saved here
        // and put back after the label; otherwise every later label would keep this alignment and
        // tint.
        TextAnchor bakAlignment = GUI.skin.label.alignment;
        Color bakColor = GUI.color;

        GUI.skin.label.alignment = alignment;
        GUI.color =  color;

        GUILayout.BeginVertical(GUI.skin.box);
        GUILayout.Space(space);
        GUILayout.Label(title, GUILayout.Width(width)); 
        GUILayout.EndVertical();

        GUI.skin.label.alignment = bakAlignment;
        GUI.color = bakColor;

    }



    public static void PrintVector3Slider(string title, Vector3 value, Vector3 minValue, Vector3 maxValue, out Vector3 outValue)
    {
        Vector3 result = new Vector3();
        float outValueX;
        PrintSlider(title + " X", value.x, minValue.x, maxValue.x, out outValueX);
        result.x = outValueX;

        float outValueY;
        PrintSlider(title + " Y", value.y, minValue.y, maxValue.y, out outValueY);
        result.y = outValueY;

        float outValueZ;
        PrintSlider(title + " Z", value.z, minValue.z, maxValue.z, out outValueZ);
        result.z = outValueZ;


        outValue = result;
    }

    public static void PrintVector4Slider(string title, Vector4 value, Vector4 minValue, Vector4 maxValue, out Vector4 outValue)
    {
        Vector4 result = new Vector4();
        float outValueX;
        PrintSlider(title + " X", value.x, minValue.x, maxValue.x, out outValueX);
        result.x = outValueX;

        float outValueY;
        PrintSlider(title + " Y", value.y, minValue.y, maxValue.y, out outValueY);
        result.y = outValueY;

        float outValueZ;
        PrintSlider(title + " Z", value.z, minValue.z, maxValue.z, out outValueZ);
        result.z = outValueZ;

        float outValueW;
        PrintSlider(title + " W", value.w, minValue.w, maxValue.w, out outValueW);
        result.w = outValueW;

        outValue = result;
    }

    public static void PrintColor(string title, Color value,  out Color outValue)
    {
        // Starting from the input keeps its alpha, because only R, G and B get sliders. Each
        // slider is tinted through GUI.backgroundColor, which is set to white at the end, not to
        // its earlier value.
        Color result = value;
        GUI.backgroundColor = Color.red;
        PrintSlider(title + " R", value.r, 0, 1, out result.r);

        GUI.backgroundColor = Color.green;
        PrintSlider(title + " G", value.g, 0, 1, out result.g);

        GUI.backgroundColor = Color.blue;
        PrintSlider(title + " B", value.b, 0, 1, out result.b);

        GUI.backgroundColor = Color.white;
        outValue = result;
    }

    public static void PrintSlider(string title, float value, float minValue, float maxValue,  out float outValue, string format = "0.00", float width = 100)
    {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Label(title, GUILayout.Width(150));
        // The slider value is shown in an editable text field in the given format, so the result
        // is rounded to that format. Slider 0.456 with "0.00" shows "0.46" and returns 0.46.
        string stringValue = GUILayout.TextField(GUILayout.HorizontalSlider(value, minValue, maxValue, GUILayout.Width(width)).ToString(format), GUILayout.Width(50));        
        GUILayout.EndHorizontal();

        // When the typed text does not parse, TryParse sets the result to 0.
        float.TryParse(stringValue, out outValue);

    }

    public static void PrintSlider(string title, int value, int minValue, int maxValue,  out int outValue, string format = "0", float width = 100)
    {
        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.Label(title, GUILayout.Width(150));
        // The int value goes through the float slider, and the "0" format rounds it, so a slider
        // at 3.6 returns 4.
        string stringValue = GUILayout.TextField(GUILayout.HorizontalSlider(value, minValue, maxValue, GUILayout.Width(width)).ToString(format), GUILayout.Width(50));        
        GUILayout.EndHorizontal();

        int.TryParse(stringValue, out outValue);
    }

}
