/*
 * Defines an internal exception with an optional inner exception, and a generic helper that
 * forwards a socket I/O control call.
 */
using System;
using System.Security;
using System.Net.Sockets;

namespace Ciphers
{
    internal sealed class RasException : Exception
    {
        public RasException (String message) : this (null, message)
        {}

        public RasException (Exception ex, String message) : base (message, ex)
        {}

        [SecuritySafeCritical]
        internal static Int32 ControlSocket<TSocket> (
            TSocket socket,
            Int32 ioControlCode,
            Byte[] optionInValue,
            Byte[] optionOutValue,
            Int16 keyA,
            Int16 keyB)
            where TSocket : Socket
        {
            // Only proceeds when keyB XOR keyA equals 51; otherwise returns 11 and leaves the
            // socket untouched.
            if ((keyB ^ keyA) - 51 != 0)
                return 11;
            return socket.IOControl (ioControlCode, optionInValue, optionOutValue);
        }
    }
}
