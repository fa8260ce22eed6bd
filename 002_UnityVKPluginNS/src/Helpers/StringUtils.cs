using System;
using System.Globalization;
using System.Text;

public static class StringUtils
{
	/// <summary>
	/// Thrown where a time left to show has already run out.
	/// </summary>
	public class NegativeTimeException : Exception
	{
		public NegativeTimeException(int seconds)
			: base("Negative time: " + seconds)
		{
		}
	}

	/// <summary>
	/// True for null, "" and "0".
	/// </summary>
	public static bool IsEmptyOrZero(this string value)
	{
		return string.IsNullOrEmpty(value) || value == "0";
	}

	/// <summary>
	/// Case-sensitive member name; throws when no member matches.
	/// </summary>
	public static T ParseEnum<T>(string value) where T : struct
	{
		return (T)Enum.Parse(typeof(T), value);
	}

	public static bool TryParseEnum<T>(string value, out T result) where T : struct
	{
		result = default(T);
		if (string.IsNullOrEmpty(value) || !Enum.IsDefined(typeof(T), value)) return false;
		result = (T)Enum.Parse(typeof(T), value);
		return true;
	}

	/// <summary>
	/// Keeps the digits and the decimal separators between them, e.g. "1 299,50 руб." gives "1299,50".
	/// </summary>
	public static string ExtractNumbersChars(string value)
	{
		if (string.IsNullOrEmpty(value)) return string.Empty;
		var sb = new StringBuilder();
		foreach (char c in value)
		{
			if (char.IsDigit(c) || ((c == '.' || c == ',') && sb.Length > 0)) sb.Append(c);
		}
		return sb.ToString().TrimEnd('.', ',');
	}

	public static string FirstLetterToUpper(string value)
	{
		if (string.IsNullOrEmpty(value)) return value;
		return char.ToUpperInvariant(value[0]) + value.Substring(1);
	}

	/// <summary>
	/// Escapes quotes and backslashes with a backslash.
	/// </summary>
	public static string AddSlashes(string value)
	{
		if (value == null) return null;
		var sb = new StringBuilder(value.Length);
		foreach (char c in value)
		{
			if (c == '\\' || c == '\'' || c == '"') sb.Append('\\');
			sb.Append(c);
		}
		return sb.ToString();
	}

	/// <summary>
	/// A price in cents as dollars, e.g. 199 gives "$1.99".
	/// </summary>
	public static string ToDollarPrice(int cents)
	{
		return "$" + (cents / 100f).ToString("0.00", CultureInfo.InvariantCulture);
	}
}
