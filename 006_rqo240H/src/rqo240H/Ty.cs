using System;
using System.Globalization;

namespace rqo240H {
	/// <summary>A date and time read from text (Q, h), moved by seconds (rQ) or days (F), written with a format (RB; "" gives yyyy-MM-ddTHH:mm:ss).</summary>
	internal class Ty {
		private DateTime value;

		private Ty (DateTime value) { this.value = value; }

		/// <summary>Reads a date or date and time; throws iG (the operations' error) when the text is neither.</summary>
		public static Ty Q (string text) {
			try { return h (text, false, true); } catch (FormatException e) { throw new OperationFailedException (e); }
		}

		/// <summary>Reads a date or date and time; throws FormatException when the text is neither.</summary>
		public static Ty h (string text, bool utc, bool local) {
			return new Ty (DateTime.Parse (text, CultureInfo.InvariantCulture, utc ? DateTimeStyles.AdjustToUniversal : DateTimeStyles.None));
		}

		public void rQ (int seconds) { value = value.AddSeconds (seconds); }

		public void F (int days) { value = value.AddDays (days); }

		public string RB (string format) {
			return value.ToString (string.IsNullOrEmpty (format) ? "yyyy-MM-ddTHH:mm:ss" : format, CultureInfo.InvariantCulture);
		}
	}
}
