/*
 * Fills one infraction row with a category-colored icon, the time as mm:ss and the localized
 * message, with points appended when positive. In replay mode the row also becomes a button that
 * seeks the replay to shortly before the infraction. The table that creates the row calls
 * Initialize after loading the row's descriptors.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.Infraction;
using UnityEngine.UI;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_PI_InfractionRowButton : AbstractHComponent
    {
        private HDES_PI_InfractionRowButton _descriptor;
        [InjectOptional] private ISceneReplayService _sceneReplayService;

        private float _currentReplayTime;
        /// <summary>
        /// Seconds to rewind before the infraction, so the lead-up can be seen after a jump.
        /// </summary>
        private const float TimeBeforeInfraction = 4f;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_PI_InfractionRowButton)descriptor;
        }

        public void Initialize(InfractionEventData infractionEventData)
        {
            InitializeValues(infractionEventData);

            if (simulatorModes.IsReplayMode())
            {
                // Example: an infraction at 125.5 s sets the jump target to 121.5 s.
                _currentReplayTime = infractionEventData.Time - TimeBeforeInfraction;
                _descriptor.button.onClick.AddListener(OnClick);
            }
            
        }

        private void InitializeValues(InfractionEventData infractionEventData)
        {
            // Categories other than Security and Efficiency keep the icon's existing color.
            if (infractionEventData.Category.Equals(Category.Security))
            {
                _descriptor.icon.color = HUDDefaultConstants.SecurityColor;
            }
            else if (infractionEventData.Category.Equals(Category.Efficiency))
            {
                _descriptor.icon.color = HUDDefaultConstants.EfficiencyColor;
            }

            // The time is truncated to whole seconds; 125.7 becomes 125 and shows "02:05 - ".
            _descriptor.infractionTime.text = ConvertSecondsToMinutes((int)infractionEventData.Time) + " - ";

            var locutionString = Localization.Get(infractionEventData.LocutionKey);

            // Example: a message with 3 points reads "message (3)"; with zero or negative points,
            // only the message shows.
            if(infractionEventData.Points > 0)
            {
                _descriptor.message.text = locutionString + " (" + infractionEventData.Points.ToString() + ")";
            }
            else
            {
                _descriptor.message.text = locutionString;
            }
            
        }

        private void OnClick()
        {
            // The replay service is optional, so the click does nothing when it is not bound.
            _sceneReplayService?.GoToIndex(_currentReplayTime);
        }

        public override void ShowComponent(object screenData)
        {
                
        }

        private void OnDestroy()
        {
            _descriptor.button.onClick.RemoveListener(OnClick);
        }

        private string ConvertSecondsToMinutes(int time)
        {
            // time / 60 is integer division, so Floor does not change it; 65 gives "01" and "05",
            // which make "01:05".
            string minutes = Mathf.Floor(time / 60).ToString("00");
            string seconds = (time % 60).ToString("00");
            return minutes + ":" + seconds;
        }
    }
}
