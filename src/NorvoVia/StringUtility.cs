/*
 * Provides text helpers for display: byte counts in binary units, tag stripping, word wrapping and
 * time formatting. FormatTime rounds seconds to whole milliseconds and may widen the base unit for
 * large values. It then joins the sign, base and suffix parts. The base and suffix parts work on
 * the absolute value, so the sign appears only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorvoVia
{
	public class StringUtility
	{
		private static char[] s_defaultDelimiterChars = { ' ', '\t' };

		public enum Sign
		{
			/// <summary>Display only the '-' sign if the value is negative.</summary>
			IfNegative = 0,
			/// <summary>Force display of the '+' or '-' sign + the value.</summary>
			Forced,
			/// <summary>Display only the '-' sign if the value is negative, or display a space ' ' if positive.</summary>
			IfNegativeJustified,
			/// <summary>Do not display the sign ('-' or '+').</summary>
			None
		}

		public enum BaseUnits
		{
			Seconds = 0,
			Minutes,
			Hours
		}

		public enum Suffix
		{
			Milli = 0,
			Deci,
			None
		}

		/// <summary>
		/// Each branch divides by the same power of 1024 it tested against. For example, 1536 bytes
		/// takes the KiB branch and is shown from 1.5.
		/// </summary>
		public static string FormatBinary(int bytes, int decimals = 1)
		{
			int absBytes = MathUtility.FastAbs(bytes);
			// Below 1024 the raw count is printed with no decimals.
			if (absBytes < 1024) return string.Format("{0} B", bytes);
			if (absBytes < 1048576) return string.Format("{0:N" + decimals + "} KiB", MathUtility.FloorDecimals((float)bytes / 1024, decimals));
			if (absBytes < 1073741824) return string.Format("{0:N" + decimals + "} MiB", MathUtility.FloorDecimals((float)bytes / 1048576, decimals));
			return string.Format("{0:N" + decimals + "} GiB", MathUtility.FloorDecimals((float)bytes / 1073741824, decimals));
		}

		/// <summary>
		/// Every character from a '&lt;' up to and including the next '&gt;' is dropped. A stray
		/// '&gt;' is dropped too, and an unclosed '&lt;' drops the rest of the string.
		/// </summary>
		public static string StripHtmlTags(string source)
		{
			// Output can never be longer than the input, so a buffer of the source length is
			// enough.
			char[] chars = new char[source.Length];

			int arrayIndex = 0;
			bool inside = false;

			for (int i = 0; i < source.Length; i++)
			{
				char cur = source[i];

				if (cur == '<')
				{
					inside = true;
				}
				else if (cur == '>')
				{
					inside = false;
				}
				else if (!inside)
				{
					chars[arrayIndex] = cur;
					arrayIndex++;
				}
			}

			return new string(chars, 0, arrayIndex);
		}

		public static List<string> WordWrap(string text, int maxLineLen, char[] delimiterChars = null)
		{
			// Text that already fits is returned whole, even if it contains delimiters.
			if (text.Length <= maxLineLen)
			{
				return new List<string> { text };
			}

#pragma warning disable 162
			if (delimiterChars == null)
			{
				delimiterChars = s_defaultDelimiterChars;
			}
#pragma warning restore 162

			// Consecutive delimiters yield empty words, and each one adds a separating space to
			// the line count.
			string[] words = text.Split(delimiterChars);
			List<string> lines = new List<string>();
			string testString = "";
			int count = 0;

			for (int i = 0, l = words.Length; i < l; i++)
			{
				int wordLength = words[i].Length;
				// count includes a trailing space per word. With maxLineLen 10, "hello" makes
				// count 6, and 6 + 5 for "world" exceeds 10, so "world" starts a new line. The
				// count == 0 test puts a word longer than the limit on its own line unsplit.
				if (count == 0 || count + wordLength <= maxLineLen)
				{
					testString += (words[i] + ' ');
					count += (wordLength + 1);
				}
				else
				{
					lines.Add(testString.Trim());
					testString = (words[i] + ' ');
					count = wordLength + 1;
				}
			}

			// Add the rest
			if (count > 0)
			{
				lines.Add(testString.Trim());
			}

			return lines;
		}

		public static string FormatTime(float t, Sign sign = Sign.IfNegative, BaseUnits baseUnits = BaseUnits.Seconds, Suffix suffix = Suffix.Milli, bool autoExpandFormat = true)
		{
			// Seconds become whole milliseconds: 125.4 gives 125400.
			int ms = Mathf.RoundToInt(t * 1000);

			if (autoExpandFormat)
			{
				int absMs = (ms >= 0) ? ms : -ms;
				// At 125400 ms, the seconds check switches to Minutes and the result is
				// "2:05.400". Because the checks run in sequence, a value of at least 6,000,000 ms
				// goes from Seconds straight to Hours.
				if (baseUnits == BaseUnits.Seconds && absMs >= 100 * 1000)
				{
					baseUnits = BaseUnits.Minutes;
				}
				if (baseUnits == BaseUnits.Minutes && absMs >= 100 * 60 * 1000)
				{
					baseUnits = BaseUnits.Hours;
				}
			}

			return $"{GetTimeFormatSign(ms, sign)}{GetTimeFormatBase(ms, baseUnits)}{GetTimeFormatSuffix(ms, suffix)}";
		}

		public static string GetTimeFormatSign(int timeInMs, Sign sign)
		{
			switch (sign)
			{
				case Sign.IfNegative: return (timeInMs < 0) ? "-" : "";
				// Zero gets a space in place of a sign, keeping the width of signed values.
				case Sign.Forced: return (timeInMs > 0) ? "+" : ((timeInMs < 0) ? "-" : " ");
				case Sign.None: return "";
				case Sign.IfNegativeJustified: return (timeInMs < 0) ? "-" : " ";
				// Values outside the declared enum members fall through to "n/i".
				default: return "n/i";
			}
		}

		public static string GetTimeFormatBase(int timeInMs, BaseUnits baseUnits)
		{
			if (timeInMs < 0) timeInMs = -timeInMs;

			switch (baseUnits)
			{
				case BaseUnits.Seconds:
					// Integer division truncates, so 1999 ms shows as 1 second. Hours have no
					// upper bound.
					int seconds = timeInMs / 1000;
					return $"{seconds}";
				case BaseUnits.Minutes:
					seconds = timeInMs / 1000;
					int minutes = seconds / 60;
					// The 2:00 format pads to two digits, so 65 seconds gives "1:05".
					return $"{minutes}:{seconds % 60,2:00}";
				case BaseUnits.Hours:
					seconds = timeInMs / 1000;
					minutes = seconds / 60;
					int hours = minutes / 60;
					return $"{hours}:{minutes % 60,2:00}:{seconds % 60,2:00}";
				default: return "n/i";
			}
		}

		public static string GetTimeFormatSuffix(int timeInMs, Suffix suffix)
		{
			if (timeInMs < 0) timeInMs = -timeInMs;

			switch (suffix)
			{
				case Suffix.Milli:
					return $".{timeInMs % 1000,3:000}";
				case Suffix.Deci:
					// Tenths are truncated: 1289 ms gives 12, and the suffix is ".2".
					int deci = timeInMs / 100;
					return $".{deci % 10}";
				case Suffix.None: return "";
				default: return "n/i";
			}
		}
	}
}
