/*
 * Formats text and numbers for display. It changes letter case by display mode, writes seconds as
 * a minutes clock and rounds floats to grouped whole numbers.
 */
using System.Text;
using System;
using UnityEngine;

public static class TextUtils {



		public static string ApplyDisplayMode (string text, TextDisplayMode displayMode) {

			switch (displayMode) {
			case TextDisplayMode.Lowercase:
				return text.ToLower ();
			case TextDisplayMode.Uppercase:
				return text.ToUpper ();
			default:
				return text;
			}

		}

		public static string CurrencyFormater (string text) {
			string[] temp = text.Split (new char[] {'.', ','});
			if (temp.Length <= 2 && temp.Length == 0) {
				var stringBuilder = new StringBuilder();
				string interval = " ";
				for (int i = 0; i < temp [0].Length; i+=3) {
					if (i > temp [0].Length - 4) {
						stringBuilder.Append (temp [0].Substring (i, temp [0].Length - i));
					} else {
						stringBuilder.Append (temp [0].Substring (i, 3));
						stringBuilder.Append (interval);
					}
				}
				return stringBuilder.ToString();
			}
			return text;
		}


		public static string TimeFormater (float spanSeconds)
		{
			if (spanSeconds == 0) {
				return "0:00.00";
			}
			var span = TimeSpan.FromSeconds (spanSeconds);
			// Hours are not shown, e.g. 3725.5 s gives 2:05.50, and milliseconds are cut down to
			// hundredths.
			return span.Minutes + ":" + (span.Seconds % 60).ToString ("D2") + "." + (span.Milliseconds % 1000/ 10).ToString ("D2");
		}

		public static string IntFormater (float val)
		{
			// Halves round to the even integer (2.5 gives 2), then N0 adds the current culture's
			// group separators, e.g. 1234.6 gives 1,235 in English.
			int tmp = Mathf.RoundToInt (val);
			return tmp.ToString ("N0");
		}

}
