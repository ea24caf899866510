/*
 * Combines four data bus values into one FSM bool that says whether retarding is active. Handlers
 * subscribed on entry cache each value in a flag whenever it is written to the bus, and
 * DoGetRetarder combines the flags on entry and, with everyFrame, on each update. On exit the
 * handlers are removed and the flags cleared, so a later entry starts from false until new writes
 * arrive.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehiclePhysics.Specialized;
// ReSharper disable InconsistentNaming

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if the retarder of the vehicle is active")]
    public class IsRetarderActive : FsmStateAction
    {
        IDataBusService dataBus;
        public FsmBool retarderActive;

        [Tooltip("Repeat every frame.")] public bool everyFrame;

        bool isRetarderActive;
        bool isRetarderPedal;
        bool isRetarderMode;
        bool speedSetActive;

        [Zenject.Inject]
        public void PostInject(IDataBusService _dataBus)
        {
            dataBus = _dataBus;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            dataBus.SubscribeOnWriteValue(DataBusKey.Retarder, TruckRetarder);
            dataBus.SubscribeOnWriteValue(DataBusKey.RetarderPedal, RetarderPedal);
            dataBus.SubscribeOnWriteValue(DataBusKey.AutoSpeedMode, AutoSpeedMode);
            dataBus.SubscribeOnWriteValue(DataBusKey.IsSpeedSetActive, SpeedSetActive);
            DoGetRetarder();
            if (everyFrame == false)
            {
                Finish();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            dataBus.UnsubscribeOnWriteValue(DataBusKey.Retarder, TruckRetarder);
            dataBus.UnsubscribeOnWriteValue(DataBusKey.RetarderPedal, RetarderPedal);
            dataBus.UnsubscribeOnWriteValue(DataBusKey.AutoSpeedMode, AutoSpeedMode);
            dataBus.UnsubscribeOnWriteValue(DataBusKey.IsSpeedSetActive, SpeedSetActive);
            ResetValues();
        }

        public override void OnUpdate()
        {
            DoGetRetarder();
        }

        void DoGetRetarder()
        {
            // True if the retarder value is positive, the pedal passes its threshold, or retarder
            // auto speed mode is selected while a speed set is active; the mode alone is not
            // enough.
            retarderActive.Value = isRetarderActive || isRetarderPedal || (isRetarderMode && speedSetActive);
        }

        void TruckRetarder(DataBusObject obj)
        {
            // This unboxing cast and those below throw InvalidCastException if the bus stores a
            // different type.
            isRetarderActive = (int) obj.Value > 0;
        }

        void RetarderPedal(DataBusObject obj)
        {
            // A pedal above 0.1 counts as pressed, e.g. 0.05 gives false and 0.3 gives true.
            isRetarderPedal = (float) obj.Value > 0.1f;
        }

        void AutoSpeedMode(DataBusObject obj)
        {
            isRetarderMode =(VPDieselElectricController.AutoSpeedMode) obj.Value ==
                           VPDieselElectricController.AutoSpeedMode.Retarder;
        }

        void SpeedSetActive(DataBusObject obj)
        {
            speedSetActive = (bool) obj.Value;
        }

        void ResetValues()
        {
            isRetarderActive = false;
            isRetarderPedal = false;
            isRetarderMode = false;
            speedSetActive = false;
        }
    }
}
