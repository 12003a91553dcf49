/*
 * Resolves a host name to one IP address of the wanted family, either IPv6 or any non-IPv6 one,
 * and returns it as an address or as text. GetLocalAddress goes through GetLocalAddressText,
 * ResolveAddressText and ResolveAddress, using the machine name from GetMachineName as the host.
 * Thin wrappers cover byte copying, threads, object release and configuration, and plain
 * dictionary access. The static constructor runs Session.RegisterResourceResolver once, before any
 * static member of this type is first used.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ciphers
{
	internal sealed class NetworkUtility
	{
		public NetworkUtility()
		{
		}

		static NetworkUtility()
		{
			Session.RegisterResourceResolver();
		}

		public static void BlockCopy(byte[] source, int sourceOffset, byte[] destination, int destinationOffset, int count)
		{
			ArrayOps.Copy<Array, Array>(source, sourceOffset, destination, destinationOffset, count, 139, '°');
		}

		public static Thread GetCurrentThread()
		{
			// Gives null when the returned object is not a Thread, because of the "as" cast.
			_Thread current = Reader.GetCurrentThread('Ķ', 'ũ');
			return current as Thread;
		}

		public static void ReleaseObject(object value)
		{
			SearchHelper.Release<object>(value, 'Ć', 282);
		}

		public static void ConfigureObject(object value, int setting)
		{
			ObjectHelper.Configure<object>(value, setting, 630, 557);
		}

		public static string GetMachineName()
		{
			return RecordEnumerator.GetEnvironmentTag(761, 716) as string;
		}

		public static bool IsIPv6(IPAddress address)
		{
			// Only InterNetworkV6 counts as IPv6, so every other family takes the non-IPv6 branch
			// in ResolveAddress.
			bool result = CodecFactory.GetAddressFamily<IPAddress>(address, 159, '¸') == AddressFamily.InterNetworkV6;
			return result;
		}

		public static IPAddress ResolveAddress(string hostName, bool preferIPv6)
		{
			IPAddress[] addresses;
			// Any failure of the lookup reaches the caller as a DecodeException that wraps the
			// original exception.
			try
			{
				addresses = AddressLookup.ResolveHost<string>(hostName, 993, 1001) as IPAddress[];
			}
			catch (Exception ex)
			{
				throw new DecodeException(ex);
			}
			// Returns the first address in lookup order that matches the preference, so with
			// preferIPv6 false an address whose family is not InterNetwork can still be picked.
			for (int i = 0; i < addresses.Length; i++)
			{
				bool matches = preferIPv6 ? IsIPv6(addresses[i]) : !IsIPv6(addresses[i]);
				if (matches)
				{
					return addresses[i];
				}
			}
			// No address matched, so a five-part message is built with the host name at index 3
			// and thrown as a DecodeException.
			string[] parts = new string[5];
			parts[0] = StringDecoder2.DecodeString(0, 0, 711961304);
			parts[1] = preferIPv6 ? GenericWriter.GetString('\u008E', 1302886713, 8) : Reader.GetString(5, 1252260692, typeof(StringDecoder2));
			parts[2] = Sha224Algorithm.DecodeString(0, 668916812, null, null);
			parts[3] = hostName;
			parts[4] = ErrorFormatter.GetString(1038539669, null, null, 2);
			throw new DecodeException(0, TextHelper.Concat(parts, 463, 'Ǵ'));
		}

		public static string ResolveAddressText(string hostName, bool preferIPv6)
		{
			IEnumerable formatted = ChannelFactory.FormatValue<object>(ResolveAddress(hostName, preferIPv6), '\u0097', 'Ü');
			string text = (string)(object)formatted;
			return text;
		}

		public static string GetLocalAddressText(bool preferIPv6)
		{
			return ResolveAddressText(GetMachineName(), preferIPv6);
		}

		public static string GetLocalAddress()
		{
			// Passing false asks for the first non-IPv6 address of the local machine.
			return GetLocalAddressText(false);
		}

		public static object GetItem(IDictionary dictionary, object key)
		{
			object value = dictionary[key];
			return value;
		}

		public static void SetItem(IDictionary dictionary, object key, object value)
		{
			dictionary[key] = value;
		}

		public static IEnumerator GetDictionaryEnumerator(IDictionary dictionary)
		{
			// A Hashtable goes through CollectionHelper.Snapshot first, and the keys of that
			// result are enumerated.
			if (dictionary is Hashtable)
			{
				dictionary = (IDictionary)CollectionHelper.Snapshot<Hashtable>((Hashtable)dictionary, '\u001D', '\u0003');
			}
			// Yields the keys only, not key/value entries.
			object enumerator = GetCollectionEnumerator(dictionary.Keys);
			return (IEnumerator)enumerator;
		}

		public static IEnumerator GetCollectionEnumerator(ICollection collection)
		{
			object enumerator = collection.GetEnumerator();
			return (IEnumerator)enumerator;
		}

		public static int GetCount(IDictionary dictionary)
		{
			return dictionary.Count;
		}

		internal static int CountItems<T0>(T0 list, int key, char check) where T0 : ArrayList
		{
			// Returns the count only when check XOR key is 82, for example key 2 and check 80.
			// Otherwise it returns key itself.
			if ((check ^ key) - 82 == 0)
			{
				return list.Count;
			}
			return key;
		}
	}
}
