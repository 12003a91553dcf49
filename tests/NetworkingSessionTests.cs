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
