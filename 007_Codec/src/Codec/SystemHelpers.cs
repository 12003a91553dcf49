/*
 * Thin static wrappers over array copying, thread creation, dictionary access and host-name
 * resolution. ResolveHost is the core of the resolution path: GetLocalHostName calls
 * GetHostName(false), which resolves the machine name through ResolveHostText, and ResolveHostText
 * formats the IPAddress picked by ResolveHost. Any lookup exception, and any lookup with no
 * address of the wanted family, surfaces as a ProtocolException.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Codec
{
	internal sealed class SystemHelpers
	{
		public static void CopyBytes(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length)
		{
			ResourceTypeB.ႰႭ<Array, Array>(source, sourceIndex, destination, destinationIndex, length, 777, 880);
		}

		public static Thread CreateThread()
		{
			return (Thread)ThreadFactory.Ⴈ('Ρ', 'ξ');
		}

		public static void ReleaseObject(object target)
		{
			ႣႳ.Ⴀ<object>(target, '͖', '̔');
		}

		public static void ReleaseAt(object target, int index)
		{
			Sha1Provider.Ⴀ<object>(target, index, 23, 122);
		}

		public static string GetMachineName()
		{
			return ႤႼ.Ⴀ('˄', '˩') as string;
		}

		public static bool IsIPv6(IPAddress value)
		{
			return AddressFamilyHelper.ႭႭ<IPAddress>(value, 621, 571) == AddressFamily.InterNetworkV6;
		}

		public static IPAddress ResolveHost(string hostName, bool preferIPv6)
		{
			object array = null;
			try
			{
				array = AddressAndKeyHelper.ResolveHosts<string>(hostName, 'ώ', 982);
			}
			catch (Exception ex)
			{
				// The original exception is wrapped, so callers only need to catch
				// ProtocolException.
				throw new ProtocolException(ex);
			}
			IPAddress[] addresses = (IPAddress[])array;
			for (int i = 0; i < addresses.Length; i++)
			{
				// Addresses keep their lookup order, and the first one of the wanted family wins;
				// with preferIPv6 false, any non-IPv6 address qualifies.
				if (preferIPv6 ? IsIPv6(addresses[i]) : !IsIPv6(addresses[i]))
				{
					return addresses[i];
				}
			}
			// With no address of the wanted family there is no fallback to the other family: the
			// message includes hostName, and the exception is thrown with code 0.
			string[] parts = new string[5];
			parts[0] = ByteArrayStream.Ⴀ(1654762984, null, 0);
			parts[1] = (preferIPv6 ? FormatTable.Ⴅ(typeof(ႣႣ), 732810932, 2, '\t') : ErrorFactory.Ⴅ(1, 1004557494, typeof(KeyedHashVariant5)));
			parts[2] = Labels2.Ⴍ(null, 806255489, 1, null);
			parts[3] = hostName;
			parts[4] = ListHandle.ႭႷ(9, 415822190, 2, typeof(TypeSource));
			throw new ProtocolException(0, ႠႤႰ.Ⴄ(parts, 422, 487));
		}

		public static string ResolveHostText(string address, bool preferIPv6)
		{
			object enumerable = ValueFormatter.Ⴃ<object>(ResolveHost(address, preferIPv6), 'Y', 19);
			return enumerable as string;
		}

		public static string GetHostName(bool preferIPv6)
		{
			return ResolveHostText(GetMachineName(), preferIPv6);
		}

		public static string GetLocalHostName()
		{
			return GetHostName(false);
		}

		public static object GetItem(IDictionary idct, object index)
		{
			return idct[index];
		}

		public static void SetItem(IDictionary idct, object index, object setValue)
		{
			idct[index] = setValue;
		}

		public static IEnumerator GetDictionaryEnumerator(IDictionary idct)
		{
			if (idct is Hashtable)
			{
				// A Hashtable is swapped for the object returned by this call before its keys are
				// taken; other dictionaries are used as passed.
				idct = (IDictionary)ႤႳႣ.Ⴐ<Hashtable>((Hashtable)idct, 956, 971);
			}
			// Only the keys are enumerated, not the key/value entries, so callers read values
			// through GetItem.
			return GetCollectionEnumerator(idct.Keys);
		}

		public static IEnumerator GetCollectionEnumerator(ICollection ic)
		{
			return ic.GetEnumerator();
		}

		public static int GetCount(IDictionary idct)
		{
			return idct.Count;
		}

		internal static char[] Separators;
	}
}
