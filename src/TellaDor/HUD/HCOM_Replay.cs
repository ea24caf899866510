/*
 * Binds the replay HUD's slider, play and pause buttons and time label to the scene replay
 * service. Play starts the replay from the slider position and swaps the buttons, and a coroutine
 * then refreshes the label and slider once per second while the service reports that it is
 * playing. Moving the slider rewinds to that position, and each rewind or progress report stops
 * the replay and shows the play button again. Handlers are attached in InitializeComponent and
 * detached in OnDisable.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Replay : AbstractHComponent
    {
        private HDES_Replay replayDescriptor;
        
        [Inject]
        private ISceneReplayService _sceneReplayService;

        /// <summary>
        /// GetType().ToString() yields the full runtime type name, such as
        /// "TellaDor.HUD.HCOM_Replay", so each subclass gets its own ID.
        /// </summary>
        public override string ComponentID { get { return GetType().ToString(); } }

        public override void ShowComponent(object screenData)
        {

        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            replayDescriptor = (HDES_Replay)descriptor;
            replayDescriptor.playButton.gameObject.SetActive(true);
            replayDescriptor.pauseButton.gameObject.SetActive(false);
            RefreshTime();
            _sceneReplayService.OnReplayProgress += HandleOnSceneReplayProgress;
            replayDescriptor.slider.OnChangeValue += OnChangeValueSlider;
            replayDescriptor.slider.OnClick += HandleOnClick;
            replayDescriptor.playButton.OnClickButton += OnClickPlayButton;
            replayDescriptor.pauseButton.OnClickButton += OnClickPauseButton;
        }

        private void HandleOnSceneReplayProgress(float replayIndex)
        {
            replayDescriptor.slider.normalizedValue = replayIndex;
            RefreshTimePositionSlider();
            OnClickPauseButton();
        }

        private void OnChangeValueSlider()
        {
            _sceneReplayService.RewindToIndex(replayDescriptor.slider.value);
            RefreshTimePositionSlider();
            OnClickPauseButton();
        }
        
        private void RefreshTimePositionSlider()
        {
            // Unlike RefreshTime, this derives the current time from the normalized replay
            // position, so the label follows the slider. Both methods write the label in "current
            // / total" form.
            replayDescriptor.replayTime.text = TimeUtils.GetTimeAsMMSString(_sceneReplayService.GetRealTimeCurrentPositionSlider(_sceneReplayService.CurrentReplayNormalized)) + " / " + TimeUtils.GetTimeAsMMSString(_sceneReplayService.LastReplayTime);
        }

        
        private void HandleOnClick()
        {
            StartCoroutine(UpdateTime());
            _sceneReplayService.PauseReplay();
        }

        private void OnClickPlayButton()
        {
            _sceneReplayService.StartReplay(replayDescriptor.slider.value);
            replayDescriptor.playButton.gameObject.SetActive(false);
            replayDescriptor.pauseButton.gameObject.SetActive(true);
            StartCoroutine(UpdateTime());
        }

        private void OnClickPauseButton()
        {
            _sceneReplayService.StopReplay();
            replayDescriptor.playButton.gameObject.SetActive(true);
            replayDescriptor.pauseButton.gameObject.SetActive(false);
        }
        
        private IEnumerator UpdateTime()
        {
            // The wait object is created once and reused on every iteration. The loop ends at the
            // first check where IsPlaying is false, so the label and slider stop updating within
            // about a second of the replay stopping.
            var waitForSeconds = new WaitForSeconds(1);
            while (_sceneReplayService.IsPlaying)
            {
                RefreshTime();
                replayDescriptor.slider.value = _sceneReplayService.CurrentReplayNormalized;
                yield return waitForSeconds;
            }
        }
        

        private void RefreshTime()
        {
            replayDescriptor.replayTime.text = TimeUtils.GetTimeAsMMSString(_sceneReplayService.CurrentReplayTime) + " / " + TimeUtils.GetTimeAsMMSString(_sceneReplayService.LastReplayTime);
        }

        private void OnDisable()
        {
            replayDescriptor.slider.OnChangeValue -= OnChangeValueSlider;
            replayDescriptor.playButton.OnClickButton -= OnClickPlayButton;
            replayDescriptor.slider.OnClick -= HandleOnClick;
            replayDescriptor.pauseButton.OnClickButton -= OnClickPauseButton;
            if (_sceneReplayService != null)
            {
                _sceneReplayService.OnReplayProgress -= HandleOnSceneReplayProgress;
            }
        }
    }
}
