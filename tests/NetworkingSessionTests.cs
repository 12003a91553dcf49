using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
    /// <summary>The component library's sessions (examples/Networking) against loopback servers: OpenSSH and an HTTP Digest server.</summary>
    public class NetworkingSessionTests
    {
        [Fact]
        public void SshSessionRunsACommandOnALocalOpenSshServer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qb-sshd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory("/run/sshd");
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + dir + "/host");
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + dir + "/user");
            File.Copy(dir + "/user.pub", dir + "/authorized_keys");
            File.WriteAllText(dir + "/sshd_config", "ListenAddress 127.0.0.1\nHostKey " + dir + "/host\nAuthorizedKeysFile " + dir +
                "/authorized_keys\nPidFile " + dir + "/sshd.pid\nStrictModes no\nUsePAM no\nPasswordAuthentication no\n");
            int port = OdbcTests.StandIn.FreePort();
            Process sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -f " + dir + "/sshd_config -p " + port) { UseShellExecute = false });
            try
            {
                for (int i = 0; i < 50 && !Listening(port); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal("hello over ssh\n", Networking.SshSession.Run("127.0.0.1", port, Environment.UserName, File.ReadAllBytes(dir + "/user"), "echo hello over ssh"));
            }
            finally
            {
                sshd.Kill();
            }
        }

        [Fact]
        public void SshKeepsTheBytesAfterAuthSuccessUntilDelayedCompressionStarts()
        {
            var client = new App.Networking.SshClient(new Networking.SshSession(), new object());
            client.SetupInboundCrypto("aes128-cbc", new byte[16], new byte[16], "none", null, "none");
            client.ServerCompressionAlgorithm = "zlib@openssh.com";
            client.ConnectionState = 4;
            // One read: USERAUTH_SUCCESS, then a SERVICE_ACCEPT "test" compressed (zlib header, one stored block).
            byte[] serviceAccept = { 6, 0, 0, 0, 4, (byte)'t', (byte)'e', (byte)'s', (byte)'t' };
            byte[] zlib = new byte[7 + serviceAccept.Length];
            new byte[] { 0x78, 0x01, 0x00, (byte)serviceAccept.Length, 0, (byte)~serviceAccept.Length, 0xFF }.CopyTo(zlib, 0);
            serviceAccept.CopyTo(zlib, 7);
            byte[] success = SshPacket(new byte[] { 52 }), next = SshPacket(zlib), read = new byte[success.Length + next.Length];
            success.CopyTo(read, 0);
            next.CopyTo(read, success.Length);
            read = Encrypted(read);
            lock (client.SyncRoot)
            {
                client.OnDataReceived(read, false);
                client.EnableCompression();
            }
            Assert.Equal(52, App.Networking.SshTransport.GetPacketType(client.ReceivePacket()));
            Assert.Equal("test", client.ReceivePacket().ReadString());
        }

        [Fact]
        public void SshKeepsAReplyQueuedDuringKeyRenegotiationForItsReceiver()
        {
            var client = new App.Networking.SshClient(new Networking.SshSession(), new object());
            client.SetupInboundCrypto("aes128-cbc", new byte[16], new byte[16], "none", null, "none");
            client.ConnectionState = 4;
            client.RekeyInProgress = true;
            byte[] read = Encrypted(SshPacket(new byte[] { 6, 0, 0, 0, 4, (byte)'t', (byte)'e', (byte)'s', (byte)'t' }));
            client.ServerCipherAlgorithm = "aes128-cbc";
            client.ServerIv = client.ServerEncryptionKey = new byte[16];
            client.ServerMacAlgorithm = client.ServerCompressionAlgorithm = "none";
            lock (client.SyncRoot)
            {
                client.OnDataReceived(read, false);
                client.RekeyInProgress = false;
                client.ConnectionState = 3;
                client.HandlePacket(new App.Networking.PacketBuffer(new byte[] { 21 }));
            }
            Assert.Equal("test", client.ReceivePacket().ReadString());
        }

        // The packets as aes128-cbc with the zero key and IV that the tests set up sends them.
        static byte[] Encrypted(byte[] packets)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Padding = System.Security.Cryptography.PaddingMode.None;
                return aes.CreateEncryptor(new byte[16], new byte[16]).TransformFinalBlock(packets, 0, packets.Length);
            }
        }

        static byte[] SshPacket(byte[] payload)
        {
            int padding = 16 - (payload.Length + 5) % 16;
            if (padding < 4) padding += 16;
            byte[] packet = new byte[5 + payload.Length + padding];
            int length = packet.Length - 4;
            packet[0] = (byte)(length >> 24); packet[1] = (byte)(length >> 16); packet[2] = (byte)(length >> 8); packet[3] = (byte)length;
            packet[4] = (byte)padding;
            payload.CopyTo(packet, 5);
            return packet;
        }

        [Fact]
        public void SshSignsWithSha256WhenTheAlgorithmNamedIsRsaSha2256()
        {
            string file = Path.Combine(Path.GetTempPath(), "qb-rsa-" + Guid.NewGuid().ToString("N"));
            Run("ssh-keygen", "-q -t rsa -b 2048 -N \"\" -f " + file);
            var key = new App.Networking.Certificate(7, File.ReadAllBytes(file), "", "*");
            var client = new App.Networking.SshClient(new Networking.SshSession(), new object());
            client.SetPrivateKey(key);
            var packet = new App.Networking.PacketBuffer();
            byte[] data = System.Text.Encoding.ASCII.GetBytes("session id and request");
            client.SignData(packet, data, "rsa-sha2-256");
            var blob = new App.Networking.PacketBuffer(packet.ToArray());
            blob.ReadInt32();
            Assert.Equal("rsa-sha2-256", blob.ReadString());
            Assert.True(App.Networking.CryptoHelpers.VerifyMessage(App.Networking.SshTransport.GetKeyParameters(key, true), blob.ReadLengthPrefixedBytes(), data, "SHA256"));
        }

        [Fact]
        public void Http2HeaderBlockSplitAcrossAContinuationFrameIsDecodedWhole()
        {
            var connection = new App.Networking.Connection();
            var fields = new App.Networking.DataBuffer();
            fields.Add(new App.Networking.HeaderField("x-long", new string('v', 40)));
            byte[] block = App.Networking.HeadersFrame.EncodeHeaderBlock(false, fields, new App.Networking.Connection().GetState().GetEncodingTable(), "");
            var headers = new App.Networking.HeadersFrame(connection);
            headers.Deserialize(Http2Frame(1, 0, block, 0, 20));
            var continuation = new App.Networking.ContinuationFrame(connection);
            continuation.Deserialize(Http2Frame(9, 4, block, 20, block.Length - 20));
            var field = (App.Networking.HeaderField)continuation.GetHeaderFields().GetAt(0);
            Assert.Equal("x-long: " + new string('v', 40), field.Name() + ": " + field.Value());
        }

        static byte[] Http2Frame(int type, int flags, byte[] payload, int offset, int count)
        {
            byte[] frame = new byte[9 + count];
            frame[0] = (byte)(count >> 16); frame[1] = (byte)(count >> 8); frame[2] = (byte)count;
            frame[3] = (byte)type; frame[4] = (byte)flags; frame[8] = 1;
            Array.Copy(payload, offset, frame, 9, count);
            return frame;
        }

        [Fact]
        public void DigestFetchGetsThePageAfterTheChallenge()
        {
            Assert.Equal("<html><body>digest ok</body></html>", Networking.DigestFetch.Run("Mufasa", "Circle Of Life"));
        }

        static void Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
                process.WaitForExit();
        }

        static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }
    }
}
