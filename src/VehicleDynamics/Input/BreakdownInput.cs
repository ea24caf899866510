/*
 * Lets input buttons trigger or clear vehicle breakdowns. Every frame, a press of the repair-all
 * button clears all breakdowns, and then each configured element whose button went down this frame
 * toggles its breakdown through the IBreakdownController component.
 */
using Rewired;
using System;
using System.Collections.Generic;
using VehicleDynamics.Breakdown;
using Zenject;
using IInputService = TellaDor.Services.IInputService;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class BreakdownInput : VehicleComponentInput<IBreakdownController>
    {     
        [ActionIdProperty(typeof(RewiredActions))]
        public int repairAll = 198;

        /// <summary>
        /// Must not be null, because Update loops over it every frame without a check.
        /// </summary>
        public List<Element> breakdownList;


        [Serializable]
        public class Element
        {
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;
            public Id breakdownId;
        }



        public override void Update()
        {
            //Recorremos todas las averias y comprobamos si llega su input
            if (IsButtonDown(repairAll))
            {
                // Repair runs before the toggles. If a breakdown's button goes down in the same
                // frame, that breakdown is toggled after the repair-all.
                component.RepairAll();
            }

            foreach (var element in breakdownList)
            {
                if (IsButtonDown(element.actionId))
                {
                    //Si tiene un breakdown asociado cambiamos su estado
                    component.Toogle(element.breakdownId);
                }
            }
        }
    }
}
