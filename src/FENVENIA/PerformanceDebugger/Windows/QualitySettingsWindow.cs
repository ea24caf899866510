/*
 * Draws a collapsible GUI panel that shows Unity's live QualitySettings and lets them be changed
 * at run time. DoStart copies the editable settings into private fields once. Each PrintWindow
 * pass then draws every section inside a scroll view, and a collapsed section returns right after
 * its header row. Value labels read QualitySettings directly, while the text areas edit the
 * private copies, which reach QualitySettings only when that row's Set button is pressed. Enum
 * choices, antialiasing and the reflection probe toggle are applied as soon as they are clicked,
 * and DoSave passes only a file name on to QualitySettingsFileManager.
 */
using System;
using FENVENIA.PerformanceDebugger.FileManagers;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class QualitySettingsWindow : BaseWindow
    {
        /// <summary>
        /// Fixed size returned through WindowSize. Sections that do not fit in 300 by 210 are
        /// reached through the scroll view opened in PrintWindow.
        /// </summary>
        private Vector2 size = new Vector2(300, 210);
        /// <summary>
        /// Scroll offset kept between GUI passes. BeginScrollView returns the updated offset, so it
        /// has to be stored back on every pass or the view would stay at the top.
        /// </summary>
        private Vector2 scrollPosition = Vector2.zero;

        #region Private Booleans
        /// <summary>
        /// Open flags for each section. They all start false, so every section is collapsed until
        /// its arrow button is clicked.
        /// </summary>
        private bool showQualityLevel;
        private bool showAnisotropic;
        private bool showAntialiasing;
        private bool showLOD;
        private bool showShadows;
        private bool showVSync;
        private bool showLighs;
        private bool showMiscelanea;
        #endregion
        #region Private Values
        #region LOD
        private float lodBias;
        /// <summary>
        /// Raw text of the LOD bias box. It is null until the first draw fills it from lodBias.
        /// Because the text is kept as typed rather than rebuilt from the float, partial input such
        /// as "1." stays in the box between passes.
        /// </summary>
        private string lodBiasText;
        /// <summary>
        /// Integer settings like this one have no text copy. Their box is rebuilt from the number
        /// on each pass, so it always shows what the last parse produced rather than the exact
        /// keystrokes.
        /// </summary>
        private int maximumLODLevel;
        #endregion
        #region Shadows
        private float shadowDistance;
        private string shadowDistanceText;
        private float shadowNearPlaneOffset;
        private string shadowNearPlaneOffsetText;
        /// <summary>
        /// Holds the three split points used for four cascades, and the zero start is replaced in
        /// ShadowsStart. It is a field rather than a property, so its x, y and z can be assigned
        /// one at a time in PrintShadowCascade4Split.
        /// </summary>
        private Vector3 shadowCascade4Split = Vector3.zero;
        private string shadowCascade4SplitXText;
        private string shadowCascade4SplitYText;
        private string shadowCascade4SplitZText;
        private int shadowCascades;
        private float shadowCascade2Split;
        private string shadowCascade2SplitText;
        #endregion
        #region VSync
        private int vSyncCount;
        #endregion
        #region Lights
        private int pixelLightCount;
        #endregion
        #region Miscelanea
        private int maxQueuedFrames;
        #endregion
        #endregion
        #region Base Methods
        protected override Vector2 WindowSize()
        {
            return size;
        }

        /// <summary>
        /// Copies the current engine values into the edit fields once. Nothing in this class
        /// refreshes them later, so after a quality level change the boxes keep the older values
        /// while the labels show the new ones. Until this runs the fields are zero. Quality level,
        /// anisotropic and antialiasing have no start step because they use only buttons and live
        /// reads.
        /// </summary>
        protected override void DoStart()
        {
            LODStart();
            ShadowsStart();
            VSyncStart();
            LightsStart();
            MiscelaneaStart();
        }

        protected override void PrintWindow()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            // Sections are stacked top to bottom in this order. Each one draws its own header row
            // first, even when it is collapsed.
            PrintQualityLevel();
            PrintAnisotropic();
            PrintAntialiasing();
            PrintLOD();
            PrintShadows();
            PrintVSync();
            PrintLighs();
            PrintMiscelanea();

            GUILayout.EndScrollView();
        }

        #region QualityLevel
        private void PrintQualityLevel()
        {
            GUILayout.BeginHorizontal();
            // The arrow is the toggle. A click flips the flag, and the check below reads the new
            // value, so the section opens or closes in the same pass.
            if (GUILayout.Button(showQualityLevel ? "▼" : "▶", GUILayout.Width(25)))
            {
                showQualityLevel = !showQualityLevel;
            }
            GUILayout.Label("Quality Level");
            GUILayout.EndHorizontal();

            if (!showQualityLevel)
            {
                return;
            }

            GUILayout.BeginHorizontal();
            // GetQualityLevel is the index into QualitySettings.names. For example, with levels
            // named Low, Medium and High and index 1, the label reads "Quality Level: 1: Medium".
            GUILayout.Label(String.Format("Quality Level: {0}: {1}", QualitySettings.GetQualityLevel(), QualitySettings.names[QualitySettings.GetQualityLevel()]));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("▲"))
            {
                // Passing true asks Unity to also apply expensive changes, such as antialiasing,
                // when stepping to the next level. The decrease button below does the same in the
                // other direction.
                QualitySettings.IncreaseLevel(true);
            }
            if (GUILayout.Button("▼"))
            {
                QualitySettings.DecreaseLevel(true);
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region Anisotropic

        private void PrintAnisotropic()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showAnisotropic ? "▼" : "▶", GUILayout.Width(25)))
            {
                showAnisotropic = !showAnisotropic;
            }
            GUILayout.Label("Anisotropic");
            GUILayout.EndHorizontal();

            if (!showAnisotropic)
            {
                return;
            }

            GUILayout.BeginHorizontal();
            // The enum is concatenated, so its name is shown, for example "Anisotropic Level:
            // ForceEnable". Each button below applies its value at once, with no Set step.
            GUILayout.Label("Anisotropic Level: " + QualitySettings.anisotropicFiltering);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Disable"))
            {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
            }
            if (GUILayout.Button("Enable"))
            {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            }
            if (GUILayout.Button("Force Enable"))
            {
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region Antialiasing
        private void PrintAntialiasing()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showAntialiasing ? "▼" : "▶", GUILayout.Width(25)))
            {
                showAntialiasing = !showAntialiasing;
            }
            GUILayout.Label("Antialiasing");
            GUILayout.EndHorizontal();

            if (!showAntialiasing)
            {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("Antialiasing Level: " + QualitySettings.antiAliasing);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // The buttons offer only the sample counts 0, 2, 4 and 8, and 0 turns multisampling
            // off. No other count can be entered from this window.
            if (GUILayout.Button("0"))
            {
                QualitySettings.antiAliasing = 0;
            }
            if (GUILayout.Button("2"))
            {
                QualitySettings.antiAliasing = 2;
            }
            if (GUILayout.Button("4"))
            {
                QualitySettings.antiAliasing = 4;
            }
            if (GUILayout.Button("8"))
            {
                QualitySettings.antiAliasing = 8;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region LOD
        private void LODStart()
        {
            lodBias = QualitySettings.lodBias;
            // Only the numbers are copied here. The LOD bias text copy stays null until the first
            // draw builds it from lodBias.
            maximumLODLevel = QualitySettings.maximumLODLevel;
        }

        private void PrintLOD()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLOD ? "▼" : "▶", GUILayout.Width(25)))
            {
                showLOD = !showLOD;
            }
            GUILayout.Label("LOD");
            GUILayout.EndHorizontal();

            if (!showLOD)
            {
                return;
            }
            // The bias row is drawn above the maximum level row, and both appear only while the
            // LOD section is open.
            PrintLODBias();
            PrintLODLevel();
        }

        private void PrintLODLevel()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("LOD Maximum Level: {0}", QualitySettings.maximumLODLevel));
            // Parsed again on every GUI pass; a field left empty or holding a non-number keeps the
            // last valid value.
            maximumLODLevel = ParseOr(GUILayout.TextArea(maximumLODLevel.ToString()), maximumLODLevel);
            // Set writes whatever maximumLODLevel holds after this pass's parse, so the number
            // visible in the box is the one applied.
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.maximumLODLevel = maximumLODLevel;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintLODBias()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("LOD Bias: {0}", QualitySettings.lodBias));
            // Parsing uses the current culture, so where the decimal separator is a comma, a
            // value typed with a dot parses differently or is not accepted.
            lodBiasText = GUILayout.TextArea(lodBiasText ?? lodBias.ToString());
            lodBias = ParseOr(lodBiasText, lodBias);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                // Only this press reaches the engine. Typing changes lodBias but never
                // QualitySettings, so the label to the left keeps showing the live value until Set
                // is clicked.
                QualitySettings.lodBias = lodBias;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region Shadows
        private void ShadowsStart()
        {
            shadowDistance = QualitySettings.shadowDistance;
            shadowNearPlaneOffset = QualitySettings.shadowNearPlaneOffset;
            shadowCascades = QualitySettings.shadowCascades;
            shadowCascade2Split = QualitySettings.shadowCascade2Split;
            // Both split values are copied because both split rows are drawn whatever the cascade
            // count, and each needs a start value for its boxes.
            shadowCascade4Split = QualitySettings.shadowCascade4Split;
        }

        private void PrintShadows()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showShadows ? "▼" : "▶", GUILayout.Width(25)))
            {
                showShadows = !showShadows;
            }
            GUILayout.Label("Shadows");
            GUILayout.EndHorizontal();

            if (!showShadows)
            {
                return;
            }

            // Button rows for type, resolution and projection come first. They are followed by the
            // text rows for distance, near offset, cascade count and the two split settings.
            PrintShadowType();
            PrintShadowResolution();
            PrintShadowProjection();
            PrintShadowDistance();
            PrintShadowNearPlaneOffset();
            PrintShadowCascade();
            PrintShadowCascade2Split();
            PrintShadowCascade4Split();
        }

        private void PrintShadowType()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Shadow Type: " + QualitySettings.shadows);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Disable"))
            {
                QualitySettings.shadows = ShadowQuality.Disable;
            }
            if (GUILayout.Button("Hard"))
            {
                // The button labelled Hard maps to HardOnly, and All enables every shadow type.
                // Each click applies immediately.
                QualitySettings.shadows = ShadowQuality.HardOnly;
            }
            if (GUILayout.Button("All"))
            {
                QualitySettings.shadows = ShadowQuality.All;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowDistance()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Shadow Distance: {0}", QualitySettings.shadowDistance));
            // This uses the same text-copy pattern as the LOD bias. The box keeps the text as
            // typed, it is parsed on every pass, and Set applies the parsed distance.
            shadowDistanceText = GUILayout.TextArea(shadowDistanceText ?? shadowDistance.ToString());
            shadowDistance = ParseOr(shadowDistanceText, shadowDistance);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.shadowDistance = shadowDistance;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowNearPlaneOffset()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Shadow Near Offset: {0}", QualitySettings.shadowNearPlaneOffset));
            // This is the text-copy pattern again. The offset is held only in this window until
            // Set is pressed.
            shadowNearPlaneOffsetText = GUILayout.TextArea(shadowNearPlaneOffsetText ?? shadowNearPlaneOffset.ToString());
            shadowNearPlaneOffset = ParseOr(shadowNearPlaneOffsetText, shadowNearPlaneOffset);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.shadowNearPlaneOffset = shadowNearPlaneOffset;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowResolution()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Shadow Resolution: " + QualitySettings.shadowResolution);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Low"))
            {
                // Mid is the label for Medium. Each resolution button writes straight to
                // QualitySettings.
                QualitySettings.shadowResolution = ShadowResolution.Low;
            }
            if (GUILayout.Button("Mid"))
            {
                QualitySettings.shadowResolution = ShadowResolution.Medium;
            }
            if (GUILayout.Button("High"))
            {
                QualitySettings.shadowResolution = ShadowResolution.High;
            }
            if (GUILayout.Button("Very High"))
            {
                QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowProjection()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Shadow Projection: " + QualitySettings.shadowProjection);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Close"))
            {
                // Close maps to CloseFit and Stable to StableFit. The label above shows the enum
                // name currently in effect.
                QualitySettings.shadowProjection = ShadowProjection.CloseFit;
            }
            if (GUILayout.Button("Stable"))
            {
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowCascade()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Shadow Cascade: {0}", QualitySettings.shadowCascades));
            // This method does not check the cascade count against any range. Set passes on
            // whatever the parse produced.
            shadowCascades = ParseOr(GUILayout.TextArea(shadowCascades.ToString()), shadowCascades);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.shadowCascades = shadowCascades;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowCascade2Split()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Shadow Cascade 2 Split: {0}", QualitySettings.shadowCascade2Split));
            // This is the same text-copy pattern as the distance row, for the single split used
            // with two cascades.
            shadowCascade2SplitText = GUILayout.TextArea(shadowCascade2SplitText ?? shadowCascade2Split.ToString());
            shadowCascade2Split = ParseOr(shadowCascade2SplitText, shadowCascade2Split);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.shadowCascade2Split = shadowCascade2Split;
            }
            GUILayout.EndHorizontal();
        }

        private void PrintShadowCascade4Split()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Shadow Cascade 4 Split: {0}", QualitySettings.shadowCascade4Split));
            // Each component has its own text copy and box on the same row, in the order X, Y, Z.
            // Each parse updates one component of the stored vector in place.
            shadowCascade4SplitXText = GUILayout.TextArea(shadowCascade4SplitXText ?? shadowCascade4Split.x.ToString());
            shadowCascade4Split.x = ParseOr(shadowCascade4SplitXText, shadowCascade4Split.x);
            shadowCascade4SplitYText = GUILayout.TextArea(shadowCascade4SplitYText ?? shadowCascade4Split.y.ToString());
            shadowCascade4Split.y = ParseOr(shadowCascade4SplitYText, shadowCascade4Split.y);
            shadowCascade4SplitZText = GUILayout.TextArea(shadowCascade4SplitZText ?? shadowCascade4Split.z.ToString());
            shadowCascade4Split.z = ParseOr(shadowCascade4SplitZText, shadowCascade4Split.z);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                // The whole vector is written at once. Components that were never edited are
                // applied with the values copied in ShadowsStart.
                QualitySettings.shadowCascade4Split = shadowCascade4Split;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region VSync
        private void VSyncStart()
        {
            vSyncCount = QualitySettings.vSyncCount;
        }

        private void PrintVSync()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showVSync ? "▼" : "▶", GUILayout.Width(25)))
            {
                showVSync = !showVSync;
            }
            GUILayout.Label("VSync");
            GUILayout.EndHorizontal();

            if (!showVSync)
            {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("VSync Count: {0}", QualitySettings.vSyncCount));
            // The count is rebuilt from the int on each pass like the other integer rows. It
            // reaches QualitySettings only on Set.
            vSyncCount = ParseOr(GUILayout.TextArea(vSyncCount.ToString()), vSyncCount);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.vSyncCount = vSyncCount;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region Lights
        private void LightsStart()
        {
            pixelLightCount = QualitySettings.pixelLightCount;
        }

        private void PrintLighs()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLighs ? "▼" : "▶", GUILayout.Width(25)))
            {
                showLighs = !showLighs;
            }
            GUILayout.Label("Lighs");
            GUILayout.EndHorizontal();

            if (!showLighs)
            {
                return;
            }

            PrintPixelLightCount();

            GUILayout.BeginHorizontal();
            // Toggle returns the state it draws, so this assignment runs on every pass. A click
            // applies at once with no Set button, and an unchanged state writes the same value
            // back.
            QualitySettings.realtimeReflectionProbes = GUILayout.Toggle(QualitySettings.realtimeReflectionProbes, "RealTime Reflection Probes");
            GUILayout.EndHorizontal();
        }

        private void PrintPixelLightCount()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Pixel Light Count: {0}", QualitySettings.pixelLightCount));
            // This is the integer box pattern. pixelLightCount holds the pending value, and the
            // label shows the engine's current count.
            pixelLightCount = ParseOr(GUILayout.TextArea(pixelLightCount.ToString()), pixelLightCount);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.pixelLightCount = pixelLightCount;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #region Miscelanea
        private void MiscelaneaStart()
        {
            maxQueuedFrames = QualitySettings.maxQueuedFrames;
        }

        private void PrintMiscelanea()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showMiscelanea ? "▼" : "▶", GUILayout.Width(25)))
            {
                showMiscelanea = !showMiscelanea;
            }
            GUILayout.Label("Miscelanea");
            GUILayout.EndHorizontal();

            if (!showMiscelanea)
            {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Max Queued Frames: {0}", QualitySettings.maxQueuedFrames));
            // Max queued frames is edited the same way as the other integer settings and applied
            // only through Set.
            maxQueuedFrames = ParseOr(GUILayout.TextArea(maxQueuedFrames.ToString()), maxQueuedFrames);
            if (GUILayout.Button("Set", GUILayout.Width(30)))
            {
                QualitySettings.maxQueuedFrames = maxQueuedFrames;
            }
            GUILayout.EndHorizontal();
        }
        #endregion
        #endregion

        public override void DoSave(string fileName)
        {
            // Only the file name is passed, so values that were typed but not yet Set are not
            // handed to the writer. What the file contains is decided by
            // QualitySettingsFileManager.
            QualitySettingsFileManager.Write(fileName);
        }
    }
}
