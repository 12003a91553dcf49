using System;
using System.Globalization;

namespace rqo240H {
	/// <summary>A date and time read from text (Q, h), moved by seconds (AddSeconds) or days (AddDays), written with a format (RB; "" gives yyyy-MM-ddTHH:mm:ss).</summary>
	internal class DateValue {
		private DateTime value;

		private DateValue (DateTime value) { this.value = value; }

		/// <summary>Reads a date or date and time; throws iG (the operations' error) when the text is neither.</summary>
		public static DateValue Parse (string text) {
			try { return Parse (text, false, true); } catch (FormatException e) { throw new OperationFailedException (e); }
		}

		/// <summary>Reads a date or date and time; throws FormatException when the text is neither.</summary>
		public static DateValue Parse (string text, bool utc, bool local) {
			return new DateValue (DateTime.Parse (text, CultureInfo.InvariantCulture, utc ? DateTimeStyles.AdjustToUniversal : DateTimeStyles.None));
		}

		public void AddSeconds (int seconds) { value = value.AddSeconds (seconds); }

		public void AddDays (int days) { value = value.AddDays (days); }

		public string Format (string format) {
			return value.ToString (string.IsNullOrEmpty (format) ? "yyyy-MM-ddTHH:mm:ss" : format, CultureInfo.InvariantCulture);
		}
	}
}
