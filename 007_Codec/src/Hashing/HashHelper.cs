/*
 * Static helpers that read a HashAlgorithm's output size and compare two strings in the mode
 * picked from two numeric arguments, plus a nested ConnectionState field holder.
 */
using Hashing;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Net;
using System;
using System.Threading;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;

namespace Hashing
{
    #region Auxillary Types

    internal sealed class HashHelper : ControlHelper
    {
        public HashHelper()
        {
        }

        [SecuritySafeCritical]
        static HashHelper()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        [SecuritySafeCritical]
        internal static int GetHashSize<T0>(T0 algorithm, short key, int seed) where T0 : HashAlgorithm
        {
            // HashSize is in bits, so SHA256 gives 256, not 32.
            return algorithm.HashSize;
        }

        [SecuritySafeCritical]
        internal static bool CompareStrings<T0, T1>(T0 text, T1 other, short key, short seed) where T0 : class where T1 : class
        {
            // The mode is (seed XOR key) minus 123. With key 0, seed 123 gives 0, which is
            // EndsWith, and seed 124 gives 1, which is equality.
            switch ((seed ^ key) - 123)
            {
                case 0:
                    // Both arguments are cast to string. EndsWith(string) uses the current
                    // culture, throws on a null other and fails on a null text.
                    return ((string)(object)text).EndsWith((string)(object)other);
                case 1:
                    // String equality is ordinal and null-safe here: two nulls are equal.
                    return (string)(object)text == (string)(object)other;
                default:
                    // Any other mode value answers false without looking at the strings.
                    return false;
            }
        }

        /// <summary>
        /// Plain field bag; every field starts at its default value.
        /// </summary>
        internal sealed class ConnectionState
        {
            internal int Flags;
            internal byte[] Buffer;
            internal string Host;
            internal int Timeout;
            internal string Path;
            internal bool IsSecure;
            internal int Attempts;
            internal bool IsClosed;
            internal AsyncCallback ConnectCallback;
            internal WaitCallback WorkCallback;
            internal IPAddress Address;
            internal nint Handle;

            internal ConnectionState()
            {
            }
        }
    }
    #endregion //Auxillary Types
}
