/*
 * Sets the Image's sprite to a product logo taken from a sprite atlas. The sprite name comes from
 * the "Product_LogoFileName" configuration value. If the bundle service is not ready yet, the
 * atlas request waits for its OnServiceReady event. The handler then requests the atlas, applies
 * the sprite and detaches itself.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	[RequireComponent(typeof(Image))]
	public class HProductLogo : AbstractHComponent
	{
		private IConfiguration _configuration;

		private IBundleService _bundleService;

		private SpriteAtlas productAtlas;

		[Inject]
		private void Configure(IConfiguration _configuration, IGUIService _guiService, IBundleService _bundleService)
		{
			this._configuration = _configuration;
			this._bundleService = _bundleService;
			if (_bundleService.IsServiceReady)
			{
				// The callback assigns the atlas again and applies the sprite once it is
				// delivered.
				productAtlas = _guiService.GetSpriteAtlas("HUD_GP_Logo_Atlas.spriteatlas", HandleOnAtlasReady);
			}
			else
			{
				_bundleService.OnServiceReady += OnServiceReady;
			}
		}

		private void OnServiceReady(IService service)
		{
			productAtlas = _guiService.GetSpriteAtlas("HUD_GP_Logo_Atlas.spriteatlas", HandleOnAtlasReady);
			// Applies at once with whatever the request returned. If the atlas is still null, the
			// null-conditional lookup yields no sprite and the Image keeps its current one.
			Apply();
			_bundleService.OnServiceReady -= OnServiceReady;
		}

		private void HandleOnAtlasReady(Object atlas)
		{
			productAtlas = (SpriteAtlas)atlas;
			Apply();
		}

		private void Apply()
		{
			try
			{
				// Both the configuration lookup and the sprite lookup run inside the try. A
				// missing configuration key that surfaces as KeyNotFoundException is logged
				// instead of propagating.
				Sprite sprite = productAtlas?.GetSprite(_configuration.GetValue("Product_LogoFileName"));
				if (sprite != null)
				{
					GetComponent<Image>().sprite = sprite;
				}
			}
			catch (KeyNotFoundException ex)
			{
				Debug.LogError("Product without label for logo. " + ex);
			}
		}

		/// <summary>
		/// The logo is set when the atlas arrives, so showing the component adds nothing.
		/// </summary>
		public override void ShowComponent(object screenData)
		{
		}
	}
}
