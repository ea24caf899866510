/*
 * Names the integer action ids used for input, one public constant per action. Each constant
 * carries Rewired's ActionIdFieldInfoAttribute, which attaches a category string and a display
 * string that can be read back through reflection on the field. Fields are grouped by category in
 * source order, but the numbers are neither sorted nor contiguous: groups interleave, and entries
 * that read as a series often do not step by one. Nothing here holds state or needs a call order;
 * callers refer to a constant by name. No number is used twice, and the values run from 0 to 580.
 */
using System;
using System.ComponentModel;
using Rewired.Dev;

/// <summary>
/// The class is static, so it cannot be instantiated and only groups constants. A C# const is a
/// compile-time value copied into each place that uses it, so renumbering an entry only reaches
/// assemblies rebuilt against the new value. Because every value is a distinct constant, any set of
/// these names can serve as case labels in one switch statement or as attribute arguments.
/// </summary>
public static class RewiredActions {
		
		/// <summary>
		/// The menu category uses 1, 2, 15, 16, 17 and 45 for navigation and 384–393 for the digit
		/// keys. It is not one numeric block, so menu actions can only be picked out by the
		/// category string "Menu", not by a range test.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Menu Up")]
		public const int Menu_Menu_Up = 1;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Menu Down")]
		public const int Menu_Menu_Down = 2;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Menu Left")]
		public const int Menu_Menu_Left = 15;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Menu Right")]
		public const int Menu_Menu_Right = 16;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Previous Menu")]
		public const int Menu_Previous_Menu = 17;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Menu Accept")]
		public const int Menu_Menu_Accept = 45;
		
		/// <summary>
		/// Num1 to Num9 run 384 to 392, and Num0 comes after them at 393 instead of before Num1.
		/// Digit d from 1 to 9 maps to Menu_Num1 + d - 1 (digit 4 gives 384 + 3 = 387, Menu_Num4),
		/// but digit 0 needs its own case: applying the same formula gives 383, which is
		/// Training_Manager_Editor_Escape.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num1")]
		public const int Menu_Num1 = 384;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num2")]
		public const int Menu_Num2 = 385;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num3")]
		public const int Menu_Num3 = 386;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num4")]
		public const int Menu_Num4 = 387;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num5")]
		public const int Menu_Num5 = 388;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num6")]
		public const int Menu_Num6 = 389;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num7")]
		public const int Menu_Num7 = 390;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num8")]
		public const int Menu_Num8 = 391;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num9")]
		public const int Menu_Num9 = 392;
		
		[ActionIdFieldInfoAttribute(categoryName = "Menu", friendlyName = "Num0")]
		public const int Menu_Num0 = 393;
		
		/// <summary>
		/// Brake holds id 0, which is also the default value of any int. An int field left at its
		/// default, or default(int), therefore compares equal to Vehicle_Brake, and 0 cannot stand
		/// for "no action" in code that uses this table.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Brake")]
		public const int Vehicle_Brake = 0;
		
		/// <summary>
		/// Throttle through WiperFast form the unbroken run 26–36 in listing order. The rest of the
		/// vehicle category is spread between 68 and 535, with ids of other categories in between.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Throttle")]
		public const int Vehicle_Throttle = 26;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Clutch")]
		public const int Vehicle_Clutch = 27;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Wheel")]
		public const int Vehicle_Wheel = 28;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Handbrake")]
		public const int Vehicle_Handbrake = 29;
		
		/// <summary>
		/// Key1 and Key2 (30 and 31) are separate ids from the single Vehicle_Key at 330 further
		/// down. Each name resolves to its own number, so a check for one of them does not match
		/// the others.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Key1")]
		public const int Vehicle_Key1 = 30;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Key2")]
		public const int Vehicle_Key2 = 31;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Belt")]
		public const int Vehicle_Belt = 32;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Horn")]
		public const int Vehicle_Horn = 33;
		
