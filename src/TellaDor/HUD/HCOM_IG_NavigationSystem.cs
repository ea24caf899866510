/*
 * Points an on-screen arrow from the main vehicle toward a target and shows the straight-line
 * distance. Initialization hands setActive and stop to the training scene service and disables the
 * component, so Update does nothing until setActive supplies a target. setActive shows the arrow,
 * the text and the background and listens for the target's goal trigger. stop hides them and
 * disables the component again.
 */
using System;
using MojoSharp.SmartObjects;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;
using TellaDor;
using TellaDor.Services.TrainingManager;

namespace TellaDor.HUD
{
    public class HCOM_IG_NavigationSystem : AbstractHComponent
    {
        [Inject]
        private IVehicleService _vehicleService = null;
        [Inject]
        private TrainingManagerSceneService _tmSceneService = null;

        private HDES_IG_NavigationSystem _descriptor;

        private Transform _target;
        private Transform _origin;

        private RectTransform _arrowSpriteRectTransform;

        private Image _background;

        /// <summary>
        /// The distance text refreshes when this passes 8. Because it is reset to 0 and then
        /// incremented, updates fall every ninth frame after the first.
        /// </summary>
        private int _textUpdateCounter;
        private SmartTrigger _targetSmartTrigger;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _descriptor = (HDES_IG_NavigationSystem)descriptor;
            _origin = _vehicleService.MainVehicle.Model3D.transform;
            _arrowSpriteRectTransform = _descriptor.arrowSpriteRectTransform;
            _background = _descriptor.Background;

            _tmSceneService.setNavigationSystemActive = this.setActive;

            _tmSceneService.stopNavigationSystem = this.stop;

            _tmSceneService.navSysHudController = this;

            this.enabled = false;
        }

        public void setActive(GameObject target)
        {
            enabled = true;
            _target = target.transform;
            distanceTextUpdate();
            _arrowSpriteRectTransform.gameObject.SetActive(true);
            _descriptor.distanceText.gameObject.SetActive(true);
            if (_background != null)
            {
                _background.enabled = true;
            }

            // The arrow works without a SmartTrigger; only automatic stopping on arrival depends
            // on it.
            _targetSmartTrigger = target.GetComponent<SmartTrigger>();
            if (ObjectUtil.IsNull(_targetSmartTrigger))
            {
                Debug.LogError("SmartTrigger component not found. Target is not a smart trigger or the component is missing.");
                return;
            }

            _targetSmartTrigger.NavigationSystemGoalTriggerEnter += this.stop;
        }

        /// <summary>
        /// Ignores goal events from any trigger other than the current target's.
        /// </summary>
        public void stop(SmartTrigger st)
        {
            if (st != _targetSmartTrigger) return;
            stop();
        }

        public void stop()
        {
            _arrowSpriteRectTransform.gameObject.SetActive(false);
            _descriptor.distanceText.gameObject.SetActive(false);
            if (_background != null)
            {
                _background.enabled = false;
            }
            this.enabled = false;
        }

        private void Update()
        {
            _arrowSpriteRectTransform.localRotation = Quaternion.Euler(0, 0, GetTargetAngleFromUser());

            if (_textUpdateCounter > 8)
            {
                _textUpdateCounter = 0;
                distanceTextUpdate();
            }
            _textUpdateCounter++;
        }

        private float GetTargetAngleFromUser()
        {
            // The offset is taken into the vehicle's local frame, and y is zeroed so height
            // differences do not tilt the heading.
            var relativeTargetPosition = _origin.transform.InverseTransformDirection(_target.transform.position - _origin.transform.position);
            relativeTargetPosition.y = 0;
            // Atan2(x, z) is the target's bearing from the vehicle's forward axis, positive to the
            // right, and it is negated for the UI Z rotation. For example, a target directly to
            // the right gives 90°, so the arrow rotates by -90° plus AngleOffset.
            return (Mathf.Atan2(relativeTargetPosition.x, relativeTargetPosition.z) * Mathf.Rad2Deg * -1f) + _descriptor.AngleOffset;
        }

        private void distanceTextUpdate()
        {
            float distance = Vector3.Distance(_vehicleService.MainVehicle.Model3D.transform.position, _target.position);
            // Uses current-culture formatting and keeps the text before the first comma. For
            // example, "12,7" is shown as "12 m", while a period-separated "12.7" is left whole.
            _descriptor.distanceText.text = distance.ToString().Split(',')[0] + " m";
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
