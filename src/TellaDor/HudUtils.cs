/*
 * Sets a Text component's alignment: the exception anchor when its whole text equals one of the
 * given strings, else the normal anchor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor
{
	public static class HudUtils
	{
		public static readonly string[] BureauFontNumberExclusion = {"1"};

		public static void SetTextAnchorByNumbers(Text text, string[] numbers, TextAnchor textAnchorNormal, TextAnchor textAnchorException)
		{
			if (System.Linq.Enumerable.Contains(numbers, text.text))
			{
				text.alignment = textAnchorException;
			}
			else
			{
				text.alignment = textAnchorNormal;
			}
		}
	}
}
