/*
 * Declares platform-invoke entry points for the Windows Remote Access Service functions. Most
 * exist in two forms: one bound to rasapi32.dll, and a twin with the Ce suffix bound to
 * coredll.dll, the Windows CE core library. RasDialDlg is bound to rasdlg.dll alone. Every RAS
 * import returns the API's integer status code, so callers must check it themselves. The two
 * DialWith methods give both RasDial forms one signature by taking the notifier as Object, so a
 * caller can pick either per platform and invoke it the same way.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class RasNativeMethods
    {
        /// <summary>
        /// The notifier is marshaled as a delegate that native code calls back as dialing
        /// progresses, so the caller must keep it reachable until dialing ends or the garbage
        /// collector may collect it. connection is in/out, and the handle written back is the one
        /// that RasHangUp and the other per-connection calls take.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
        internal extern static int RasDial(
            IntPtr dialExtensions,
            String phonebook,
            IntPtr dialParams,
            Int32 notifierType,
            Delegate notifier,
            ref IntPtr connection
            );

        /// <summary>
        /// The CE form takes the notifier as a raw IntPtr rather than a delegate, which is why
        /// DialWithRasDialCe unboxes its Object argument to IntPtr.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "RasDial", CharSet = CharSet.Auto)]
        internal extern static int RasDialCe(
            IntPtr dialExtensions,
            String phonebook,
            IntPtr dialParams,
            Int32 notifierType,
            IntPtr notifier,
            ref IntPtr connection
            );

        /// <summary>
        /// Takes a connection handle produced by RasDial or listed by RasEnumConnections.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasHangUp", CharSet = CharSet.Auto)]
        internal extern static int RasHangUp(
            IntPtr connection
            );

        [DllImport("coredll.dll", EntryPoint = "RasHangUp", CharSet = CharSet.Auto)]
        internal extern static int RasHangUpCe(
            IntPtr connection
            );

        /// <summary>
        /// Fills a caller-allocated char array, with bufferSize as its length in characters;
        /// bufferSize must not exceed buffer.Length, because the native side writes up to that many
        /// characters.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
        internal extern static int RasGetErrorString(
            int errorCode,
            char[] buffer,
            [In] int bufferSize
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Auto)]
        internal extern static int RasGetErrorStringCe(
            int errorCode,
            char[] buffer,
            [In] int bufferSize
        );

        /// <summary>
        /// Follows the RAS size-query pattern. size is the byte length of the unmanaged buffer at
        /// connections, and on return count holds how many entries were written. If the buffer is
        /// too small, the call returns an error and updates size to the bytes needed, so callers
        /// allocate and call again.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
        internal extern static int RasEnumConnections(
            IntPtr connections,
            ref int size,
            out int count
        );

        [DllImport("coredll.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto)]
        internal extern static int RasEnumConnectionsCe(
            IntPtr connections,
            ref int size,
            out int count
        );

        /// <summary>
        /// Uses the same size and count contract as RasEnumConnections; devices points to unmanaged
        /// memory that the caller allocates and frees.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
        internal extern static int RasEnumDevices(
            IntPtr devices,
            ref int size,
            out int count
        );

        [DllImport("coredll.dll", EntryPoint = "RasEnumDevices", CharSet = CharSet.Auto)]
        internal extern static int RasEnumDevicesCe(
            IntPtr devices,
            ref int size,
            out int count
        );

        /// <summary>
        /// status is a raw pointer, so the caller allocates the status block, sets its leading size
        /// field as the RAS API requires, and reads the result back from that memory.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
        internal extern static int RasGetConnectStatus(
            IntPtr connection,
            IntPtr status
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Auto)]
        internal extern static int RasGetConnectStatusCe(
            IntPtr connection,
            IntPtr status
        );

        /// <summary>
        /// Asks RAS to signal eventHandle when the connection changes state in the ways selected by
        /// flags.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasConnectionNotification", CharSet = CharSet.Auto)]
        internal extern static int RasConnectionNotification(
            IntPtr connection,
            IntPtr eventHandle,
            Int32 flags
        );

        [DllImport("coredll.dll", EntryPoint = "RasConnectionNotification", CharSet = CharSet.Auto)]
        internal extern static int RasConnectionNotificationCe(
            IntPtr connection,
            IntPtr eventHandle,
            Int32 flags
        );

        /// <summary>
        /// credentials is caller-allocated unmanaged memory that the API fills for the named
        /// phonebook entry.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
        internal extern static int RasGetCredentials(
            String phonebook,
            String entryName,
            IntPtr credentials
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetCredentials", CharSet = CharSet.Auto)]
        internal extern static int RasGetCredentialsCe(
            String phonebook,
            String entryName,
            IntPtr credentials
        );

        /// <summary>
        /// Uses the same in/out size and count pattern as the enumeration calls; reserved is passed
        /// through as given.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
        internal extern static int RasGetAutodialAddress(
            String address,
            Int32 reserved,
            IntPtr autodialParams,
            ref int size,
            out int count
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetAutodialAddress", CharSet = CharSet.Auto)]
        internal extern static int RasGetAutodialAddressCe(
            String address,
            Int32 reserved,
            IntPtr autodialParams,
            ref int size,
            out int count
        );

        /// <summary>
        /// passwordRetrieved is in/out and reports whether a saved password came back inside the
        /// dialParams block.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
        internal extern static int RasGetEntryDialParams(
            String phonebook,
            IntPtr dialParams,
            ref bool passwordRetrieved
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetEntryDialParams", CharSet = CharSet.Auto)]
        internal extern static int RasGetEntryDialParamsCe(
            String phonebook,
            IntPtr dialParams,
            ref bool passwordRetrieved
        );

        /// <summary>
        /// When removePassword is true, RAS clears the stored password instead of saving the one in
        /// dialParams.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
        internal extern static int RasSetEntryDialParams(
            String phonebook,
            IntPtr dialParams,
            bool removePassword
        );

        [DllImport("coredll.dll", EntryPoint = "RasSetEntryDialParams", CharSet = CharSet.Auto)]
        internal extern static int RasSetEntryDialParamsCe(
            String phonebook,
            IntPtr dialParams,
            bool removePassword
        );

        /// <summary>
        /// Unlike most imports here, the statistics block is passed by ref as a managed
        /// RasStatistics struct, so the marshaler copies it in before the call and back out after
        /// it.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
        internal extern static int RasGetConnectionStatistics(
            IntPtr connection,
            ref RasStatistics statistics
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetConnectionStatistics", CharSet = CharSet.Auto)]
        internal extern static int RasGetConnectionStatisticsCe(
            IntPtr connection,
            ref RasStatistics statistics
        );

        /// <summary>
        /// Uses the same size and count pattern as RasEnumConnections, with the entry list written
        /// to the caller's buffer at entries.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
        internal extern static int RasEnumEntries(
            String reserved,
            String phonebook,
            IntPtr entries,
            ref int size,
            out int count
        );

        [DllImport("coredll.dll", EntryPoint = "RasEnumEntries", CharSet = CharSet.Auto)]
        internal extern static int RasEnumEntriesCe(
            String reserved,
            String phonebook,
            IntPtr entries,
            ref int size,
            out int count
        );

        /// <summary>
        /// entrySize is in/out: on return it holds the number of bytes the API needs or wrote, so a
        /// first call with a small buffer reports the size required.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
        internal extern static int RasGetEntryProperties(
            String phonebook,
            String entryName,
            IntPtr entry,
            ref int entrySize,
            int deviceInfo,
            int deviceInfoSize
        );

        [DllImport("coredll.dll", EntryPoint = "RasGetEntryProperties", CharSet = CharSet.Auto)]
        internal extern static int RasGetEntryPropertiesCe(
            String phonebook,
            String entryName,
            IntPtr entry,
            ref int entrySize,
            int deviceInfo,
            int deviceInfoSize
        );

        /// <summary>
        /// Both sizes are passed by value because the API only reads the entry and device blocks.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
        internal extern static int RasSetEntryProperties(
            String phonebook,
            String entryName,
            IntPtr entry,
            int entrySize,
            IntPtr deviceInfo,
            int deviceInfoSize
        );

        [DllImport("coredll.dll", EntryPoint = "RasSetEntryProperties", CharSet = CharSet.Auto)]
        internal extern static int RasSetEntryPropertiesCe(
            String phonebook,
            String entryName,
            IntPtr entry,
            int entrySize,
            IntPtr deviceInfo,
            int deviceInfoSize
        );

        /// <summary>
        /// Returns a status code that tells whether entryName can be used in phonebook; nothing is
        /// created or changed.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
        internal extern static int RasValidateEntryName(
            String phonebook,
            String entryName
        );

        [DllImport("coredll.dll", EntryPoint = "RasValidateEntryName", CharSet = CharSet.Auto)]
        internal extern static int RasValidateEntryNameCe(
            String phonebook,
            String entryName
        );

        [DllImport("rasapi32.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
        internal extern static int RasDeleteEntry(
            String phonebook,
            String entryName
        );

        [DllImport("coredll.dll", EntryPoint = "RasDeleteEntry", CharSet = CharSet.Auto)]
        internal extern static int RasDeleteEntryCe(
            String phonebook,
            String entryName
        );

        /// <summary>
        /// Has no coredll twin, so callers can reach it only through rasdlg.dll. info is passed by
        /// ref, and the dialog's result details come back in it.
        /// </summary>
        [DllImport("rasdlg.dll", EntryPoint = "RasDialDlg", CharSet = CharSet.Auto)]
        internal extern static int RasDialDlg(
            String phonebook,
            String entryName,
            String phoneNumber,
            ref RasDialDialogInfo info
        );

        /// <summary>
        /// Casts notifier to Delegate, so any other non-null type throws InvalidCastException; null
        /// passes through as a null delegate.
        /// </summary>
        internal static int DialWithRasDial(IntPtr dialExtensions, String phonebook, IntPtr dialParams, int notifierType, Object notifier, ref IntPtr connection)
        {
            return RasDial(dialExtensions, phonebook, dialParams, notifierType, (Delegate)notifier, ref connection);
        }

        /// <summary>
        /// Unboxes notifier as IntPtr. A null value throws NullReferenceException and any other
        /// type throws InvalidCastException, so callers pass IntPtr.Zero when they want no
        /// notifier.
        /// </summary>
        internal static int DialWithRasDialCe(IntPtr dialExtensions, String phonebook, IntPtr dialParams, int notifierType, Object notifier, ref IntPtr connection)
        {
            return RasDialCe(dialExtensions, phonebook, dialParams, notifierType, (IntPtr)notifier, ref connection);
        }

        /// <summary>
        /// Runs once, before the first use of a static member of this class.
        /// </summary>
        static RasNativeMethods()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// Sets the block size in bits; SymmetricAlgorithm throws CryptographicException for a size
        /// outside LegalBlockSizes, for example 64 on an Aes instance.
        /// </summary>
        internal static void SetBlockSize<T0>(T0 algorithm, int blockSize, char check, char seed) where T0 : SymmetricAlgorithm
        {
            algorithm.BlockSize = blockSize;
        }

        /// <summary>
        /// Returns the culture's default calendar; for the invariant culture that is a Gregorian
        /// calendar.
        /// </summary>
        internal static Calendar GetCalendar<T0>(T0 culture, short check, char seed) where T0 : CultureInfo
        {
            return culture.Calendar;
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it with that result, while
        /// DialogResult.None leaves it open.
        /// </summary>
        internal static void SetDialogResult<T0>(T0 form, DialogResult result, int check, char seed) where T0 : Form
        {
            form.DialogResult = result;
        }
    }
}
