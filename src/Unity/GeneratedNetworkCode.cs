/*
 * Turns network sync payload structs into UnityEngine.Networking stream data and reads them back.
 * Each payload type has a static _Read/_Write pair that handles its fields in one fixed order. The
 * stream carries no field names or tags, so a reader must consume fields in exactly the order its
 * writer emitted them. Boolean arrays are sent as a 16-bit count followed by one value per
 * element. The class keeps no state, and each method works only on the stream and value passed to
 * it.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace Unity {
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GeneratedNetworkCode {
        public GeneratedNetworkCode() {
        }

        /// <summary>
        /// Reads back the single bool written by _WritePassengerStatus_PassengersSync; both methods
        /// assume status is the only field.
        /// </summary>
        public static PassengersSync.PassengerStatus _ReadPassengerStatus_PassengersSync(NetworkReader reader) {
            return new PassengersSync.PassengerStatus {
                status = reader.ReadBoolean()
            };
        }

        public static void _WritePassengerStatus_PassengersSync(NetworkWriter writer, PassengersSync.PassengerStatus value) {
            writer.Write(value.status);
        }

        /// <summary>
        /// Fields are read in the order instanceId, lightOn, side, the same order
        /// _WriteSyncSiren_PoliceSirenSync writes them. instanceId uses the network-id encoding on
        /// both sides, so changing it on one side means changing the other.
        /// </summary>
        public static PoliceSirenSync.SyncSiren _ReadSyncSiren_PoliceSirenSync(NetworkReader reader) {
            return new PoliceSirenSync.SyncSiren {
                instanceId = reader.ReadNetworkId(),
                lightOn = reader.ReadBoolean(),
                side = reader.ReadBoolean()
            };
        }

        public static void _WriteSyncSiren_PoliceSirenSync(NetworkWriter writer, PoliceSirenSync.SyncSiren value) {
            writer.Write(value.instanceId);
            writer.Write(value.lightOn);
            writer.Write(value.side);
        }

        public static TrafficVehicleLightSync.SyncTrafficVehicleLights
            _ReadSyncTrafficVehicleLights_TrafficVehicleLightSync(NetworkReader reader) {
            // Five floats and then one bool, in the order used by
            // _WriteSyncTrafficVehicleLights_TrafficVehicleLightSync. If two float fields were
            // swapped in only one method, their values would be silently exchanged, because
            // nothing on the wire identifies a field.
            return new TrafficVehicleLightSync.SyncTrafficVehicleLights {
                PositionLights = reader.ReadSingle(),
                BrakeLights = reader.ReadSingle(),
                LeftBlinkerLights = reader.ReadSingle(),
                RightBlinkerLights = reader.ReadSingle(),
                EmergencyLights = reader.ReadSingle(),
                spotLightStatus = reader.ReadBoolean()
            };
        }

        public static void _WriteSyncTrafficVehicleLights_TrafficVehicleLightSync(NetworkWriter writer,
            TrafficVehicleLightSync.SyncTrafficVehicleLights value) {
            writer.Write(value.PositionLights);
            writer.Write(value.BrakeLights);
            writer.Write(value.LeftBlinkerLights);
            writer.Write(value.RightBlinkerLights);
            writer.Write(value.EmergencyLights);
            writer.Write(value.spotLightStatus);
        }

        public static VehicleGlassSync.SyncGlass _ReadSyncGlass_VehicleGlassSync(NetworkReader reader) {
            // Twenty-one fields are read: twenty floats plus mudColor, which sits between
            // wiperRange and wiperPosition. _WriteSyncGlass_VehicleGlassSync writes the color at
            // that same position.
            return new VehicleGlassSync.SyncGlass {
                brokenValue = reader.ReadSingle(),
                mudValue = reader.ReadSingle(),
                shotValue = reader.ReadSingle(),
                rainRefractionIntensity = reader.ReadSingle(),
                staticRainIntensity = reader.ReadSingle(),
                rainDropIntensity = reader.ReadSingle(),
                customBrokenValue = reader.ReadSingle(),
                timeSpeed = reader.ReadSingle(),
                distortion = reader.ReadSingle(),
                dynamicDropsGrid = reader.ReadSingle(),
                dynamicDropSize = reader.ReadSingle(),
                vaho = reader.ReadSingle(),
                staticDropsGrid = reader.ReadSingle(),
                staticDropsSize = reader.ReadSingle(),
                blur = reader.ReadSingle(),
                speedBlur = reader.ReadSingle(),
                wiperRange = reader.ReadSingle(),
                mudColor = reader.ReadColor(),
                wiperPosition = reader.ReadSingle(),
                wiperIntensityForward = reader.ReadSingle(),
                wiperIntensityReverse = reader.ReadSingle()
            };
        }

        public static void _WriteSyncGlass_VehicleGlassSync(NetworkWriter writer, VehicleGlassSync.SyncGlass value) {
            writer.Write(value.brokenValue);
            writer.Write(value.mudValue);
            writer.Write(value.shotValue);
            writer.Write(value.rainRefractionIntensity);
            writer.Write(value.staticRainIntensity);
            writer.Write(value.rainDropIntensity);
            writer.Write(value.customBrokenValue);
            writer.Write(value.timeSpeed);
            writer.Write(value.distortion);
            writer.Write(value.dynamicDropsGrid);
            writer.Write(value.dynamicDropSize);
            writer.Write(value.vaho);
            writer.Write(value.staticDropsGrid);
            writer.Write(value.staticDropsSize);
            writer.Write(value.blur);
            writer.Write(value.speedBlur);
            writer.Write(value.wiperRange);
            // The color is written mid-sequence, at the point where
            // _ReadSyncGlass_VehicleGlassSync calls ReadColor.
            writer.Write(value.mudColor);
            writer.Write(value.wiperPosition);
            writer.Write(value.wiperIntensityForward);
            writer.Write(value.wiperIntensityReverse);
        }

        public static VehicleLightsSync.SyncLights _ReadSyncLights_VehicleLightsSync(NetworkReader reader) {
            // A network id followed by fourteen bools, in the same order as
            // _WriteSyncLights_VehicleLightsSync.
            return new VehicleLightsSync.SyncLights {
                instanceId = reader.ReadNetworkId(),
                PositionLights = reader.ReadBoolean(),
                BeamLights = reader.ReadBoolean(),
                FullBeamLights = reader.ReadBoolean(),
                RearFogLights = reader.ReadBoolean(),
                FrontFogLights = reader.ReadBoolean(),
                LeftBlinkerLights = reader.ReadBoolean(),
                RightBlinkerLights = reader.ReadBoolean(),
                RearGearLights = reader.ReadBoolean(),
                BrakeLights = reader.ReadBoolean(),
                RearEmergencyLights = reader.ReadBoolean(),
                RotatingLights = reader.ReadBoolean(),
                WarningLights = reader.ReadBoolean(),
                FrontWorkLights = reader.ReadBoolean(),
                BackWorkLights = reader.ReadBoolean()
            };
        }

        public static void _WriteSyncLights_VehicleLightsSync(NetworkWriter writer, VehicleLightsSync.SyncLights value) {
            writer.Write(value.instanceId);
            writer.Write(value.PositionLights);
            writer.Write(value.BeamLights);
            writer.Write(value.FullBeamLights);
            writer.Write(value.RearFogLights);
            writer.Write(value.FrontFogLights);
            writer.Write(value.LeftBlinkerLights);
            writer.Write(value.RightBlinkerLights);
            writer.Write(value.RearGearLights);
            writer.Write(value.BrakeLights);
            writer.Write(value.RearEmergencyLights);
            writer.Write(value.RotatingLights);
            writer.Write(value.WarningLights);
            writer.Write(value.FrontWorkLights);
            writer.Write(value.BackWorkLights);
        }

        public static bool[] _ReadArrayBoolean_None(NetworkReader reader) {
            // The length prefix is an unsigned 16-bit count, from 0 to 65535. A count of zero
            // returns an empty array rather than null. The writers below also send zero for a null
            // array, so a reader never gets null back.
            int num = reader.ReadUInt16();
            if (num == 0) {
                return new bool[0];
            }

            bool[] array = new bool[num];
            for (int i = 0; i < num; i++) {
                // Assigns through a reference to the element, which has the same effect as
                // array[i] = reader.ReadBoolean().
                ref bool ptr = ref array[i];
                ptr = reader.ReadBoolean();
            }

            return array;
        }

        public static void _WriteArrayBoolean_None(NetworkWriter writer, bool[] value) {
            // A null array is sent as count 0, so it arrives as an empty array and not as null.
            if (value == null) {
                writer.Write((ushort)0);
                return;
            }

            // The count goes first, then one bool per element, which is the layout
            // _ReadArrayBoolean_None expects.
            ushort num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1) {
                writer.Write(value[num2]);
            }
        }

        /// <summary>
        /// Writes the same bytes as _WriteArrayBoolean_None, so output from either method can be
        /// read by _ReadArrayBoolean_None.
        /// </summary>
        public static void WriteBooleanArray(NetworkWriter writer, bool[] value) {
            if (value == null) {
                writer.Write((ushort)0);
                return;
            }

            ushort num = (ushort)value.Length;
            writer.Write(num);
            for (ushort num2 = 0; num2 < value.Length; num2 += 1) {
                writer.Write(value[num2]);
            }
        }

        /// <summary>
        /// stateNameHash travels in packed uint32 form. The int is cast to uint when written and
        /// back to int when read, so a negative hash keeps its bits. For example, -1 is sent as
        /// 4294967295 and becomes -1 again.
        /// </summary>
        public static VehicleWiperSync.WiperStatus _ReadWiperStatus_VehicleWiperSync(NetworkReader reader) {
            return new VehicleWiperSync.WiperStatus {
                speed = reader.ReadSingle(),
                normalizedTime = reader.ReadSingle(),
                stateNameHash = (int)reader.ReadPackedUInt32()
            };
        }

        public static void _WriteWiperStatus_VehicleWiperSync(NetworkWriter writer, VehicleWiperSync.WiperStatus value) {
            writer.Write(value.speed);
            writer.Write(value.normalizedTime);
            writer.WritePackedUInt32((uint)value.stateNameHash);
        }

        /// <summary>
        /// Same layout as _ReadWiperStatus_VehicleWiperSync, but for the separate
        /// WipersSync.WiperStatus type, which needs its own pair of methods.
        /// </summary>
        public static WipersSync.WiperStatus _ReadWiperStatus_WipersSync(NetworkReader reader) {
            return new WipersSync.WiperStatus {
                speed = reader.ReadSingle(),
                normalizedTime = reader.ReadSingle(),
                stateNameHash = (int)reader.ReadPackedUInt32()
            };
        }

        /// <summary>
        /// Must keep the field order speed, normalizedTime, stateNameHash, which
        /// _ReadWiperStatus_WipersSync reads back.
        /// </summary>
        public static void _WriteWiperStatus_WipersSync(NetworkWriter writer, WipersSync.WiperStatus value) {
            writer.Write(value.speed);
            writer.Write(value.normalizedTime);
            writer.WritePackedUInt32((uint)value.stateNameHash);
        }
    }
}
