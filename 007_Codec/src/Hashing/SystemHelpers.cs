/*
 * Static wrappers for byte copying, encoding conversion, thread and monitor calls, host address
 * lookup and non-generic dictionary access. Host lookup runs as a chain: GetLocalHostAddress calls
 * GetHostAddressText(false), which passes the machine name to ResolveHostText, which formats the
 * result of ResolveHost. ResolveHost returns the first resolved address whose IPv6 status matches
 * the flag. The dictionary helpers work on keys and counts through IDictionary.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace Hashing
{
	internal sealed class SystemHelpers
	{
		[SecuritySafeCritical]
		static SystemHelpers()
		{
			ControlPropertySetters.HookResourceResolve();
		}

		/// <summary>
		/// The arguments are source, source offset, destination, destination offset and byte count.
		/// </summary>
		public static void CopyBytes(byte[] e, int p, byte[] @as, int by, int @do)
		{
			NetworkInterop.BlockCopy<Array, Array>(e, p, @as, by, @do, 'ž', 'Đ');
		}

		[SecuritySafeCritical]
		internal static DateTime AddHoursToDate(ref DateTime e, double p, int @as, short by)
		{
			// DateTime is a value type, so e itself is left unchanged and a new value is returned.
			DateTime result = e.AddHours(p);
			return result;
		}

		public static Thread GetCurrentThread()
		{
			return TeaCore.GetCurrentThread('ȵ', 590) as Thread;
		}

		[SecuritySafeCritical]
		internal static byte[] ConvertBytes<T0, T1>(T1 e, T0 p, byte[] @as, int by, int @do, short ex, char @if) where T0 : Encoding where T1 : Encoding
		{
			// e is the source encoding and p is the target, even though the type parameters are
			// listed in the opposite order.
			Array result = Encoding.Convert(e, p, @as, by, @do);
			return (byte[])result;
		}

		public static void ReleaseObject(object e)
		{
			MixedSegment.PulseMonitor<object>(e, '˚', 'ʱ');
		}

		public static void PauseFor(object e, int p)
		{
			UdpPortEventBridge.WaitForSignal<object>(e, p, '̈', 807);
		}

		public static string GetMachineName()
		{
			object result = Sha256Hash.GetLocationInfo('˅', 721);
			return (string)result;
		}

		public static bool IsIPv6(IPAddress e)
		{
			bool result = NumericHelpers.ResolveFamily<IPAddress>(e, '˹', 655) == AddressFamily.InterNetworkV6;
			return result;
		}

		public static IPAddress ResolveHost(string e, bool p)
		{
			IPAddress[] addresses;
			try
			{
				// Any resolver failure is rethrown as an AppException that wraps the original
				// exception.
				addresses = (IPAddress[])ReaderSettings.ResolveAddresses<string>(e, 826, 860);
			}
			catch (Exception ex)
			{
				throw new AppException(ex);
			}
			// Addresses are checked in resolver order. With p true only an IPv6 address matches,
			// and with p false any non-IPv6 address matches.
			for (int i = 0; i < addresses.Length; i++)
			{
				if (IsIPv6(addresses[i]) == p)
				{
					return addresses[i];
				}
			}
			// When no address matches, an AppException with code 0 is thrown, with a message built
			// from five parts that include the host name.
			throw new AppException(0, StreamDecoder3.JoinStrings(new string[5]
			{
				ErrorMessages.DecodeString(null, 92632510, 3),
				p ? StringTable.DecodeString(6, e, 730695343) : BlobReaderBase.DecodeString(1284320074, 4, e),
				StringTable.DecodeString(5, e, 730695356),
				e,
				ErrorMessages.DecodeString(null, 92631175, 7)
			}, 851, 830));
		}

		public static string ResolveHostText(string e, bool p)
		{
			return (string)(object)ValueConverter.ToText<object>(ResolveHost(e, p), 251, '\u008A');
		}

		public static string GetHostAddressText(bool e)
		{
			return ResolveHostText(GetMachineName(), e);
		}

		public static string GetLocalHostAddress()
		{
			return GetHostAddressText(false);
		}

		public static object GetDictionaryValue(IDictionary e, object p)
		{
			// The IDictionary indexer is used, so for a Hashtable a missing key yields null rather
			// than an exception.
			object result = e[p];
			return result;
		}

		public static void SetDictionaryValue(IDictionary e, object p, object @as)
		{
			e[p] = @as;
		}

		public static IEnumerator GetDictionaryEnumerator(IDictionary e)
		{
			// A Hashtable is replaced by the result of CloneTable before its keys are taken. The
			// returned enumerator yields keys, not entries.
			if (e is Hashtable)
			{
				e = (IDictionary)ExceptionText.CloneTable<Hashtable>((Hashtable)e, 696, 727);
			}
			return GetCollectionEnumerator(e.Keys);
		}

		public static IEnumerator GetCollectionEnumerator(ICollection e)
		{
			return e.GetEnumerator();
		}

		public static int GetDictionaryCount(IDictionary e)
		{
			int count = e.Count;
			return count;
		}
	}
}
