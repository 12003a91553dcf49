using System;
using System.Collections.Generic;

namespace rqo240H {
	/// <summary>A result record: its values by name (Value); all holds each value of a name that holds several (a line's).</summary>
	internal class ResultRecord {
		internal List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>> ();
		internal AttributeBag all = new AttributeBag ();
		public string Value (string name) {
			foreach (var kv in values) if (string.Equals (kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
			return null;
		}
	}

	/// <summary>A row an operation writes, as another operation's RowReceiver gets it: ToRecord() gives its values as a record.</summary>
	internal class ReceivedRow : AttributeBag {
		public ResultRecord ToRecord () {
			ResultRecord record = new ResultRecord ();
			foreach (string name in Names ()) record.values.Add (new KeyValuePair<string, string> (name, Get (name)));
			record.all = this;
			return record;
		}
	}
}
