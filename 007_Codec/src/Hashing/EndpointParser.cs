/*
 * Maps an endpoint string to a numeric code. A hexadecimal suffix after a colon takes priority and
 * is stripped from the caller's string. Otherwise the whole string is matched case-insensitively
 * against six looked-up names. Null input, a ComputeKey result of 0, or no match all give 1.
 */
using System;
using System.Security;

namespace Hashing
{
	internal sealed class EndpointParser
	{
		public static uint ParseEndpointCode(ref string value)
		{
			if (value == null || ChunkWriter.ComputeKey<string>(value, 'ɀ', 582) == 0)
			{
				return 1u;
			}
			int separator = value.IndexOf(':');
			// Requiring the colon past index 0 leaves ":1F" unsplit. "host:1F" returns 31 and sets
			// value to "host". An empty, non-hex or overflowing suffix throws, is caught, and
			// leaves value untouched.
			if (separator > 0)
			{
				try
				{
					uint code = Convert.ToUInt32(value.Substring(separator + 1), 16);
					value = value.Substring(0, separator);
					return code;
				}
				catch (Exception)
				{
				}
			}
			if (string.Compare(value, ErrorMessages.GetString(null, 92631508, 3), true) == 0)
			{
				return 13u;
			}
			if (string.Compare(value, ByteStringFactory.GetString(null, 7, null, 755722974), true) == 0)
			{
				return 3u;
			}
			if (string.Compare(value, ArgumentHelper.GetString(null, 8, 1027068369), true) == 0)
			{
				return 18u;
			}
			if (string.Compare(value, ExceptionText.GetString(typeof(SecondaryPageSerializer), 11L, 2089790928, 4), true) == 0)
			{
				return 13u;
			}
			if (string.Compare(value, StringTable.DecodeString(7, null, 730697205), true) == 0)
			{
				return 24u;
			}
			if (string.Compare(value, ErrorMessages.GetString(null, 92631443, 5), true) == 0)
			{
				return 12u;
			}
			return 1u;
		}

		[SecuritySafeCritical]
		static EndpointParser()
		{
			ControlPropertySetters.HookResourceResolve();
		}
	}
}
