/*
 * Hands the minimap descriptor to the minimap service as its configuration, either at once when
 * the service is already ready or on its first ready event. When shown, it stretches the minimap
 * canvas to fill its parent.
 */
using Obi;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_MinimapPanel : AbstractHComponent
    {
        [Inject] protected IMiniMapService _minimapService; 
        HDES_IG_MinimapPanel minimapDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            minimapDescriptor = descriptor as HDES_IG_MinimapPanel;
            if (_minimapService.IsServiceReady)
            {
                _minimapService.SetMinimapConfig(minimapDescriptor);
            }
            else
            {
                _minimapService.OnServiceReady += OnMiniMapServiceReady;
            }
        }

        public override void ShowComponent(object screenData)
        {
            RectTransform miniMapRect = minimapDescriptor.miniMapCanvas.gameObject.GetComponent<RectTransform>();
            if (miniMapRect != null)
            {
                miniMapRect.anchorMax = Vector2.one;
                miniMapRect.anchorMin = Vector2.zero;
                miniMapRect.sizeDelta = Vector2.zero;
                miniMapRect.transform.localPosition = Vector3.zero;
                miniMapRect.localScale = Vector3.one;
                miniMapRect.anchoredPosition = Vector2.zero;
            }
        }

        void OnMiniMapServiceReady(IService service)
        {
            // Unsubscribing first makes this a one-shot handler, so the configuration is applied
            // once for each registration.
            _minimapService.OnServiceReady -= OnMiniMapServiceReady;
            _minimapService.SetMinimapConfig(minimapDescriptor);
        }
    }
}
