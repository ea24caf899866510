/*
 * Feeds the clutch pedal axis into the vehicle input component every frame, except when the
 * gearbox reports automatic, in which case the pedal is ignored.
 */
using UnityEngine;
using Rewired;
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ClutchInput : VehicleComponentInput<IVehicleInput>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int clutchId = 27;
        IGearbox gearbox;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            // Fetched after base.Init and read by Update on every frame.
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        public override void Update()
        {
            if (gearbox.IsAutomatic())
                return;
            float inputValue = inputService.GetAxis(clutchId);
            component.SetClutchPedal(inputValue);
        }
    } 
}
