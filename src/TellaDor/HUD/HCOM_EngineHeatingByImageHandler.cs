/*
 * Connects the data bus to EngineHeatingByImageHandler: engine temperature changes, ignition key
 * changes and engine start all redraw the heat image row. With an empty image array nothing
 * subscribes and nothing is drawn. Key −1 turns every image grey, and key 0 or above lights the
 * image for the current temperature.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_EngineHeatingByImageHandler : GenericPanelHandler
    {
        private HDES_GP_EngineHeatingByImage _descriptor;
        private EngineHeatingByImageHandler _engineHeatingByImageHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_EngineHeatingByImage)descriptor;
            base.InitializeComponent(screen, descriptor);

            _engineHeatingByImageHandler = new EngineHeatingByImageHandler(_descriptor, _descriptor.engineHeatingImages.totalImages);

            Initialized = true;
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _engineHeatingByImageHandler.SetInitialValues();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            // Subscribe and unsubscribe use the same emptiness test, so the handler is only
            // removed when it was added.
            bool componentIsNotInitialized = _descriptor.engineHeatingImages.totalImages.Length == 0;

            if (componentIsNotInitialized)
            {
                return;
            }
            databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            bool componentIsNotInitialized = _descriptor.engineHeatingImages.totalImages.Length == 0;

            if (componentIsNotInitialized)
            {
                return;
            }
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
        }

        private void OnEngineTemperature(DataBusObject obj)
        {
            bool componentNotInitialized = _descriptor.engineHeatingImages.totalImages.Length == 0;
            if (componentNotInitialized)
            {
                return;
            }

            // Temperature changes only redraw while the engine runs and the key is at 0 or above;
            // otherwise the last lit image stays.
            if (IsEngineRunning && KeyState >= 0)
            {
                float value = NeedleValueFor(DataBusKey.EngineTemperature);
                _engineHeatingByImageHandler.SetSetEngineHeatingValue(value);
            }
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // Unlike OnEngineTemperature, this redraws at key 0 or above even with the engine off;
            // −1 greys every image and keys below −1 change nothing.
            KeyState = (int)dataBusObject.Value;
            if (KeyState >= 0)
            {
                if (_descriptor.engineHeatingImages.totalImages.Length != 0)
                {
                    float value = NeedleValueFor(DataBusKey.EngineTemperature);
                    _engineHeatingByImageHandler.SetSetEngineHeatingValue(value);
                }
            }
            else if (KeyState == -1)
            {
                _engineHeatingByImageHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            if (IsEngineRunning)
            { 
                // On engine start the stored ignition key, 0 by default, is replayed so the image
                // row catches up at once; stopping the engine changes nothing.
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
            }
        }
    }
}
