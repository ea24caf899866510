/*
 * Replay record of the user vehicle's glass effects: three on/off flags, a set of rain, drop, blur
 * and wiper values, and a mud color. Write and Read stream the fields in one fixed order with no
 * tags or lengths, so the full constructor's parameter order and both methods have to stay
 * aligned. Adding a field to only one of them shifts every later value. Equals compares the values
 * one by one and returns false at the first difference.
 */
using UnityEngine;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayUserVehicleGlassData : ReplayBaseData
    {

        //Glass Effects
        public bool Broken;
        public bool Mud;
        public bool Shot;

        //RainDrop Area
        public float RainRefractionIntensity;
        public float StaticRainIntensity;
        public float RainDropIntensity;
        public float WindshieldIntensity;

        //Drop Line
        public float TimeSpeed;
        public float Distortion;
        public float DynamicDropsGrid;
        public float DynamicDropSize;

        //Velo
        public float Vaho;

        //Drop
        public float StaticDropsGrid;
        public float StaticDropsSize;

        //Blur Area
        public float Blur;
        public float SpeedBlur;

        //Wiper Area
        public float WiperRange;
        /// <summary>
        /// Unlike the other fields, it is serialized through BinaryStreamUtils in both directions,
        /// and Equals compares it with Unity's Color operator.
        /// </summary>
        public Color MudColor;
        public float WiperPosition;
        public float WiperIntensityForward;
        public float WiperIntensityReverse;

        /// <summary>
        /// Leaves every field at its default (false, 0, an all-zero color); Read then overwrites
        /// all of them.
        /// </summary>
        public ReplayUserVehicleGlassData()
            : base()
        {
        }

        /// <summary>
        /// Arguments are positional and all but four are float, so swapping two float arguments
        /// compiles and silently stores values in the wrong fields; keep this order matched to Read
        /// and Write.
        /// </summary>
        public ReplayUserVehicleGlassData(
                                    bool broken,
                                    bool mud,
                                    bool shot,
                                    float rainRefractionIntensity,
                                    float staticRainIntensity,
                                    float rainDropIntensity,
                                    float windshieldIntensity,
                                    float timeSpeed,
                                    float distortion,
                                    float dynamicDropGrid,
                                    float dynamicDropSize,
                                    float vaho,
                                    float staticDropsGrid,
                                    float staticDropsSize,
                                    float blur,
                                    float speedBlur,
                                    float wiperRange,
                                    Color mudColor,
                                    float wiperPosition,
                                    float wiperIntensityForward,
                                    float wiperIntensityReverse)
        {
            Broken = broken;
            Mud = mud;
            Shot = shot;
            RainRefractionIntensity = rainRefractionIntensity;
            StaticRainIntensity = staticRainIntensity;
            RainDropIntensity = rainDropIntensity;
            WindshieldIntensity = windshieldIntensity;
            TimeSpeed = timeSpeed;
            Distortion = distortion;
            DynamicDropsGrid = dynamicDropGrid;
            DynamicDropSize = dynamicDropSize;
            Vaho = vaho;
            StaticDropsGrid = staticDropsGrid;
            StaticDropsSize = staticDropsSize;
            Blur = blur;
            SpeedBlur = speedBlur;
            WiperRange = wiperRange;
            MudColor = mudColor;
            WiperPosition = wiperPosition;
            WiperIntensityForward = wiperIntensityForward;
            WiperIntensityReverse = wiperIntensityReverse;
        }

        /// <summary>
        /// Must consume values in exactly the order Write produced them: three bools, fourteen
        /// floats, the mud color, then three more floats. A stream written in another order yields
        /// shifted values.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            // BinaryWriter stores each bool as one byte, which ReadBoolean reads back here.
            Broken = reader.ReadBoolean();
            Mud = reader.ReadBoolean();
            Shot = reader.ReadBoolean();
            // Floats come back through BinaryStreamUtils.ReadFloat although Write uses
            // BinaryWriter.Write(float), so the helper has to read the same four-byte form.
            RainRefractionIntensity = BinaryStreamUtils.ReadFloat(reader);
            StaticRainIntensity = BinaryStreamUtils.ReadFloat(reader);
            RainDropIntensity = BinaryStreamUtils.ReadFloat(reader);
            WindshieldIntensity = BinaryStreamUtils.ReadFloat(reader);
            TimeSpeed = BinaryStreamUtils.ReadFloat(reader);
            Distortion = BinaryStreamUtils.ReadFloat(reader);
            DynamicDropsGrid = BinaryStreamUtils.ReadFloat(reader);
            DynamicDropSize = BinaryStreamUtils.ReadFloat(reader);
            Vaho = BinaryStreamUtils.ReadFloat(reader);
            StaticDropsGrid = BinaryStreamUtils.ReadFloat(reader);
            StaticDropsSize = BinaryStreamUtils.ReadFloat(reader);
            Blur = BinaryStreamUtils.ReadFloat(reader);
            SpeedBlur = BinaryStreamUtils.ReadFloat(reader);
            WiperRange = BinaryStreamUtils.ReadFloat(reader);
            // Pairs with BinaryStreamUtils.Write for the color; that helper sets the color's byte
            // layout.
            MudColor = BinaryStreamUtils.ReadColor(reader);
            WiperPosition = BinaryStreamUtils.ReadFloat(reader);
            WiperIntensityForward = BinaryStreamUtils.ReadFloat(reader);
            WiperIntensityReverse = BinaryStreamUtils.ReadFloat(reader);

        }

        /// <summary>
        /// Emits 3 one-byte bools and 17 four-byte floats, 71 bytes, plus whatever the color helper
        /// writes.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Broken);
            writer.Write(Mud);
            writer.Write(Shot);
            writer.Write(RainRefractionIntensity);
            writer.Write(StaticRainIntensity);
            writer.Write(RainDropIntensity);
            writer.Write(WindshieldIntensity);
            writer.Write(TimeSpeed);
            writer.Write(Distortion);
            writer.Write(DynamicDropsGrid);
            writer.Write(DynamicDropSize);
            writer.Write(Vaho);
            writer.Write(StaticDropsGrid);
            writer.Write(StaticDropsSize);
            writer.Write(Blur);
            writer.Write(SpeedBlur);
            writer.Write(WiperRange);
            // The color is the only field that BinaryWriter does not write directly, so Read must
            // call the matching ReadColor at the same position.
            BinaryStreamUtils.Write(writer, MudColor);
            writer.Write(WiperPosition);
            writer.Write(WiperIntensityForward);
            writer.Write(WiperIntensityReverse);

        }

        /// <summary>
        /// The as cast makes null and objects of other types unequal; instances of a derived type
        /// still pass and are compared on these fields only.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayUserVehicleGlassData typedObj = obj as ReplayUserVehicleGlassData;
            if (typedObj == null)
                return false;
            if (typedObj.Broken != Broken)
                return false;
            if (typedObj.Mud != Mud)
                return false;
            if (typedObj.Shot != Shot)
                return false;
            // Float fields use exact comparison, so 0.5f and 0.50001f differ; values that went
            // through Write and Read compare equal only if the float helpers keep every bit.
            if (typedObj.RainRefractionIntensity != RainRefractionIntensity)
                return false;
            if (typedObj.StaticRainIntensity != StaticRainIntensity)
                return false;
            if (typedObj.RainDropIntensity != RainDropIntensity)
                return false;
            if (typedObj.WindshieldIntensity != WindshieldIntensity)
                return false;
            if (typedObj.TimeSpeed != TimeSpeed)
                return false;
            if (typedObj.Distortion != Distortion)
                return false;
            if (typedObj.DynamicDropsGrid != DynamicDropsGrid)
                return false;
            if (typedObj.DynamicDropSize != DynamicDropSize)
                return false;
            if (typedObj.StaticDropsGrid != StaticDropsGrid)
                return false;
            if (typedObj.StaticDropsSize != StaticDropsSize)
                return false;
            if (typedObj.Blur != Blur)
                return false;
            if (typedObj.SpeedBlur != SpeedBlur)
                return false;
            if (typedObj.WiperRange != WiperRange)
                return false;
            // Unity's Color inequality goes through a Vector4 comparison that treats very close
            // colors as equal, so this check is looser than the exact float checks.
            if (typedObj.MudColor != MudColor)
                return false;
            if (typedObj.WiperPosition != WiperPosition)
                return false;
            if (typedObj.WiperIntensityForward != WiperIntensityForward)
                return false;
            if (typedObj.WiperIntensityReverse != WiperIntensityReverse)
                return false;

            // Reached only when all the compared fields match.
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }

    }
}
