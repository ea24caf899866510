/*
 * Provides an IMGUI panel for live editing of six global shader floats: artificial light and five
 * surface intensities. DefaultValues must run first, from inside OnGUI because it reads GUI.skin;
 * it saves the current skin widths and reads each global float into both a working value and a
 * default. DrawVariables, called on each OnGUI pass, shows a slider and a text field per value and
 * updates only the working fields. Nothing reaches the shaders until UpdateValues pushes the
 * values with Shader.SetGlobalFloat, and SetDefaultValues likewise needs a later UpdateValues to
 * take effect.
 */
using UnityEngine;

namespace Assets.configuration.scenes.Scripts
{
    public static class GlobalShaderVariables
    {
        /// <summary>
        /// Each slider is bounded to 0..1, but the text field beside it accepts any float that
        /// parses, so values outside that range can still be entered and pushed to the shaders.
        /// </summary>
        static readonly float zerof = 0;
        static readonly float onef = 1;

        /// <summary>
        /// Defaults captured by DefaultValues and copied back by SetDefaultValues.
        /// </summary>
        static float _artificialLightDefault;
        static float _rainValueDefault;
        static float _icyValueDefault;
        static float _snowValueDefault;
        static float _oilValueDefault;
        static float _crackValueDefault;

        /// <summary>
        /// Working values edited by DrawVariables and written out by UpdateValues.
        /// </summary>
        static float _artificialLightValue;
        static float _rainValue;
        static float _icyValue;
        static float _snowValue;
        static float _oilValue;
        static float _crackValue;
        
        /// <summary>
        /// Skin widths saved so DrawVariables can put them back; if DefaultValues never ran these
        /// stay 0, which for GUIStyle.fixedWidth means no fixed width.
        /// </summary>
        static float _defaultLabel;
        static float _defaultSlider;
        static float _defaultTextField;
    
        public static void DefaultValues()
        {
            _defaultLabel = GUI.skin.label.fixedWidth;
            _defaultSlider = GUI.skin.horizontalSlider.fixedWidth;
            _defaultTextField = GUI.skin.textField.fixedWidth;
            
            // Working value and default come from the same read, so SetDefaultValues changes
            // nothing until the user edits something.
            _artificialLightValue = _artificialLightDefault = Shader.GetGlobalFloat("ArtificialLight");
            _rainValue = _rainValueDefault = Shader.GetGlobalFloat("RainAmount");
            _icyValue = _icyValueDefault = Shader.GetGlobalFloat("IcyAmount");
            _snowValue = _snowValueDefault = Shader.GetGlobalFloat("SnowAmount");
            _oilValue = _oilValueDefault = Shader.GetGlobalFloat("OilAmount");
            _crackValue = _crackValueDefault = Shader.GetGlobalFloat("DegradedAsphaltAmount");
        }

        /// <summary>
        /// Only resets the working fields; the shaders keep their current globals until
        /// UpdateValues runs.
        /// </summary>
        public static void SetDefaultValues()
        {
            _artificialLightValue = _artificialLightDefault;
            _rainValue = _rainValueDefault;
            _icyValue = _icyValueDefault;
            _snowValue = _snowValueDefault;
            _oilValue = _oilValueDefault;
            _crackValue = _crackValueDefault;
        }

        public static void DrawVariables(Rect rectWindow)
        {
            GUILayout.BeginVertical();
            
            // GUI.skin styles are shared by all IMGUI drawing, so these widths apply only while
            // this panel draws and are reset below; 35% + 50% + 15% fill the window, e.g. a 400 px
            // window gives 140, 200 and 60 px.
            GUI.skin.label.fixedWidth = rectWindow.width * 0.35f;
            GUI.skin.horizontalSlider.fixedWidth = rectWindow.width * 0.5f;
            GUI.skin.textField.fixedWidth = rectWindow.width * 0.15f;
            
            GUILayout.BeginHorizontal();
            GUILayout.Label("Artificial Light");
            _artificialLightValue = GUILayout.HorizontalSlider(_artificialLightValue, zerof, onef);
            // The field shows the slider result to three decimals; text that parses replaces the
            // value, and text that does not, such as "abc", leaves the slider value in place.
            _artificialLightValue = ParseOrKeep(GUILayout.TextField(_artificialLightValue.ToString("0.000")), _artificialLightValue);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label("Rain Intensity");
            _rainValue = GUILayout.HorizontalSlider(_rainValue, zerof, onef);
            _rainValue = ParseOrKeep(GUILayout.TextField(_rainValue.ToString("0.000")), _rainValue);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label("Icy Intensity");
            _icyValue = GUILayout.HorizontalSlider(_icyValue, zerof, onef);
            _icyValue = ParseOrKeep(GUILayout.TextField(_icyValue.ToString("0.000")), _icyValue);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Snow Intensity");
            _snowValue = GUILayout.HorizontalSlider(_snowValue, zerof, onef);
            _snowValue = ParseOrKeep(GUILayout.TextField(_snowValue.ToString("0.000")), _snowValue);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Oil Intensity");
            _oilValue = GUILayout.HorizontalSlider(_oilValue, zerof, onef);
            _oilValue = ParseOrKeep(GUILayout.TextField(_oilValue.ToString("0.000")), _oilValue);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Crack Intensity");
            _crackValue = GUILayout.HorizontalSlider(_crackValue, zerof, onef);
            _crackValue = ParseOrKeep(GUILayout.TextField(_crackValue.ToString("0.000")), _crackValue);
            GUILayout.EndHorizontal();
            
            GUILayout.Space(10f);
            
            // Puts back the widths saved by DefaultValues so other IMGUI code draws with its usual
            // sizes.
            GUI.skin.label.fixedWidth = _defaultLabel;
            GUI.skin.horizontalSlider.fixedWidth = _defaultSlider;
            GUI.skin.textField.fixedWidth = _defaultTextField;

            GUILayout.EndVertical();
        }

        /// <summary>
        /// Uses the current culture to parse; null, empty or non-numeric text makes TryParse fail,
        /// and current is returned.
        /// </summary>
        static float ParseOrKeep(string text, float current)
        {
            float parsed;
            return float.TryParse(text, out parsed) ? parsed : current;
        }

        /// <summary>
        /// Pushes all six working values as global shader floats; call after DrawVariables or
        /// SetDefaultValues for changes to show.
        /// </summary>
        public static void UpdateValues()
        {
            Shader.SetGlobalFloat("ArtificialLight", _artificialLightValue);
            Shader.SetGlobalFloat("RainAmount", _rainValue);
            Shader.SetGlobalFloat("IcyAmount", _icyValue);
            Shader.SetGlobalFloat("SnowAmount", _snowValue);
            Shader.SetGlobalFloat("OilAmount", _oilValue);
            Shader.SetGlobalFloat("DegradedAsphaltAmount", _crackValue);
        }
    }
}
