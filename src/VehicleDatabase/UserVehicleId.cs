/*
 * Numbers vehicle setups with Int32 constants; the names range from single cars and machines to
 * tractors with one or more trailers. The 143 values cover every number from 0 to 142 exactly once
 * and are not listed in numeric order, so the next unused value is 143. This numbering is separate
 * from MotorVehicleId: a name found in both often has a different number here, so values from the
 * two classes cannot stand in for one another.
 */
using System;

namespace VehicleDatabase
{
    /// <summary>
    /// Being const, each value is copied into callers at build time, so an assembly built against
    /// an older value keeps that value until it is rebuilt.
    /// </summary>
    public static class UserVehicleId
    {
        /// <summary>
        /// Error takes 0, the default of an Int32, so a field of this kind that is never assigned
        /// reads as Error rather than as a vehicle.
        /// </summary>
        public const Int32 Error = 0;
        public const Int32 Mercedes_Actros_2046S_art_3_axes = 1;
        public const Int32 Truck_Scania_R440 = 16;
        public const Int32 Scania_P310_Rigid_6X2_4_steering_wheels = 3;
        public const Int32 Articulated_Urban_Bus = 6;
        public const Int32 Biarticulated_Bus = 11;
        public const Int32 Flatbed_Truck = 7;
        public const Int32 RoadTrain = 8;
        public const Int32 Minibus_Volare_W6 = 13;
        public const Int32 Truck_with_Tanker = 2;
        public const Int32 VW_Golf = 32;
        public const Int32 Ralleria_YBR_125 = 17;
        public const Int32 Ralleria_FZ07 = 52;
        public const Int32 Ralleria_NMAX160 = 61;
        public const Int32 IxberiaWA900 = 20;
        public const Int32 Snow_Plough = 19;
        public const Int32 IxberiaHD985 = 22;
        public const Int32 Tourismo_Bus = 12;
        public const Int32 Still_FM_X_20 = 24;
        public const Int32 Truck_Kenworth_with_trailer = 14;
        public const Int32 Pickup_4x4 = 25;
        public const Int32 RoadTrain_kenworth = 26;
        /// <summary>
        /// Kenworth_10 is 42 and Kenworth_Head_10 further down is 50; names that differ by one word
        /// are separate entries with unrelated numbers.
        /// </summary>
        public const Int32 Kenworth_10 = 42;
        public const Int32 Minibus = 10;
        public const Int32 Amarok = 29;
        public const Int32 Selrozo_8FG = 23;
        public const Int32 Long_distance_bus_trailer = 31;
        public const Int32 Rigid_Truck_Torronix_Style = 4;
        public const Int32 MercedesBenz_Atego_3030 = 33;
        /// <summary>
        /// The three Atron_1635 setups take 34, 35 and 39, because 36 to 38 belong to Torronix_FH,
        /// Scania_440_with_2_trailers and MAN_TGX_29480_with_2_trailers.
        /// </summary>
        public const Int32 MercedesBenz_Atron_1635_with_lowloader = 34;
        public const Int32 MercedesBenz_Atron_1635_with_3_axis_dump = 35;
        public const Int32 MercedesBenz_Atron_1635_with_2_axis_dump = 39;
        public const Int32 Torronix_FH = 36;
        public const Int32 MAN_TGX_29480_with_2_trailers = 38;
        public const Int32 MercedesBenz_Axor_3344 = 40;
        public const Int32 IxberiaPC3000 = 21;
        public const Int32 Scania_440_with_2_trailers = 37;
        public const Int32 MercedesBenz_Accelo_815 = 41;
        public const Int32 Torronix_FH_vehicle_carrier = 43;
        public const Int32 MercedesBenz_Axor_3344_forestal = 44;
        public const Int32 Chevrolet = 15;
        public const Int32 Scania_with_Tanker = 45;
        public const Int32 Freightliner = 46;
        public const Int32 Freightliner_RoadTrain = 48;
        public const Int32 Freightliner_Tanker = 47;
        public const Int32 Kenworth_Head_10 = 50;
        /// <summary>
        /// Urban_Bus is 4 in MotorVehicleId but 5 here, and VW_Golf is 42 there but 32 here, while
        /// Flatbed_Truck and Minibus happen to have the same values, 7 and 10, in both.
        /// </summary>
        public const Int32 Urban_Bus = 5;
        public const Int32 Police_Ford_Interceptor = 49;
        public const Int32 Pickup_F150 = 51;
        public const Int32 Flatbed_Articulated_Truck = 9;
        public const Int32 Kenworth_T370 = 53;
        public const Int32 Kenworth_T880_Full = 54;
        public const Int32 International_Prostar = 55;
        public const Int32 International_Day_Prostar = 56;
        public const Int32 Selrozo8FG_AGX = 57;
        /// <summary>
        /// This electric variant is 133 although it sits among entries 57 to 60, so the highest
        /// value cannot be found by reading the last lines.
        /// </summary>
        public const Int32 Selrozo8FGElectric_AGX = 133;
        public const Int32 StillFMX20_AGX = 59;
        public const Int32 Selrozo8FG_PI = 60;
        public const Int32 Snow_Pusher = 18;
        public const Int32 Ford_Mondeo = 62;
        public const Int32 Ford_Taurus = 63;
        public const Int32 Fiat_500 = 64;
        public const Int32 Renault_Clio = 65;
        public const Int32 Minibus_International_Zafiro = 66;
        public const Int32 Freightliner_M2_33K = 67;
        public const Int32 Isuzu_Elf_400 = 68;
        public const Int32 Isuzu_Elf_500 = 69;
        public const Int32 Hino_500 = 70;
        public const Int32 Isuzu_Forward_1100 = 72;
        public const Int32 Kenworth_T800_Full = 73;
        public const Int32 Kenworth_T880 = 74;
        public const Int32 Kenworth_T800 = 75;
        public const Int32 DAF_XF_106 = 76;
        public const Int32 Citroen_C4_Picasso = 77;
        public const Int32 Freightliner_M2_Tank = 78;
        public const Int32 Freightliner_M2_Tank_10 = 79;
        public const Int32 Freightliner_Cascadia_RoadTrain = 80;
        public const Int32 International_Prostar_RoadTrain = 81;
        /// <summary>
        /// Accented identifiers are valid C# names and must be written with exactly the same
        /// characters wherever they are used.
        /// </summary>
        public const Int32 Vehículo_Táctico_Ligero_Multirrol_VTLM = 82;
        public const Int32 Vehículo_Blindado_Tipo_Pelotón_RG31 = 83;
        public const Int32 CAT_D11 = 30;
        public const Int32 CAT_120_Motograder = 119;
        public const Int32 JCB_409B = 28;
        public const Int32 JCB_220X = 98;
        public const Int32 JCB_3CX = 27;
        public const Int32 Hitachi_EX5500 = 84;
        public const Int32 Hitachi_EX2600 = 86;
        public const Int32 Hitachi_EX1900 = 87;
        public const Int32 Hitachi_EX1200 = 88;
        public const Int32 Hitachi_EH5000 = 89;
        public const Int32 Hitachi_EH3500 = 91;
        public const Int32 Ixberia_980E = 126;
        public const Int32 Caterpillar_798AC = 125;
        public const Int32 Isuzu_Forward_800 = 71;
        public const Int32 Hino_300 = 93;
        /// <summary>
        /// Entries 94 to 97 give each tractor's art and biart 2-axes setups consecutive numbers,
        /// with art first.
        /// </summary>
        public const Int32 Mercedes_Actros_2046S_art_2_axes = 94;
        public const Int32 Mercedes_Actros_2046S_biart_2_axes = 95;
        public const Int32 Scania_440_art_2_axes = 96;
        public const Int32 Scania_440_biart_2_axes = 97;
        public const Int32 Freightliner_FL_360_715 = 100;
        public const Int32 Kenworth_T800_mixer = 101;
        public const Int32 Freightliner_Cascadia_art_hopper = 102;
        public const Int32 International_Prostar_art_hopper = 103;
        /// <summary>
        /// 105 is listed before 104, another place where list order and numeric order differ.
        /// </summary>
        public const Int32 Kenworth_T880_biart_hopper = 105;
        public const Int32 Freightliner_M2_106_2_axes = 104;
        public const Int32 Dodge_Charger = 106;
        public const Int32 Freightliner_M2_106_3_axes = 107;
        public const Int32 Freightliner_Cascadia_CR_portavehiculos = 108;
        public const Int32 Mercedes_Actros_2646_biart_2_axes = 109;
        public const Int32 Mercedes_Actros_2645_biart_2_axes = 110;
        public const Int32 Kenworth_T600_biart_2_axes = 111;
        public const Int32 Kenworth_T660_biart_2_axes = 112;
        public const Int32 Kenworth_T800_Full_trailer_2_axes = 113;
        public const Int32 Freightliner_Cascadia_CR_portavehiculos_18 = 114;
        public const Int32 Freightliner_Cascadia_art_hopper_18 = 115;
        public const Int32 MAN_TGX_29480_biart_with_dolly = 116;
        public const Int32 FennorioETV216_AGX = 58;
        public const Int32 CrownRR5700_AGX = 134;
        public const Int32 CAT_246 = 99;
        public const Int32 Volkswagen_Constellation_17280 = 120;
        public const Int32 International_Day_Prostar_biart = 121;
        public const Int32 Scania_P310_Rigid_6X2_2_steering_wheels = 122;
        public const Int32 Chevrolet_Tahoe_10 = 123;
        public const Int32 Freightliner_Cascadia_art_caja = 124;
        public const Int32 Hitachi_EX3600 = 85;
        public const Int32 Hitachi_EH4000 = 90;
        public const Int32 Torronix_VNL_760_articulado = 92;
        public const Int32 Renault_Kangoo_Etech = 127;
        public const Int32 Iveco_EuroTrakker_art = 128;
        public const Int32 Chevrolet_Tahoe_6 = 129;
        public const Int32 Isuzu_Elf_100 = 130;
        public const Int32 Nissan_NP300 = 131;
        public const Int32 Sitrak_C7H_Mixer = 132;
        public const Int32 Selrozo8FGDouble_AGX = 117;
        public const Int32 City_Star_5 = 118;
        /// <summary>
        /// The coke-trailer pair takes 135 for art and 136 for biart, but the 2_axes_trailer pair
        /// below reverses this, with 138 for art and 137 for biart, so a value cannot be worked out
        /// from its partner.
        /// </summary>
        public const Int32 International_LT_art_coke_trailer = 135;
        public const Int32 International_LT_biart_coke_trailers = 136;
        public const Int32 International_LT_art_2_axes_trailer = 138;
        public const Int32 International_LT_biart_2_axes_trailer = 137;
        public const Int32 International_HV607_art = 139;
        public const Int32 International_HV607_biart = 140;
        public const Int32 Freightliner_Cascadia_art_caja_18 = 141;
        /// <summary>
        /// 142 is the highest value, so with Error at 0 the class covers 0 to 142 with no gaps.
        /// </summary>
        public const Int32 International_HV607_Tanker = 142;
    }
}
