/*
 * Mirrors the BreakDoor value published on the data bus into DoorsOpen for as long as the state is
 * active. It subscribes on enter if the bus is ready, otherwise when the bus raises
 * OnServiceReady. The registered flag keeps this to one subscription, and OnExit removes it. The
 * action never calls Finish.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open ir not")]
    public class AreTrailerOpenDoors : FsmStateAction
    {
        public FsmBool DoorsOpen;

        IDataBusService databus;
        bool registered;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IDataBusService dataBusService)
        {
            databus = dataBusService;
            if(!databus.IsServiceReady)
            {
                databus.OnServiceReady += OnServiceReady;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            RegisterChangedValue();
        }

        void IsBreakDoor(DataBusObject data)
        {
            // Values that are not booleans are ignored, and DoorsOpen keeps its previous value.
            if(data.Value is bool)
            {
                DoorsOpen.Value = (bool)data.Value;
            }            
        }

        public override void OnExit()
        {
            base.OnExit();
            if (registered)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
                registered = false;
            }
        }

        private void OnServiceReady(IService service)
        {
            RegisterChangedValue();
        }

        void RegisterChangedValue()
        {
            if (databus.IsServiceReady && !registered)
            {
                registered = true;
                databus.SubscribeOnChangeValue(DataBusKey.BreakDoor, IsBreakDoor);
            }
        }
    }
}
