/*
 * ControlSizer is the ChannelHandler subtype that ItemProcessor requires for each of its items and
 * creates for decoded children. It also carries static wrappers that resize a control, return the
 * current thread and send a datagram.
 */
namespace Codec {
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

internal sealed class ControlSizer : ChannelHandler
{
  public ControlSizer() : base() { }

  static ControlSizer() {
    nsoftware.ZenviRio.EditUser.EnsureInitialized();
  }

  internal static void ResizeControl<T0>(T0 control, Size size, char seedA, short seedB) where T0 : Control
  {
    control.Size = size;
  }

  internal static Thread GetCurrentThread(char seedA, int seedB)
  {
    return Thread.CurrentThread;
  }

  internal static int SendDatagram<T0, T1>(T0 socket, byte[] buffer, int offset, int size,
   SocketFlags flags, T1 remoteEndPoint, short seedA, char seedB)
   where T0 : Socket
   where T1 : EndPoint
  {
    // Returns the byte count reported by Socket.SendTo, sending size bytes starting at offset.
    return socket.SendTo(buffer, offset, size, flags, remoteEndPoint);
  }
}
}
