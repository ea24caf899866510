using System;
using UnityEngine;

/// <summary>
/// Maps session settings between the exam system's numeric codes and the simulator's names, as
/// strings both ways.
/// </summary>
public static class SocratesParametersTranslator
{
    /// <summary>
    /// Translate from SOCRATES Scenario to Simuzu Scenario.
    /// </summary>
    /// <param name="val">the SOCRATES scenario</param>
    /// <returns>the Simuzu scenario</returns>
    public static string TranslateScenarioToSim(string val)
    {
        int result;
        string text = val;
        // Values that are not integers pass through unchanged, so a name already in simulator form
        // survives.
        if (Int32.TryParse(val, out result))
        {
            switch (result)
            {
                case 0:
                    text = "MountainPass";
                    break;
                case 2:
                    text = "Testland";
                    break;
                case 5:
                    text = "Mineland";
                    break;
                // Any other numeric code falls back to Testland.
                default:
                    text = "Testland";
                    break;
            }
        }

        return text;
    }

    /// <summary>
    ///  Translate from SOCRATES DayTime to Simuzu DayTime.
    /// </summary>
    /// <param name="val">The SOCRATES day time</param>
    /// <returns>The Simuzu day time</returns>
    public static string TranslateDayTimeToSim(string val)
    {
        int result;
        string text = val;
        if (Int32.TryParse(val, out result))
        {
            // Input is an hour: 8 to 18 is day, 19 dusk, 7 dawn, every other number night; for
            // example "22" maps to NIGHT.
            switch (result)
            {
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                    text = "DAY";
                    break;
                case 19:
                    text = "DUSK";
                    break;
                case 7:
                    text = "DAWN";
                    break;
                default:
                    text = "NIGHT";
                    break;
            }
        }

        return text;
    }

    /// <summary>
    /// Translate from SOCRATES WeatherType to Simuzu WeatherType.
    /// </summary>
    /// <param name="val">The SOCRATES WeatherType</param>
    /// <returns>The Simuzu WeatherType</returns>
    public static string TranslateWeatherTypeToSim(string val)
    {
        int result;
        string text = val;
        if (Int32.TryParse(val, out result))
        {
            // Only 0 is sunny; every other numeric code is rainy.
            text = ((result != 0) ? "RAINY" : "SUNNY");
        }

        return text;
    }

    /// <summary>
    /// Translate from SOCRATES Vehicle to Simuzu Vehicle.
    /// </summary>
    /// <param name="val">The SOCRATES Vehicle</param>
    /// <returns>The Simuzu Vehicle</returns>
    public static string TranslateVehicleToSim(string val)
    {
        int result;
        string text = val;
        if (Int32.TryParse(val, out result))
        {
            // Every numeric code maps to the one vehicle; the number itself is ignored.
            text = "MERCEDES_ACTROS_TRAILER";
        }

        return text;
    }

    /// <summary>
    /// Translate from SOCRATES TransmissionType to Simuzu TransmissionType.
    /// </summary>
    /// <param name="val">The SOCRATES TransmissionType</param>
    /// <returns>The Simuzu TransmissionType</returns>
    public static string TranslateTransmissionTypeToSim(string val)
    {
        int result;
        string text = val;
        if (Int32.TryParse(val, out result))
        {
            // Only 2 is automatic; all other numbers mean manual.
            text = ((result == 2) ? "AUTOMATIC" : "MANUAL");
        }

        return text;
    }

    /// <summary>
    /// Translate from SOCRATES PayLoadSize to Simuzu PayLoadSize.
    /// </summary>
    /// <param name="val">The SOCRATES PayLoadSize</param>
    /// <returns>The Simuzu PayLoadSize</returns>
    public static string TranslatePayLoadSizeToSim(string val)
    {
        int result;
        string text = val;
        if (Int32.TryParse(val, out result))
        {
            // The code is in hundredths: "1250" becomes "12.50", with the decimal separator of the
            // current culture.
            text = $"{result / 100f:0.00}";
        }

        return text;
    }

    /// <summary>
    /// Translate from SOCRATES PayloadDistribution to Simuzu PayloadDistribution.
    /// </summary>
    /// <param name="val">The SOCRATES PayloadDistribution</param>
    /// <returns>The Simuzu PayloadDistribution</returns>
    public static string TranslatePayLoadDistributionToSim(string val)
    {
        int result;
        string text = val;
        if (Int32.TryParse(val, out result))
        {
            // Numbers other than 0, 1 and 2 come back unchanged as the numeric text.
            switch (result)
            {
                case 0:
                    text = "MIDDLE";
                    break;
                case 1:
                    text = "FRONT";
                    break;
                case 2:
                    text = "BACK";
                    break;
            }
        }

        return text;
    }

