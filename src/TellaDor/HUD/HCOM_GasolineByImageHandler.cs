/*
 * Shows the fuel fill rate from data-bus events as a row of images lit in proportion to it.
 * Fill-rate changes are drawn only while the engine runs with a key state of 0 or more. Turning
 * the key to 0 or more, or starting the engine, redraws from NeedleValueFor(FillRate), and key
 * state -1 darkens every image.
 */
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_GasolineByImageHandler : GenericPanelHandler
    {
        #region Variables
        private HDES_GP_GasolineByImage _descriptor;
        private GasolineByImageHandler _gasolineByImageHandler;

        #endregion

        #region MonoBehaviour Methods
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_GasolineByImage)descriptor;
            base.InitializeComponent(screen, descriptor);

            _gasolineByImageHandler = new GasolineByImageHandler(_descriptor, _descriptor.gasolineImages.totalImages);
            Initialized = true;
        }
        #endregion

        #region DataBus
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _gasolineByImageHandler.SetInitialValues();
        }
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Without images there is no subscription; UnsubscribeToBus checks the same length so
            // the pair stays matched.
            if (_descriptor.gasolineImages.totalImages.Length > 0)
                databus.SubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
        }
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            if (_descriptor.gasolineImages.totalImages.Length > 0)
                databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
        }
        void OnFillRate(DataBusObject obj)
        {
            if (_descriptor.gasolineImages.totalImages.Length == 0)
                return;

            if (IsEngineRunning && KeyState >= 0)
            {
                float value = NeedleValueFor(DataBusKey.FillRate);
                _gasolineByImageHandler.SetGasolineQuantity(value);
            }
        }
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            // The bus value is unboxed as an int; negative states other than -1 leave the images
            // as they are.
            KeyState = (int)dataBusObject.Value;

            if (KeyState >= 0)
            {
                float value = NeedleValueFor(DataBusKey.FillRate);
                // Unlike OnFillRate, this draws even with the engine off. With 10 images and a
                // value of 0.46, RoundToInt(4.6) turns 5 images white and leaves 5 dark grey.
                _gasolineByImageHandler.SetGasolineQuantity(value);
            }
            else if (KeyState == -1)
            {
                _gasolineByImageHandler.SetInitialValues();
            }
        }
        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            // Sets the flag without calling the base method; stopping the engine leaves the images
            // as drawn.
            IsEngineRunning = (bool)dataBusObject.Value;

            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
        }
        #endregion
    }
}