		/// <summary>
		/// The three wiper speeds are 34, 35 and 36, but Vehicle_Wiper0 is far away at 483. A wiper
		/// position therefore cannot be computed as an offset from Vehicle_WiperSlow if it includes
		/// position zero.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "WiperSlow")]
		public const int Vehicle_WiperSlow = 34;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "WiperMid")]
		public const int Vehicle_WiperMid = 35;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "WiperFast")]
		public const int Vehicle_WiperFast = 36;
		
		/// <summary>
		/// ChangeRearview and RearviewUp take 68 and 69, while RearviewDown, RearviewLeft and
		/// RearviewRight take 80–82. The ids between them belong to the camera head rotations
		/// (70–73) and the retarder positions (74–79), so a direction table has to list each
		/// rearview constant by name.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "ChangeRearview")]
		public const int Vehicle_ChangeRearview = 68;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "RearviewUp")]
		public const int Vehicle_RearviewUp = 69;
		
		/// <summary>
		/// Retarder ids do not follow position order: Retarder0 = 74, Retarder4 = 75, Retarder5 =
		/// 76, Retarder3 = 77, Retarder2 = 78, Retarder1 = 79. Vehicle_Retarder0 + 1 gives 75,
		/// which is Retarder4 rather than Retarder1. A lookup table of the named constants keeps
		/// the positions right.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Retarder0")]
		public const int Vehicle_Retarder0 = 74;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Retarder4")]
		public const int Vehicle_Retarder4 = 75;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Retarder5")]
		public const int Vehicle_Retarder5 = 76;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Retarder3")]
		public const int Vehicle_Retarder3 = 77;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Retarder2")]
		public const int Vehicle_Retarder2 = 78;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Retarder1")]
		public const int Vehicle_Retarder1 = 79;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "RearviewDown")]
		public const int Vehicle_RearviewDown = 80;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "RearviewLeft")]
		public const int Vehicle_RearviewLeft = 81;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "RearviewRight")]
		public const int Vehicle_RearviewRight = 82;
		
		/// <summary>
		/// The display strings say "Increase/Decrease Retarder Position" while the fields are
		/// RetarderNext and RetarderPrevious. A search for either wording should check both the
		/// identifier and the attribute string.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Increase Retarder Position")]
		public const int Vehicle_RetarderNext = 110;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Decrease Retarder Position")]
		public const int Vehicle_RetarderPrevious = 111;
		
		/// <summary>
		/// The single Key action sits at 330, just after Gearbox_ModeOrGearShiftModifier at 329. It
		/// is followed directly by the side-wind actions.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Key")]
		public const int Vehicle_Key = 330;
		
		/// <summary>
		/// The four side-wind actions take 331–334 in the order left, right, back, front. They are
		/// distinct from the compass-direction wind actions in the Environment category at 359–362.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "SetLeftSideWind")]
		public const int Vehicle_SetLeftSideWind = 331;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "SetRightSideWind")]
		public const int Vehicle_SetRightSideWind = 332;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "SetBackWind")]
		public const int Vehicle_SetBackWind = 333;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "SetFrontWind")]
		public const int Vehicle_SetFrontWind = 334;
		
		/// <summary>
		/// DeadMan, WheelMode and EmergencyStop take 450–452. The WheelMode display string adds a
		/// parenthesised qualifier that does not appear in the field name.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "DeadMan")]
		public const int Vehicle_DeadMan = 450;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "WheelMode (Lateral Forklift)")]
		public const int Vehicle_WheelMode = 451;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "EmergencyStop")]
		public const int Vehicle_EmergencyStop = 452;
		
		/// <summary>
		/// HandbrakeParking (468) is a separate id from Vehicle_Handbrake (29). BrakeAssistant
		/// follows it at 469, and both are unrelated to the brake id 0.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "HandbrakeParking")]
		public const int Vehicle_HandbrakeParking = 468;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "BrakeAssistant")]
		public const int Vehicle_BrakeAssistant = 469;
		
		/// <summary>
		/// Ids 480–483 run DashboardSwitch, PowerSwith, Ignition, Wiper0. Both the field and the
		/// display string spell PowerSwith, so a text search for "PowerSwitch" does not find this
		/// entry.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "DashboardSwitch")]
		public const int Vehicle_DashboardSwitch = 480;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "PowerSwith")]
		public const int Vehicle_PowerSwith = 481;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Ignition")]
		public const int Vehicle_Ignition = 482;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "Wiper0")]
		public const int Vehicle_Wiper0 = 483;
		
		/// <summary>
		/// The battery pair takes 490 and 491. The heating switches that end the vehicle category
		/// take 533–535, next to the Lights entries Blackout and Dash at 531 and 532.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "BatteryUp")]
		public const int Vehicle_BatteryUp = 490;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "BatteryDown")]
		public const int Vehicle_BatteryDown = 491;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "MirrorHeating")]
		public const int Vehicle_MirrorHeating = 533;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "WindshieldHeating")]
		public const int Vehicle_WindshieldHeating = 534;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle", friendlyName = "AuxHeating")]
		public const int Vehicle_AuxHeating = 535;
		
		/// <summary>
		/// Most motorcycle actions sit at 230–235. FallOff and GetUp are at 242–243, after the
		/// snowplow block 236–241, and DeviceLean stands apart at 395. Lean and DeviceLean have
		/// different ids, so each needs its own lookup.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "Lean")]
		public const int Motorcycle_Lean = 230;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "FrontBrake")]
		public const int Motorcycle_FrontBrake = 231;
		
		/// <summary>
		/// FrontBrake and RearBrake here (231, 232) are not the Breakdown_Break_FrontBrake and
		/// Breakdown_Break_RearBrake ids (205, 206). Those belong to the breakdown category and
		/// share only their wording.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "RearBrake")]
		public const int Motorcycle_RearBrake = 232;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "KillSwitch")]
		public const int Motorcycle_KillSwitch = 233;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "KickStand")]
		public const int Motorcycle_KickStand = 234;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "Maneuver")]
		public const int Motorcycle_Maneuver = 235;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "FallOff")]
		public const int Motorcycle_FallOff = 242;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "GetUp")]
		public const int Motorcycle_GetUp = 243;
		
		[ActionIdFieldInfoAttribute(categoryName = "Motorcycle", friendlyName = "DeviceLean")]
		public const int Motorcycle_DeviceLean = 395;
		
		/// <summary>
		/// The attribute category is "Gearbox actions" while the field prefix is just Gearbox_.
		/// Code that groups fields by categoryName must match the full string, spaces included.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "FullGearUp")]
		public const int Gearbox_FullGearUp = 46;
		
		/// <summary>
		/// Gearbox_SecuencialGearN's display string names a lever button, and the two splitter
		/// fields are labelled as a gear stick front lever. The identifier and the attribute string
		/// describe the same id in different words, so searches should cover both.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Secuencial lever right button")]
		public const int Gearbox_SecuencialGearN = 47;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "MidGearUp")]
		public const int Gearbox_MidGearUp = 48;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "FullGearDown")]
		public const int Gearbox_FullGearDown = 49;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "MidGearDown")]
		public const int Gearbox_MidGearDown = 50;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear Stick front lever Up")]
		public const int Gearbox_SplitterUp = 51;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear Stick front lever Down")]
		public const int Gearbox_SplitterDown = 52;
		
		/// <summary>
		/// GearR1 and GearN take 53 and 54, just before Gear1. They are separate ids from
		/// Gearbox_Reverse and Gearbox_Neutral (91, 92) in the Parking/Reverse/Neutral/Drive block.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "GearR1")]
		public const int Gearbox_GearR1 = 53;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "GearN")]
		public const int Gearbox_GearN = 54;
		
		/// <summary>
		/// Gears are not numbered in order: Gear1–Gear3 are 55–57, Gear5–Gear8 are 58–61, and Gear4
		/// is 62. Gearbox_Gear1 + 3 is 58, which is Gear5, not Gear4. Any gear number from four
		/// upward therefore needs a table of the named constants rather than arithmetic.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear1")]
		public const int Gearbox_Gear1 = 55;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear2")]
		public const int Gearbox_Gear2 = 56;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear3")]
		public const int Gearbox_Gear3 = 57;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear5")]
		public const int Gearbox_Gear5 = 58;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear6")]
		public const int Gearbox_Gear6 = 59;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear7")]
		public const int Gearbox_Gear7 = 60;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear8")]
		public const int Gearbox_Gear8 = 61;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear4")]
		public const int Gearbox_Gear4 = 62;
		
		/// <summary>
		/// Parking, Reverse, Neutral and Drive take 90–93 in that order, followed by
		/// AutomaticModeUp and AutomaticModeDown at 94 and 95. In this block the ids rise with the
		/// listing order.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Parking")]
		public const int Gearbox_Parking = 90;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Reverse")]
		public const int Gearbox_Reverse = 91;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Neutral")]
		public const int Gearbox_Neutral = 92;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Drive")]
		public const int Gearbox_Drive = 93;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "AutomaticModeUp")]
		public const int Gearbox_AutomaticModeUp = 94;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "AutomaticModeDown")]
		public const int Gearbox_AutomaticModeDown = 95;
		
		/// <summary>
		/// GearShiftUp and GearShiftDown (222, 223) are separate from SecuencialGearUp and
		/// SecuencialGearDown (463, 464) and from the Full/Mid gear up/down ids 46–50. Each pair
		/// has to be matched under its own name.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "GearShiftUp")]
		public const int Gearbox_GearShiftUp = 222;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "GearShiftDown")]
		public const int Gearbox_GearShiftDown = 223;
		
		/// <summary>
		/// The field calls this a modifier, and its display string says it selects between a gear
		/// shift and a mode shift. It sits at 329, away from GearShiftUp/Down (222–223) and
		/// AutomaticModeUp/Down (94–95), so it can only be paired with them by name.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Select if a shift is a gear shift or mode shift")]
		public const int Gearbox_ModeOrGearShiftModifier = 329;
		
		/// <summary>
		/// The upper gears break order again: Gear9 = 335, Gear11–Gear16 = 336–341, and Gear10 =
		/// 342. Gearbox_Gear9 + 1 gives 336, which is Gear11. Together with Gear4 at 62, no formula
		/// maps gear numbers 1–16 to ids.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear9")]
		public const int Gearbox_Gear9 = 335;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear11")]
		public const int Gearbox_Gear11 = 336;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear12")]
		public const int Gearbox_Gear12 = 337;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear13")]
		public const int Gearbox_Gear13 = 338;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear14")]
		public const int Gearbox_Gear14 = 339;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear15")]
		public const int Gearbox_Gear15 = 340;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear16")]
		public const int Gearbox_Gear16 = 341;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Gear10")]
		public const int Gearbox_Gear10 = 342;
		
		/// <summary>
		/// GearEnabled is 379, between Traffic_TrafficOvertaking (378) and Traffic_SlowTraffic
		/// (380). It is not next to any other gearbox id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "GearEnabled")]
		public const int Gearbox_GearEnabled = 379;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "SecuencialGearUp")]
		public const int Gearbox_SecuencialGearUp = 463;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "SecuencialGearDown")]
		public const int Gearbox_SecuencialGearDown = 464;
		
		/// <summary>
		/// The two reducer actions take 466 and 467, and AutoManual is 470. The two
		/// handbrake-related vehicle ids 468 and 469 fall between them.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "ReverseReducer")]
		public const int Gearbox_ReverseReducer = 466;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "DriveReducer")]
		public const int Gearbox_DriveReducer = 467;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "AutoManual")]
		public const int Gearbox_AutoManual = 470;
		
		/// <summary>
		/// Drive3 is 476, below Drive1 at 477, so the four drive positions do not ascend.
		/// Gearbox_Drive1 + 2 gives 479, which is Drive4, not Drive3.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Drive1")]
		public const int Gearbox_Drive1 = 477;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Drive2")]
		public const int Gearbox_Drive2 = 478;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Drive3")]
		public const int Gearbox_Drive3 = 476;
		
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Drive4")]
		public const int Gearbox_Drive4 = 479;
		
		/// <summary>
		/// Manual is 579, far from AutoManual at 470. Apart from Machinery_CruiseRetarderMode at
		/// 580, it is the highest id here.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Gearbox actions", friendlyName = "Manual")]
		public const int Gearbox_Manual = 579;
		
		/// <summary>
		/// The category string "Multifunction Lever" has a space where the field prefix has an
		/// underscore. Each field repeats "Lever" after the prefix, and the four lever actions take
		/// 214–217.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Multifunction Lever", friendlyName = "Lever Front")]
		public const int Multifunction_Lever_Lever_Front = 214;
		
		[ActionIdFieldInfoAttribute(categoryName = "Multifunction Lever", friendlyName = "Lever Back")]
		public const int Multifunction_Lever_Lever_Back = 215;
		
		[ActionIdFieldInfoAttribute(categoryName = "Multifunction Lever", friendlyName = "Lever Up")]
		public const int Multifunction_Lever_Lever_Up = 216;
		
		[ActionIdFieldInfoAttribute(categoryName = "Multifunction Lever", friendlyName = "Lever Button")]
		public const int Multifunction_Lever_Lever_Button = 217;
		
		/// <summary>
		/// The two wheel-inflation mini-game actions take 3 and 4. These low numbers sit between
		/// the menu ids 1–2 and Camera_FOV at 5.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "MiniGame", friendlyName = "Inflate Wheel")]
		public const int MiniGame_Inflate_Wheel = 3;
		
		[ActionIdFieldInfoAttribute(categoryName = "MiniGame", friendlyName = "Deflate Wheel")]
		public const int MiniGame_Deflate_Wheel = 4;
		
		/// <summary>
		/// Camera_FOV's display string is "Action0". Debug_ShowDynamicsInfo,
		/// Debug_ForceFeedbackTool and Debug_MonitorSettings use that same string, so friendlyName
		/// alone cannot identify an action; the field name or the number has to be the key.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Action0")]
		public const int Camera_FOV = 5;
		
		/// <summary>
		/// The four head rotations take 70–73 with "Rotate camera …" display strings. The head-out
		/// actions further down are separate ids at 471 and 472.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Rotate camera up")]
		public const int Camera_HeadUp = 70;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Rotate camera down")]
		public const int Camera_HeadDown = 71;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Rotate camera left")]
		public const int Camera_HeadLeft = 72;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Rotate camera right")]
		public const int Camera_HeadRight = 73;
		
		/// <summary>
		/// The five camera modes Driving, External, Traffic, Scene and Cinematic take 83–87.
		/// Camera_External at 84 is not one of the numbered external cameras at 343–350.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Driving")]
		public const int Camera_Driving = 83;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External")]
		public const int Camera_External = 84;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Traffic")]
		public const int Camera_Traffic = 85;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Scene")]
		public const int Camera_Scene = 86;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Cinematic")]
		public const int Camera_Cinematic = 87;
		
		/// <summary>
		/// The PO camera and movement-mode entries take 112–118. PitchCamera, YawCamera, StrafeMode
		/// and AcelMode are different ids from the training editor's RotatePitch, RotateYaw, Strafe
		/// and Acel (284–287), so the two sets are told apart by id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "POCameraMode")]
		public const int Camera_POCameraMode = 112;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "PONextControlledCamera")]
		public const int Camera_PONextControlledCamera = 113;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "POPreviousControlledCamera")]
		public const int Camera_POPreviousControlledCamera = 114;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "PitchCamera")]
		public const int Camera_PitchCamera = 115;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "YawCamera")]
		public const int Camera_YawCamera = 116;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "StrafeMode")]
		public const int Camera_StrafeMode = 117;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "AcelMode")]
		public const int Camera_AcelMode = 118;
		
		/// <summary>
		/// ActivateCamera is 199, between Breakdown_FixAll (198) and Traffic_Twister (200). The
		/// minimap and distance entries take 208–211, between the breakdown ids ending at 207 and
		/// Environment_UpIntensityWeather at 212.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "ActivateCamera")]
		public const int Camera_ActivateCamera = 199;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Minimap")]
		public const int Camera_Minimap = 208;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "MinimapZoomIn")]
		public const int Camera_MinimapZoomIn = 209;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "MinimapZoomOut")]
		public const int Camera_MinimapZoomOut = 210;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "CameraDistance")]
		public const int Camera_CameraDistance = 211;
		
		/// <summary>
		/// External cameras are numbered 1, 4, 5, 6, 7, 8, 3, 2 across 343–350: Cam1 = 343,
		/// Cam4–Cam8 = 344–348, Cam3 = 349, Cam2 = 350. Camera_ExternalCam1 + 1 gives 344 (Cam4),
		/// so selecting camera n needs an index-to-id table of the named constants.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 1")]
		public const int Camera_ExternalCam1 = 343;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 4")]
		public const int Camera_ExternalCam4 = 344;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 5")]
		public const int Camera_ExternalCam5 = 345;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 6")]
		public const int Camera_ExternalCam6 = 346;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 7")]
		public const int Camera_ExternalCam7 = 347;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 8")]
		public const int Camera_ExternalCam8 = 348;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 3")]
		public const int Camera_ExternalCam3 = 349;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "External camera 2")]
		public const int Camera_ExternalCam2 = 350;
		
		/// <summary>
		/// IncrSpeedFreeCam is 465, between Gearbox_SecuencialGearDown (464) and
		/// Gearbox_ReverseReducer (466). Its name ties it to no other camera id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "IncrSpeedFreeCam")]
		public const int Camera_IncrSpeedFreeCam = 465;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Head Out Left")]
		public const int Camera_HeadOutLeft = 471;
		
		[ActionIdFieldInfoAttribute(categoryName = "Camera", friendlyName = "Head Out Right")]
		public const int Camera_HeadOutRight = 472;
		
		/// <summary>
		/// Debug ids start at 6 and spread over 88–109, 139–153, 218–221, 358, 457–458 and 568.
		/// Gearbox (90–95), environment (97, 106–108) and exercise (101) ids fall in between, so a
		/// debug-only filter has to compare against the "Debug" category string.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Change Exercise")]
		public const int Debug_Change_Exercise = 6;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "EnvironmentTool")]
		public const int Debug_EnvironmentTool = 88;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Action0")]
		public const int Debug_ShowDynamicsInfo = 89;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "CameraTool")]
		public const int Debug_CameraTool = 96;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Action0")]
		public const int Debug_ForceFeedbackTool = 98;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "IterateEnvironment")]
		public const int Debug_IterateEnvironment = 99;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "VehicleLightsTool")]
		public const int Debug_VehicleLightsTool = 100;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "VehicleRainTool")]
		public const int Debug_VehicleRainTool = 102;
		
		/// <summary>
		/// These three window toggles have display strings that begin "Show" and end "Window". The
		/// field names keep only the middle part, so the two texts differ for the same id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Show Input Debug Window")]
		public const int Debug_InputDebug = 103;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Show Perception Debug Window")]
		public const int Debug_PerceptionDebug = 104;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Show Network Message Debug Window")]
		public const int Debug_NetworkMessageDebug = 105;
		
		/// <summary>
		/// The field is NextSpawnPoint while its display string says "Change Spawn Point". Both
		/// refer to id 109.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Change Spawn Point")]
		public const int Debug_NextSpawnPoint = 109;
		
		/// <summary>
		/// SpawnStudentOn1 and On4–On8 take 139–144, and On3 = 152 and On2 = 153 come after the PI
		/// and in-front/behind entries. Debug_SpawnStudentOn1 + 1 gives 140, which is On4, so a
		/// spawn slot has to be looked up by name.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn1")]
		public const int Debug_SpawnStudentOn1 = 139;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn4")]
		public const int Debug_SpawnStudentOn4 = 140;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn5")]
		public const int Debug_SpawnStudentOn5 = 141;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn6")]
		public const int Debug_SpawnStudentOn6 = 142;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn7")]
		public const int Debug_SpawnStudentOn7 = 143;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn8")]
		public const int Debug_SpawnStudentOn8 = 144;
		
		/// <summary>
		/// Unlike the student entries, SpawnPIOn1–SpawnPIOn4 run 145–148 in order. Debug_SpawnPIOn1
		/// + n - 1 gives slot n for n from 1 to 4; slot 3 gives 147, SpawnPIOn3.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnPIOn1")]
		public const int Debug_SpawnPIOn1 = 145;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnPIOn2")]
		public const int Debug_SpawnPIOn2 = 146;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnPIOn3")]
		public const int Debug_SpawnPIOn3 = 147;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnPIOn4")]
		public const int Debug_SpawnPIOn4 = 148;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnInFrontStudent")]
		public const int Debug_SpawnInFrontStudent = 149;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnBehindStudent")]
		public const int Debug_SpawnBehindStudent = 150;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Action0")]
		public const int Debug_MonitorSettings = 151;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn3")]
		public const int Debug_SpawnStudentOn3 = 152;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "SpawnStudentOn2")]
		public const int Debug_SpawnStudentOn2 = 153;
		
		/// <summary>
		/// AWSCameraConfigurator, ProfilingWindow, WindDebug and LeanDebug take 218–221. They
		/// follow the multifunction lever block at 214–217.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "AWSCameraConfigurator")]
		public const int Debug_AWSCameraConfigurator = 218;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Profiling Window")]
		public const int Debug_ProfilingWindow = 219;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Wind Debug")]
		public const int Debug_WindDebug = 220;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Lean Debug")]
		public const int Debug_LeanDebug = 221;
		
		/// <summary>
		/// Control_Mode is 358, between Traffic_Train (357) and Environment_SetWestWind (359).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "Control Mode")]
		public const int Debug_Control_Mode = 358;
		
		/// <summary>
		/// VRCalibration and FPSCounter take 457 and 458, while FPSDisplay is 568. FPSCounter and
		/// FPSDisplay are separate ids despite the similar names.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "VRCalibration")]
		public const int Debug_VRCalibration = 457;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "FPSCounter")]
		public const int Debug_FPSCounter = 458;
		
		[ActionIdFieldInfoAttribute(categoryName = "Debug", friendlyName = "FPSDisplay")]
		public const int Debug_FPSDisplay = 568;
		
		/// <summary>
		/// The basic light switches, from emergency lights to rear fog lamps, form the unbroken run
		/// 7–14 in listing order. The later light actions are spread between 120 and 532.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Emergency Lights")]
		public const int Lights_Emergency_Lights = 7;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Sidelight")]
		public const int Lights_Sidelight = 8;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Dipped Beam Headlights")]
		public const int Lights_Dipped_Beam_Headlights = 9;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Full Beam Headlights")]
		public const int Lights_Full_Beam_Headlights = 10;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Turn Left Signal")]
		public const int Lights_Turn_Left_Signal = 11;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Turn Right Signal")]
		public const int Lights_Turn_Right_Signal = 12;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Front Fog Lamps")]
		public const int Lights_Front_Fog_Lamps = 13;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Rear Fog Lamps")]
		public const int Lights_Rear_Fog_Lamps = 14;
		
		/// <summary>
		/// NextLight and PreviousLight (120, 121) step through lights in sequence. Their display
		/// strings use "secuencial", which the field names leave out.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Next secuencial light")]
		public const int Lights_NextLight = 120;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Previous secuencial light")]
		public const int Lights_PreviousLight = 121;
		
		/// <summary>
		/// Rotary lights have two ids under Lights: Snowplow_Rotary_Lights at 248 and RotaryLights
		/// at 447. Id 247, next to 248, is SnowPlow_Snowplow_Emergency_Lights under the SnowPlow
		/// category.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Snowplow Rotary Lights")]
		public const int Lights_Snowplow_Rotary_Lights = 248;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Lights Burst")]
		public const int Lights_LightsBurst = 267;
		
		/// <summary>
		/// PoliceSiren (397) is in the Lights category and is a different id from Traffic_EmcySiren
		/// (475).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "PoliceSiren")]
		public const int Lights_PoliceSiren = 397;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "RotaryLights")]
		public const int Lights_RotaryLights = 447;
		
		/// <summary>
		/// FrontWorkLights and BackWorkLights (448, 449) are separate from the single
		/// Machinery_WorkLights id at 274.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "FrontWorkLights")]
		public const int Lights_FrontWorkLights = 448;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "BackWorkLights")]
		public const int Lights_BackWorkLights = 449;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Blackout")]
		public const int Lights_Blackout = 531;
		
		[ActionIdFieldInfoAttribute(categoryName = "Lights", friendlyName = "Dash")]
		public const int Lights_Dash = 532;
		
		/// <summary>
		/// The first traffic controls, from Pause Traffic through Pedestrian, take the unbroken run
		/// 18–25. The remaining traffic entries are spread from 180 to 566.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Pause Traffic")]
		public const int Traffic_Pause_Traffic = 18;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Traffic Jam")]
		public const int Traffic_Traffic_Jam = 19;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Clean Traffic")]
		public const int Traffic_Clean_Traffic = 20;
		
		/// <summary>
		/// EmcyAmbulance is 21, while the other emergency services EmcyFiremen, EmcyPolice and
		/// EmcySiren are 473–475. The emergency entries cannot be covered by one range.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "EmcyAmbulance")]
		public const int Traffic_EmcyAmbulance = 21;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Truck")]
		public const int Traffic_Truck = 22;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Motorcycle")]
		public const int Traffic_Motorcycle = 23;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Crossing Entity")]
		public const int Traffic_Crossing_Entity = 24;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Pedestrian")]
		public const int Traffic_Pedestrian = 25;
		
		/// <summary>
		/// The two bus stop actions take 180 and 181. They are separate from the Passenger
		/// category's stop and boarding requests at 373–377.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "BusStopRequest")]
		public const int Traffic_BusStopRequest = 180;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "BusStopWithTravelers")]
		public const int Traffic_BusStopWithTravelers = 181;
		
		/// <summary>
		/// The four absolute intensity levels None, Low, Mid and High rise with their ids, 182–185.
		/// Traffic_TrafficIntensityNone + level maps a level from 0 to 3 (level 2 gives 184, Mid).
		/// The relative Up/Down steps are separate ids at 353 and 354.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficIntensityNone")]
		public const int Traffic_TrafficIntensityNone = 182;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficIntensityLow")]
		public const int Traffic_TrafficIntensityLow = 183;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficIntensityMid")]
		public const int Traffic_TrafficIntensityMid = 184;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficIntensityHigh")]
		public const int Traffic_TrafficIntensityHigh = 185;
		
		/// <summary>
		/// The obstacle-distance levels run Difficult 186, Immediate 187, Easy 188. An offset from
		/// one of them selects by this exact order, and the Up/Down steps are 355 and 356.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "ObstacleDistanceDifficult")]
		public const int Traffic_ObstacleDistanceDifficult = 186;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "ObstacleDistanceImmediate")]
		public const int Traffic_ObstacleDistanceImmediate = 187;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "ObstacleDistanceEasy")]
		public const int Traffic_ObstacleDistanceEasy = 188;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Accident")]
		public const int Traffic_Accident = 189;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Broken Car")]
		public const int Traffic_Broken_Car = 190;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Bicycle")]
		public const int Traffic_Bicycle = 191;
		
		/// <summary>
		/// Pedestrian0 (192) and Traffic_Pedestrian (25) are two distinct ids with nearly the same
		/// name.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Pedestrian0")]
		public const int Traffic_Pedestrian0 = 192;
		
		/// <summary>
		/// The animal entries take 193–197. Twister follows at 200, past Breakdown_FixAll (198) and
		/// Camera_ActivateCamera (199).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Animal")]
		public const int Traffic_Animal = 193;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Dog")]
		public const int Traffic_Dog = 194;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Horse")]
		public const int Traffic_Horse = 195;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Cow")]
		public const int Traffic_Cow = 196;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Pig")]
		public const int Traffic_Pig = 197;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Twister")]
		public const int Traffic_Twister = 200;
		
		/// <summary>
		/// The traffic cleanup actions have three separate ids: CrossingEntityClean (224),
		/// TravelerManagementClean (320) and Traffic_Clean_Traffic (20).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "CrossingEntityClean")]
		public const int Traffic_CrossingEntityClean = 224;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TravelerManagementClean")]
		public const int Traffic_TravelerManagementClean = 320;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficIntensityUp")]
		public const int Traffic_TrafficIntensityUp = 353;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficIntensityDown")]
		public const int Traffic_TrafficIntensityDown = 354;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "ObstacleDistanceUp")]
		public const int Traffic_ObstacleDistanceUp = 355;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "ObstacleDistanceDown")]
		public const int Traffic_ObstacleDistanceDown = 356;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Train")]
		public const int Traffic_Train = 357;
		
		/// <summary>
		/// TrafficOvertaking (378) and SlowTraffic (380) enclose Gearbox_GearEnabled (379).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "TrafficOvertaking")]
		public const int Traffic_TrafficOvertaking = 378;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "SlowTraffic")]
		public const int Traffic_SlowTraffic = 380;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "EmcyFiremen")]
		public const int Traffic_EmcyFiremen = 473;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "EmcyPolice")]
		public const int Traffic_EmcyPolice = 474;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "EmcySiren")]
		public const int Traffic_EmcySiren = 475;
		
		/// <summary>
		/// The four entries from SuspiciousVehicle to Ambush take 563–566. Breakdown_ShotOnArmored
		/// (567) and Debug_FPSDisplay (568) follow them.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "SuspiciousVehicle")]
		public const int Traffic_SuspiciousVehicle = 563;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "DeadAnimal")]
		public const int Traffic_DeadAnimal = 564;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Barricade")]
		public const int Traffic_Barricade = 565;
		
		[ActionIdFieldInfoAttribute(categoryName = "Traffic", friendlyName = "Ambush")]
		public const int Traffic_Ambush = 566;
		
		/// <summary>
		/// The category string is "Vehicle Breakdowns" while the prefix is Breakdown_. The first
		/// eight breakdowns, No Fuel through Wheel Misalignment, take the unbroken run 37–44.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "No Fuel")]
		public const int Breakdown_No_Fuel = 37;
		
		/// <summary>
		/// Break_Mirror (38) is separate from Break_Left_Mirror and Break_Right_Mirror (173, 174),
		/// so the single and per-side mirror breakdowns are distinct ids.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Mirror")]
		public const int Breakdown_Break_Mirror = 38;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Glass")]
		public const int Breakdown_Break_Glass = 39;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Wheel Puncture")]
		public const int Breakdown_Wheel_Puncture = 40;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Blowout Left Tire")]
		public const int Breakdown_Blowout_Left_Tire = 41;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Brakes")]
		public const int Breakdown_Break_Brakes = 42;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Overheating")]
		public const int Breakdown_Overheating = 43;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Wheel Misalignment")]
		public const int Breakdown_Wheel_Misalignment = 44;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Suspension")]
		public const int Breakdown_Break_Suspension = 171;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Lights")]
		public const int Breakdown_Break_Lights = 172;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Left Mirror")]
		public const int Breakdown_Break_Left_Mirror = 173;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Right Mirror")]
		public const int Breakdown_Break_Right_Mirror = 174;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Clutch")]
		public const int Breakdown_Break_Clutch = 175;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Motor")]
		public const int Breakdown_Break_Motor = 176;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Fifth Wheel")]
		public const int Breakdown_Break_Fifth_Wheel = 177;
		
		/// <summary>
		/// The identifier has two underscores between Break and Door, so a search for "Break_Door"
		/// does not find it. The display string is "Break Door".
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Door")]
		public const int Breakdown_Break__Door = 178;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Steer")]
		public const int Breakdown_Break_Steer = 179;
		
		/// <summary>
		/// FixAll is 198, between Traffic_Pig (197) and Camera_ActivateCamera (199), not next to
		/// any other breakdown id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "FixAll")]
		public const int Breakdown_FixAll = 198;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "MudGlass")]
		public const int Breakdown_MudGlass = 201;
		
		/// <summary>
		/// Break ABS, ASR and ESP (202–204) are breakdowns, separate from the Special_Systems_ABS,
		/// ASR and ESP switches at 64–66.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break ABS")]
		public const int Breakdown_Break_ABS = 202;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break ASR")]
		public const int Breakdown_Break_ASR = 203;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break ESP")]
		public const int Breakdown_Break_ESP = 204;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break FrontBrake")]
		public const int Breakdown_Break_FrontBrake = 205;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break RearBrake")]
		public const int Breakdown_Break_RearBrake = 206;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Hydraulic System")]
		public const int Breakdown_Break_Hydraulic_System = 207;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break Transmission")]
		public const int Breakdown_Break_Transmission = 268;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Tire Friction")]
		public const int Breakdown_Tire_Friction = 304;
		
		/// <summary>
		/// The four entries from Break RotaryLight to Battery Overheating take 453–456. Empty
		/// Battery (454) is separate from Low Battery (555) and Battery Failure (554) further down.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break RotaryLight")]
		public const int Breakdown_Break_RotaryLight = 453;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Empty Battery")]
		public const int Breakdown_Empty_Battery = 454;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Break LiftJoystick")]
		public const int Breakdown_Break_LiftJoystick = 455;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Battery Overheating")]
		public const int Breakdown_Battery_Overheating = 456;
		
		/// <summary>
		/// The seven temperature, pressure and tension breakdowns take the unbroken run 523–529 in
		/// listing order.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "HighCoolingLiquidTemperature")]
		public const int Breakdown_HighCoolingLiquidTemperature = 523;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "LowMotorOilPreassure")]
		public const int Breakdown_LowMotorOilPreassure = 524;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "HighMotorOilTemperature")]
		public const int Breakdown_HighMotorOilTemperature = 525;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "MissingCoolingLiquidTemperatureFeedback")]
		public const int Breakdown_MissingCoolingLiquidTemperatureFeedback = 526;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "LowTransmissionOilTemperature")]
		public const int Breakdown_LowTransmissionOilTemperature = 527;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "HighHydraulicOilTemperature")]
		public const int Breakdown_HighHydraulicOilTemperature = 528;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "HighTracksTension")]
		public const int Breakdown_HighTracksTension = 529;
		
		/// <summary>
		/// Low_Battery (555) is listed before Battery_Failure (554), so listing order and id order
		/// disagree here.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Low Battery")]
		public const int Breakdown_Low_Battery = 555;
		
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "Battery Failure")]
		public const int Breakdown_Battery_Failure = 554;
		
		/// <summary>
		/// ShotOnArmored is 567, the last breakdown id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Vehicle Breakdowns", friendlyName = "ShotOnArmored")]
		public const int Breakdown_ShotOnArmored = 567;
		
		/// <summary>
		/// The trailer category has two ids, 119 and 124. They are separated by the lights and door
		/// ids 120–123.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Trailer", friendlyName = "A brake only for trailers")]
		public const int Trailer_TrailerBrake = 119;
		
		[ActionIdFieldInfoAttribute(categoryName = "Trailer", friendlyName = "Fifth Wheel")]
		public const int Trailer_FifthWheel = 124;
		
		/// <summary>
		/// The five cargo weights rise in 25 percent steps over 154–158. Cargo_Weight0 + percent /
		/// 25 gives the id for 0, 25, 50, 75 or 100 (75 gives 154 + 3 = 157, Weight75). Any other
		/// percent has no matching id, and integer division rounds it down: 60 / 25 = 2 reaches
		/// Weight50.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "Weight0")]
		public const int Cargo_Weight0 = 154;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "Weight25")]
		public const int Cargo_Weight25 = 155;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "Weight50")]
		public const int Cargo_Weight50 = 156;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "Weight75")]
		public const int Cargo_Weight75 = 157;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "Weight100")]
		public const int Cargo_Weight100 = 158;
		
		/// <summary>
		/// The load positions take 159–167 in three groups of three, one per axis (longitudinal,
		/// lateral, vertical). Each group ends with its own Center id, so there are three separate
		/// center actions.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadLongitudinalFront")]
		public const int Cargo_LoadLongitudinalFront = 159;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadLongitudinalBack")]
		public const int Cargo_LoadLongitudinalBack = 160;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadLongitudinalCenter")]
		public const int Cargo_LoadLongitudinalCenter = 161;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadLateralLeft")]
		public const int Cargo_LoadLateralLeft = 162;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadLateralRight")]
		public const int Cargo_LoadLateralRight = 163;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadLateralCenter")]
		public const int Cargo_LoadLateralCenter = 164;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadVerticalUp")]
		public const int Cargo_LoadVerticalUp = 165;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadVerticalDown")]
		public const int Cargo_LoadVerticalDown = 166;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LoadVerticalCenter")]
		public const int Cargo_LoadVerticalCenter = 167;
		
		/// <summary>
		/// The viscosities run Low 168, High 169, Mid 170, so their ids do not rise with the level.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "LowViscosity")]
		public const int Cargo_LowViscosity = 168;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "HighViscosity")]
		public const int Cargo_HighViscosity = 169;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "MidViscosity")]
		public const int Cargo_MidViscosity = 170;
		
		/// <summary>
		/// IncreaseWeight and DecreaseWeight (351, 352) step the load, unlike the absolute Weight
		/// ids at 154–158.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "IncreaseWeight")]
		public const int Cargo_IncreaseWeight = 351;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "DecreaseWeight")]
		public const int Cargo_DecreaseWeight = 352;
		
		/// <summary>
		/// The scenery cargo weights repeat the 25 percent steps over 518–522.
		/// Cargo_SceneryCargoWeight0 + 2 gives 520, SceneryCargoWeight50.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "SceneryCargoWeight0")]
		public const int Cargo_SceneryCargoWeight0 = 518;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "SceneryCargoWeight25")]
		public const int Cargo_SceneryCargoWeight25 = 519;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "SceneryCargoWeight50")]
		public const int Cargo_SceneryCargoWeight50 = 520;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "SceneryCargoWeight75")]
		public const int Cargo_SceneryCargoWeight75 = 521;
		
		[ActionIdFieldInfoAttribute(categoryName = "Cargo", friendlyName = "SceneryCargoWeight100")]
		public const int Cargo_SceneryCargoWeight100 = 522;
		
		/// <summary>
		/// ABS, ASR, ESP and DifferentialLock take 64–67. The three per-axle diff locks further
		/// down are separate ids at 486–488.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "ABS")]
		public const int Special_Systems_ABS = 64;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "ASR")]
		public const int Special_Systems_ASR = 65;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "ESP")]
		public const int Special_Systems_ESP = 66;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "DifferentialLock")]
		public const int Special_Systems_DifferentialLock = 67;
		
		/// <summary>
		/// Main Door and Secondary Doors take 122 and 123. They are separate from the
		/// Breakdown_Break__Door breakdown at 178.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "Main Door")]
		public const int Special_Systems_MainDoor = 122;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "Secondary Doors")]
		public const int Special_Systems_SecondaryDoors = 123;
		
		/// <summary>
		/// TransferBoxHigh, TransferBoxLow and the three diff locks form the unbroken run 484–488.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "TransferBoxHigh")]
		public const int Special_Systems_TransferBoxHigh = 484;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "TransferBoxLow")]
		public const int Special_Systems_TransferBoxLow = 485;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "DiffLockForward")]
		public const int Special_Systems_DiffLockForward = 486;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "DiffLockLong")]
		public const int Special_Systems_DiffLockLong = 487;
		
		[ActionIdFieldInfoAttribute(categoryName = "Special Systems", friendlyName = "DiffLockRear")]
		public const int Special_Systems_DiffLockRear = 488;
		
		/// <summary>
		/// ChangeDaytime (63) and ChangeWeather (97) are isolated ids. The explicit time and
		/// weather setters follow at 126–135.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "ChangeDaytime")]
		public const int Environment_ChangeDaytime = 63;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "ChangeWeather")]
		public const int Environment_ChangeWeather = 97;
		
		/// <summary>
		/// Fog, Oil and DegradedAsphalt take 106–108. Aquaplaning is 125, just before the time
		/// setters.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "Fog")]
		public const int Environment_Fog = 106;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "Oil")]
		public const int Environment_Oil = 107;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "DegradedAsphalt")]
		public const int Environment_DegradedAsphalt = 108;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "Aquaplaning")]
		public const int Environment_Aquaplaning = 125;
		
		/// <summary>
		/// The time setters run Day 126, Dusk 127, Night 128, Dawn 129.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetTimeDay")]
		public const int Environment_SetTimeDay = 126;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetTimeDusk")]
		public const int Environment_SetTimeDusk = 127;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetTimeNight")]
		public const int Environment_SetTimeNight = 128;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetTimeDawn")]
		public const int Environment_SetTimeDawn = 129;
		
		/// <summary>
		/// The six weather setters take 130–135 and the three intensity setters Low, Mid, High take
		/// 136–138 in rising order. The relative UpIntensityWeather and DownIntensityWeather are at
		/// 212 and 213.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWeatherSunny")]
		public const int Environment_SetWeatherSunny = 130;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWeatherRainy")]
		public const int Environment_SetWeatherRainy = 131;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWeatherCloudy")]
		public const int Environment_SetWeatherCloudy = 132;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWeatherIcy")]
		public const int Environment_SetWeatherIcy = 133;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWeatherHail")]
		public const int Environment_SetWeatherHail = 134;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWeatherSnow")]
		public const int Environment_SetWeatherSnow = 135;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetIntensityLow")]
		public const int Environment_SetIntensityLow = 136;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetIntensityMid")]
		public const int Environment_SetIntensityMid = 137;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetIntensityHigh")]
		public const int Environment_SetIntensityHigh = 138;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "UpIntensityWeather")]
		public const int Environment_UpIntensityWeather = 212;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "DownIntensityWeather")]
		public const int Environment_DownIntensityWeather = 213;
		
		/// <summary>
		/// DustCloud is 225, just before the snow thickness block.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "DustCloud")]
		public const int Environment_DustCloud = 225;
		
		/// <summary>
		/// The snow thickness names carry 0, 15, 30 and 40, which are not evenly spaced, while
		/// their ids 226–229 are consecutive. An offset from ThicknessSnow0 selects by position
		/// (index 2 gives 228, ThicknessSnow30), not by amount.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "ThicknessSnow0")]
		public const int Environment_ThicknessSnow0 = 226;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "ThicknessSnow15")]
		public const int Environment_ThicknessSnow15 = 227;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "ThicknessSnow30")]
		public const int Environment_ThicknessSnow30 = 228;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "ThicknessSnow40")]
		public const int Environment_ThicknessSnow40 = 229;
		
		/// <summary>
		/// Lateral Adherence (321) sits between Traffic_TravelerManagementClean (320) and the User
		/// breathalyzer ids from 322.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "Lateral Adherence")]
		public const int Environment_Lateral_Adherence = 321;
		
		/// <summary>
		/// The compass wind setters run West 359, East 360, South 361, North 362. They are separate
		/// from the Vehicle side-wind ids at 331–334.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetWestWind")]
		public const int Environment_SetWestWind = 359;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetEastWind")]
		public const int Environment_SetEastWind = 360;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetSouthWind")]
		public const int Environment_SetSouthWind = 361;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetNorthWind")]
		public const int Environment_SetNorthWind = 362;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "UpIntensityWind")]
		public const int Environment_UpIntensityWind = 363;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "DownIntensityWind")]
		public const int Environment_DownIntensityWind = 364;
		
		/// <summary>
		/// The wind levels are Low 365, Medium 366, High 367 and then None 368. Unlike the traffic
		/// intensity levels, None comes last, so Environment_SetLowIntensityWind + level cannot
		/// produce None from a base of zero.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetLowIntensityWind")]
		public const int Environment_SetLowIntensityWind = 365;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetMediumIntensityWind")]
		public const int Environment_SetMediumIntensityWind = 366;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetHighIntensityWind")]
		public const int Environment_SetHighIntensityWind = 367;
		
		[ActionIdFieldInfoAttribute(categoryName = "Environment", friendlyName = "SetNoneIntensityWind")]
		public const int Environment_SetNoneIntensityWind = 368;
		
		/// <summary>
		/// The blade and turn actions take 236–241, while the emergency lights, blade control,
		/// floating mode and salt control take 247 and 249–251. The salt spreader level is at 259.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Blade Up")]
		public const int SnowPlow_Blade_Up = 236;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Blade Down")]
		public const int SnowPlow_Blade_Down = 237;
		
		/// <summary>
		/// Four ids cover each blade turned each way: the left blade to the left and right (238,
		/// 239), then the right blade to the left and right (240, 241).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Turn Left Blade To The Left")]
		public const int SnowPlow_Turn_Left_Blade_To_The_Left = 238;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Turn Left Blade To The Right")]
		public const int SnowPlow_Turn_Left_Blade_To_The_Right = 239;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Turn Right Blade To The Left")]
		public const int SnowPlow_Turn_Right_Blade_To_The_Left = 240;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Turn Right Blade To The Right")]
		public const int SnowPlow_Turn_Right_Blade_To_The_Right = 241;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Snowplow Emergency Lights")]
		public const int SnowPlow_Snowplow_Emergency_Lights = 247;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Blade Control")]
		public const int SnowPlow_Blade_Control = 249;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Floating Mode")]
		public const int SnowPlow_Floating_Mode = 250;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Salt Control")]
		public const int SnowPlow_Salt_Control = 251;
		
		[ActionIdFieldInfoAttribute(categoryName = "SnowPlow", friendlyName = "Salt Spreader Level")]
		public const int SnowPlow_Salt_Spreader_Level = 259;
		
		/// <summary>
		/// The Rearviews category holds the adjustment ids 244–246 and 461–462. These are separate
		/// from the Vehicle rearview actions at 68, 69 and 80–82.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Rearviews", friendlyName = "Horizontal Adjustment")]
		public const int Rearviews_HorizontalAdjustment = 244;
		
		[ActionIdFieldInfoAttribute(categoryName = "Rearviews", friendlyName = "Vertical Adjustment")]
		public const int Rearviews_VerticalAdjustment = 245;
		
		[ActionIdFieldInfoAttribute(categoryName = "Rearviews", friendlyName = "Adjustment Mode")]
		public const int Rearviews_AdjustmentMode = 246;
		
		[ActionIdFieldInfoAttribute(categoryName = "Rearviews", friendlyName = "CheckMirrorRegulation")]
		public const int Rearviews_CheckMirrorRegulation = 461;
		
		[ActionIdFieldInfoAttribute(categoryName = "Rearviews", friendlyName = "RandomMirrorRegulation")]
		public const int Rearviews_RandomMirrorRegulation = 462;
		
		/// <summary>
		/// The seven core machinery controls, from Boom to Swing, take the unbroken run 252–258.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "Boom")]
		public const int Machinery_Boom = 252;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "Bucket")]
		public const int Machinery_Bucket = 253;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "Dump")]
		public const int Machinery_Dump = 254;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "LeftTrack")]
		public const int Machinery_LeftTrack = 255;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RightTrack")]
		public const int Machinery_RightTrack = 256;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "Stick")]
		public const int Machinery_Stick = 257;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "Swing")]
		public const int Machinery_Swing = 258;
		
		/// <summary>
		/// Each sideshift and stabilizer has a directional pair (269–272, 276–277) and also a
		/// single id later: SideshiftMQ 297, StabilizerLeft 298, StabilizerRight 303. The
		/// directional and single ids for the same part are different actions.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SideshiftMQLeft")]
		public const int Machinery_SideshiftMQLeft = 269;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SideshiftMQRight")]
		public const int Machinery_SideshiftMQRight = 270;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "StabilizerLeftUp")]
		public const int Machinery_StabilizerLeftUp = 271;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "StabilizerLeftDown")]
		public const int Machinery_StabilizerLeftDown = 272;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "BackhoeMode")]
		public const int Machinery_BackhoeMode = 273;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "WorkLights")]
		public const int Machinery_WorkLights = 274;
		
		/// <summary>
		/// RabbitTurtleMode (275) is one id, while RabbitMode and TurtleMode have their own at 301
		/// and 302. LogSim_Turtle (317) and LogSim_Rabbit (438) are further distinct ids.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RabbitTurtleMode")]
		public const int Machinery_RabbitTurtleMode = 275;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "StabilizerRightUp")]
		public const int Machinery_StabilizerRightUp = 276;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "StabilizerRightDown")]
		public const int Machinery_StabilizerRightDown = 277;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "HandAccelerator")]
		public const int Machinery_HandAccelerator = 278;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "BucketLocked")]
		public const int Machinery_BucketLocked = 279;
		
		/// <summary>
		/// ForwardsTrack and SidewaysTrack (290, 291) are separate from LeftTrack and RightTrack
		/// (255, 256).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "ForwardsTrack")]
		public const int Machinery_ForwardsTrack = 290;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SidewaysTrack")]
		public const int Machinery_SidewaysTrack = 291;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RipperLift")]
		public const int Machinery_RipperLift = 292;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RipperTilt")]
		public const int Machinery_RipperTilt = 293;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "BladeLift")]
		public const int Machinery_BladeLift = 294;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "BladeTilt")]
		public const int Machinery_BladeTilt = 295;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "Decelerator")]
		public const int Machinery_Decelerator = 296;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SideshiftMQ")]
		public const int Machinery_SideshiftMQ = 297;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "StabilizerLeft")]
		public const int Machinery_StabilizerLeft = 298;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RabbitMode")]
		public const int Machinery_RabbitMode = 301;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "TurtleMode")]
		public const int Machinery_TurtleMode = 302;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "StabilizerRight")]
		public const int Machinery_StabilizerRight = 303;
		
		/// <summary>
		/// From RpmHandler to DisableSafetySpeedLimiter the ids run unbroken from 492 to 517 in
		/// listing order.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RpmHandler")]
		public const int Machinery_RpmHandler = 492;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "CruiseMode")]
		public const int Machinery_CruiseMode = 493;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RetarderMode")]
		public const int Machinery_RetarderMode = 494;
		
		/// <summary>
		/// The display string contains "&amp;", which a C# identifier cannot hold, so the field
		/// uses an underscore instead.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SetSpeed&SpeedDown")]
		public const int Machinery_SetSpeed_SpeedDown = 495;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SpeedUp")]
		public const int Machinery_SpeedUp = 496;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "EnableFloatingDump")]
		public const int Machinery_EnableFloatingDump = 497;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "LoadingBrake")]
		public const int Machinery_LoadingBrake = 498;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "RetarderPedal")]
		public const int Machinery_RetarderPedal = 499;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "IdleMode")]
		public const int Machinery_IdleMode = 500;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "BlockSticks")]
		public const int Machinery_BlockSticks = 501;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SkipIgnitionBlock")]
		public const int Machinery_SkipIgnitionBlock = 502;
		
		/// <summary>
		/// OpenBucket and CloseBucket (503, 504) are separate from Machinery_Bucket (253) and
		/// Machinery_BucketLocked (279).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "OpenBucket")]
		public const int Machinery_OpenBucket = 503;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "CloseBucket")]
		public const int Machinery_CloseBucket = 504;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "HeavyLoadMode")]
		public const int Machinery_HeavyLoadMode = 505;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "AguilonMode")]
		public const int Machinery_AguilonMode = 506;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "FixDumpUp")]
		public const int Machinery_FixDumpUp = 507;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "FixDumpDown")]
		public const int Machinery_FixDumpDown = 508;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "FixDumpPosition")]
		public const int Machinery_FixDumpPosition = 509;
		
		/// <summary>
		/// The three power modes Eco, Power and MaxPower take 510–512. The three priority modes
		/// Swing, Equal and Boom take 514–516.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "EcoMode")]
		public const int Machinery_EcoMode = 510;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "PowerMode")]
		public const int Machinery_PowerMode = 511;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MaxPowerMode")]
		public const int Machinery_MaxPowerMode = 512;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "GrillsDry")]
		public const int Machinery_GrillsDry = 513;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SwingPriority")]
		public const int Machinery_SwingPriority = 514;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "EqualPriority")]
		public const int Machinery_EqualPriority = 515;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "BoomPriority")]
		public const int Machinery_BoomPriority = 516;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "DisableSafetySpeedLimiter")]
		public const int Machinery_DisableSafetySpeedLimiter = 517;
		
		/// <summary>
		/// SwingBlocked (536), InputsBlocked (539) and BlockSticks (501) are three separate
		/// blocking ids.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "SwingBlocked")]
		public const int Machinery_SwingBlocked = 536;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "InputsBlocked")]
		public const int Machinery_InputsBlocked = 539;
		
		/// <summary>
		/// The motograder ids run 540–550 without 542, so they cannot be produced by counting from
		/// MotograderArticulation.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderArticulation")]
		public const int Machinery_MotograderArticulation = 540;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderFrontWheelsLean")]
		public const int Machinery_MotograderFrontWheelsLean = 541;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderLiftCylinderLeft")]
		public const int Machinery_MotograderLiftCylinderLeft = 543;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderLiftCylinderRight")]
		public const int Machinery_MotograderLiftCylinderRight = 544;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderDrawbarShift")]
		public const int Machinery_MotograderDrawbarShift = 545;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderCircleRotation")]
		public const int Machinery_MotograderCircleRotation = 546;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderMoldboardTip")]
		public const int Machinery_MotograderMoldboardTip = 547;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderMoldboardSideShift")]
		public const int Machinery_MotograderMoldboardSideShift = 548;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderArticulationAutoCenter")]
		public const int Machinery_MotograderArticulationAutoCenter = 549;
		
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "MotograderFrontWheelsSteering")]
		public const int Machinery_MotograderFrontWheelsSteering = 550;
		
		/// <summary>
		/// IsoSaeMode is 551, right after the last motograder id.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "IsoSaeMode")]
		public const int Machinery_IsoSaeMode = 551;
		
		/// <summary>
		/// CruiseRetarderMode is 580, the highest id here. It is separate from CruiseMode (493) and
		/// RetarderMode (494).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Machinery", friendlyName = "CruiseRetarderMode")]
		public const int Machinery_CruiseRetarderMode = 580;
		
		/// <summary>
		/// The pickup category's two transmission ids and Chains take 264–266.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Pickup", friendlyName = "Transmission1")]
		public const int Pickup_Transmission1 = 264;
		
		[ActionIdFieldInfoAttribute(categoryName = "Pickup", friendlyName = "Transmission2")]
		public const int Pickup_Transmission2 = 265;
		
		[ActionIdFieldInfoAttribute(categoryName = "Pickup", friendlyName = "Chains")]
		public const int Pickup_Chains = 266;
		
		/// <summary>
		/// The category string is "TrainingManager Action Category" while the prefix is
		/// Training_Manager_Editor_. The runtime entry below uses yet another category string, so
		/// editor and runtime actions are split by category.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "LeftClick")]
		public const int Training_Manager_Editor_LeftClick = 280;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "RightClick")]
		public const int Training_Manager_Editor_RightClick = 281;
		
		/// <summary>
		/// The pan, strafe, acceleration, rotation, fast movement and zoom actions take the
		/// unbroken run 282–289. LeftClick and RightClick precede them at 280–281.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "PanHorizontal")]
		public const int Training_Manager_Editor_PanHorizontal = 282;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "PanVertical")]
		public const int Training_Manager_Editor_PanVertical = 283;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "Strafe")]
		public const int Training_Manager_Editor_Strafe = 284;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "Acel")]
		public const int Training_Manager_Editor_Acel = 285;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "RotatePitch")]
		public const int Training_Manager_Editor_RotatePitch = 286;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "RotateYaw")]
		public const int Training_Manager_Editor_RotateYaw = 287;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "FastMovement")]
		public const int Training_Manager_Editor_FastMovement = 288;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "Zoom")]
		public const int Training_Manager_Editor_Zoom = 289;
		
		/// <summary>
		/// CenterClick is 319, away from the other two clicks at 280 and 281.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "CenterClick")]
		public const int Training_Manager_Editor_CenterClick = 319;
		
		/// <summary>
		/// Undo, Redo and Escape take 381–383. Escape at 383 sits directly below Menu_Num1 at 384.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "Undo")]
		public const int Training_Manager_Editor_Undo = 381;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "Redo")]
		public const int Training_Manager_Editor_Redo = 382;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "Escape")]
		public const int Training_Manager_Editor_Escape = 383;
		
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "CenterCamera")]
		public const int Training_Manager_Editor_CenterCamera = 394;
		
		/// <summary>
		/// CameraSpeedUp (553) is separate from Camera_IncrSpeedFreeCam (465) in the Camera
		/// category.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "TrainingManager Action Category", friendlyName = "CameraSpeedUp")]
		public const int Training_Manager_Editor_CameraSpeedUp = 553;
		
		/// <summary>
		/// Continue (396) is the only entry in the "Training Manager Runtime" category.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Training Manager Runtime", friendlyName = "Continue")]
		public const int Training_Manager_Runtime_Continue = 396;
		
		/// <summary>
		/// EscapePressed (101) is separate from Training_Manager_Editor_Escape (383) and from
		/// Menu_Previous_Menu (17).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Exercise", friendlyName = "EscapePressed")]
		public const int Exercise_EscapePressed = 101;
		
		/// <summary>
		/// The lift, shift, gas, brake and fork controls take 305–315 in listing order.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "Lift")]
		public const int LogSim_Lift = 305;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "Tilt")]
		public const int LogSim_Tilt = 306;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "SideShift")]
		public const int LogSim_SideShift = 307;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "ForwardShift")]
		public const int LogSim_ForwardShift = 308;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "LowGas")]
		public const int LogSim_LowGas = 309;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "WaBrake")]
		public const int LogSim_WaBrake = 310;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "AccesorieControl")]
		public const int LogSim_AccesorieControl = 311;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "RetractableForkTilt")]
		public const int LogSim_RetractableForkTilt = 312;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "RetractableForkLift")]
		public const int LogSim_RetractableForkLift = 313;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "RetractableForkSideshift")]
		public const int LogSim_RetractableForkSideshift = 314;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "RetractableForkForwardshift")]
		public const int LogSim_RetractableForkForwardshift = 315;
		
		/// <summary>
		/// TinesPoints (318) is listed before Turtle (317), so listing order and id order disagree
		/// here.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "TinesPoints")]
		public const int LogSim_TinesPoints = 318;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "Turtle")]
		public const int LogSim_Turtle = 317;
		
		/// <summary>
		/// Rabbit, InchingPedal and the three gearbox modes F, R and N take 438–442. LogSim's
		/// gearbox modes are separate from the Gearbox category ids.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "Rabbit")]
		public const int LogSim_Rabbit = 438;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "InchingPedal")]
		public const int LogSim_InchingPedal = 439;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "GearboxModeF")]
		public const int LogSim_GearboxModeF = 440;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "GearboxModeR")]
		public const int LogSim_GearboxModeR = 441;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "GearboxModeN")]
		public const int LogSim_GearboxModeN = 442;
		
		/// <summary>
		/// The two steer entries keep digits and underscores in both the field and the display
		/// string, and take 443 and 444.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "Steer_0_180_Horizontal")]
		public const int LogSim_Steer_0_180_Horizontal = 443;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "Steer_90_270_Vertical")]
		public const int LogSim_Steer_90_270_Vertical = 444;
		
		/// <summary>
		/// ForkClose and ForkFar (445, 446) are separate from ForkOpenClose (538).
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "ForkClose")]
		public const int LogSim_ForkClose = 445;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "ForkFar")]
		public const int LogSim_ForkFar = 446;
		
		[ActionIdFieldInfoAttribute(categoryName = "LogSim", friendlyName = "ForkOpenClose")]
		public const int LogSim_ForkOpenClose = 538;
		
		/// <summary>
		/// The breathalyzer levels None, Low, Medium and High rise over 322–325, so
		/// User_BreathalyzerNoneLevel + 3 gives 325, High.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "BreathalyzerNoneLevel")]
		public const int User_BreathalyzerNoneLevel = 322;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "BreathalyzerLowLevel")]
		public const int User_BreathalyzerLowLevel = 323;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "BreathalyzerMediumLevel")]
		public const int User_BreathalyzerMediumLevel = 324;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "BreathalyzerHighLevel")]
		public const int User_BreathalyzerHighLevel = 325;
		
		/// <summary>
		/// Tiredness has only None, Medium and High (326–328). User_TirednessNoneLevel + 1 gives
		/// 327, Medium, so its offsets do not line up with the four breathalyzer levels.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "TirednessNoneLevel")]
		public const int User_TirednessNoneLevel = 326;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "TirednessMediumLevel")]
		public const int User_TirednessMediumLevel = 327;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "TirednessHighLevel")]
		public const int User_TirednessHighLevel = 328;
		
		/// <summary>
		/// The relative level steps take 369–372: breathalyzer up and down, then tiredness up and
		/// down.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "BreathalyzerLevelUp")]
		public const int User_BreathalyzerLevelUp = 369;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "BreathalyzerLevelDown")]
		public const int User_BreathalyzerLevelDown = 370;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "TirednessLevelUp")]
		public const int User_TirednessLevelUp = 371;
		
		[ActionIdFieldInfoAttribute(categoryName = "User", friendlyName = "TirednessLevelDown")]
		public const int User_TirednessLevelDown = 372;
		
		/// <summary>
		/// The five passenger request ids take 373–377. They are separate from the Traffic bus stop
		/// ids at 180 and 181.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "Passenger", friendlyName = "StopRequestedByCommon")]
		public const int Passenger_StopRequestedByCommon = 373;
		
		[ActionIdFieldInfoAttribute(categoryName = "Passenger", friendlyName = "StopRequestedByHandicapped")]
		public const int Passenger_StopRequestedByHandicapped = 374;
		
		[ActionIdFieldInfoAttribute(categoryName = "Passenger", friendlyName = "UploadRequestedByCommon")]
		public const int Passenger_UploadRequestedByCommon = 375;
		
		[ActionIdFieldInfoAttribute(categoryName = "Passenger", friendlyName = "UploadRequestedByHandicapped")]
		public const int Passenger_UploadRequestedByHandicapped = 376;
		
		[ActionIdFieldInfoAttribute(categoryName = "Passenger", friendlyName = "ReleasePassengersRequests")]
		public const int Passenger_ReleasePassengersRequests = 377;
		
		/// <summary>
		/// AirLever1–AirLever4 take 556–559 and FanSpeed0 takes 560, but FanSpeed1 is 562 and
		/// AirSwitch, listed after it, is 561. FanSpeed0 + 1 therefore gives AirSwitch, not
		/// FanSpeed1.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "AirLever1")]
		public const int AirConditioning_AirLever1 = 556;
		
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "AirLever2")]
		public const int AirConditioning_AirLever2 = 557;
		
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "AirLever3")]
		public const int AirConditioning_AirLever3 = 558;
		
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "AirLever4")]
		public const int AirConditioning_AirLever4 = 559;
		
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "FanSpeed0")]
		public const int AirConditioning_FanSpeed0 = 560;
		
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "FanSpeed1")]
		public const int AirConditioning_FanSpeed1 = 562;
		
		[ActionIdFieldInfoAttribute(categoryName = "AirConditioning", friendlyName = "AirSwitch")]
		public const int AirConditioning_AirSwitch = 561;
		
		/// <summary>
		/// Road, Trail and Sand take 576–578 while CriticTirePressure is 570, and the inflation
		/// states take 571, 574 and 575. Listing order differs from id order throughout this
		/// category.
		/// </summary>
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "RoadTirePressure")]
		public const int AutomaticInflation_RoadTirePressure = 576;
		
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "TrailTirePressure")]
		public const int AutomaticInflation_TrailTirePressure = 577;
		
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "SandTirePressure")]
		public const int AutomaticInflation_SandTirePressure = 578;
		
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "CriticTirePressure")]
		public const int AutomaticInflation_CriticTirePressure = 570;
		
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "InflationOn")]
		public const int AutomaticInflation_InflationOn = 571;
		
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "InflationLoad")]
		public const int AutomaticInflation_InflationLoad = 574;
		
		[ActionIdFieldInfoAttribute(categoryName = "AutomaticInflation", friendlyName = "InflationStandBy")]
		public const int AutomaticInflation_InflationStandBy = 575;
}
