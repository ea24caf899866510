/*
 * Gives each motorised vehicle model a fixed Int32 number as a public constant, so callers can
 * write a name instead of a bare value. The 108 constants are grouped loosely by model family
 * rather than by value. Their values run from 0 to 150 with gaps, and each is used once within
 * this class. Every gap is a value of TrailerVehicleId, and 40, 41 and 42 appear in both classes,
 * so a number identifies a model only together with the class it came from.
 */
using System;

namespace VehicleDatabase
{
    /// <summary>
    /// The members are const, so any other assembly that uses them embeds the number when it is
    /// built, and a changed value here only reaches that assembly once it is rebuilt.
    /// </summary>
    public static class MotorVehicleId
    {
        /// <summary>
        /// This model takes 0, the default value of an Int32, so a variable meant to hold one of
        /// these numbers that is never assigned reads as this model rather than as no model.
        /// </summary>
        public const Int32 Mercedes_Actros_2046S_LS = 0;
        public const Int32 Flatbed_Truck = 7;
        public const Int32 Snow_Pusher = 24;
        public const Int32 Snow_Plough = 25;
        public const Int32 Articuled_Urban_Bus = 5;
        public const Int32 Minibus_Volare_W6 = 14;
        public const Int32 Chevrolet = 18;
        public const Int32 IxberiaWA900 = 21;
        public const Int32 IxberiaPC3000 = 22;
        public const Int32 IxberiaHD985 = 23;
        public const Int32 Tourismo_Bus = 13;
        public const Int32 Urban_Bus = 4;
        public const Int32 Pickup_4x4 = 27;
        public const Int32 Amarok = 34;
        public const Int32 Minibus = 10;
        public const Int32 Biarticuled_Urban_Bus = 36;
        public const Int32 Kenworth_T680 = 17;
        public const Int32 Kenworth_T680_10 = 57;
        /// <summary>
        /// The 4_steering_wheels variant is 1 and the 2_steering_wheels variant further down is
        /// 132, so related models do not get neighbouring numbers and a value cannot be guessed
        /// from an entry beside it.
        /// </summary>
        public const Int32 Scania_P310_Rigid_6X2_4_steering_wheels = 1;
        public const Int32 Ralleria_FZ07 = 16;
        public const Int32 Ralleria_NMAX_160 = 74;
        public const Int32 MercedesBenz_Accelo_815 = 44;
        public const Int32 Scania_G440 = 49;
        public const Int32 MAN_TGX_29480 = 50;
        public const Int32 MercedesBenz_Axor_3344 = 53;
        public const Int32 Actros_RoadTrain = 37;
        public const Int32 MercedesBenz_Atron_1635 = 41;
        public const Int32 Torronix_FH_Articuled = 59;
        public const Int32 Selrozo_8FG = 26;
        public const Int32 Torronix_FH_Rigid = 62;
        public const Int32 Freightliner_DD15 = 64;
        public const Int32 Freightliner_DD16 = 65;
        public const Int32 VW_Golf = 42;
        public const Int32 Police_Ford_Interceptor = 8;
        public const Int32 Police_Pickup_F150 = 15;
        public const Int32 Torronix_FH = 45;
        public const Int32 Ralleria_YBR_125 = 20;
        public const Int32 Kenworth_T370 = 19;
        public const Int32 Kenworth_T880 = 33;
        public const Int32 International_Prostar = 38;
        public const Int32 International_Day_Prostar = 68;
        public const Int32 Selrozo8FG_AGX = 70;
        /// <summary>
        /// The list follows model family, not value, so this electric variant is 144 while the
        /// entries around it take 70, 72 and 145.
        /// </summary>
        public const Int32 Selrozo8FGElectric_AGX = 144;
        public const Int32 FennorioETV216_AGX = 72;
        public const Int32 CrownRR5700_AGX = 145;
        public const Int32 MercedesBenz_Atego_3030 = 40;
        public const Int32 Ford_Mondeo = 75;
        public const Int32 Ford_Taurus = 76;
        public const Int32 Fiat_500 = 77;
        public const Int32 Renault_Clio = 78;
        public const Int32 Minibus_International_Zafiro = 79;
        public const Int32 Freightliner_M2_33K = 80;
        public const Int32 Isuzu_Forward_1100 = 81;
        public const Int32 Isuzu_Forward_800 = 82;
        public const Int32 Isuzu_Elf_500 = 83;
        public const Int32 Hino_500 = 84;
        public const Int32 Kenworth_T800 = 87;
        public const Int32 Citroen_C4_Picasso = 90;
        public const Int32 Freightliner_M2_Tank = 92;
        public const Int32 Freightliner_M2_Tank_10 = 93;
        public const Int32 Freightliner_Cascadia_DD15 = 94;
        /// <summary>
        /// Identifiers with accented letters are valid C# names, and code that refers to them must
        /// use the same characters, because an unaccented spelling is a different identifier.
        /// </summary>
        public const Int32 Vehículo_Táctico_Ligero_Multirrol_VTLM = 99;
        public const Int32 Vehículo_Blindado_Tipo_Pelotón_RG31 = 100;
        public const Int32 Cat_D11 = 35;
        public const Int32 CAT_120 = 128;
        public const Int32 JCB_3CX = 31;
        public const Int32 JCB_409B = 32;
        public const Int32 Hitachi_EX5500 = 28;
        public const Int32 Hitachi_EX3600 = 101;
        public const Int32 Hitachi_EX2600 = 102;
        public const Int32 Hitachi_EX1900 = 103;
        public const Int32 Hitachi_EX1200 = 104;
        public const Int32 Hitachi_EH5000 = 105;
        public const Int32 Hitachi_EH4000 = 106;
        public const Int32 Hitachi_EH3500 = 107;
        public const Int32 Ixberia_980E = 134;
        public const Int32 Caterpillar_798AC = 135;
        public const Int32 Hino_300_modelo_716 = 109;
        public const Int32 JCB_220X = 112;
        public const Int32 Freightliner_FL_360_715 = 114;
        public const Int32 DAF_XF_106_SC = 89;
        public const Int32 Kenworth_T800_mixer = 115;
        public const Int32 Freightliner_M2_106_2_axes = 118;
        public const Int32 Dodge_Charger = 119;
        public const Int32 Freightliner_M2_106_3_axes = 120;
        public const Int32 Freightliner_Cascadia_DD15_portavehiculos = 121;
        public const Int32 Mercedes_Actros_2646 = 122;
        public const Int32 Freightliner_Cascadia_DD15_18 = 124;
        public const Int32 Freightliner_Cascadia_DD15_portavehiculos_18 = 125;
        public const Int32 StillFMX20_AGX = 71;
        public const Int32 City_Star_5 = 127;
        public const Int32 CAT_246 = 113;
        public const Int32 Volkswagen_Constellation_17280 = 129;
        public const Int32 Mercedes_Actros_2645 = 131;
        public const Int32 Scania_P310_Rigid_6X2_2_steering_wheels = 132;
        public const Int32 Chevrolet_Tahoe_10 = 133;
        public const Int32 Torronix_VNL_760_articulado = 108;
        public const Int32 Renault_Kangoo_ETech = 136;
        public const Int32 Iveco_EuroTrakker_art = 137;
        public const Int32 Chevrolet_Tahoe_6 = 139;
        public const Int32 Isuzu_Elf_100 = 141;
        public const Int32 Nissan_NP300 = 142;
        public const Int32 Sitrak_C7H_Mixer = 143;
        public const Int32 Selrozo8FGDouble_AGX = 126;
        public const Int32 Selrozo8FG_PI = 73;
        public const Int32 International_LT = 146;
        public const Int32 International_HV607 = 147;
        /// <summary>
        /// 150 is the highest value in this class, and this class and TrailerVehicleId together use
        /// every number from 0 to 150, so a number above that range is used by neither.
        /// </summary>
        public const Int32 International_HV607_Tanker = 150;
    }
}
