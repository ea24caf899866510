/*
 * Shows a button only when a configured availability flag is true, and on click opens a URL read
 * from configuration. The descriptor supplies both configuration keys.
 */
namespace TellaDor.HUD
{
    using TellaDor.Configuration;
    using UnityEngine;
    using Zenject;

    public class HCOM_openURLFromButton : AbstractHComponent
    {
        private HDES_OpenURLFromButton _descriptor;
        [Inject]
        private IConfiguration _configuration;

        private bool available;
        private string url;
        public override string ComponentID { get { return "HCOM_openURLFromButton"; } }

        /// <summary>
        /// The URL and click listener are set up only when the flag is true. A missing key leaves
        /// the flag false, and the button is hidden on show.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _descriptor = (HDES_OpenURLFromButton)descriptor;
            _configuration.TryGetValue(_descriptor.AvailabilityConfigKey, out available);
            if (available)
            {
                _configuration.TryGetValue(_descriptor.URLConfigKey, out url);
                _descriptor.button?.onClick.AddListener(OpenBrowser);
            }
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent();
            _descriptor.button.gameObject.SetActive(available);
        }

        private void OpenBrowser()
        {
            // A null or empty URL makes the click do nothing.
            if (url != null && url != string.Empty)
            {
                Application.OpenURL(url);
            }
        }

        private void OnDestroy()
        {
            // Removes the listener only under the same condition that added it.
            if (available)
            {
                _descriptor.button?.onClick.RemoveListener(OpenBrowser);
            }
        }
    }
}
