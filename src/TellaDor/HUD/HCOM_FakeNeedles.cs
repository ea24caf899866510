/*
 * Connects a FakeNeedles instance to the data bus. After initialization puts the needles in their
 * initial state, ignition-key and engine-running events replay the indicator animation and
 * brake-pedal changes move the brake needle, each with the current key state and engine flag.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_FakeNeedles : GenericPanelHandler
    {
        #region Variables
        HDES_TP_FakeNeedles _descriptor;
        FakeNeedles _fakeNeedles;
        protected NeedleHandler _needleHandler;
        #endregion

        #region Injections
        [Inject] private IInputService _inputService;
        #endregion

        #region MonoBehaviour Methods
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_FakeNeedles)descriptor;
            base.InitializeComponent(screen, descriptor);
            _fakeNeedles = new FakeNeedles(_descriptor, _inputService, coroutineService);
            _needleHandler = new NeedleHandler(5.0f, databus, coroutineService);
            _fakeNeedles.InitialState(_needleHandler);
        }
        #endregion

        #region DataBus
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // Must stay paired with the removal in UnsubscribeToBus, which uses the same key and
            // method.
            databus.SubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeNeedle);
        }

        protected override void OnEngineRunning(DataBusObject obj)
        {
            base.OnEngineRunning(obj);
            // When the engine starts, the stored ignition key (0 if none) is replayed so the
            // indicators animate for the running state.
            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
        }

        protected override void OnIgnitionKey(DataBusObject obj)
        {
            base.OnIgnitionKey(obj);
            _fakeNeedles.IndicatorsAnimation(KeyState, IsEngineRunning, _needleHandler);
        }

        void SetBrakeNeedle(DataBusObject obj)
        {
            // This is an unboxing cast: the bus value must be a boxed float or it throws
            // InvalidCastException.
            float value = (float)obj.Value;
            _fakeNeedles.SetBrakeNeedle(value, IsEngineRunning, _needleHandler);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BrakePedal, SetBrakeNeedle);
        } 
        #endregion

        #region MonoBehaviour Methods
        private void OnDestroy()
        {
            // Stops the coroutines the service holds with this component as owner.
            coroutineService.StopAllCoroutines(this);
        } 
        #endregion
    }
}
