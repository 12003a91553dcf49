using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using App.Networking;
using Xunit;

namespace Tests
{
    /// <summary>The component library's private-key files through its certificate store (Certificate), keys made at test time by openssl and ssh-keygen.</summary>
    public class KeyFormatsTests
    {
        static readonly byte[] Data = Encoding.ASCII.GetBytes("data signed with a loaded key\n");

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qb-keys-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "data"), Data);
            return dir;
        }

        static string Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void RsaKeySignsAsOpenSslDoes()
        {
            // The PKCS#1 v1.5 signature (SHA-1, as the SSH client signs) is deterministic: the
            // library's CRT signature must equal openssl's byte for byte.
            string dir = NewFolder();
            Run("openssl", "genrsa -traditional -out " + dir + "/rsa.pem 2048");
            Run("openssl", "dgst -sha1 -sign " + dir + "/rsa.pem -out " + dir + "/expected " + dir + "/data");
            var certificate = new Certificate(7, File.ReadAllBytes(dir + "/rsa.pem"), "", "*");
            object key = SshTransport.GetKeyParameters(certificate, false);
            Assert.Equal(File.ReadAllBytes(dir + "/expected"), CryptoHelpers.SignMessage(key, Data, "SHA1"));
        }

        [Fact]
        public void PassphraseProtectedOpenSshKeyLoadsOnlyWithItsPassword()
        {
            // ssh-keygen encrypts with aes256-ctr, the key from bcrypt_pbkdf: the decrypted seed
            // must give the public key of the .pub file.
            string dir = NewFolder();
            Run("ssh-keygen", "-q -t ed25519 -a 4 -N \"two words\" -f " + dir + "/ed");
            byte[] pem = File.ReadAllBytes(dir + "/ed");
            byte[] blob = Convert.FromBase64String(File.ReadAllText(dir + "/ed.pub").Split(' ')[1]);
            var key = (CurveKeyPair)SshTransport.GetKeyParameters(new Certificate(7, pem, "two words", "*"), false);
            Assert.Equal(blob.Skip(blob.Length - 32).ToArray(), key.PublicKey);
            Assert.Equal(32, key.PrivateSeed.Length);
            Assert.Contains("Password was incorrect", Assert.Throws<CryptoException>(() => new Certificate(7, pem, "other words", "*")).Message);
        }

        [Fact]
        public void JwkKeySignsAsOpenSslDoesAndKeepsItsMembers()
        {
            // An Ed25519 key as a JSON Web Key (OKP), its values taken from openssl's text form;
            // Ed25519 signatures are deterministic.
            string dir = NewFolder();
            Run("openssl", "genpkey -algorithm ed25519 -out " + dir + "/ed.pem");
            Run("openssl", "pkeyutl -sign -inkey " + dir + "/ed.pem -rawin -in " + dir + "/data -out " + dir + "/expected");
            string text = Run("openssl", "pkey -in " + dir + "/ed.pem -noout -text");
            Func<string, string> value = name =>
            {
                string hex = string.Concat(text.Split(new[] { name + ":" }, StringSplitOptions.None)[1].TakeWhile(c => c != 'p').Where(Uri.IsHexDigit));
                byte[] bytes = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
                return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            };
            string jwk = "{\"kty\":\"OKP\",\"crv\":\"Ed25519\",\"x\":\"" + value("pub") + "\",\"d\":\"" + value("priv") + "\",\"kid\":\"key-1\",\"key_ops\":[\"sign\",\"verify\"]}";
            var certificate = new Certificate(19, Encoding.ASCII.GetBytes(jwk), "", "*");
            object key = SshTransport.GetKeyParameters(certificate, false);
            Assert.Equal(File.ReadAllBytes(dir + "/expected"), CryptoHelpers.SignMessage(key, Data, null));
            Assert.Equal("key-1", certificate.GetProperties()["JWK_2_kid"]);
            Assert.Equal("sign,verify", certificate.GetProperties()["JWK_1_key_ops"]);
        }
    }
}
