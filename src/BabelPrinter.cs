/*
 * Draws a full-screen IMGUI panel. It has a button that starts Babel input, a label showing
 * whether Babel is active, and a scroll list that shows every Babel signal with its raw value. The
 * panel is rebuilt on each OnGUI call, and Babel is closed when the component is disabled.
 */
using UnityEngine;

public class BabelPrinter : MonoBehaviour
{
    /// <summary>
    /// Kept in a field so the scroll offset survives from one OnGUI call to the next.
    /// </summary>
    Vector2 position = Vector2.zero;
   void OnGUI()
    {
        GUILayout.BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0f, 0f, 1f, 1f));

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Enable Babel"))
        {
            LoadBabel();
        }

        GUILayout.Label("Babel Status: " + BabelInput.IsActive().ToString());

        position = GUILayout.BeginScrollView(position, GUI.skin.box);

        foreach (var signal in BabelSignal.GetAllSignals())
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(signal.Name + ": " + BabelInput.GetRawValue(signal).ToString());
            GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }

    private void OnDisable()
    {
        BabelInput.CloseBabel();
    }

    private void LoadBabel()
    {
        BabelInput.InitializeBabel();
    }
}
