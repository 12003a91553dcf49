/*
 * Sets socket QoS through a native call and later releases the handle, which both methods share by
 * ref with the caller.
 */
using System;

namespace EvdeFen.ODBCm.QuickBooks.Net
{
    internal sealed class QosHelper
    {
        public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket peerSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int priority)
        {
            // With both values zero, no native call is made and qosHandle and flowId are left
            // untouched.
            bool nothingRequested = trafficType == 0 && priority == 0;
            if (!nothingRequested)
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, null, ref qosHandle, trafficType, ref flowId, priority);
            }
        }

        public static void CloseQosHandle(ref IntPtr qosHandle)
        {
            bool noHandle = !(qosHandle != IntPtr.Zero);
            if (!noHandle)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a second close a no-op.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
