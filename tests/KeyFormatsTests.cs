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

        [Fact]
        public void PublicKeyPemFilesVerifyOpenSslSignatures()
        {
            // RSA as "PUBLIC KEY" and PKCS#1 "RSA PUBLIC KEY", P-256 as "PUBLIC KEY" and "EC PUBLIC KEY",
            // store types 7 (blob) and 9: each verifies the signature openssl made with the private key.
            string dir = NewFolder();
            Run("openssl", "genrsa -out " + dir + "/rsa.pem 2048");
            Run("openssl", "ecparam -genkey -name prime256v1 -noout -out " + dir + "/ec.pem");
            foreach (string name in new[] { "rsa", "ec" })
                Run("openssl", "dgst -sha256 -sign " + dir + "/" + name + ".pem -out " + dir + "/" + name + ".sig " + dir + "/data");
            string rsaSpki = Run("openssl", "pkey -in " + dir + "/rsa.pem -pubout");
            string ecSpki = Run("openssl", "pkey -in " + dir + "/ec.pem -pubout");
            var files = new[]
            {
                Tuple.Create(7, rsaSpki, "rsa"), Tuple.Create(9, Run("openssl", "rsa -in " + dir + "/rsa.pem -RSAPublicKey_out"), "rsa"),
                Tuple.Create(9, ecSpki, "ec"), Tuple.Create(7, ecSpki.Replace("PUBLIC KEY", "EC PUBLIC KEY"), "ec"),
            };
            foreach (var file in files)
            {
                byte[] signature = File.ReadAllBytes(dir + "/" + file.Item3 + ".sig");
                object key = SshTransport.GetKeyParameters(new Certificate(file.Item1, Encoding.ASCII.GetBytes(file.Item2), "", "*"), true);
                if (key is CurveKeyPair)
                {
                    // openssl's ECDSA signature is DER (r, s); the library takes r || s.
                    var rs = (Org.BouncyCastle.Asn1.Asn1Sequence)Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(signature);
                    signature = rs.Cast<Org.BouncyCastle.Asn1.DerInteger>().SelectMany(i => CurveKeyPair.FitToLength(i.Value.ToByteArrayUnsigned(), 32)).ToArray();
                }
                Assert.True(CryptoHelpers.VerifyMessage(key, signature, Data, "SHA256"), file.Item2);
                Assert.False(CryptoHelpers.VerifyMessage(key, signature, Encoding.ASCII.GetBytes("other data"), "SHA256"), file.Item2);
            }
        }

        [Fact]
        public void P7bBundleIsOrderedFromRootToLeafWhateverItsOrder()
        {
            // The bundle lists the intermediate first, then the root, then the leaf the
            // intermediate issued.
            string dir = NewFolder();
            string key = "-newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -keyout " + dir + "/";
            Run("openssl", "req -x509 " + key + "root.key -subj /CN=root -days 30 -out " + dir + "/root.pem");
            foreach (string[] pair in new[] { new[] { "inter", "root" }, new[] { "leaf", "inter" } })
            {
                Run("openssl", "req " + key + pair[0] + ".key -subj /CN=" + pair[0] + " -out " + dir + "/" + pair[0] + ".csr");
                Run("openssl", "x509 -req -in " + dir + "/" + pair[0] + ".csr -CA " + dir + "/" + pair[1] + ".pem -CAkey " + dir + "/" + pair[1] + ".key -days 30 -out " + dir + "/" + pair[0] + ".pem");
            }
            Run("openssl", "crl2pkcs7 -nocrl -certfile " + dir + "/inter.pem -certfile " + dir + "/root.pem -certfile " + dir + "/leaf.pem -outform DER -out " + dir + "/bundle.p7b");
            var loader = new Pkcs7CertificateLoader();
            loader.Load(11, Encoding.UTF8.GetBytes(dir + "/bundle.p7b"), "");
            Assert.Equal(new[] { "CN=root", "CN=inter", "CN=leaf" }, loader.Certificates.Cast<CertificateEntry2>().Select(c => c.Subject));
        }

        [Fact]
        public void WrongPasswordsAndForeignFilesGiveTheStoresOwnErrors()
        {
            // An encrypted PKCS#8 key loads with its password; a wrong one gives error 280 as the
            // DEK-Info and OpenSSH keys do. A PuTTY or JWK file given as store type 7, or as type 8 (file) or 9 (blob), gives 271.
            string dir = NewFolder();
            Run("openssl", "genpkey -algorithm EC -pkeyopt ec_paramgen_curve:P-256 -aes-256-cbc -pass pass:right -out " + dir + "/p8.pem");
            byte[] pem = File.ReadAllBytes(dir + "/p8.pem");
            Assert.Contains("BEGIN ENCRYPTED PRIVATE KEY", Encoding.ASCII.GetString(pem));
            Assert.True(new Certificate(7, pem, "right", "*").IsPrivateKeyAvailable());
            CryptoException wrong = Assert.Throws<CryptoException>(() => new Certificate(7, pem, "wrong", "*"));
            Assert.Equal(280, wrong.GetErrorCode());
            Assert.Contains("Password was incorrect", wrong.Message);

            string putty = "PuTTY-User-Key-File-2: ssh-ed25519\nEncryption: none\nComment: key\nPublic-Lines: 1\nAAAAC3NzaC1lZDI1NTE5AAAAIA==\n";
            string jwk = "{\"kty\":\"OKP\",\"crv\":\"Ed25519\",\"x\":\"11qYAYKxCrfVS_7TyWQHOg7hcvPapiMlrwIaaPcHURo\"}";
            foreach (string text in new[] { putty, jwk })
            {
                CryptoException error = Assert.Throws<CryptoException>(() => new Certificate(7, Encoding.ASCII.GetBytes(text), "", "*"));
                Assert.Equal(271, error.GetErrorCode());
                Assert.StartsWith("Cannot open certificate store", error.Message);
                File.WriteAllText(dir + "/foreign", text);
                Assert.Equal(271, Assert.Throws<CryptoException>(() => new Certificate(8, Encoding.ASCII.GetBytes(dir + "/foreign"), "", "*")).GetErrorCode());
                Assert.Equal(271, Assert.Throws<CryptoException>(() => new Certificate(9, Encoding.ASCII.GetBytes(text), "", "*")).GetErrorCode());
            }
        }

        [Fact]
        public void HostCertificateOfAnRsaCaIsAcceptedWhileValid()
        {
            // ssh-keygen signs a host certificate as rsa-sha2-512 and, with no -V, makes it valid
            // forever (valid before is 2^64-1).
            string dir = NewFolder();
            Run("ssh-keygen", "-q -t rsa -b 2048 -N \"\" -f " + dir + "/ca");
            Run("ssh-keygen", "-q -t rsa -b 2048 -N \"\" -f " + dir + "/host");
            Run("ssh-keygen", "-q -s " + dir + "/ca -I host -h " + dir + "/host.pub");
            byte[] certificate = Convert.FromBase64String(File.ReadAllText(dir + "/host-cert.pub").Split(' ')[1]);
            Assert.Equal("True", new SshClient(new object(), new object()).ParseSignedHostKey(certificate)["Result"]);
        }

        [Fact]
        public void CertUsageNamesAreKeptWhileNoCertificateIsSet()
        {
            var manager = new CertificateManager(new object(), new object());
            manager.GetProperty2("CertUsage=digitalSignature, keyCertSign");
            Assert.Equal("digitalSignature, keyCertSign", manager.GetProperty2("CertUsage"));
        }
    }
}
