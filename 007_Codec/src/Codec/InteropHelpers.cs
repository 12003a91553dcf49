/*
 * Static wrappers over NativeStrings plus a SymmetricAlgorithm size picker; the static constructor
 * runs EditUser.EnsureInitialized once before any member is used.
 */
using System;
using System.Net.Sockets;

namespace Codec
{
    internal sealed class InteropHelpers
    {
        static InteropHelpers()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        public static void ProcessSocketPair(Socket first, Socket second, ref IntPtr handle, short flags, ref int result, int value)
        {
            NativeStrings.ReceiveFrom(first, second, null, ref handle, flags, ref result, value);
        }

        public static void ReleaseHandle(ref IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return;
            NativeStrings.IsValidHandle(handle);
            // Zeroing the caller's handle makes a repeat call return early at the check above.
            handle = IntPtr.Zero;
        }

        internal static int GetSymmetricParameter<T0>(T0 algorithm, char key, short salt) where T0 : System.Security.Cryptography.SymmetricAlgorithm
        {
            // Example: key 'A' (65) XOR salt 81 is 16, so BlockSize is returned; any other XOR
            // result gives FeedbackSize.
            return (key ^ salt) == 16 ? algorithm.BlockSize : algorithm.FeedbackSize;
        }
    }
}
