/*
 * Lets the user choose an antialiasing mode and that mode's settings, and pushes every chosen
 * value to the post-process layers collected at start. DoStart gathers the layers once and builds
 * the toolbar labels from the enums. Each PrintWindow pass draws the common mode toolbar, then the
 * settings block for the current mode only, then calls Apply. Apply copies all stored fields into
 * every collected layer on each pass, so the fields here are the single source the layers follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class AntialiasingWindow : BaseWindow
    {
        //PRIVATE VARIABLES
        #region PRIVATE VARIABLES
        private List<PostProcessLayer> layers = new List<PostProcessLayer>();
        
        private string[] antialiasingNames;
        private string[] qualityNames;
        private Vector2 scroll = Vector2.zero;
        
        //Base
        private PostProcessLayer.Antialiasing mode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
        private bool ultraQuality;
        
        //Hdr
        private string[] hdrModeNames;
        private string[] qualityPresetNames;

        //SMAA
        private string[] edgeDetectionNames;
        /// <summary>
        /// Default SMAA quality, written to each layer by Apply whether or not SMAA is the selected
        /// mode.
        /// </summary>
        private SubpixelMorphologicalAntialiasing.Quality quality = SubpixelMorphologicalAntialiasing.Quality.High;

        //TAA
        private string[] jitterPatternNames;
        private string[] neighborMaxSupportNames;
        private string[] neighborhoodNames;

        /// <summary>
        /// Start values for the TAA sliders; Apply writes them to the layers from the first pass
        /// even while another mode is selected.
        /// </summary>
        float jitterSpread = .75f;
        float stationaryBlending = .95f;
        float motionBlending  =.85f;
        float sharpness = .25f;

        //FXAA
        private bool fastMode = false;
        private bool keepAlpha = false;
        #endregion

        //PROTECTED METHODS
        #region PROTECTED METHODS

        protected override Vector2 WindowSize()
        {
            return new Vector2(600, 450);
        }

        protected override void DoStart()
        {
            // FindObjectsOfType returns only loaded, active objects, so disabled layers at this
            // moment are left out for the life of the window.
            layers.AddRange(FindObjectsOfType<PostProcessLayer>());
            // Enum.GetNames orders names by underlying value, which lets a toolbar index be cast
            // straight back to the enum as long as the values run consecutively from zero.
            antialiasingNames = Enum.GetNames(typeof(PostProcessLayer.Antialiasing));
            qualityNames = Enum.GetNames(typeof(SubpixelMorphologicalAntialiasing.Quality));
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            PrintCommon();

            // The three checks are mutually exclusive; with mode None no settings block is drawn.
            if (mode == PostProcessLayer.Antialiasing.FastApproximateAntialiasing)
            {
                PrintFXAA();
            }
            if (mode == PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing)
            {
                PrintSMAA();
            }
            if (mode == PostProcessLayer.Antialiasing.TemporalAntialiasing)
            {
                PrintTAA();
            }

            GUILayout.EndScrollView();

            // Runs after the scroll view is closed on every pass, so an edit reaches the layers in
            // the same pass and overwrites changes made to these layer settings from anywhere
            // else.
            Apply();
        }

        #endregion

        //PRIVATE METHODS
        #region PRIVATE METHODS

        void PrintCommon()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Common");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            // The Toolbar returns the index of the clicked label. With None, FXAA, SMAA, TAA in
            // value order, clicking the third label yields 2, which casts to SMAA. The fixed 600
            // width matches the window width from WindowSize.
            mode = (PostProcessLayer.Antialiasing)GUILayout.Toolbar((int)mode, antialiasingNames, GUILayout.Width(600));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.EndHorizontal();
        }

        void PrintFXAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Fast Approximate");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            fastMode = GUILayout.Toggle(fastMode, "Fast Mode");
            keepAlpha = GUILayout.Toggle(keepAlpha, "Keep Alpha");
            GUILayout.EndHorizontal();
        }

        void PrintSMAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("SubPixel Morphological");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            // Same index-to-enum cast as the mode toolbar, relying on the quality values being
            // consecutive from zero.
            quality = (SubpixelMorphologicalAntialiasing.Quality)GUILayout.Toolbar((int)quality, qualityNames);
            GUILayout.EndHorizontal();
        }

        void PrintTAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Temporal");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Jitter Spread");
            // Range 0.1 to 1; the label next to it shows two decimals, so 0.75 reads "0.75".
            jitterSpread = GUILayout.HorizontalSlider(jitterSpread, .1f, 1f);
            GUILayout.Label(""+jitterSpread.ToString("0.00"));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Stationary Blending");
            // Capped at 0.99 rather than 1, as is the motion blending slider below.
            stationaryBlending = GUILayout.HorizontalSlider(stationaryBlending, 0f, .99f);
            GUILayout.Label("" + stationaryBlending.ToString("0.00"));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Motion Blending");
            motionBlending = GUILayout.HorizontalSlider(motionBlending, 0f, .99f);
            GUILayout.Label("" + motionBlending.ToString("0.00"));
            GUILayout.EndHorizontal();



            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Sharpness");
            // Sharpness runs from 0 to 3, a wider range than the blending sliders.
            sharpness = GUILayout.HorizontalSlider(sharpness, 0f, 3f);
            GUILayout.Label("" + sharpness.ToString("0.00"));
            GUILayout.EndHorizontal();
        }

        void Apply()
        {
            // Writes every mode's settings, not only the selected one. With an empty list nothing
            // happens.
            foreach (PostProcessLayer layer in layers)
            {
                layer.antialiasingMode = mode;
                layer.fastApproximateAntialiasing.fastMode = fastMode;
                layer.fastApproximateAntialiasing.keepAlpha = keepAlpha;
                layer.subpixelMorphologicalAntialiasing.quality = quality;
                layer.temporalAntialiasing.jitterSpread = jitterSpread;
                layer.temporalAntialiasing.stationaryBlending = stationaryBlending;
                layer.temporalAntialiasing.motionBlending = motionBlending;
                layer.temporalAntialiasing.sharpness = sharpness;
            }
        }
        #endregion
    }
}
