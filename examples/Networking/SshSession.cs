using System;
using System.Text;
using System.Threading;
using App.Networking;

namespace Networking
{
	/// <summary>
	/// Runs one command over SSH through the library's SshClient: connects (key exchange, host key),
	/// authenticates with a private key file (and its password, if it has one), opens a "session"
	/// channel, sends "exec" and collects what the command writes until the server closes the channel.
	/// </summary>
	public sealed class SshSession : SessionEvents
	{
		private readonly StringBuilder output = new StringBuilder();
		private readonly ManualResetEvent closed = new ManualResetEvent(false);

		public static string Run(string host, int port, string user, byte[] privateKey, string command, string keyPassword = "")
		{
			var session = new SshSession();
			var client = new SshClient(session, new object());
			client.SetUserName(user);
			client.SetPrivateKey(new Certificate(7, privateKey, keyPassword, "*"));
			client.SetAcceptAnyServerCert(true);
			client.Connect(host, port);
			try
			{
				SshChannel channel = client.OpenChannel("session");
				PacketBuffer open = SshTransport.CreatePacket(90);
				open.WriteAsciiString("session");
				open.WriteInt32(channel.GetRequestCount());
				open.WriteInt32(channel.GetLocalWindow());
				open.WriteInt32(32768);
				PacketBuffer reply = client.SendAndExpect(open, new byte[] { 91, 92 });
				if (SshTransport.GetPacketType(reply) != 91) throw new CryptoException(1020, "The server refused the session channel.");
				reply.ReadInt32();
				int remoteId = reply.ReadInt32();
				int window = reply.ReadInt32();
				channel.SetPacketParameters(remoteId, window, reply.ReadInt32());
				PacketBuffer exec = SshTransport.CreatePacket(98);
				exec.WriteInt32(remoteId);
				exec.WriteAsciiString("exec");
				exec.WriteBool(false);
				exec.WriteEncodedString(command, "UTF-8");
				client.SendPacket(exec);
				if (!session.closed.WaitOne(10000)) throw new TimeoutException("The command did not finish.");
				lock (session.output) return session.output.ToString();
			}
			finally
			{
				client.Disconnect();
			}
		}

		public void f(string channelType, byte[] data) { lock (output) output.Append(Encoding.UTF8.GetString(data)); }
		public void M(string channelId) { closed.Set(); }
		public void v(int code, string description) { closed.Set(); }
		public void M(string target, int count, string data) { }
		public void M(int code, string description) { }
		public void t(int code, string description) { Console.Error.WriteLine("ssh error " + code + ": " + description); }
		public void w(string channelId) { }
		public void i(string channelId) { }
		public void w(string channelType, string requestType, byte[] packet, bool[] accept) { accept[0] = true; }
		public void w(string channelType, string requestType, byte[] packet) { }
		public void c(string channelType) { }
		public void M(string channelType, string origin, byte[] data, bool[] accept) { }
	}
}
