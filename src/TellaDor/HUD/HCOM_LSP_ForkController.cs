/*
 * Shows the forklift's lift height and loaded mass as four-digit readouts, plus a count of moved
 * cargo, all driven by data bus values. The bus callbacks split each number into decimal digits
 * with NumberToArray and write them into the descriptor's Text arrays. Ignition changes show or
 * hide every text and both icons together. The callbacks read the descriptor and the digit
 * buffers, so the descriptor is fetched in InitializeComponent before the base call and the
 * buffers are allocated in InitDict.
 */
using TellaDor.HUD;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_LSP_ForkController : GenericPanelHandler
    {
        private string _currentVehicle;
        private bool _isIgnitionKey;
        private IgnitionState _keyState;

        private HDES_LSP_ForkInfo _descForkController;
        /// <summary>
        /// Digit buffers, with units at index 0 up to thousands at index 3, reused on every update
        /// instead of being reallocated.
        /// </summary>
        private int[] _massNumbers;
        private int[] _heightNumbers;

        /// <summary>
        /// Allocates the two four-slot buffers that NumberToArray writes into; it writes indices 0
        /// to 3, so the length must stay at least 4.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            _massNumbers = new int[4];
            _heightNumbers = new int[4];
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descForkController = GetComponent<HDES_LSP_ForkInfo>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnChangeValue(DataBusKey.Lift, SetLiftValue);
            databus.SubscribeOnChangeValue(DataBusKey.MassLoaded, SetMass);
            databus.SubscribeOnChangeValue(DataBusKey.CargosMoved, SetCargos);
        }
        /// <summary>
        /// Writes the moved-cargo count as plain text, and is skipped when the descriptor has no
        /// SuccessLoads text assigned.
        /// </summary>
        private void SetCargos(DataBusObject obj)
        {
            if( _descForkController.SuccessLoads != null)
            {
                _descForkController.SuccessLoads.text = obj.Value.ToString();
            }
        }

        private void SetLiftValue(DataBusObject dataBusObject)
        {
            // The lift value is scaled by 100 and the int cast truncates it toward zero, so 1.237
            // becomes 123, and HeightNumbers slots 0 to 3 show 3, 2, 1, 0.
            float lift = (float)dataBusObject.Value * 100;

            NumberToArray((int)lift, ref _heightNumbers);

            for (int i = 0; i < _descForkController.MassNumbers.Length; i++)
            {
                _descForkController.HeightNumbers[i].text = _heightNumbers[i].ToString();
            }
        }
        private void SetMass(DataBusObject dataBusObject)
        {
            // Mass is truncated to whole units, so for 2450.8 the MassNumbers texts at index 0
            // (units) to index 3 (thousands) read 0, 5, 4, 2.
            float mass = (float)dataBusObject.Value;

            NumberToArray((int)mass, ref _massNumbers);

            for (int i = 0; i < _descForkController.MassNumbers.Length; i++)
            {
                _descForkController.MassNumbers[i].text = _massNumbers[i].ToString();
            }
        }

        /// <summary>
        /// Splits a number into decimal digits, with units at index 0 and thousands at index 3.
        /// Only the lower three digits are bounded: thousands is number / 1000, so 12345 stores 12
        /// in index 3. A negative number gives negative digits, because the C# remainder keeps the
        /// sign of the dividend.
        /// </summary>
        private void NumberToArray(int number, ref int[] numbers)
        {
            int remainder = number % 1000;

            int thousands = number / 1000;
            int hundreds = remainder / 100;
            remainder %= 100;
            int tens = remainder / 10;
            int units = remainder % 10;

            numbers[3] = thousands;
            numbers[2] = hundreds;
            numbers[1] = tens;
            numbers[0] = units;

        }
        protected override void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnChangeValue(DataBusKey.Lift, SetLiftValue);
            databus.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, SetMass);
            databus.UnsubscribeOnChangeValue(DataBusKey.CargosMoved, SetCargos);
        }

        /// <summary>
        /// Starts with every fork text and icon hidden until an ignition value arrives.
        /// </summary>
        protected override void SetInitialValues()
        {
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            DisplayIndicators(false);
        }


        /// <summary>
        /// The bus carries the key position as an int; any position other than Off shows the
        /// readouts.
        /// </summary>
        private void HandleIgnition(DataBusObject dataBusObject)
        {
            var idKeyState = (int)dataBusObject.Value;
            _keyState = (IgnitionState)idKeyState;
            DisplayIndicators(_keyState != IgnitionState.Off);
        }
        /// <summary>
        /// Ignores the engine flag itself and only reapplies visibility from the last stored key
        /// state.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            DisplayIndicators(_keyState != IgnitionState.Off);
        }

        private void DisplayIndicators(bool state)
        {
            SetForkInfoImageState(state);

            SetActive(_descForkController.MassIcon, state);
            SetActive(_descForkController.HeightIcon, state);
        }

        private void SetForkInfoImageState(bool state)
        {
            foreach (Text forkController in _descForkController.AllTexts)
            {
                SetActive(forkController, state);
            }
        }
    }
}
