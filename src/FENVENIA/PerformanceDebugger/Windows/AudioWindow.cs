/*
 * Audio debug window showing the Unity speaker mode, the current bank from the injected
 * IGlobalAudioService, a list of scene audio managers found on request, test sound buttons and a
 * wiper duration field. DoStart hooks the audio configuration change event and makes sure this
 * object has an AkAudioListener unless another one already exists. PrintWindow draws the sections
 * in a fixed order. Some sections hold state between passes: the manager list, its scroll offset
 * and a cached wiper manager.
 */
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class AudioWindow : BaseWindow
    {
        /// <summary>
        /// Filled by Zenject; PrintCurrentBank and the sound buttons use it on every pass, so
        /// injection must happen before the window draws.
        /// </summary>
        [Inject]
        IGlobalAudioService audioService;

        /// <summary>
        /// Empty until "Find Managers" is pressed; it is not refreshed automatically.
        /// </summary>
        private List<BaseAudioManager> managers = new List<BaseAudioManager>();
        private Vector2 scroll = Vector2.zero;

        private WipersAudioManager wipersManager;

        #region Overrides of BaseWindow

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 800);
        }

        protected override void DoStart()
        {
            AudioSettings.OnAudioConfigurationChanged += OnAudioConfigurationChanged;
            // Adds a listener here first, then removes it again if another listener is already in
            // the scene, so an existing listener remains the only one.
            gameObject.GetOrAddComponent<AkAudioListener>();
            if (FindObjectsOfType<AkAudioListener>().Length > 1 && GetComponent<AkAudioListener>() != null)
            {
                // Object.Destroy takes effect at the end of the frame, so for the rest of this
                // frame two listeners are still found.
                UnityEngine.Object.Destroy(GetComponent<AkAudioListener>());
            }
        }

        protected override void PrintWindow()
        {
            PrintSpeakerMode();
            PrintCurrentBank();
            PrintManagers();
            PrintWiperManager();
        }

        #endregion

        #region Private Methods

        void PrintWiperManager()
        {
            // Lazy lookup. On the pass where the manager is found nothing is drawn, and the field
            // appears from the next pass. If none exists, the search repeats on every pass.
            if (wipersManager == null)
            {
                wipersManager = FindObjectOfType<WipersAudioManager>();
                return;
            }

            GUILayout.BeginHorizontal();

            GUILayout.Label("Wiper Duration: ");
            // Parsed with the invariant culture to match the invariant formatting above; a
            // non-numeric entry keeps the previous duration.
            if (float.TryParse(GUILayout.TextField(wipersManager.duration.ToString(CultureInfo.InvariantCulture)), NumberStyles.Float, CultureInfo.InvariantCulture, out float duration))
            {
                wipersManager.duration = duration;
            }

            GUILayout.EndHorizontal();
        }

        void PrintManagers()
        {
            // The scroll view wraps only the manager names; the buttons below always stay visible.
            scroll = GUILayout.BeginScrollView(scroll);
            foreach (var audioManager in managers)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(audioManager.GetType().Name);
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Find Managers"))
            {
                FindAudioManagers();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Play Sound"))
            {
                audioService.PlayEvent(AudioConstants.Event.Test_On, gameObject);
            }
            if (GUILayout.Button("Stop Sound"))
            {
                // Stopping is done by posting a separate event on the same game object, not by a
                // stop call.
                audioService.PlayEvent(AudioConstants.Event.Test_Off, gameObject);
            }
            GUILayout.EndHorizontal();
        }

        void FindAudioManagers()
        {
            // Clearing first keeps repeated presses from listing the same manager twice.
            managers.Clear();
            var out_managers = FindObjectsOfType<BaseAudioManager>();
            managers.AddRange(out_managers);
        }

        void PrintCurrentBank()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Current Bank: {audioService.CurrentAudioBank()}");
            GUILayout.EndHorizontal();
        }

        static void PrintSpeakerMode()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Speaker mode");
            GUILayout.EndHorizontal();

            AudioConfiguration config = AudioSettings.GetConfiguration();
            // The current configuration is read once per pass, and the active speaker mode's
            // button is tinted green.
            foreach (AudioSpeakerMode speakerMode in EnumUtils.GetValues<AudioSpeakerMode>())
            {
                GUILayout.BeginHorizontal();

                Color backgroundColor = GUI.backgroundColor;
                if (config.speakerMode == speakerMode)
                {
                    GUI.backgroundColor = Color.green;
                }

                if (GUILayout.Button(speakerMode.ToString()))
                {
                    config.speakerMode = speakerMode;
                    // AudioSettings.Reset reinitializes audio with the edited configuration, so a
                    // click takes effect immediately.
                    AudioSettings.Reset(config);
                }
                // Restores the previous tint so only the active mode's button is green.
                GUI.backgroundColor = backgroundColor;

                GUILayout.EndHorizontal();
            }
        }

        /// <summary>
        /// Only device switches are handled: the new configuration gets a DSP buffer size of 64 and
        /// audio is reset with it. Other configuration changes are ignored.
        /// </summary>
        void OnAudioConfigurationChanged(bool deviceWasChanged)
        {
            if (deviceWasChanged)
            {
                AudioConfiguration config = AudioSettings.GetConfiguration();
                config.dspBufferSize = 64;
                AudioSettings.Reset(config);
            }
        }


        #endregion
    }
}
