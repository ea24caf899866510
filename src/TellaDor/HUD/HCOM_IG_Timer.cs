/*
 * Shows the time read from the exercise time manager as mm:ss, refreshed once per real-time second
 * by a coroutine started from ShowComponent. The coroutine ends after drawing a negative reading
 * as 00:00, and the exercise-completed event stops it earlier.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor;

namespace TellaDor.HUD
{
    public class HCOM_IG_Timer : AbstractHComponent
    {
        [Inject]
        protected ExerciseTimeManager JaltalorTimeManager;
        protected HDES_IG_Timer TimerDescriptor;
        /// <summary>
        /// Built once in InitializeComponent and reused on every tick. Real time is unaffected by
        /// Time.timeScale, so the display keeps updating while the game is paused.
        /// </summary>
        private WaitForSecondsRealtime _waitForSecRT;
        private Coroutine _updateShowTimeRoutine;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _waitForSecRT = new WaitForSecondsRealtime(1f);
            base.InitializeComponent(screen, descriptor);
            ParseDescriptor(descriptor);
        }

        public override void ShowComponent(object screenData)
        {
            if (ObjectUtil.IsNotNull(JaltalorTimeManager))
            {
                // Each ShowComponent call replaces the previous handler and coroutine.
                JaltalorTimeManager.OnExerciseCompleted -= OnExerciseCompleted;
                JaltalorTimeManager.OnExerciseCompleted += OnExerciseCompleted;
                if (_updateShowTimeRoutine != null)
                {
                    StopCoroutine(_updateShowTimeRoutine);
                }
                _updateShowTimeRoutine = StartCoroutine(UpdateShowTime());
            }
        }

        private void OnExerciseCompleted()
        {
            // Stops every coroutine on this component, including the update loop.
            StopAllCoroutines();
        }
        
        /// <summary>
        /// The do-while draws at least once. A negative reading is drawn as 0 and then ends the
        /// loop.
        /// </summary>
        protected IEnumerator UpdateShowTime() {
            float time;
            do
            {
                time = JaltalorTimeManager.GetTime();
                SetShowTime(time < 0 ? 0 : time);
                yield return _waitForSecRT;
            } while (time >= 0);
        }

        protected virtual void SetShowTime(float showTime)
        {
            if (showTime < 0)
            {
                showTime = 0;
            }
            // The format has no hours field, so 3725 s (1 h 2 m 5 s) shows as "02:05", and
            // fractional seconds are dropped.
            var showMinSec = TimeSpan.FromSeconds(showTime).ToString(@"mm\:ss");
            TimerDescriptor.TimerText.text = "<mspace=0.35em>" + showMinSec + "</mspace>";
        }
        
        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(JaltalorTimeManager))
            {
                JaltalorTimeManager.OnExerciseCompleted -= OnExerciseCompleted;
            }
        }
        
        /// <summary>
        /// Virtual so that a subclass can cast to its own descriptor type.
        /// </summary>
        protected virtual void ParseDescriptor(IHComponentDescriptor descriptor)
        {
            TimerDescriptor = (HDES_IG_Timer)descriptor;
        }
    }
}
