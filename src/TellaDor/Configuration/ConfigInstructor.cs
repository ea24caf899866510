/*
 * Turns the three text settings for the instructor vehicle into typed values once, at
 * construction, and exposes them read-only. The two enum values can be reached only through
 * IConfigInstructor.
 */
using System;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ConfigInstructor : IConfigInstructor
    {
        private string _productInstructorVehicle;
        private InstructorBillboard _productInstVehicleBillboard;
        private TransmissionType _productInstVehicleTransmission;

        public ConfigInstructor(string vehicle, string transmissionType, string billboard)
        {
            _productInstructorVehicle = vehicle;

            // Enum.Parse is case-sensitive and throws on a null string or on a name the enum
            // lacks, so construction fails instead of falling back to a default. Any parsed value
            // other than MANUAL is stored as AUTOMATIC.
            if ((TransmissionType)Enum.Parse(typeof(TransmissionType), transmissionType) == TransmissionType.MANUAL)
            {
                _productInstVehicleTransmission = TransmissionType.MANUAL;
            }
            else
            {
                _productInstVehicleTransmission = TransmissionType.AUTOMATIC;
            }


            // Each branch parses the same string again. ST, SC and SENAT are kept as parsed, and
            // every other defined name becomes NONE.
            if ((InstructorBillboard)Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.ST)
            {
                _productInstVehicleBillboard = InstructorBillboard.ST;
            }
            else if ((InstructorBillboard)Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.SC)
            {
                _productInstVehicleBillboard = InstructorBillboard.SC;
            }
            else if ((InstructorBillboard)Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.SENAT)
            {
                _productInstVehicleBillboard = InstructorBillboard.SENAT;
            }
            else
            {
                _productInstVehicleBillboard = InstructorBillboard.NONE;
            }
        }

        public string ProductInstructorVehicle => _productInstructorVehicle;
        /// <summary>
        /// These are explicit interface implementations, so a variable typed as ConfigInstructor
        /// cannot see these two properties without a cast to IConfigInstructor.
        /// </summary>
        InstructorBillboard IConfigInstructor.ProductInstVehicleBillboard => _productInstVehicleBillboard;
        TransmissionType IConfigInstructor.ProductInstVehicleTransmission => _productInstVehicleTransmission;
    }

}
