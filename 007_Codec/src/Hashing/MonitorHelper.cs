/*
 * Wraps Monitor.Enter with the lockTaken flag, so a caller can tell whether the lock was actually
 * acquired.
 */
using Hashing;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using Microsoft.Win32;


namespace Hashing
{
    #region Auxillary Types

    internal sealed class MonitorHelper : BinarySegment
    {
        public MonitorHelper()
        {
        }

        [SecuritySafeCritical]
        static MonitorHelper()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        [SecuritySafeCritical]
        internal static void EnterMonitor<T0>(T0 target, ref bool lockTaken, short key, int seed)
        {
            // lockTaken must be false on entry, or Enter throws. It turns true once the lock is
            // held, so a finally block can release it only in that case.
            Monitor.Enter((object)target, ref lockTaken);
        }
    }
    #endregion //Auxillary Types
}
