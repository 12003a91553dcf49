/*
 * Adds no parsing of its own. Its static helpers return Type.GetProperty's result or
 * DateTime.UtcNow only when two arguments XOR to a set constant, and null or a default DateTime
 * otherwise.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Ciphers {
	internal class PropertyLookup : InflaterBase {
		public PropertyLookup() {
		}

		static PropertyLookup() {
			Session.RegisterResourceResolver();
		}

		internal static PropertyInfo FindProperty<T0, T1>(T0 obj, T1 obj2, int num, short num4) where T0 : Type where T1 : class {
			MemberInfo memberInfo = null;
			if ((num4 ^ num) == 30) {
				memberInfo = obj.GetProperty((string)(object)obj2);
			}
			return (PropertyInfo)memberInfo;
		}

		internal static DateTime GetDate(int num, char c) {
			DateTime result = default(DateTime);
			if ((c ^ num) == 44) {
				result = DateTime.UtcNow;
			}
			return result;
		}

		/// <summary>
		/// Auto layout lets the runtime choose the field order.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		internal struct BitCounter {
			internal uint Offset;
			internal uint Length;
			internal bool IsFinal;
		}
	}
}
