/*
 * Parses one element with InflaterBase but accepts any tag, because Ready is false so CheckState
 * is skipped. Reset then copies the tag just read into Count, so WriteTo writes that same tag
 * back.
 */
using System;
using System.Net;
namespace Ciphers {
	internal sealed class FixedInflater : InflaterBase {
		static FixedInflater() {
			Session.RegisterResourceResolver();
		}

		public FixedInflater() {
			Ready = false;
		}

		protected internal override void Reset() {
			this.SaveState();
		}

		/// <summary>
		/// Returns num as a decimal only when num2 XOR num4 matches the constant, otherwise decimal
		/// zero.
		/// </summary>
		internal static decimal ParseDecimal(int num, int num2, short num4) {
			decimal result = default(decimal);
			if ((num2 ^ num4) == 101) {
				result = num;
			}
			return result;
		}

		internal static SocketAddress ToSocketAddress<T0>(T0 obj, short num4, char c) where T0 : EndPoint {
			object obj2 = null;
			if ((num4 ^ c) == 58) {
				obj2 = obj.Serialize();
			}
			return (SocketAddress)obj2;
		}

		internal static DateTime OffsetDateTime(ref DateTime obj, double num3, int num, char c) {
			DateTime result = default(DateTime);
			if ((num ^ c) == 62) {
				result = obj.AddDays(num3);
			}
			return result;
		}
	}
}
