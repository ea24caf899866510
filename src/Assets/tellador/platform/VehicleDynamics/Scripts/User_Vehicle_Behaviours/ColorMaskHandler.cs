/*
 * Finds every MaterialDescriptor in a vehicle model at construction and makes a MaterialCreator
 * for each. Create then initializes each creator in simulation mode, and the per-frame hooks do
 * nothing.
 */
using TellaDor;
using TellaDor.Graphics;
using TellaDor.Vehicles;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.tellador.platform.VehicleDynamics.Scripts.User_Vehicle_Behaviours
{
    public class ColorMaskHandler : IUserVehicleBehaviourDeprecated
    {
        List<MaterialCreator> creator = new List<MaterialCreator>();

        public ColorMaskHandler(GameObject model3D)
        {
            foreach (var d in model3D.GetComponentsInChildren<MaterialDescriptor>().ToList())
            {
                creator.Add(DescriptorCreators<MaterialDescriptor, MaterialCreator>.Create(d.gameObject));
            }
        }

        public void Create()
        {
            foreach (var c in creator)
            {
                // A creator that came back null is logged and skipped, so the other materials are
                // still initialized.
                if (ObjectUtil.IsNotNull(c))
                {
                    c.InitializeCreator(TellaDor.SimulatorModes.Mode.Simulation);
                }
                else
                {
                    Debug.LogError("MaterialHandler is null");
                }
            }
        }

        public void OnUpdate()
        {
        }

        public void OnFixedUpdate()
        {
        }
    }
}
