/*
 * Applies QoS priority and traffic type to a socket pair through a caller-held handle, and
 * releases that handle.
 */
using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace rqo240H {
internal sealed class QosHelper {
  public static void UpdateQos(Socket socket, Socket peerSocket, ref IntPtr qosHandle, short priority, ref int flowId, int trafficType) {
    // Both zero skips the call, leaving qosHandle and flowId unchanged.
    bool nothingToSet = (priority == 0) && (trafficType == 0);
    if (!nothingToSet) {
      NSSystem.UpdateQOS(socket, peerSocket, null, ref qosHandle, priority, ref flowId, trafficType);
        }
  }

  public static void CloseQosHandle(ref IntPtr qosHandle) {
    bool isClosed = !(qosHandle != IntPtr.Zero);
    if (!isClosed) {
      NSSystem.QOSCloseHandle(qosHandle);
      // Zeroing makes a repeated close a no-op.
      qosHandle = System.IntPtr.Zero;
        }
  }
}
}
