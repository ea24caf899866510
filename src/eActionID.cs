/// <summary>
/// Lighting action ids of the vehicle, as the lights controller reads them from input.
/// </summary>
public enum eActionID
{
    sm_UZPLighting_BRAKE_BremslichtEin = 0,
    sm_UZPLighting_LIGHT_WarnblinkleuchtenEin = 7,
    sm_UZPLighting_LIGHT_AbbendlichterEin = 8,
    sm_UZPLighting_LIGHT_AbblendlichtEin = 9,
    sm_UZPLighting_LIGHT_FernlichtEin = 10,
    sm_UZPLighting_MISC_FahrtrichtungslichtLinksEin = 11,
    sm_UZPLighting_MISC_FahrtrichtungslichtRechtsEin = 12,
    sm_UZPLighting_LIGHT_NebelScheinwEin = 13,
    sm_UZPLighting_LIGHT_NebelSchlussleuchteEin = 14,
    sm_UZPLighting_IN_CabinLightEin = 30,
    sm_UZPLighting_GEAR_RearGearLights = 53,
    sm_UZPLighting_MISC_NotlichtEin = 247,
    sm_UZPLighting_FLASH_Lichthupe1s = 267,
    sm_UZPLighting_WORK_FrontWorkLightEin = 448,
    sm_UZPLighting_WORK_BackWorkLightEin = 449
}