    /// <summary>
    /// Translate from Simuzu Scenario to SOCRATES Scenario.
    /// </summary>
    /// <param name="val">The Simuzu scenario</param>
    /// <returns>The SOCRATE scenario</returns>
    public static string TranslateScenarioToSocrates(string val)
    {
        // Unknown names and null return "Testland", the name rather than a number, so the result
        // is not always numeric.
        string result = val;
        if (val != null)
        {
            switch (val)
            {
                case "MountainPass":
                    result = "0";
                    return result;
                case "Testland":
                    result = "2";
                    return result;
                case "Mineland":
                    result = "5";
                    return result;
            }
        }

        result = "Testland";
        return result;
    }

    /// <summary>
    /// Translate from Simuzu DayTime to SOCRATE DayTime.
    /// </summary>
    /// <param name="val">The Simuzu dat time</param>
    /// <returns>The SOCRATES DayTime</returns>
    public static string TranslateDayTimeToSocrates(string val)
    {
        // Each label maps back to one representative hour; anything else becomes "22", which maps
        // back to NIGHT.
        string result = val;
        if (val != null)
        {
            switch (val)
            {
                case "DAY":
                    result = "10";
                    return result;
                case "DUSK":
                    result = "19";
                    return result;
                case "DAWN":
                    result = "7";
                    return result;
            }
        }

        result = "22";
        return result;
    }

    /// <summary>
    /// Translate from Simuzu TransmissionType to SOCRATE TransmissionType.
    /// </summary>
    /// <param name="val">The Simuzu TransmissionType</param>
    /// <returns>The SOCRATES TransmissionType</returns>
    public static string TranslateTransmissionTypeToSocrates(string val)
    {
        // "AUTOMATIC" gives "2", the only code the reverse mapping reads as automatic. Anything
        // else but "MANUAL", null included, gives "1", which comes back as MANUAL.
        if (val == "AUTOMATIC")
        {
            return "2";
        }

        if (!(val == "MANUAL"))
        {
            return "1";
        }

        return "0";
    }

    /// <summary>
    /// Translate from Simuzu Vehicle to SOCRATE Vehicle.
    /// </summary>
    /// <param name="val">The Simuzu Vehicle</param>
    /// <returns>The SOCRATES Vehicle</returns>
    public static string TranslateVehicleToSocrates(string val)
    {
        string result = val;
        // Both branches give "4", so every input, null included, maps to the same code.
        if (val != null && val == "MERCEDES_ACTROS_TRAILER")
        {
            result = "4";
        }
        else
        {
            result = "4";
        }

        return result;
    }

    /// <summary>
    /// Translate from Simuzu WeatherType to SOCRATE WeatherType.
    /// </summary>
    /// <param name="val">The Simuzu WeatherType</param>
    /// <returns>The SOCRATES WeatherType</returns>
    public static string TranslateWeatherTypeToSocrates(string val)
    {
        // Anything but "SUNNY" gives "3", which maps back to RAINY since only 0 reads as sunny.
        if (!(val == "SUNNY"))
        {
            return "3";
        }

        return "0";
    }

    /// <summary>
    /// Translate from Simuzu PayloadDistribution to SOCRATE PayloadDistribution.
    /// </summary>
    /// <param name="val">The Simuzu PayloadDistribution</param>
    /// <returns>The SOCRATES PayloadDistribution</returns>
    public static string TranslatePayLoadDistributionToSocrates(string val)
    {
        string result = val;
        if (val != null)
        {
            // Unknown names and null pass through unchanged.
            switch (val)
            {
                case "MIDDLE":
                    result = "0";
                    break;
                case "FRONT":
                    result = "1";
                    break;
                case "BACK":
                    result = "2";
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Translate from Simuzu PayLoadSize to SOCRATES PayLoadSize.
    /// </summary>
    /// <param name="val">The Simuzu PayLoadSize</param>
    /// <returns>The SOCRATES PayLoadSize</returns>
    public static string TranslatePayLoadSizeToSocrates(string val)
    {
        float result;
        string text = val;
        // Reverse of the hundredths mapping: "12.50" gives "1250"; parsing uses the current
        // culture, so "12,50" may fail and pass through.
        if (Single.TryParse(val, out result))
        {
            text = $"{(result * 100f)}";
        }

        return text;
    }
}
