/*
 * VR HUD button that keeps an on/off flag in its descriptor and writes that flag into a Rewired
 * custom controller on every input update, so the mapped action reads as held while the flag is
 * on. Initialization resolves the player, the player's first custom controller, the custom map
 * holding ActionOn and that action's element id, and then subscribes to input updates. Close
 * unsubscribes. A hover followed by a click toggles the flag. The EngineRunning bus value moves
 * the button between shutdown, where hover, click and normal events are ignored and the flag is
 * forced off, and normal.
 */
using Rewired;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_InteractableButton_VR : GenericPanelHandler, IVRLeapInteractable
    {
        #region Private Attributes

        protected CustomController _currentController;
        private HDES_InteractableButton_VR _desc;
        protected int _elementIdentifier;

        private bool _isEngineRunning;
        protected Player _player;

        [Inject(Id = "InputPlayerName")] private string inputPlayerName;

        /// <summary>
        /// Set by OnHover and cleared by OnNormal or shutdown. A click toggles only while this is
        /// true, and a click does not clear it.
        /// </summary>
        private bool isOnHover;

        protected ControllerMap _map;

        #endregion Private Attributes

        #region Public Methods

        public AbstractHComponentDescriptor Descriptor()
        {
            return _desc;
        }

        public Status CurrentStatus()
        {
            return _desc.currentStatus;
        }

        public void OnNormal()
        {
            if (_desc.currentStatus == Status.SHUTDOWN) return;
            _desc.currentStatus = Status.NORMAL;
            isOnHover = false;

            _desc.imageHover.gameObject.SetActive(false);
        }

        public void OnHover()
        {
            if (_desc.currentStatus == Status.SHUTDOWN) return;
            _desc.currentStatus = Status.HOVER;
            isOnHover = true;

            _desc.imageHover.gameObject.SetActive(true);
        }

        /// <summary>
        /// Example: OnHover then OnClick with isOn false gives status CLICKED, hides the hover
        /// image, sets isOn true and shows spriteOn. A click with no prior hover only changes the
        /// status.
        /// </summary>
        public void OnClick()
        {
            if (_desc.currentStatus == Status.SHUTDOWN) return;
            _desc.currentStatus = Status.CLICKED;

            _desc.imageHover.gameObject.SetActive(false);

            if (isOnHover)
            {
                Toggle();
            }
        }

        public override void ShowComponent(object screenData)
        {
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Requires an HDES_InteractableButton_VR descriptor and a player, found by the injected
        /// name, that owns at least one custom controller.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _desc = (HDES_InteractableButton_VR)descriptor;
            base.InitializeComponent(screen, descriptor);

            _player = ReInput.players.GetPlayer(inputPlayerName);
            _currentController = _player.controllers.CustomControllers[0];

            _map = GetMap(_currentController);
            _elementIdentifier = _map.GetFirstButtonMapWithAction(_desc.ActionOn).elementIdentifierId;

            ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;

            Initialized = true;
        }

        /// <summary>
        /// Runs on Rewired's input source update, where custom controller values are set, so the
        /// element matches isOn on every update.
        /// </summary>
        protected virtual void OnInputSourceUpdate()
        {
            if (!Initialized) return;
            _currentController.SetButtonValueById(_elementIdentifier, _desc.isOn);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        protected override void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        /// <summary>
        /// Searches all of the player's custom maps for the first one containing ActionOn. When
        /// none does, it logs an error naming the action and returns null.
        /// </summary>
        protected ControllerMap GetMap(CustomController controller)
        {
            var map = _player.controllers.maps.GetAllMaps(ControllerType.Custom).FirstOrDefault(controllerMap => controllerMap.ContainsAction(_desc.ActionOn));
            if(ObjectUtil.IsNull(map))
            {
                Debug.LogError("No existe un mapeo custom que contenga el action " + ReInput.mapping.GetAction(_desc.ActionOn).name);
            }
            return map;
        }

        #endregion Protected Methods

        #region Private Methods

        private void Toggle()
        {
            _desc.isOn = !_desc.isOn;
            _desc.imageStatus.sprite = _desc.isOn ? _desc.spriteOn : _desc.spriteOff;
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            _isEngineRunning = (bool)obj.Value;

            if (!_isEngineRunning)
            {
                OnShutdown();
                return;
            }

            OnEngineOn();
        }

        /// <summary>
        /// Forcing isOn false makes the next input update release the mapped button.
        /// </summary>
        private void OnShutdown()
        {
            _desc.currentStatus = Status.SHUTDOWN;
            _desc.imageStatus.sprite = _desc.spriteShutdown;
            _desc.isOn = false;
            isOnHover = false;
            _desc.imageHover.gameObject.SetActive(false);
        }

        /// <summary>
        /// Leaves isOn unchanged, so after a shutdown the button stays off until it is toggled
        /// again.
        /// </summary>
        private void OnEngineOn()
        {
            _desc.currentStatus = Status.NORMAL;
            _desc.imageStatus.sprite = _desc.spriteOff;
        }

        protected override void Close()
        {
            base.Close();
            ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
        }

        #endregion Private Methods
    }
}
