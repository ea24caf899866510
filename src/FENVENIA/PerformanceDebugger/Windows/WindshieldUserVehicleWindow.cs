/*
 * Tunes the rain windshield shader on the main vehicle at run time. At start it finds the vehicle
 * renderer whose shader matches a pattern and loads the rainy-weather setting for the current
 * environment into _windshieldSetting. It then pushes that setting to the renderer through a
 * shared MaterialPropertyBlock. On each GUI pass the 3.0 panel reads the block back and shows
 * fields seeded from it. It stores the edited results in the setting and writes the whole block
 * again, while the 2.0 panel edits its own block properties directly.
 */
using System.Text.RegularExpressions;
using TellaDor.Services.EnvironmentService;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;
using WiperManager = VehicleWiperManager;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class WindshieldUserVehicleWindow : BaseWindow
    {
        private Vector2 scroll;
        /// <summary>
        /// Matched case-insensitively against shader names in GetRender; a match anywhere in the
        /// name counts.
        /// </summary>
        private const string RegularExpressionRainyGlass = "CustomShaders/Vehicles/Windshield";
        [Inject] private VehicleDynamics.IVehicleService _vehicleService;
        [Inject] private IEnvironmentService _environmentService;
        private Renderer _renderer;
        /// <summary>
        /// Reused for every read and write, so each GUI pass round-trips the renderer's current
        /// overrides.
        /// </summary>
        private MaterialPropertyBlock _block;
        /// <summary>
        /// One open flag per foldout, in PrintWindow order; DoStart sizes it to three when a wiper
        /// manager is found and to two otherwise.
        /// </summary>
        private bool[] _foldouts;
        private WiperManager _wiperManager;
        private WindshieldManager _windshieldManager;
        private VehicleWiperManagerAnimation _vehicleWiperManagerAnimation;
        private WindshieldSetting _windshieldSetting;

        protected override Vector2 WindowSize()
        {
            return new Vector2(350, 600);
        }

        /// <summary>
        /// Order matters: _block and _renderer must exist before SetWindshieldSetting, and both
        /// lookups must run first so the pushed values come from the current weather setting and
        /// include the wiper intensities.
        /// </summary>
        protected override void DoStart()
        {
            _wiperManager = FindObjectOfType<WiperManager>();
            _foldouts = _wiperManager ? new[] {false, false, false} : new[] {false, false};
            _environmentService.OnEnvConfiguration += EnvironmentServiceOnEnvConfiguration;
            _block = new MaterialPropertyBlock();
            _renderer = GetRender();

            FindWindshieldManager();
            FindVehicleWiperAnimation();

            SetWindshieldSetting();
        }

        private void FindVehicleWiperAnimation()
        {
            _vehicleWiperManagerAnimation = FindObjectOfType<VehicleWiperManagerAnimation>();
        }

        private void FindWindshieldManager()
        {
            _windshieldManager = FindObjectOfType<WindshieldManager>();
            // Loads a setting from the current configuration right away instead of waiting for the
            // event subscribed in DoStart.
            EnvironmentServiceOnEnvConfiguration(_environmentService.EnvironmentConfig);
        }

        /// <summary>
        /// Shared by the initial load and the environment event. Non-rainy weather returns before
        /// the lookup, so the last rainy setting, or the default one if none was loaded, stays in
        /// place. Rainy weather picks the entry keyed by weather plus intensity.
        /// </summary>
        private void EnvironmentServiceOnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            WeatherIntensityKey key = new WeatherIntensityKey(environmentConfiguration.CurrentWeather,
                environmentConfiguration.CurrentIntensity);

            if (environmentConfiguration.CurrentWeather != EnvironmentParams.TWeather.RAINY)
            {
                return;
            }

            _windshieldSetting = _windshieldManager.WindshieldConfig.Setting[key];
        }

        /// <summary>
        /// Scans every renderer under the main vehicle model and returns the first one with a
        /// shared material whose shader name matches. Null materials are logged and skipped. When
        /// nothing matches it returns null, and then both panels and SetWindshieldSetting do
        /// nothing.
        /// </summary>
        private Renderer GetRender()
        {
            var renderers = _vehicleService.MainVehicle.Model3D.GetComponentsInChildren<Renderer>();
            foreach (var render in renderers)
            {
                Regex r = new Regex(RegularExpressionRainyGlass, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                var materials = render.sharedMaterials;
                foreach (Material material in materials)
                {
                    if (ObjectUtil.IsNull(material))
                    {
                        Debug.LogError("Hay materiales nulos en " + render.name);
                        continue;
                    }

                    Match m = r.Match(material.shader.name);
                    if (m.Success)
                    {
                        return render;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Foldout indices must match _foldouts: 0 is Windshield 3.0 and 1 is Windshield 2.0. Index
        /// 2, Wiper Manager, is drawn only when a wiper manager exists, so the third slot is read
        /// only when it was allocated.
        /// </summary>
        protected override void PrintWindow()
        {
            int index = 0;

            scroll = GUILayout.BeginScrollView(scroll);
            PrintFoldouts("Windshield 3.0", index);
            if (_foldouts[index])
            {
                SwapWindshield3();
            }

            index++;

            PrintFoldouts("Windshield 2.0", index);
            if (_foldouts[index])
            {
                SwapWindshield2();
            }

            index++;

            if (_wiperManager)
            {
                PrintFoldouts("Wiper Manager", index);
                if (_foldouts[index])
                {
                    DrawWiperManager();
                }
            }

            GUILayout.EndScrollView();
        }

        private void PrintFoldouts(string label, int index)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(_foldouts[index] ? "▼" : "▶", GUILayout.Width(25)))
            {
                _foldouts[index] = !_foldouts[index];
            }

            GUILayout.Label(label);
            GUILayout.EndHorizontal();
        }
        
        private void SwapWindshield3()
        {
            if (!_renderer)
            {
                return;
            }

            // Refreshes _block from the renderer so each field starts from the value the shader
            // currently holds, not from _windshieldSetting.
            _renderer.GetPropertyBlock(_block);
            
            GUILayout.Label("Time");
            _windshieldSetting.TimeSpeed = GUIFloatFieldHelper.FloatField(new GUIContent("_TimeSpeed"), _block.GetFloat("_TimeSpeed"));

            GUILayout.Label("Rain");
            _windshieldSetting.Distortion = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_Distortion"), _block.GetFloat("_Distortion"),-5, 5);
            
            GUILayout.Label("DynamicDrops");
            _windshieldSetting.DynamicDropsGrid = GUIFloatFieldHelper.FloatField(new GUIContent("_DynamicDropsGrid"), _block.GetFloat("_DynamicDropsGrid"));
            _windshieldSetting.DynamicDropSize = GUIFloatFieldHelper.FloatField(new GUIContent("_DynamicDropSize"), _block.GetFloat("_DynamicDropSize"));
            _windshieldSetting.Vaho = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_Vaho"), _block.GetFloat("_Vaho"),0, 1);
            
            GUILayout.Label("StaticDrops");
            _windshieldSetting.StaticDropsGrid = GUIFloatFieldHelper.FloatField(new GUIContent("_StaticDropsGrid"), _block.GetFloat("_StaticDropsGrid"));
            _windshieldSetting.StaticDropsSize = GUIFloatFieldHelper.FloatField(new GUIContent("_StaticDropSize"), _block.GetFloat("_StaticDropSize"));
            
            GUILayout.Label("Blur");
            _windshieldSetting.Blur = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_Blur"), _block.GetFloat("_Blur"),0, 1);
            _windshieldSetting.SpeedBlur = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_SpeedBlur"), _block.GetFloat("_SpeedBlur"),0, 1);

            GUILayout.Label("Wiper");
            _windshieldSetting.WiperRange = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_WiperRange"), _block.GetFloat("_WiperRange"), 0, 5);
            // The debug, broken and mud values live in this window's properties rather than in the
            // setting, but they follow the same read, edit and write path.
            WiperDebug = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_WiperDebug"), _block.GetFloat("_WiperDebug"), 0, 1);

            if (_vehicleWiperManagerAnimation)
            {
                // Edits the wiper animation component's fields directly. SetWindshieldSetting then
                // copies the max and min intensities into _WiperIntensityForward and
                // _WiperIntensityReverse.
                _vehicleWiperManagerAnimation._wiperMaxIntensity = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_wiperMaxIntensity"), _vehicleWiperManagerAnimation._wiperMaxIntensity, 0, 1); 
                _vehicleWiperManagerAnimation._wiperMinIntensity = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_wiperMinIntensity"), _vehicleWiperManagerAnimation._wiperMinIntensity, 0, 1); 
                _vehicleWiperManagerAnimation.timeSleepStop= GUIFloatFieldHelper.FloatField(new GUIContent("_TimeSleepStop"), _vehicleWiperManagerAnimation.timeSleepStop);
            }
            
            GUILayout.Label("Broken");
            BrokenIntensity = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_BrokenIntensity"), _block.GetFloat("_BrokenIntensity"), 0, 1);
            
            GUILayout.Label("Mud");
            MudIntensity = GUIFloatFieldHelper.FloatSliderField(new GUIContent("_MudIntensity"), _block.GetFloat("_MudIntensity"), 0, 1);
            
            // Writes every edited value back in one SetPropertyBlock, so the shader sees the
            // changes in the same GUI pass.
            SetWindshieldSetting();
        }
        
        /// <summary>
        /// These start at 0 and are pushed as 0 by the SetWindshieldSetting call in DoStart until
        /// edited in the 3.0 panel.
        /// </summary>
        public float WiperDebug { get; set; }
        public float BrokenIntensity { get; set; }
        public float MudIntensity { get; set; }
        
        /// <summary>
        /// Copies the setting, these properties and, when the component was found, the wiper
        /// intensities into _block, then applies it. On the 3.0 path, the 2.0 properties use other
        /// names and are carried along because _block was just read from the renderer.
        /// </summary>
        private void SetWindshieldSetting()
        {
            if (!_renderer)
            {
                return;
            }

            _block.SetFloat("_TimeSpeed", _windshieldSetting.TimeSpeed);
            _block.SetFloat("_Distortion", _windshieldSetting.Distortion);
            _block.SetFloat("_DynamicDropsGrid", _windshieldSetting.DynamicDropsGrid);
            _block.SetFloat("_DynamicDropSize", _windshieldSetting.DynamicDropSize);
            _block.SetFloat("_Vaho", _windshieldSetting.Vaho);
            _block.SetFloat("_StaticDropsGrid", _windshieldSetting.StaticDropsGrid);
            _block.SetFloat("_StaticDropSize", _windshieldSetting.StaticDropsSize);
            _block.SetFloat("_Blur", _windshieldSetting.Blur);
            _block.SetFloat("_SpeedBlur", _windshieldSetting.SpeedBlur);
            _block.SetFloat("_WiperRange", _windshieldSetting.WiperRange);
            _block.SetFloat("_WiperDebug", WiperDebug);
            
            if (_vehicleWiperManagerAnimation)
            {
                _block.SetFloat("_WiperIntensityForward", _vehicleWiperManagerAnimation._wiperMaxIntensity);
                _block.SetFloat("_WiperIntensityReverse", _vehicleWiperManagerAnimation._wiperMinIntensity);
            }
            
            _block.SetFloat("_BrokenIntensity", BrokenIntensity);
            _block.SetFloat("_MudIntensity", MudIntensity);
            
            _renderer.SetPropertyBlock(_block);
        }

        private void SwapWindshield2()
        {
            if (!_renderer)
            {
                return;
            }

            // Unlike the 3.0 panel, edited values go straight into the block and are not kept in
            // _windshieldSetting.
            _renderer.GetPropertyBlock(_block);

            _block.SetFloat("_RainDropIntensity", GUIFloatFieldHelper.FloatField(new GUIContent("_RainDropIntensity"), _block.GetFloat("_RainDropIntensity")));
            _block.SetFloat("_RainIOR", GUIFloatFieldHelper.FloatField(new GUIContent("_RainIOR"), _block.GetFloat("_RainIOR")));
            
            _block.SetFloat("_StaticRainIntensity", GUIFloatFieldHelper.FloatField(new GUIContent("_StaticRainIntensity"), _block.GetFloat("_StaticRainIntensity")));
            _block.SetFloat("_StaticRainIOR", GUIFloatFieldHelper.FloatField(new GUIContent("_StaticRainIOR"), _block.GetFloat("_StaticRainIOR")));

            _renderer.SetPropertyBlock(_block);
        }
        
        private void DrawWiperManager()
        {
        }
    }
}
