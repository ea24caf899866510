/*
 * Formats engine speed, vehicle speed, retarder and gear readings into TextMeshPro texts of a
 * basic dashboard descriptor, and blanks them all on shutoff. The descriptor passed to the
 * constructor is the target of every setter except the two gear methods, which receive the gear
 * display to write. Numbers are wrapped in mspace tags so the digits keep a fixed width. The
 * retarder section records on its first call whether the vehicle has a retarder, and afterwards
 * ignores calls when it does not.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using UnityEngine.UI;
using TMPro;
 
namespace TellaDor.HUD {
    public class BasicDashboardHandler : MonoBehaviour {
        #region PrivateVariables
 
        private HDES_IG_BasicDashboard basicDashboardDescriptor;
        private bool _hasRetarder;
        private bool _checkRetarder;
        #endregion
        public BasicDashboardHandler(HDES_IG_BasicDashboard _observerDescr)
        {
            basicDashboardDescriptor = _observerDescr;
        
        }
        #region PublicVariables
        /// <summary>
        /// Set by ShutOffDisplay; nothing in this class clears it.
        /// </summary>
        public bool _isShutoff;
        #endregion
 
        public void RemoveController(bool _enabled, GameObject _gameObject)
        {
            _enabled = false;
            Destroy(_gameObject);
        }
 
        #region RPM
        public void SetRPM(float _value) {
            SetRPM(basicDashboardDescriptor.rpm, _value);
        }

        /// <summary>
        /// The value is truncated toward zero, made non-negative, then padded to four digits: 850.7
        /// becomes "0850" and -850.7 also becomes "0850".
        /// </summary>
        private void SetRPM(AbstractHComponentDescriptor.UnitsDisplay _rpmDescriptor, float _rpm)
        {
            _rpmDescriptor.ValueText.text = string.Format("<mspace=0.47em>{0:0000}</mspace>", Math.Abs((int)_rpm));
        }
        #endregion
 
        #region Retarder
        /// <summary>
        /// The first call decides from _retarder whether a retarder exists and shows or hides the
        /// canvas to match. Every later call is dropped if none was found; otherwise it always
        /// shows the canvas with the new text and ignores _retarder.
        /// </summary>
        public void SetRetarder(bool _retarder, string _retarderValueText) {
            if (!_hasRetarder && _checkRetarder)
                return;
            if (!_checkRetarder) {
                _hasRetarder = _retarder;
                basicDashboardDescriptor.RetarderCanvas.alpha = _hasRetarder ? 1 : 0;
                basicDashboardDescriptor.RetarderText.text = _hasRetarder ? _retarderValueText : string.Empty;
                _checkRetarder = true;
            } else {
                basicDashboardDescriptor.RetarderCanvas.alpha = 1;
                basicDashboardDescriptor.RetarderText.text = _retarderValueText;
            }
        }

        #endregion
        #region GEARS
        /// <summary>
        /// Writes the name of the GearboxAutomaticGear member whose value equals _gear, and hides
        /// both split arrows, which only the manual display uses.
        /// </summary>
        public void SetAutomaticGear(AbstractHComponentDescriptor.LedGearTMPText _ledGear, int _gear)
        {
            _ledGear.Gear.text = Enum.GetName(typeof(GearboxAutomaticGear), _gear);
            if (ObjectUtil.IsNotNull(_ledGear.ShortGearArrow)) {
                HUDTools.SetActive(_ledGear.ShortGearArrow.gameObject, false);
            }
            if (ObjectUtil.IsNotNull(_ledGear.LongGearArrow)) {
                HUDTools.SetActive(_ledGear.LongGearArrow.gameObject, false);
            }
        }
        /// <summary>
        /// _multiplier, _logear and _loPreviousGear apply only when _vehicleInfo is true; otherwise
        /// the multiplier is 1 and neither low-gear mode is used.
        /// </summary>
        public void SetGear(AbstractHComponentDescriptor.LedGearTMPText _ledGear, int _gear, bool _vehicleInfo, int _multiplier, bool _logear, bool _loPreviousGear) {
            int _multiplierP = 1;
            bool _loGear = false;
            bool _loPreGear = false;
            if (_vehicleInfo)
            {
                _multiplierP = _multiplier;
                _loGear = _logear;
                _loPreGear = _loPreviousGear;
            }
 
            // With a multiplier of 2, odd gears are the first half of a split and even gears the
            // second: gear 5 shows the short arrow and gear 4 the long one. With multiplier 1, any
            // value mod 1 is 0, so this is always false.
            bool _isPar = Math.Abs(_gear) % _multiplierP == 1;
            if (_multiplierP == 1) {
                HUDTools.SetActive(_ledGear.ShortGearArrow.gameObject, false);
                HUDTools.SetActive(_ledGear.LongGearArrow.gameObject, false);
            } else {
                HUDTools.SetActive(_ledGear.ShortGearArrow.gameObject, _isPar && _gear != 0 && !(_gear < 0));
                HUDTools.SetActive(_ledGear.LongGearArrow.gameObject, !_isPar && _gear != 0 && !(_gear < 0));
            }
 
            // Maps the raw gear to the displayed primary gear: multiplier 2 turns gear 5 into
            // (5+1)/2 = 3 and gear 4 into 4/2 = 2, while multiplier 1 leaves the gear unchanged.
            int _nPrimaryGear = (_isPar ? _gear + 1 : _gear) / _multiplierP;
            // In low-gear mode, raw gears 1 and 2 show L and the rest shift down by one, so gear 5
            // (primary 3) shows 2.
            if (_loGear)
            {
                if (_gear == 0)
                {
                    _ledGear.Gear.text = "0";
                    return;
                }
                if (_gear < 0)
                {
                    _ledGear.Gear.text = "R";
                    return;
                }
                if (_gear == 1 || _gear == 2)
                {
                    _ledGear.Gear.text = "L";
                }
                else
                {
                    _ledGear.Gear.text = string.Format("<mspace=0.45em>{0}</mspace>", _nPrimaryGear - 1);
                }
 
            }
            else if (_loPreGear)
            {
                if (_gear == 0)
                {
                    _ledGear.Gear.text = "0";
                    return;
                }
                if (_gear < 0)
                {
                    _ledGear.Gear.text = "R";
                    return;
                }
                if (_gear == 1 || _gear == 2)
                {
                    _ledGear.Gear.text = "L";
                }else
                {
                    // With a previous low gear, the numbers shift down by two, so gear 5 (primary
                    // 3) shows 1.
                    _ledGear.Gear.text = string.Format("<mspace=0.45em>{0}</mspace>", _nPrimaryGear - 2);
                }
                
            }
            else
            {
                // Neutral reaches this branch as primary gear 0 and shows 0; any negative gear
                // shows R.
                _ledGear.Gear.text = _gear < 0 ? "R" : string.Format("<mspace=0.45em>{0}</mspace>", _nPrimaryGear);
            }
 
        }
        #endregion
 
        #region KMH
        public void SetVelocity(float _value) {
            SetKilometersPerHour(basicDashboardDescriptor.velocity, _value);
        }
        private void SetKilometersPerHour(AbstractHComponentDescriptor.UnitsDisplay _ledKilometer, float _kilometer)
        {
            // Uses the same truncation and sign removal as the RPM display, padded to three
            // digits: 7.9 becomes "007".
            _ledKilometer.ValueText.text = string.Format("<mspace=0.47em>{0:000}</mspace>", Math.Abs((int)_kilometer));
        }
        #endregion
 
        #region SHUTOFF DISPLAY
        /// <summary>
        /// Blanks every reading, hides the retarder canvas and all four gear arrows, and marks the
        /// display as shut off.
        /// </summary>
        public void ShutOffDisplay() {
            if (ObjectUtil.IsNotNull(basicDashboardDescriptor.RetarderCanvas))
            {
                basicDashboardDescriptor.RetarderCanvas.alpha = 0;
            }
            basicDashboardDescriptor.gears.Gear.text = string.Empty;
            basicDashboardDescriptor.littleGear.Gear.text = string.Empty;
            if (ObjectUtil.IsNotNull(basicDashboardDescriptor.gears.ShortGearArrow)) {
                HUDTools.SetActive(basicDashboardDescriptor.gears.ShortGearArrow.gameObject, false);
            }
            if (ObjectUtil.IsNotNull(basicDashboardDescriptor.gears.LongGearArrow)) {
                HUDTools.SetActive(basicDashboardDescriptor.gears.LongGearArrow.gameObject, false);
            }
            HUDTools.SetActive(basicDashboardDescriptor.littleGear.ShortGearArrow.gameObject, false);
            HUDTools.SetActive(basicDashboardDescriptor.littleGear.LongGearArrow.gameObject, false);
            if (ObjectUtil.IsNotNull(basicDashboardDescriptor.rpm.ValueText)) {
                basicDashboardDescriptor.rpm.ValueText.text = string.Empty;
            }
            basicDashboardDescriptor.velocity.ValueText.text = string.Empty;
            _isShutoff = true;
        }
        #endregion
    }
}
