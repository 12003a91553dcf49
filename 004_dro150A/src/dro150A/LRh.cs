using System;
using System.Globalization;
using rqo240H;

namespace dro150A {
/// <summary>
/// A date and time read from the text of a WHERE clause.
/// </summary>
internal class LRh {

	private DateTime value;

	/// <summary>Reads text as a date; text that is no date throws OperationException.</summary>
	public static LRh u(string text) {
		LRh date = new LRh();
		if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date.value)) {
			throw new OperationException("LRh", "Invalid date: " + text);
		}
		return date;
	}

	/// <summary>The date in format; an empty format gives yyyy-MM-ddTHH:mm:ss.</summary>
	public string Format(string format) {
		return value.ToString(format.Length > 0 ? format : "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
	}

}
}
