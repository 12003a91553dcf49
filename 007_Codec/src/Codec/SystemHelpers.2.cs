using System;

namespace Codec
{
    /// <summary>
    /// Provides helper methods for arrays, threads, host addresses and dictionaries.
    /// </summary>
    internal sealed class SystemHelpers
    {
        static SystemHelpers()
        {
            StaticInitializer.Initialize();
        }

        /// <summary>
        /// Copies a number of elements from a source array to a target array.
        /// </summary>
        /// <param name="sourceArray">The source array.</param>
        /// <param name="sourceIndex">The source array index.</param>
        /// <param name="destinationArray">The destination array.</param>
        /// <param name="destinationIndex">The destination array index.</param>
        /// <param name="length">The length.</param>
        public static void CopyArray(byte[] sourceArray, int sourceIndex, byte[] destinationArray, int destinationIndex, int length)
        {
            CacheEntry.CopyItems<System.Array, System.Array>(sourceArray, sourceIndex, destinationArray, destinationIndex, length, 'Ƽ', 426);
        }

        /// <summary>
        /// Gets the current thread.
        /// </summary>
        /// <returns>The current thread.</returns>
        public static System.Threading.Thread GetCurrentThread()
        {
            var thread = CryptoThreadHelper.GetCurrentThread(309, 'Ō');
            return (object)thread as System.Threading.Thread;
        }

        /// <summary>
        /// Shows the certificate dialog for the given object.
        /// </summary>
        /// <param name="owner">The object passed to the dialog.</param>
        public static void ShowCertificateDialog(object owner)
        {
            nsoftware.core.GenCertDlg.Display<object>(owner, 'ʁ', 652);
        }

        /// <summary>
        /// Sets a value on the given object.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="value">The value to set.</param>
        public static void SetValueAt(object target, int value)
        {
            ValueSetter.SetValue<object>(target, value, 488, 'Ƕ');
        }

        /// <summary>
        /// Gets the name of the local host.
        /// </summary>
        /// <returns>The local host name.</returns>
        public static string GetMachineName()
        {
            System.IConvertible name = UdpSocket.GetHostDescription('Ƙ', 416);
            return name as string;
        }

        /// <summary>
        /// Checks if the address is an AddressFamily.InterNetworkV6 address.
        /// </summary>
        /// <param name="address">The input IPAddress instance to check.</param>
        /// <returns>True if the address family is AddressFamily.InterNetworkV6, False otherwise.</returns>
        public static bool IsIPv6(System.Net.IPAddress address)
        {
            // Anything other than InterNetworkV6, including InterNetwork, counts as not IPv6.
            var result = AddressResolver.GetAddressFamily<System.Net.IPAddress>(address, 981, 979) == System.Net.Sockets.AddressFamily.InterNetworkV6;
            return result;
        }

        /// <summary>
        /// Returns the first address of the host that is IPv6 when asked for, or IPv4 otherwise.
        /// </summary>
        /// <param name="hostName">The host name for the lookup operation.</param>
        /// <param name="ipv6">Whether an IPv6 address is asked for.</param>
        /// <returns>The matching address.</returns>
        public static System.Net.IPAddress ResolveAddress(string hostName, bool ipv6)
        {
            object addresses;

            try
            {
                // A failed lookup is wrapped in CodecException, so callers only need to handle
                // that one exception type.
                addresses = nsoftware.ZenviRio.UIBinder.ResolveHost<string>(hostName, 'ʷ', 653);
            }
            catch (Exception ex)
            {
                throw new CodecException(ex);
            }

            var list = (System.Net.IPAddress[])addresses;
            // The first address in lookup order whose family matches the ipv6 flag wins; any later
            // matches are ignored.
            for (int index = 0; index < list.Length; index++)
            {
                if (IsIPv6(list[index]) == ipv6)
                    return list[index];
            }

            // Reached when the lookup returns no address of the requested family, including the
            // case of an empty list. The message names both the family and the host.
            throw new CodecException(0, StringHelper.Join(new string[]
            {
                ErrorText.GetString(null, 2, 1757173286),
                ipv6 ? Hasher.GetString(447554180, 3, 6) : MessageText.GetString(148881793, null, 0, 23),
                ChainBase.GetString(null, 6, 1432107467, 9),
                hostName,
                StringDecoder.Decode(typeof(ReflectionTarget), 195683669, 6, 7)
            }, '\u03A2', 923));
        }

