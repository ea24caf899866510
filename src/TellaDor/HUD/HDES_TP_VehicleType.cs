/*
 * Vehicle type descriptor: one VehicleGroup for each body style, a truck group followed by bus and
 * snowplow variants, plus front and back bus door Images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_VehicleType : AbstractHComponentDescriptor
    {
        ////////////////////
        // Truck Group    //
        ////////////////////
        public VehicleGroup TruckSprite;

        ////////////////////
        // Bus Group      //
        ////////////////////
        public VehicleGroup RigidInterurbanBus;

        public VehicleGroup BiarticulatedUrbanBus;

        public VehicleGroup ArticulatedUrbanBus;

        public VehicleGroup RigidUrbanBus;

        public VehicleGroup MiniBus;

        public VehicleGroup MiniBusVan;

        public VehicleGroup SnowplowPusher;

        public VehicleGroup SnowplowPlow;

        public VehicleGroup RigidInterurbanBusWithTrailer;

        // Panel Doors 

        public Image BusFrontDoor;
        /// <summary>
        /// The door Images sit beside the groups rather than inside any VehicleGroup.
        /// </summary>
        public Image BusBackDoor;
    }
}
