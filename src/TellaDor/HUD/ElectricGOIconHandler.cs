/*
 * Blinks the electric GO icon by switching its image alpha between 1 and 0 every half second in a
 * coroutine. GoBlinkerCoroutine(true) starts the blinking and GoBlinkerCoroutine(false) stops it.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
	public class ElectricGOIconHandler
	{
		private HDES_ElectricGOIcon _descriptor;
		private ICoroutineService _coroutineService;
		
		public ElectricGOIconHandler
		(HDES_ElectricGOIcon descriptor, ICoroutineService coroutineService)
		{
			_descriptor = descriptor;
			_coroutineService = coroutineService;
		}

		internal void SetInitialValues()
		{
			if (ObjectUtil.IsNotNull(_descriptor.gOIcon))
			{
				SetActive(_descriptor.gOIcon, false);
			}
		}

		public void GoBlinkerCoroutine(bool active)
		{
			if (active)
			{
				_coroutineService.StartCoroutine(this, ElectricGOBlinker());
				return;
			}

			// Stopping leaves the icon at whichever alpha it last had.
			_coroutineService.StopAllCoroutines(this);
		}

		private IEnumerator<float> ElectricGOBlinker()
		{
			// The loop runs until ObjectUtil.IsNotNull reports the icon gone, and one full on-off
			// cycle takes one second.
			while (ObjectUtil.IsNotNull(_descriptor.gOIcon))
			{
				SetActive(_descriptor.gOIcon, true);
				yield return CoroutineUtils.WaitForSeconds(0.5f);
				SetActive(_descriptor.gOIcon, false);
				yield return CoroutineUtils.WaitForSeconds(0.5f);
			}
		}

		/// <summary>
		/// Changes only the alpha and keeps the image's colour and its GameObject's active state.
		/// </summary>
		public void SetActive(Image sprite, bool set)
		{
			Color colorNew = sprite.color;
			colorNew.a = set ? 1 : 0;
			sprite.color = colorNew;
		}
	}
}
