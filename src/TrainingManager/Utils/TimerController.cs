/*
 * Keeps an exercise's duration and seven on-screen toggles in step, each toggle standing for 0 to
 * 30 minutes in 5-minute steps, stored in seconds. Injection builds the toggle-to-seconds map and
 * hooks each toggle so that switching it on writes its seconds to the exercise. CheckToggle goes
 * the other way: it turns on the toggle matching the exercise's current time.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.Utils {

    public class TimerController : MonoBehaviour
    {

        public Toggle Toggle0min;
        public Toggle Toggle5min;
        public Toggle Toggle10min;
        public Toggle Toggle15min;
        public Toggle Toggle20min;
        public Toggle Toggle25min;
        public Toggle Toggle30min;

        private Dictionary<Toggle, int> _toggleTimerValues = new Dictionary<Toggle, int>();
        TellaDor.Services.ITrainingManagerEditorGlobalService _tmGlobalService;

        /// <summary>
        /// Runs after injection, so all seven toggle fields must already be assigned. A null toggle
        /// or the same toggle in two fields makes Dictionary.Add throw.
        /// </summary>
        [Inject]
        void Construct(ITrainingManagerEditorGlobalService tmGlobalService)
        {
            _tmGlobalService = tmGlobalService;
            InitToggles();
        }


        void InitToggles()
        {
            _toggleTimerValues.Add(Toggle0min, 0);
            _toggleTimerValues.Add(Toggle5min, 5 * 60);
            _toggleTimerValues.Add(Toggle10min, 10 * 60);
            _toggleTimerValues.Add(Toggle15min, 15 * 60);
            _toggleTimerValues.Add(Toggle20min, 20 * 60);
            _toggleTimerValues.Add(Toggle25min, 25 * 60);
            _toggleTimerValues.Add(Toggle30min, 30 * 60);

            List<Toggle> timerToggles = new List<Toggle>() { Toggle0min, Toggle5min, Toggle10min, Toggle15min, Toggle20min, Toggle25min, Toggle30min };

            foreach(Toggle timerToggle in timerToggles)
            {
                // Each listener captures its own toggle, so the handler knows which one changed.
                timerToggle.onValueChanged.AddListener(delegate
                {
                    ToggleValueChanged(timerToggle);
                });
            }
        }

        public void CheckToggle()
        {
            // Without a current exercise the toggles are left as they are.
            if (_tmGlobalService.Exercise != null)
            {
                int exerciseTime = _tmGlobalService.Exercise.ExerciseTime;

                // All toggles are cleared before one is set, so a single toggle ends up on.
                ClearToggles();

                switch (exerciseTime)
                {
                    case 0:
                        Toggle0min.isOn = true;
                        break;
                    case 5 * 60:
                        Toggle5min.isOn = true;
                        break;
                    case 10 * 60:
                        Toggle10min.isOn = true;
                        break;
                    case 15 * 60:
                        Toggle15min.isOn = true;
                        break;
                    case 20 * 60:
                        Toggle20min.isOn = true;
                        break;
                    case 25 * 60:
                        Toggle25min.isOn = true;
                        break;
                    // Any time off the 5-minute grid falls through to 30 minutes. Turning that
                    // toggle on fires its listener and writes 1800 back, so for example 420
                    // seconds becomes 1800.
                    case 30 * 60:
                    default:
                        Toggle30min.isOn = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Switching toggles off fires their listeners, but ToggleValueChanged ignores toggles that
        /// are off.
        /// </summary>
        private void ClearToggles()
        {
            Toggle0min.isOn = false;
            Toggle5min.isOn = false;
            Toggle10min.isOn = false;
            Toggle15min.isOn = false;
            Toggle20min.isOn = false;
            Toggle25min.isOn = false;
            Toggle30min.isOn = false;
        }

        /// <summary>
        /// Only a toggle turning on writes its seconds, for example Toggle15min writes 900. The
        /// exercise must be non-null here, unlike in CheckToggle.
        /// </summary>
        void ToggleValueChanged(Toggle toggle)
        {
            if (toggle.isOn)
            {
                _tmGlobalService.Exercise.ExerciseTime = _toggleTimerValues[toggle];
            }
        }
    }
}
