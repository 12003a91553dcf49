/*
 * Holds a byte buffer with an offset that starts at zero, and sets a socket's blocking mode.
 */
namespace Codec;

using System;
using System.Net.Sockets;

internal sealed class SocketHelper
{
  static SocketHelper()
  {
    ResourceDecoder.RegisterResourceResolver();
  }

  internal byte[] Buffer;

  internal int Offset = 0;

  internal static void SetBlocking<T>(T e, bool p, char marker, int seed) where T : Socket
  {
    e.Blocking = p;
  }
}
