/*
 * Declares P/Invoke bindings for Remote Access Service functions, mostly in pairs that import the
 * same entry point from rasapi32.dll and from coredll.dll under different C# names or, for
 * RasDial, different notifier types. Two dial wrappers take the notifier as an object and cast it,
 * which picks the RasDial overload. Nothing here keeps state; callers own every buffer and handle
 * they pass.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Ciphers
{   
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasNativeMethods
    {
        /// <summary>
        /// CharSet.Auto lets the runtime choose the Unicode or ANSI export and marshal strings to
        /// match. The Delegate notifier becomes a native function pointer, so the caller must keep
        /// the delegate referenced while native code may still call it.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
        internal static extern Int32 RasDial (
            IntPtr lpRasDialParams,
            String lpszPhoneBook,
            IntPtr lpRasDialExtensions,
            Int32 dwNotifierType,
            Delegate lpvNotifier,
            ref IntPtr lphRasConn);

        /// <summary>
        /// Same entry point from coredll.dll with the notifier as a raw IntPtr; both overloads
        /// return the connection handle through the ref parameter.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
        internal static extern Int32 RasDial (
            IntPtr lpRasDialParams,
            String lpszPhoneBook,
            IntPtr lpRasDialExtensions,
            Int32 dwNotifierType,
            IntPtr lpvNotifier,
            ref IntPtr lphRasConn);

        /// <summary>
        /// Named ByteTables in C#, yet it imports RasHangUp from rasapi32.dll; the coredll.dll twin
        /// keeps the RasHangUp name.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasHangUp", CharSet=CharSet.Auto)]
        internal static extern Int32 ByteTables (
            IntPtr hConnection);

        [DllImport("coredll.dll", EntryPoint = "RasHangUp", CharSet=CharSet.Auto)]
        internal static extern Int32 RasHangUp (
            IntPtr hConnection);

        /// <summary>
        /// The caller allocates the Char array and gives its capacity in bufferSize; the Int32
        /// returned is the call's result code, not the message.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetErrorString (
            Int32 dwError,
            Char[] lpszErrorString,
            [In]
                Int32 bufferSize);

        /// <summary>
        /// Here the suffix 2 marks the coredll.dll binding, while for several other pairs it marks
        /// the rasapi32.dll one, so go by the DllImport library rather than the name.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetErrorString2 (
            Int32 dwError,
            Char[] lpszErrorString,
            [In]
                Int32 bufferSize);

        /// <summary>
        /// Buffer-and-size contract shared by the enumerators: lpRasConn points at caller-owned
        /// unmanaged memory, lpcb passes its size in and receives a value back, and the entry count
        /// returns through lpcConnections.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
        internal static extern Int32 RasEnumConnections2 (
            IntPtr lpRasConn,
            ref Int32 lpcb,
            out Int32 lpcConnections);

        [DllImport("coredll.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
        internal static extern Int32 RasEnumConnections (
            IntPtr lpRasConn,
            ref Int32 lpcb,
            out Int32 lpcConnections);

        /// <summary>
        /// Same shape and parameter names as the connection enumerator, though the entry point
        /// enumerates devices.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
        internal static extern Int32 RasEnumDevices (
            IntPtr lpRasConn,
            ref Int32 lpcb,
            out Int32 lpcConnections);

        [DllImport("coredll.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
        internal static extern Int32 RasEnumDevices2 (
            IntPtr lpRasConn,
            ref Int32 lpcb,
            out Int32 lpcConnections);
        
        /// <summary>
        /// lpStatus is a raw unmanaged buffer the caller allocates and reads back; no managed
        /// struct is marshalled here.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetConnectStatus (
            IntPtr hConnection,
            IntPtr lpStatus);

        [DllImport("coredll.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetConnectStatus2 (
            IntPtr hConnection,
            IntPtr lpStatus);

        [DllImport("rasapi32.dll", EntryPoint = "RasConnectionNotification", CharSet=CharSet.Auto)]
        internal static extern Int32 RasConnectionNotification2 (
            IntPtr hConnection,
            IntPtr hEvent,
            Int32 dwFilter);

        [DllImport("coredll.dll", EntryPoint = "RasConnectionNotification", CharSet=CharSet.Auto)]
        internal static extern Int32 RasConnectionNotification (
            IntPtr hConnection,
            IntPtr hEvent,
            Int32 dwFilter);

        /// <summary>
        /// lpCredentials points at caller-allocated unmanaged memory; the phonebook and entry names
        /// go in as strings.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetCredentials2 (
            String lpszPhonebook,
            String lpszEntry,
            IntPtr lpCredentials);

        [DllImport("coredll.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetCredentials (
            String lpszPhonebook,
            String lpszEntry,
            IntPtr lpCredentials);

        /// <summary>
        /// Same buffer-and-size contract as the enumerators, keyed by an address string, with
        /// dwReserved passed as given.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetAutodialAddress2 (
            String lpszAddress,
            Int32 dwReserved,
            IntPtr pEntry,
            ref Int32 lpcbEntry,
            out Int32 lpdwEntries);

        [DllImport("coredll.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetAutodialAddress (
            String lpszAddress,
            Int32 dwReserved,
            IntPtr pEntry,
            ref Int32 lpcbEntry,
            out Int32 lpdwEntries);

        /// <summary>
        /// lpfPassword is a ref bool, marshalled by default as a four-byte Win32 BOOL, so its value
        /// is sent in and read back after the call.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetEntryDialParams (
            String lpszPhonebook,
            IntPtr lpDialParams,
            ref bool lpfPassword);

        [DllImport("coredll.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetEntryDialParams2 (
            String lpszPhonebook,
            IntPtr lpDialParams,
            ref bool lpfPassword);

        [DllImport("rasapi32.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
        internal static extern Int32 RasSetEntryDialParams2 (
            String lpszPhonebook,
            IntPtr lpDialParams,
            bool fRemovePassword);

        [DllImport("coredll.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
        internal static extern Int32 RasSetEntryDialParams (
            String lpszPhonebook,
            IntPtr lpDialParams,
            bool fRemovePassword);

        /// <summary>
        /// RasNativeCounters is passed by reference so the native call writes into the caller's
        /// struct in place; its layout must match what the native function expects.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetConnectionStatistics2 (
            IntPtr hRasConn,
            ref RasNativeCounters statistics);

        [DllImport("coredll.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetConnectionStatistics (
            IntPtr hRasConn,
            ref RasNativeCounters statistics);
        
        /// <summary>
        /// Lists phonebook entries into caller-owned memory with the same in/out size and out count
        /// contract as the other enumerators.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
        internal static extern Int32 RasEnumEntries (
            String reserved,
            String lpszPhonebook,
            IntPtr lprasEntryName,
            ref Int32 lpcb,
            out Int32 lpcEntries);

        [DllImport("coredll.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
        internal static extern Int32 RasEnumEntries2 (
            String reserved,
            String lpszPhonebook,
            IntPtr lprasEntryName,
            ref Int32 lpcb,
            out Int32 lpcEntries);

        /// <summary>
        /// lpdwSize carries the size of lpEntry in and a size back out; both seek offsets pass
        /// through unchanged.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetEntryProperties2 (
            String reserved,
            String lpszEntry,
            IntPtr lpEntry,
            ref Int32 lpdwSize,
            Int32 dwPhoneBookSeekOffset,
            Int32 dwEdtSeekOffset);

        [DllImport("coredll.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
        internal static extern Int32 RasGetEntryProperties (
            String reserved,
            String lpszEntry,
            IntPtr lpEntry,
            ref Int32 lpdwSize,
            Int32 dwPhoneBookSeekOffset,
            Int32 dwEdtSeekOffset);

        /// <summary>
        /// Unlike the getter, sizes go in by value, so cbEntry and cbDeviceInfo must describe the
        /// buffers they accompany.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
        internal static extern Int32 RasSetEntryProperties (
            String lpszPhonebook,
            String lpszEntry,
            IntPtr lpRasEntry,
            Int32 cbEntry,
            IntPtr lpbDeviceInfo,
            Int32 cbDeviceInfo);

        [DllImport("coredll.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
        internal static extern Int32 RasSetEntryProperties2 (
            String lpszPhonebook,
            String lpszEntry,
            IntPtr lpRasEntry,
            Int32 cbEntry,
            IntPtr lpbDeviceInfo,
            Int32 cbDeviceInfo);

        [DllImport("rasapi32.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
        internal static extern Int32 RasValidateEntryName (
            String reserved,
            String lpszEntry);

        [DllImport("coredll.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
        internal static extern Int32 RasValidateEntryName2 (
            String reserved,
            String lpszEntry);

        [DllImport("rasapi32.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
        internal static extern Int32 RasDeleteEntry2 (
            String lpszPhonebook,
            String lpszEntry);

        [DllImport("coredll.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
        internal static extern Int32 RasDeleteEntry (
            String lpszPhonebook,
            String lpszEntry);

        /// <summary>
        /// Imported from rasdlg.dll only, with no coredll.dll twin; RasDialDialogParams goes by
        /// reference so the native side may update it.
        /// </summary>
        [DllImport("rasdlg.dll", EntryPoint = "RasDialDlg", CharSet = CharSet.Auto)]
        internal static extern Int32 RasDialDlg (
            String lpszPhonebook,
            String lpszEntry,
            String reserved,
            ref RasDialDialogParams info);

        /// <summary>
        /// Casts notifier to Delegate, which makes the compiler bind the rasapi32.dll RasDial
        /// overload; a null notifier passes through as a null delegate, while any non-delegate
        /// object throws InvalidCastException before the native call.
        /// </summary>
        internal static Int32 DialWithDelegate (
            IntPtr dialParams,
            String phoneBook,
            IntPtr dialExtensions,
            Int32 notifierType,
            Object notifier,
            ref IntPtr connection)
        {
            return RasDial(dialParams, phoneBook, dialExtensions, notifierType, (System.Delegate)notifier, ref connection);
        }

        /// <summary>
        /// Unboxes notifier as IntPtr, which binds the coredll.dll RasDial overload; notifier must
        /// be a boxed IntPtr, since null throws NullReferenceException and any other type throws
        /// InvalidCastException.
        /// </summary>
        internal static Int32 DialWithHandle (
            IntPtr dialParams,
            String phoneBook,
            IntPtr dialExtensions,
            Int32 notifierType,
            Object notifier,
            ref IntPtr connection)
        {
            return RasDial (dialParams, phoneBook, dialExtensions, notifierType, (System.IntPtr)notifier, ref connection);
        }

        /// <summary>
        /// LayoutKind.Auto lets the runtime reorder the fields, so this struct cannot be marshalled
        /// to native code and serves only on the managed side.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct ConnectionStatus
        {
            internal bool IsActive;
            internal Int64 Timestamp;
            internal Int32 Status;
        }
    }
}
