/*
 * Declares the localizations, DEFAULT plus eight more, that the localization settings are keyed
 * by.
 */
namespace TellaDor.Services
{
    public class LocalizationParams
    {
        public enum TLocalization
        {
            DEFAULT = 0,
            BR,
            CL,
            ES,
            MX,
            BH,
            FR,
            DO,
            NZ
        }

    }
}