        /// <summary>
        /// Gets the host address in string format.
        /// </summary>
        /// <param name="hostName">The host name or IP address as string.</param>
        /// <param name="ipv6">The ipv6 flag.</param>
        /// <returns>The host address in IPv4 or IPv6 string format.</returns>
        public static string ResolveAddressText(string hostName, bool ipv6)
        {
            System.IComparable<string> text = ObjectFormatter.ToText<object>(ResolveAddress(hostName, ipv6), '̺', 895);
            return text as string;
        }

        /// <summary>
        /// Gets the address of the local host in string format.
        /// </summary>
        /// <param name="ipv6">The ipv6 flag.</param>
        /// <returns>The host address in IPv4 or IPv6 string format.</returns>
        public static string ResolveLocalAddressText(bool ipv6)
        {
            // This resolves the local machine name through the same lookup as any other host, so
            // it can throw CodecException in the same way.
            var text = ResolveAddressText(GetMachineName(), ipv6);
            return (string)text;
        }

        /// <summary>
        /// Gets the IPv4 address of the local host in string format.
        /// </summary>
        /// <returns>The host address in string format.</returns>
        public static string GetLocalAddressText()
        {
            System.Collections.IEnumerable text;
            // Always asks for IPv4, so an IPv4-only lookup failure throws even when the host has
            // IPv6 addresses.
            text = ResolveLocalAddressText(false);
            return (string)text;
        }

        /// <summary>
        /// Returns the object under the key of the dictionary.
        /// </summary>
        /// <param name="dictionary">Input dictionary instance.</param>
        /// <param name="key">Key in the dictionary.</param>
        /// <returns>The value stored under the key.</returns>
        public static object GetItem(System.Collections.IDictionary dictionary, object key)
        {
            // The indexer's behaviour on a missing key depends on the dictionary type; Hashtable
            // returns null for it.
            object value = dictionary[key];
            return value;
        }

        /// <summary>
        /// Sets the value under the key of the dictionary.
        /// </summary>
        /// <param name="dictionary">Input dictionary instance.</param>
        /// <param name="key">Key in the dictionary.</param>
        /// <param name="value">Value to store in the dictionary.</param>
        public static void SetItem(System.Collections.IDictionary dictionary, object key, object value)
        {
            // This assignment adds the key or overwrites its value, and never throws because the
            // key is a duplicate.
            dictionary[key] = value;
        }

        /// <summary>
        /// Gets an enumerator over the keys of the dictionary.
        /// </summary>
        /// <param name="dictionary">Input dictionary instance.</param>
        /// <returns>An enumerator that gets all of the keys in the dictionary.</returns>
        public static System.Collections.IEnumerator GetKeyEnumerator(System.Collections.IDictionary dictionary)
        {
            // A Hashtable is passed through ResolveRoute first, and the keys are read from
            // whatever that call returns.
            if (dictionary is System.Collections.Hashtable)
                dictionary = (System.Collections.IDictionary)RouteStage.ResolveRoute<System.Collections.Hashtable>((System.Collections.Hashtable)dictionary, 43, '\u0004');

            var enumerator = GetCollectionEnumerator(dictionary.Keys);
            return (System.Collections.IEnumerator)enumerator;
        }

        /// <summary>
        /// Gets the enumerator for collection of type ICollection.
        /// </summary>
        /// <param name="collection">The collection of type ICollection.</param>
        /// <returns>The enumerator instance.</returns>
        public static System.Collections.IEnumerator GetCollectionEnumerator(System.Collections.ICollection collection)
        {
            object enumerator;
            // A null collection throws NullReferenceException at this call.
            enumerator = collection.GetEnumerator();
            return enumerator as System.Collections.IEnumerator;
        }

        /// <summary>
        /// Returns the number of elements in the dictionary.
        /// </summary>
        /// <param name="dictionary">Input dictionary instance.</param>
        /// <returns>The number of elements in the dictionary.</returns>
        public static int GetCount(System.Collections.IDictionary dictionary)
        {
            int count;
            count = dictionary.Count;
            return count;
        }
    }
}
