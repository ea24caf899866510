/*
 * Shows the remaining session time from the injected SessionTimeManager as mm:ss, refreshed once
 * per real-time second. Refreshing stops when the manager reports the session complete or the time
 * goes negative.
 */
namespace TellaDor.HUD
{
    using System.Collections;
    using UnityEngine;
    using Zenject;

    public class HCOM_SessionTimer : AbstractHComponent
    {
        [Inject]
        protected SessionTimeManager timeManager;

        protected HDES_SessionTimer timerDescriptor;

        /// <summary>
        /// One instance is reused for every wait. Because it uses real time, it ignores
        /// Time.timeScale, so the display keeps updating while the game is paused.
        /// </summary>
        private WaitForSecondsRealtime _waitForSecRT;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _waitForSecRT = new WaitForSecondsRealtime(1f);

            base.InitializeComponent(screen, descriptor);

            timerDescriptor = (HDES_SessionTimer)descriptor;
        }

        public override void ShowComponent(object screenData)
        {
            if(ObjectUtil.IsNotNull(timeManager))
            {
                timerDescriptor.canvas.sortingOrder = 1;
                timeManager.OnSessionTimeCompleted += OnSessionCompleted;
                StartCoroutine(UpdateShowTime());
            }
        }

        private void OnSessionCompleted()
        {
            // Stops every coroutine on this behaviour, not only the display loop.
            StopAllCoroutines();
        }

        protected IEnumerator UpdateShowTime()
        {
            float time;

            // A negative time is shown once as 00:00, then the loop ends after one more wait.
            do
            {
                time = timeManager.GetTime();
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

            // Only the minutes and seconds parts are shown. 125.7 s gives "02:05", and 3725 s also
            // gives "02:05" because the hour is dropped. The mspace tag fixes the character width
            // so the digits do not shift.
            string time = System.TimeSpan.FromSeconds(showTime).ToString(@"mm\:ss");
            timerDescriptor.TimerText.text = "<mspace=0.35em>" + time + "</mspace>";
        }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(timeManager))
            {
                timeManager.OnSessionTimeCompleted -= OnSessionCompleted;
            }
        }
    }
}
