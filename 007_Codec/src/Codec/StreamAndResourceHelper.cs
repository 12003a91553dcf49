/*
 * Extends TextPacket with static helpers that call ResourceManager.GetString, Stream.Write and
 * Socket.Poll only when salt XOR key matches a fixed value.
 */
using System.IO;
using System.Net.Sockets;
using System.Resources;
namespace Codec
{
	internal sealed class StreamAndResourceHelper : TextPacket
	{
		public StreamAndResourceHelper()
		{
		}
		static StreamAndResourceHelper()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static string GetResourceString<T0, T1>(T0 e, T1 p, int key, char salt) where T0 : ResourceManager where T1 : class
		{
			if ((salt ^ key) == 124)
			{
				return e.GetString((string)(object)p);
			}
			// On a mismatch the lookup is skipped and null is returned.
			return null;
		}
		internal static void WriteToStream<T0>(T0 e, byte[] p, int offset, int count, int key, char salt) where T0 : Stream
		{
			if ((salt ^ key) == 69)
			{
				e.Write(p, offset, count);
			}
		}
		internal static bool PollSocket<T0>(T0 e, int p, SelectMode mode, short key, char salt) where T0 : Socket
		{
			if ((salt ^ key) == 96)
			{
				return e.Poll(p, mode);
			}
			// On a mismatch the helper reports true, as a successful poll would.
			return true;
		}
	}
}
