/*
 * Serializable pairing of a user vehicle id with the settings of the file that configures it.
 */
using System;

namespace VehicleDynamics
{
    [Serializable]
    public class VehicleSettingsRoot
    {
        [ConstPopup(typeof(VehicleDatabase.MenuKey))]
        public string userVehicleId;

        [UnityEngine.SerializeField]
        public FilenameExtension.Settings fileSettings;


    }
}
