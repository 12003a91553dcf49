/*
 * Provides static helpers for array copying, host address lookup and non-generic dictionary
 * access. ResolveAddress looks up a host's addresses and returns the first one whose family
 * matches the request (IPv6 or not). It throws CodedException when the lookup fails or when no
 * address matches. ResolveAddressText, GetLocalAddressText and GetLocalAddress build on it in a
 * chain, each one filling in a default argument. The static constructor runs an initialization
 * call before any member is used.
 */
using nsoftware.core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Collections;

namespace Codec
{
    internal sealed class NetworkHelper {

        /// <summary>
        /// Runs once, before the first use of any static member.
        /// </summary>
        static NetworkHelper() {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        public static void CopyBuffer(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length) {
            Array.Copy(source, sourceIndex, destination, destinationIndex, length);
        }

        public static Thread GetThread() {
            // The result is converted with 'as', so a value that is not a Thread comes back as
            // null.
            return ControlSizer.GetCurrentThread('ɫ', 582) as Thread;
        }

        public static void DisposeValue(object value) {
            XteaCompatAlgorithm.PulseWaiters<object>(value, 631, 570);
        }

        public static void SetValueAt(object target, int value) {
            CharMapper.Apply<object>(target, value, '̛', '̘');
        }

        public static string GetDefaultString() {
            return (string)HostInfo.GetName(877, 852);
        }

        /// <summary>
        /// True only when the family value returned for the address equals InterNetworkV6.
        /// </summary>
        public static bool IsIPv6(IPAddress address) {
            return XteaEncryptor.GetAddressFamily<IPAddress>(address, 'Æ', '×') == AddressFamily.InterNetworkV6;
        }

        public static IPAddress ResolveAddress(string host, bool ipv6) {
            IPAddress[] addresses = null;
            try {
                // Any exception from the lookup is wrapped in CodedException, so callers see a
                // single exception type.
                addresses = HostResolver.ResolveHostAddresses<string>(host, '\u0344', '̹') as IPAddress[];
            } catch (Exception ex) {
                throw new CodedException(ex);
            }
            // Scans in list order and returns the first match. For example, with [IPv6 address,
            // IPv4 address] and ipv6 false, index 1 is returned.
            for (int i = 0; i < addresses.Length; i++) {
                if (!ipv6) {
                    if (!IsIPv6(addresses[i])) {
                        return addresses[i];
                    }
                } else {
                    if (IsIPv6(addresses[i])) {
                        return addresses[i];
                    }
                }
            }
            // Reached only when no address has the requested family. The message is joined from
            // five parts: part 1 depends on ipv6 and part 3 is the host name. The exception
            // carries code 0.
            string[] parts = new string[5];
            parts[0] = CertificateTransform.DecodeString(699239335, null, 27, 2);
            parts[1] = ipv6 ? TripleDesTransform.DecodeString(null, 424075947, 1, typeof(NewlineConstants)) : StringTables.DecodeString(7L, 1978554295, 10, 1);
            parts[2] = StringDecoder.DecryptString(null, 8, 1527742268);
            parts[3] = host;
            parts[4] = ErrorText.GetText(null, 5, 'l', 1841367371);
            throw new CodedException(0, TextJoiner.Join(parts, '̀', 870));
        }

        public static string ResolveAddressText(string host, bool ipv6) {
            return ValueFormatter.Format<object>(ResolveAddress(host, ipv6), 725, 695) as string;
        }

        public static string GetLocalAddressText(bool ipv6) {
            // The host name comes from GetDefaultString, and the result is resolved and formatted
            // like any other host.
            return ResolveAddressText(GetDefaultString(), ipv6);
        }

        public static string GetLocalAddress() {
            // Always requests a non-IPv6 address.
            return GetLocalAddressText(false);
        }

        public static object GetEntry(IDictionary dictionary, object key) {
            return dictionary[key];
        }

        public static void SetEntry(IDictionary dictionary, object key, object value) {
            dictionary[key] = value;
        }

        public static IEnumerator GetKeyEnumerator(IDictionary dictionary) {
            // For a Hashtable, keys are taken from the table that CloneTable returns rather than
            // from the argument. Other dictionaries are enumerated directly.
            if (dictionary is Hashtable) {
                dictionary = (IDictionary)TrackedArrayList.CloneTable<Hashtable>((Hashtable)dictionary, 'Ȏ', 565);
            }
            return EnumerateItems(dictionary.Keys);
        }

        public static IEnumerator EnumerateItems(ICollection collection) {
            return collection.GetEnumerator();
        }

        public static int CountEntries(IDictionary dictionary) {
            return dictionary.Count;
        }
    }
}
