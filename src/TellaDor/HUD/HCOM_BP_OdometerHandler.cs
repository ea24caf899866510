/*
 * Draws two rolling counters from float kilometer values: a four-digit trip distance and a
 * six-digit odometer. BP_OdometerHandler splits a value into decimal digits and shows one image
 * per digit position by setting its alpha. It moves the unit, ten and hundred sliders by 20 units
 * per digit, plus a fraction carried from the digit below. HCOM_BP_OdometerHandler subscribes to
 * the odometer and distance bus keys and sends each value to the matching counter. It redraws both
 * counters from the current bus values when indicators are displayed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class BP_OdometerHandler
    {
        protected HDES_BP_Odometers _descriptor;
        private float _odometer;
        private float _distanceTraveled;
        
        public BP_OdometerHandler(HDES_BP_Odometers descriptor)
        {
            _descriptor = descriptor;
        }

        /// <summary>
        /// Digits come from repeated division by 10 on the absolute value, each one truncated and
        /// taken modulo 10. For 1234.5 the digits are unit 4, ten 3, hundred 2 and thousand 1, with
        /// decimals 0.5, giving slider heights 90 (4*20+10), 68 (3*20+8) and 46 (2*20+6). Digits
        /// above the thousands are dropped, so 12345 shows as 2345.
        /// </summary>
        public void SetKilometer(HDES_BP_Odometers.LedBikeKilometer ledKilometer, float kilometer)
        {
            var unit = (int)Mathf.Abs(kilometer) % 10;
            var tenF = Mathf.Abs(kilometer) / 10;
            var ten = (int)Mathf.Abs(tenF) % 10;
            var hundredF = Mathf.Abs(tenF) / 10;
            var hundred = (int)Mathf.Abs(hundredF) % 10;
            var thousand = (int)Mathf.Abs(Mathf.Abs(hundredF) / 10) % 10;

            // The fraction keeps the sign of the input while the digits use its absolute value.
            // For -3.25 the unit digit is 3 and decimals is -0.25, so the unit slider sits at 55.
            var decimals = kilometer - (float)System.Math.Truncate(kilometer);

            ledKilometer.UnitSlider.anchoredPosition = new Vector3(ledKilometer.UnitSlider.anchoredPosition.x, unit * 20 + 20 * decimals);
            // The ten and hundred sliders move only by whole steps of the digit below, in steps of
            // 2 units, so the kilometer fraction does not affect them; the thousands position has
            // no slider.
            ledKilometer.TenSlider.anchoredPosition = new Vector3(ledKilometer.TenSlider.anchoredPosition.x, ten * 20 + 20 * (unit / 10f));
            ledKilometer.HundredSlider.anchoredPosition = new Vector3(ledKilometer.HundredSlider.anchoredPosition.x, hundred * 20 + 20 * (ten / 10f));

            // An image is visible only when its index equals the digit, so each array holds the
            // images for digits 0 upward in order; a shorter array leaves a high digit with no
            // visible image.
            for (var i = 0; i < ledKilometer.NumbersUnit.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnit[i], i == unit);
            }

            for (var i = 0; i < ledKilometer.NumbersTen.Length; i++)
            {
                SetActive(ledKilometer.NumbersTen[i], i == ten);
            }

            for (var i = 0; i < ledKilometer.NumbersHundred.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundred[i], i == hundred);
            }

            for (var i = 0; i < ledKilometer.NumbersUnitThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnitThousand[i], i == thousand);
            }
        }

        /// <summary>
        /// Uses the same scheme as SetKilometer, extended to six digits. For 1234567 the
        /// hundred-thousands digit is 2 and the millions are dropped. Only the lowest three
        /// positions have sliders.
        /// </summary>
        public void SetExtendedKilometer(HDES_BP_Odometers.LedExtendedBikeKilometer ledKilometer, float kilometer)
        {
            var unit = (int)Mathf.Abs(kilometer) % 10;
            var tenF = Mathf.Abs(kilometer) / 10;
            var ten = (int)Mathf.Abs(tenF) % 10;
            var hundredF = Mathf.Abs(tenF) / 10;
            var hundred = (int)Mathf.Abs(hundredF) % 10;
            var thousandF = Mathf.Abs(hundredF) / 10;
            var thousand = (int)Mathf.Abs(thousandF) % 10;
            var tenThousandF = Mathf.Abs(thousandF) / 10;
            var tenThousand = (int)Mathf.Abs(tenThousandF) % 10;
            var hundredThousandF = Mathf.Abs(tenThousandF) / 10;
            var hundredThousand = (int)Mathf.Abs(hundredThousandF) % 10;

            var decimals = kilometer - (float)System.Math.Truncate(kilometer);

            ledKilometer.UnitSlider.anchoredPosition = new Vector3(ledKilometer.UnitSlider.anchoredPosition.x, unit * 20 + 20 * decimals);
            ledKilometer.TenSlider.anchoredPosition = new Vector3(ledKilometer.TenSlider.anchoredPosition.x, ten * 20 + 20 * (unit / 10f));
            ledKilometer.HundredSlider.anchoredPosition = new Vector3(ledKilometer.HundredSlider.anchoredPosition.x, hundred * 20 + 20 * (ten / 10f));

            for (var i = 0; i < ledKilometer.NumbersUnit.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnit[i], i == unit);
            }

            for (var i = 0; i < ledKilometer.NumbersTen.Length; i++)
            {
                SetActive(ledKilometer.NumbersTen[i], i == ten);
            }

            for (var i = 0; i < ledKilometer.NumbersHundred.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundred[i], i == hundred);
            }

            for (var i = 0; i < ledKilometer.NumbersUnitThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersUnitThousand[i], i == thousand);
            }

            for (var i = 0; i < ledKilometer.NumbersTenThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersTenThousand[i], i == tenThousand);
            }

            for (var i = 0; i < ledKilometer.NumbersHundredThousand.Length; i++)
            {
                SetActive(ledKilometer.NumbersHundredThousand[i], i == hundredThousand);
            }
        }

        /// <summary>
        /// Hides every digit image of a counter by alpha and leaves the slider positions where they
        /// are; ShutOffExtendedKilometer does the same for all six positions.
        /// </summary>
        private void ShutOffKilometer(HDES_BP_Odometers.LedBikeKilometer ledKilometer)
        {
            foreach (var hundred in ledKilometer.NumbersHundred)
            {
                SetActive(hundred, false);
            }

            foreach (var ten in ledKilometer.NumbersTen)
            {
                SetActive(ten, false);
            }

            foreach (var unit in ledKilometer.NumbersUnit)
            {
                SetActive(unit, false);
            }

            foreach (var thousand in ledKilometer.NumbersUnitThousand)
            {
                SetActive(thousand, false);
            }
        }

        private void ShutOffExtendedKilometer(HDES_BP_Odometers.LedExtendedBikeKilometer ledKilometer)
        {
            foreach (var hundred in ledKilometer.NumbersHundred)
            {
                SetActive(hundred, false);
            }

            foreach (var ten in ledKilometer.NumbersTen)
            {
                SetActive(ten, false);
            }

            foreach (var unit in ledKilometer.NumbersUnit)
            {
                SetActive(unit, false);
            }

            foreach (var tenThousand in ledKilometer.NumbersHundredThousand)
            {
                SetActive(tenThousand, false);
            }

            foreach (var tenThousand in ledKilometer.NumbersTenThousand)
            {
                SetActive(tenThousand, false);
            }

            foreach (var thousand in ledKilometer.NumbersUnitThousand)
            {
                SetActive(thousand, false);
            }
        }

        /// <summary>
        /// Changes only the alpha channel, so the image keeps its enabled state and layout while
        /// becoming fully transparent or fully opaque.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1 : 0;
            sprite.color = color;
        }
    }

    public class HCOM_BP_OdometerHandler : GenericPanelHandler
    {
        protected HDES_BP_Odometers _descriptor;

        private BP_OdometerHandler _handler;

        /// <summary>
        /// The descriptor and counter handler are set before base initialization so that overrides
        /// reached from it find them assigned.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BP_Odometers)descriptor;
            _handler = new BP_OdometerHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, OnOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, OnDistanceTraveled);
        }

        /// <summary>
        /// Ignores state and redraws both counters from the current bus values, using 0 when a key
        /// has no value; ForceDisplayIndicators behaves the same way.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            OnOdometer(new DataBusObject(DataBusKey.Odometer, this.GetValue(DataBusKey.Odometer, 0f)));
            OnDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, this.GetValue(DataBusKey.DistanceTraveled, 0f)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            OnOdometer(new DataBusObject(DataBusKey.Odometer, this.GetValue(DataBusKey.Odometer, 0f)));
            OnDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, this.GetValue(DataBusKey.DistanceTraveled, 0f)));
        }

        /// <summary>
        /// The bus value must be a boxed float, because an int or a double makes the unboxing cast
        /// throw. The odometer drives the six-digit counter and the distance drives the four-digit
        /// one.
        /// </summary>
        private void OnOdometer(DataBusObject data)
        {
            _handler.SetExtendedKilometer(_descriptor.Odometer, (float)data.Value);
        }

        private void OnDistanceTraveled(DataBusObject data)
        {
            _handler.SetKilometer(_descriptor.DistanceTraveled, (float)data.Value);
        }
    }
}
