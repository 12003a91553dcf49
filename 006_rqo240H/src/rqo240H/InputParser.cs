using System.Globalization;

namespace rqo240H
{
	/// <summary>Parses input text: r a number, b a boolean.</summary>
	internal static class InputParser
	{
		/// <summary>text read as a number (invariant culture); throws on bad text.</summary>
		public static double ToNumber(string text)
		{
			return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>text read as a boolean (true, yes, on, 1).</summary>
		public static bool ToBoolean(string text)
		{
			return TextHelper.ToBoolean(text, false);
		}
	}
}
