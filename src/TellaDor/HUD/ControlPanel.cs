/*
 * Switches control-panel artwork between bus and truck variants and between day and night
 * backgrounds mostly by fading images through their alpha, so those images stay in the hierarchy
 * and only their visibility changes. Each HCOM panel handler owns one instance and calls it with
 * vehicle info and light state.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class ControlPanel
    {
        private HDES_ControlPanel _descriptor;


        public ControlPanel(HDES_ControlPanel descriptor)
        {
            _descriptor = descriptor;
        }
        /// <summary>
        /// Shows the bus panel for bus vehicles and the truck panel otherwise; nothing changes when
        /// the descriptor has no bus panel, even if it has a truck panel.
        /// </summary>
        internal void ChooseCentralPanel(VehicleDatabase.UserVehicleHelper userVehicle)
        {
            if (_descriptor.CentralPanelBus != null)
            {
                if (userVehicle.IsBus())
                {
                    if (_descriptor.CentralPanelBus.IsNotNull())
                    {
                        SetActive(_descriptor.CentralPanelBus, true);
                    }
                    if (_descriptor.CentralPanelTruck.IsNotNull())
                    {
                        SetActive(_descriptor.CentralPanelTruck, false);
                    }
                }
                else
                {
                    if (_descriptor.CentralPanelBus.IsNotNull())
                    {
                        SetActive(_descriptor.CentralPanelBus, false);
                    }
                    if (_descriptor.CentralPanelTruck.IsNotNull())
                    {
                        SetActive(_descriptor.CentralPanelTruck, true);
                    }
                }
            }
        }

        /// <summary>
        /// The full background is switched through its GameObject rather than alpha, and the
        /// day/night pair is then set in the same call.
        /// </summary>
        internal void ChooseBackgroundPanel(bool isAnyLight, bool isFullBackground)
        {
            if (_descriptor.FullBackground)
                _descriptor.FullBackground.gameObject.SetActive(isFullBackground);

            SetBackground(isAnyLight);
        }

        internal void SetBackground(bool isAnyLight)
        {
            if (_descriptor.DayBackground.IsNotNull())
                SetActive(_descriptor.DayBackground, !isAnyLight);

            if (_descriptor.NightBackground.IsNotNull())
                SetActive(_descriptor.NightBackground, isAnyLight);
        }
        /// <summary>
        /// Only alpha changes, 1 for shown and 0 for hidden; the RGB channels and the GameObject's
        /// active state are left as they were.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }
    }
}
