using Assets.configuration.scenes.Scripts;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The global shader variables of the weather (light, rain, ice, snow, oil, cracks): sliders
    /// that push their values to the shaders, and a reset to the values found on opening.
    /// </summary>
    public class GlobalShaderVariablesWindow : BaseWindow
    {
        private readonly Vector2 _size = new Vector2(400, 300);

        protected override Vector2 WindowSize()
        {
            return _size;
        }

        protected override void DoStart()
        {
            GlobalShaderVariables.DefaultValues();
        }

        protected override void PrintWindow()
        {
            GlobalShaderVariables.DrawVariables(windowPosition);
            GlobalShaderVariables.UpdateValues();
            if (GUILayout.Button("Reset"))
            {
                GlobalShaderVariables.SetDefaultValues();
                GlobalShaderVariables.UpdateValues();
            }
        }
    }
}
