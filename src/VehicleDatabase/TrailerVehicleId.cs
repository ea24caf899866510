/*
 * Gives each trailer, dolly and semi-trailer model a fixed Int32 number as a public constant. The
 * 46 values run from 2 to 149 and each is used once here. They fill the gaps in MotorVehicleId,
 * except 40, 41 and 42, which that class also uses for other models.
 */
using System;

namespace VehicleDatabase
{
    /// <summary>
    /// Members are const, so an assembly that references them keeps the number from its last build.
    /// </summary>
    public static class TrailerVehicleId
    {
        public const Int32 BoxTrailer_3_Axis = 2;
        public const Int32 Flatbed_Trailer = 9;
        public const Int32 Articuled_Bus_Trailer = 6;
        public const Int32 BiArticulated_Middle = 11;
        public const Int32 BiArticulated_Rear = 12;
        public const Int32 Kenworth_Doly_RoadTrain = 30;
        public const Int32 Cargo_Tanker = 3;
        public const Int32 Actros_Trailer_RoadTrain = 40;
        public const Int32 Bus_Trailer = 41;
        public const Int32 BTrain_2_axis_SemiTrailer = 47;
        public const Int32 Dump_2_axis_trailer = 46;
        public const Int32 Axor_Dolly_RoadTrain = 56;
        public const Int32 Dump_3_axis_trailer = 43;
        public const Int32 Dry_Van_2_axis_SemiTrailer = 48;
        public const Int32 Dry_Van_2_axis_Long_SemiTrailer_Back = 55;
        public const Int32 Dry_Van_3_axis_SemiTrailer = 52;
        public const Int32 Actros_Dolly_RoadTrain = 39;
        public const Int32 Torronix_FH_Trailer = 58;
        public const Int32 BTrain_3_axis_SemiTrailer = 51;
        public const Int32 Dry_Van_2_axis_Long_SemiTrailer_Head = 54;
        public const Int32 BTrain_2_axis_SemiTrailer_forestal = 60;
        public const Int32 Dry_Van_2_axis_SemiTrailer_forestal = 61;
        public const Int32 Van_Kenworth_RoadTrain = 29;
        public const Int32 Cargo_Scania_Tanker = 63;
        public const Int32 Cargo_van_Tanker = 66;
        public const Int32 Kenworth_T880_Trailer = 69;
        public const Int32 Dolly_Type_H_ = 85;
        public const Int32 Lowloader_trailer = 42;
        public const Int32 Kenworth_T880_Back_Trailer = 86;
        public const Int32 Kenworth_T880_3_axis_Trailer = 88;
        public const Int32 Global_Spedition_tanker = 91;
        public const Int32 Freightliner_Cargo_Tanker = 67;
        /// <summary>
        /// Each pair named with Head and Back takes two consecutive numbers, with Head the lower,
        /// as 95 and 96 here; the long dry van pair, 54 and 55, follows the same rule although Back
        /// is listed first.
        /// </summary>
        public const Int32 BoxTrailer_2_Axis_Head = 95;
        public const Int32 BoxTrailer_2_Axis_Back = 96;
        public const Int32 International_Prostar_Trailer_Head = 97;
        public const Int32 International_Prostar_Trailer_Back = 98;
        public const Int32 BoxTrailer_Pelbetra_2_Axis_Head = 110;
        public const Int32 BoxTrailer_Pelbetra_2_Axis_Back = 111;
        public const Int32 Hopper_trailer_Head = 116;
        public const Int32 Hopper_trailer_Back = 117;
        public const Int32 Carrier_trailer_Freightliner_Cascadia = 123;
        public const Int32 Freightliner_Cargo_Tanker_Back = 130;
        public const Int32 Trailer_Iveco_EuroTrakker_art = 138;
        public const Int32 Trailer_1_Axis = 140;
        public const Int32 Trailer_Semi_1_Axle_Head = 148;
        /// <summary>
        /// 149 is the highest value here, and together with 148 it completes the numbers from 0 to
        /// 150 that MotorVehicleId leaves free.
        /// </summary>
        public const Int32 Trailer_Semi_1_Axle_Back = 149;
    }
}
