using TellaDor.Services;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Static access to the texts of the current language for the HUD components that are not
    /// injected. It reads through the <see cref="ILocalizationService"/> bound in the project
    /// context (or the one set in <see cref="Service"/>); with no service the key itself is returned.
    /// </summary>
    public static class Localization
    {
        private static ILocalizationService _service;

        public static ILocalizationService Service
        {
            get
            {
                if (_service == null && ProjectContext.HasInstance)
                {
                    _service = ProjectContext.Instance.Container.TryResolve<ILocalizationService>();
                }
                return _service;
            }
            set { _service = value; }
        }

        public static string Get(string key)
        {
            ILocalizationService service = Service;
            return service != null ? service.Get(key) : key;
        }
    }
}
