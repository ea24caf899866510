/*
 * Holds Sprite arrays of day-time and weather icons. It also holds two Image components, named for
 * the current day time and weather.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LSP_WeatherAndDayTime : AbstractHComponentDescriptor {

		/// <summary>
		/// The order of this array is tied to the enum's order. Reordering either the enum or this
		/// array breaks the match between them.
		/// </summary>
		[Tooltip("El orden de los iconos en esta lista debe respetar el orden del enumerado TDaytime")]
		public Sprite[] DayTimeImages;

		[Tooltip("El orden de los iconos en esta lista debe respetar el orden del enumerado TWeather")]
		public Sprite[] WeatherImages;

		public Image CurrentDayTimeImage;

		public Image CurrentWeatherImage;
	}
}
