/*
 * Applies quality-of-service settings between two sockets unless nothing is requested, and closes
 * a QoS handle, resetting it to zero.
 */
using System;
using App.Networking;
using System.Net;
using System.Net.Sockets;

namespace QosSupport {

	internal sealed class QosHelper {

		public static void UpdateQos(Socket localSocket, Socket remoteSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flowFlags ) {
			// Both zero means no native call, so qosHandle and flowId stay unchanged.
			bool nothingRequested = trafficType == 0 && flowFlags == 0;
			if (!nothingRequested) {
				WinNative.ApplySocketQos(localSocket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, flowFlags );
			}

		}
		public static void CloseQosHandle(ref IntPtr qosHandle ) {
			bool isClosed = !(qosHandle != IntPtr.Zero);
			if (!isClosed) {
				WinNative.CloseQosHandleChecked(qosHandle);
				// Zeroing makes later calls skip the close.
				qosHandle = IntPtr.Zero;
			}

		}
	}

}
