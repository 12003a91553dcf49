/*
 * Wraps native socket QoS calls, applying traffic settings through a handle and flow id held by
 * the caller, then releasing that handle.
 */
using System;
using nsoftware.Sys.Internal.Public;

namespace QuickBooksODBCDriver.Internal
{
	internal sealed class QosUtil
	{
		public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket otherSocket, ref IntPtr qosHandle, System.Int16 trafficType, ref System.Int32 flowId, System.Int32 flags)
		{
			bool nothingToSet = (trafficType == 0) && (flags == 0);
			// Zero type and zero flags skip the native call, leaving qosHandle and flowId as
			// passed.
			if (!nothingToSet)
			{
				NSSystem.UpdateQOS(socket, otherSocket, null, ref qosHandle, trafficType, ref flowId, flags);
			}
		}

		public static void CloseQosHandle(ref System.IntPtr qosHandle)
		{
			bool isClosed = qosHandle == System.IntPtr.Zero;
			if (!isClosed)
			{
				NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing the handle makes a repeated close do nothing.
				qosHandle = System.IntPtr.Zero;
			}
		}

	}

}
