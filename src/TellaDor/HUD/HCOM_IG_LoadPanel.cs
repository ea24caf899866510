/*
 * Shows cargo and unloading figures on the in-game HUD by reading values from the data bus and
 * lighting one digit image per decimal place. InitializeComponent casts the descriptor, then
 * registers a bus handler for each section whose show flag is set or whose Text field is assigned.
 * It then draws the current bus values once, so the panel is filled before the first change event.
 * Numeric sections go through DrawPercent or DrawCargo, which split the value into digits and
 * toggle the digit images by alpha, while text sections are written directly. UnsubscribeToBus
 * repeats the subscription conditions one for one, so the two methods must be changed together.
 */
using UnityEngine;
using VehicleDynamics;
using DG.Tweening;
using Zenject;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_IG_LoadPanel : AbstractHComponent
    {
        /// <summary>
        /// Source of every value this panel shows and of the change events that redraw it.
        /// </summary>
        [Inject]
        protected IDataBusService databus;

        [Inject]
        protected IVehicleService vehicleService;

        /// <summary>
        /// Assigned in InitializeComponent, and dereferenced by every other method here, so none of
        /// them may run before initialization.
        /// </summary>
        private HDES_IG_LoadPanel _descLoadPanel;

        /// <summary>
        /// Subscribing before reading the initial values means that a value changed between the two
        /// steps is still drawn, either by its handler or by the read.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descLoadPanel = (HDES_IG_LoadPanel)descriptor;
            SubscribeToBus();
            SetInitialValues();
        }

        /// <summary>
        /// Left empty because the panel refreshes only through bus events and the initial draw.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
        }

        /// <summary>
        /// Falls back to defaultValue only when the key has never been written. Otherwise it
        /// unboxes the stored object, which requires the boxed type to be exactly T; a float field
        /// read as int throws InvalidCastException.
        /// </summary>
        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            if (this.databus.TryRead(id, out DataBusObject m) == false)
            {
                return defaultValue;
            }
            return (T)m.Value;
        }

        /// <summary>
        /// Wraps each current value in a new DataBusObject so that startup goes through the same
        /// draw handlers as change events, with a missing key drawn as 0. WastedCargo and
        /// TonsUnloaded get no initial draw and keep their design-time text until their first
        /// change event.
        /// </summary>
        private void SetInitialValues()
        {
            if (this._descLoadPanel.cargoPercentInGamePanel.show)
            {
                DrawUserCargoPercent(new DataBusObject(DataBusKey.CargoFillRate, this.GetValue<float>(DataBusKey.CargoFillRate, 0f)));
            }

            if (this._descLoadPanel.cargoInGamePanel.show)
            {
                DrawUserCargo(new DataBusObject(DataBusKey.CargoInVehicle, this.GetValue<float>(DataBusKey.CargoInVehicle, 0f)));
            }

            if (this._descLoadPanel.MaterialUnloadedOnCrusherInGamePanel.show)
            {
                DrawMaterialUnloadedOnCrusher(new DataBusObject(DataBusKey.MaterialUnloadedOnCrusher, this.GetValue<float>(DataBusKey.MaterialUnloadedOnCrusher, 0f)));
            }

            if (this._descLoadPanel.RocksUnloadedOnDumperInGamePanel.show)
            {
                DrawRocksUnloadedOnDumper(new DataBusObject(DataBusKey.RocksUnloadedOnDumper, this.GetValue<float>(DataBusKey.RocksUnloadedOnDumper, 0f)));
            }

            if (this._descLoadPanel.RocksUnloadedOnGroundInGamePanel.show)
            {
                DrawRocksUnloadedOnGround(new DataBusObject(DataBusKey.RocksUnloadedOnGround, this.GetValue<float>(DataBusKey.RocksUnloadedOnGround, 0f)));
            }

            if (this._descLoadPanel.SandUnloadedOnDumperInGamePanel.show)
            {
                DrawSandUnloadedOnDumper(new DataBusObject(DataBusKey.SandUnloadedOnDumper, this.GetValue<float>(DataBusKey.SandUnloadedOnDumper, 0f)));
            }

            if (this._descLoadPanel.SandUnloadedOnGroundInGamePanel.show)
            {
                DrawSandUnloadedOnGround(new DataBusObject(DataBusKey.SandUnloadedOnGround, this.GetValue<float>(DataBusKey.SandUnloadedOnGround, 0f)));
            }

            // Load cycles are read as int, unlike the float values above, and written straight to
            // text without a handler.
            if (this._descLoadPanel.LoadCycles != null)
            {
                this._descLoadPanel.LoadCycles.text = this.GetValue<int>(DataBusKey.LoadCycles, 0).ToString();
            }
        }

        /// <summary>
        /// Digit sections are gated on their show flag, and text sections on whether their Text
        /// reference is assigned. A hidden digit section therefore gets no updates at all.
        /// </summary>
        private void SubscribeToBus()
        {
            if (_descLoadPanel.cargoPercentInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawUserCargoPercent);
            }

            if (_descLoadPanel.cargoInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.CargoInVehicle, DrawUserCargo);
            }

            if (_descLoadPanel.MaterialUnloadedOnCrusherInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.MaterialUnloadedOnCrusher, DrawMaterialUnloadedOnCrusher);
            }

            if (_descLoadPanel.RocksUnloadedOnDumperInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.RocksUnloadedOnDumper, DrawRocksUnloadedOnDumper);
            }

            if (_descLoadPanel.RocksUnloadedOnGroundInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.RocksUnloadedOnGround, DrawRocksUnloadedOnGround);
            }

            if (_descLoadPanel.SandUnloadedOnDumperInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnDumper, DrawSandUnloadedOnDumper);
            }

            if (_descLoadPanel.SandUnloadedOnGroundInGamePanel.show)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, DrawSandUnloadedOnGround);
            }

            // The remaining three are text readouts, subscribed only when a Text is wired in the
            // descriptor, because their handlers write to it unconditionally.
            if (this._descLoadPanel.LoadCycles != null)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.LoadCycles, DrawLoadCycles);
            }

            if (this._descLoadPanel.WastedCargo != null)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.WastedCargo, DrawWastedCargo);
            }

            if (this._descLoadPanel.TonsUnloaded != null)
            {
                this.databus.SubscribeOnChangeValue(DataBusKey.UnloadedCargo, DrawUnloadedCargo);
            }
        }

        /// <summary>
        /// Each condition matches its counterpart in SubscribeToBus, so the same delegate is
        /// removed for the same key.
        /// </summary>
        private void UnsubscribeToBus()
        {
            if (_descLoadPanel.cargoPercentInGamePanel.show)
            {
               this.databus.UnsubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawUserCargoPercent);
            }

            if (_descLoadPanel.cargoInGamePanel.show)
            {
                 this.databus.UnsubscribeOnChangeValue(DataBusKey.CargoInVehicle, DrawUserCargo);
            }

            if (_descLoadPanel.MaterialUnloadedOnCrusherInGamePanel.show)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.MaterialUnloadedOnCrusher, DrawMaterialUnloadedOnCrusher);
            }

            if (_descLoadPanel.RocksUnloadedOnDumperInGamePanel.show)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.RocksUnloadedOnDumper, DrawRocksUnloadedOnDumper);
            }

            if (_descLoadPanel.RocksUnloadedOnGroundInGamePanel.show)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.RocksUnloadedOnGround, DrawRocksUnloadedOnGround);
            }

            if (_descLoadPanel.SandUnloadedOnDumperInGamePanel.show)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnDumper, DrawSandUnloadedOnDumper);
            }

            if (_descLoadPanel.SandUnloadedOnGroundInGamePanel.show)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, DrawSandUnloadedOnGround);
            }

            if (this._descLoadPanel.LoadCycles != null)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.LoadCycles, DrawLoadCycles);
            }

            if (this._descLoadPanel.WastedCargo != null)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.WastedCargo, DrawWastedCargo);
            }

            if (this._descLoadPanel.TonsUnloaded != null)
            {
                this.databus.UnsubscribeOnChangeValue(DataBusKey.UnloadedCargo, DrawUnloadedCargo);
            }
        }

        /// <summary>
        /// Hides a digit by setting its alpha to 0 rather than deactivating it, so the object stays
        /// active and keeps its place in the layout.
        /// </summary>
        public void SetActive(UnityEngine.UI.Text number, bool set)
        {
            Color color = number.color;
            color.a = (set) ? 1 : 0;
            number.color = color;
        }

        /// <summary>
        /// Uses the boxed value's own ToString, so this works whatever numeric type is stored under
        /// LoadCycles.
        /// </summary>
        private void DrawLoadCycles(DataBusObject obj)
        {
            this._descLoadPanel.LoadCycles.text = obj.Value.ToString();
        }

        /// <summary>
        /// Requires a boxed float and formats it with one decimal in the current culture; for
        /// example, 12.34 becomes "12.3".
        /// </summary>
        private void DrawWastedCargo(DataBusObject obj)
        {
            this._descLoadPanel.WastedCargo.text = ((float)obj.Value).ToString("F1");
        }

        private void DrawUnloadedCargo(DataBusObject obj)
        {
            this._descLoadPanel.TonsUnloaded.text = ((float)obj.Value).ToString("F1");
        }

        /// <summary>
        /// Scales a 0–1 fraction to a whole percent by flooring, then pads it to three digits. Each
        /// array is indexed by digit value, and only the image whose index equals that place's
        /// digit stays visible. For example, 0.5 becomes 50 and "050", which shows unit image 0 and
        /// ten image 5. The hundreds are hidden because 50 &lt; 100, which suppresses the leading
        /// zero.
        /// </summary>
        public void DrawPercent(DataBusObject dataBusObject, AbstractHComponentDescriptor.Percent numbers)
        {
            int num = Mathf.FloorToInt((float)dataBusObject.Value * 100);
            int num2;
            string text = num.ToString("000");
            for (int i = 0; i < numbers.NumbersUnit.Length; i++)
            {
                int.TryParse(text.Substring(2, 1), out num2);
                SetActive(numbers.NumbersUnit[i], i == num2);
            }

            for (int j = 0; j < numbers.NumbersTen.Length; j++)
            {
                int.TryParse(text.Substring(1, 1), out num2);
                // Below 10% the tens place is hidden entirely instead of showing a 0.
                if (num >= 10)
                {
                    SetActive(numbers.NumbersTen[j], j == num2);
                    continue;
                }

                SetActive(numbers.NumbersTen[j], false);
            }

            for (int k = 0; k < numbers.NumbersHundred.Length; k++)
            {
                int.TryParse(text.Substring(0, 1), out num2);
                if (num >= 100)
                {
                    SetActive(numbers.NumbersHundred[k], k == num2);
                    continue;
                }

                SetActive(numbers.NumbersHundred[k], false);
            }
        }

        /// <summary>
        /// CargoFillRate is read as a fraction, so 1.0 lights 1, 0 and 0 across the three places.
        /// </summary>
        public void DrawUserCargoPercent(DataBusObject dataBusObject)
        {
            DrawPercent(dataBusObject, _descLoadPanel.cargoPercentInGamePanel.CargoPercent);
        }

        /// <summary>
        /// The 0.001 multiplier divides the bus value by 1000 before rounding. For example, 23600
        /// becomes 23.6, which rounds to 24.
        /// </summary>
        public void DrawUserCargo(DataBusObject dataBusObject)
        {
            DrawCargo(dataBusObject, _descLoadPanel.cargoInGamePanel.Cargo, 0.001f);
        }

        /// <summary>
        /// Rounds value × multiplier to an int and pads it to four digits. For example, 24 becomes
        /// "0024", lighting units 4 and tens 2 and hiding the hundreds and thousands.
        /// Mathf.RoundToInt sends exact halves to the even neighbour, so 2.5 becomes 2.
        /// </summary>
        public void DrawCargo(DataBusObject dataBusObject, AbstractHComponentDescriptor.TonsCargo numbers, float multiplier = 1f)
        {
            int num = Mathf.RoundToInt((float)dataBusObject.Value * multiplier);
            int num2;

            string text = num.ToString("0000");
            for (int i = 0; i < numbers.NumbersUnit.Length; i++)
            {
                int.TryParse(text.Substring(3, 1), out num2);
                SetActive(numbers.NumbersUnit[i], i == num2);
            }

            for (int j = 0; j < numbers.NumbersTen.Length; j++)
            {
                int.TryParse(text.Substring(2, 1), out num2);
                // A place is shown when the number reaches it or when the multiplier is at least
                // that place's value. The multipliers used here are 1 and 0.001, so only the
                // number decides.
                if (num >= 10 || multiplier >= 10f)
                {
                    SetActive(numbers.NumbersTen[j], j == num2);
                    continue;
                }

                SetActive(numbers.NumbersTen[j], false);
            }

            for (int k = 0; k < numbers.NumbersHundred.Length; k++)
            {
                int.TryParse(text.Substring(1, 1), out num2);
                if (num >= 100 || multiplier >= 100f)
                {
                    SetActive(numbers.NumbersHundred[k], k == num2);
                    continue;
                }

                SetActive(numbers.NumbersHundred[k], false);
            }

            for (int l = 0; l < numbers.NumbersUnitThousand.Length; l++)
            {
                int.TryParse(text.Substring(0, 1), out num2);
                if (num >= 1000 || multiplier >= 1000f)
                {
                    SetActive(numbers.NumbersUnitThousand[l], l == num2);
                    continue;
                }

                SetActive(numbers.NumbersUnitThousand[l], false);
            }
        }

        /// <summary>
        /// Each unloaded total is drawn at the default multiplier of 1, so the bus value is rounded
        /// as is.
        /// </summary>
        public void DrawSandUnloadedOnDumper(DataBusObject dataBusObject)
        {
            DrawCargo(dataBusObject, _descLoadPanel.SandUnloadedOnDumperInGamePanel.SandUnloadedOnDumper);
        }

        public void DrawRocksUnloadedOnDumper(DataBusObject dataBusObject)
        {
            DrawCargo(dataBusObject, _descLoadPanel.RocksUnloadedOnDumperInGamePanel.RocksUnloadedOnDumper);
        }

        public void DrawSandUnloadedOnGround(DataBusObject dataBusObject)
        {
            DrawCargo(dataBusObject, _descLoadPanel.SandUnloadedOnGroundInGamePanel.SandUnloadedOnGround);
        }

        public void DrawRocksUnloadedOnGround(DataBusObject dataBusObject)
        {
            DrawCargo(dataBusObject, _descLoadPanel.RocksUnloadedOnGroundInGamePanel.RocksUnloadedOnGround);
        }

        /// <summary>
        /// Crusher totals follow the same four-digit layout as the other unloaded figures.
        /// </summary>
        public void DrawMaterialUnloadedOnCrusher(DataBusObject dataBusObject)
        {
            DrawCargo(dataBusObject, _descLoadPanel.MaterialUnloadedOnCrusherInGamePanel.MaterialUnloadedOnCrusher);
        }
    }
}
