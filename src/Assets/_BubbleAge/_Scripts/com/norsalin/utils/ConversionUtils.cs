using System;
using System.Text;

public static class ConversionUtils {

	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long ConvertToUnixSeconds (DateTime date) {
		// A date of unspecified kind counts as local time; fractions of a second are dropped.
		return (long)(date.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	// "John Smith" -> "John"
	public static string GetFirstName (string name) {
		return name == null ? null : name.Split(' ')[0];
	}

	// 1234567 -> "1,234,567"
	public static string addSeparateCharToValue (int value, string separator) {
		// Widening to long before Math.Abs keeps int.MinValue from overflowing; the sign is put
		// back at the end, so -1234 gives "-1,234".
		string digits = Math.Abs((long)value).ToString();
		StringBuilder result = new StringBuilder();

		for (int i = 0; i < digits.Length; i++) {
			// A separator goes before each digit that has a multiple of three digits from it to
			// the end.
			if (i > 0 && (digits.Length - i) % 3 == 0) {
				result.Append(separator);
			}
			result.Append(digits[i]);
		}
		
		return (value < 0 ? "-" : "") + result;
	}

	// the locale texts mark the values {0}, {1}...
	public static string addValueToString (string text, string[] values) {
		for (int i = 0; i < values.Length; i++) {
			// Placeholders past values.Length stay as they are; a value that itself holds a later
			// placeholder such as "{1}" is replaced as well.
			text = text.Replace("{" + i + "}", values[i]);
		}
		
		return text;
	}

	// breaks the text into lines at spaces; with notLonger no line passes lineLength (but a longer word),
	// without it a line runs to the first space at or after lineLength
	public static string lineWrap (string text, int lineLength, bool notLonger) {
		StringBuilder result = new StringBuilder();
		int lineStart = 0;

		foreach (string word in text.Split(' ')) {
			// Characters since the last line break, including breaks written inside words.
			int lineChars = result.Length - lineStart;
			if (lineChars > 0) {
				if (notLonger ? lineChars + 1 + word.Length > lineLength : lineChars >= lineLength) {
					result.Append('\n');
					lineStart = result.Length;
				} else {
					result.Append(' ');
				}
			}
			result.Append(word);
			
			int newLine = word.LastIndexOf('\n');
			if (newLine >= 0) {
				// A word holding its own '\n' starts a new line there, so the count restarts after
				// it.
				lineStart = result.Length - word.Length + newLine + 1;
			}
		}

		return result.ToString();
	}

	// seconds as "01:02:03"; withUnits: "1h 2m 3s"; noHours counts all in minutes: "62:03"
	public static string parseTime (double time, bool withUnits, bool noHours) {
		// Negative times show as zero. 3723 gives 01:02:03, or 62:03 with noHours.
		int seconds = (int)Math.Max(0, time);
		int hours = noHours ? 0 : seconds / 3600;
		int minutes = seconds / 60 - hours * 60;
		seconds %= 60;

		if (withUnits) {
			return (noHours ? "" : hours + "h ") + minutes + "m " + seconds + "s";
		}
		
		return (noHours ? "" : hours.ToString("00") + ":") + minutes.ToString("00") + ":" + seconds.ToString("00");
	}
}
