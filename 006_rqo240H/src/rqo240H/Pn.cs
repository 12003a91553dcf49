using System;

namespace rqo240H {
	/// <summary>Makes the provider's errors: an OperationException of the kind given, with the message formatted.</summary>
	internal static class Pn {
		public static Exception M (string kind, string message, object[] args) {
			return new OperationException (kind, string.Format (message, args));
		}
	}
}
