/*
 * Reads and writes a text format: a library path line, then an armoured SECURITY KEY block holding
 * a BER sequence of exactly 14 token fields. Import stores every field in Properties under a
 * PKCS11_ name. It then builds a KeyStore from the embedded PEM text, through a certificate or
 * directly, and points that store's Attributes at the same table. Export reads the same names back
 * and writes them in the same order, so the two methods must agree on field positions and stored
 * value types.
 */
using System.Collections;
using System;

namespace App.Networking
{
    internal sealed class Pkcs11KeyStore
    {
        public CertificateHolder Certificate = null;
        public KeyStore KeyContainer = null;
        public Hashtable Properties = new Hashtable();
        public void Import(string data, string password)
        {
            try
            {
                // Line endings are normalised first, so the split at the first newline works for
                // CRLF, CR and LF input alike.
                data = data.Replace("\r\n", "\n").Replace("\r", "\n");
                int lineEnd = data.IndexOf("\n");

                // A missing newline means the text has no library path line.
                if (lineEnd < 0)
                {
                    throw new CryptoException(202, "Invalid PKCS#11 certificate store: PKCS#11 Cryptoki library missed.");
                }

                string libraryPath = ByteUtil.X(data, 0, lineEnd);
                string encoded = ByteUtil.X(data, lineEnd + 1, data.Length);
                // The remaining text goes, with the SECURITY KEY label, to KeyUtils.Hr, and the
                // bytes it returns are parsed as BER.
                byte[] decoded = KeyUtils.Hr(encoded, "SECURITY KEY");
                BerCodec codec = new BerCodec(decoded);
                codec.ParseRecursive();

                // The count must be exactly 14, because the child positions 0 to 13 read below are
                // fixed.
                if ((codec as BerCodec).GetChildCount() != 14)
                {
                    throw new CryptoException(202, "Invalid PKCS#11 certificate store");
                }

                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_DLL_PATH", libraryPath);
                // Export later unboxes this value with an int cast, so it must end up stored as a
                // boxed int.
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_SLOT_ID", codec.GetChild(0).ReadInteger());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_SLOT_DESC", (codec as BerCodec).GetChild(1).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_MANUFACTURER_ID", (codec as BerCodec).GetChild(2).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_HARDWARE_VERSION", codec.GetChild(3).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_FIRMWARE_VERSION", codec.GetChild(4).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_TOKEN_LABEL", (codec as BerCodec).GetChild(5).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_TOKEN_MANUFACTURER_ID", (codec as BerCodec).GetChild(6).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_TOKEN_MODEL", codec.GetChild(7).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_SERIAL_NUMBER", (codec as BerCodec).GetChild(8).ReadContent());
                string pem = ByteUtil.Je((codec as BerCodec).GetChild(9).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_PUBLIC_KEY_PEM", pem);
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_KEY_ID", codec.GetChild(10).ReadContent());
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_CERT_NAME", ByteUtil.Jy(codec.GetChild(11).ReadContent()));
                // Both handles are stored as ulong, matching the ulong unboxing in Export.
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_PRIVATE_KEY_HANDLE", (ulong)ByteUtil.JB(ByteUtil.Je((codec as BerCodec).GetChild(12).ReadContent())));
                NetworkHelpers.SetDictionaryValue(this.Properties, "PKCS11_PUBLIC_KEY_HANDLE", (ulong)ByteUtil.JB(ByteUtil.Je(codec.GetChild(13).ReadContent())));

                // The PEM text decides where the key comes from. Certificate PEM goes through
                // CertificateHolder and its key store is reused; any other text is loaded into a
                // fresh KeyStore by KeyUtils.HN.
                if (pem.StartsWith("-----BEGIN CERTIFICATE-----"))
                {
                    this.Certificate = new CertificateHolder(ByteUtil.c(ByteUtil.Jc(pem), "CERTIFICATE"));
                    this.KeyContainer = this.Certificate.v;
                }
                else
                {
                    this.KeyContainer = new KeyStore();
                    KeyUtils.HN(this.KeyContainer, pem);
                }

                // Shares the Properties table with the key store by reference, so later changes
                // through either one, including KeyStore.Reset clearing it, affect both.
                this.KeyContainer.Attributes = this.Properties;
            }
            catch (Exception ex)
            {
                // Every failure, including the 202 errors thrown above, is rewrapped as code 202
                // with the cause's description appended.
                throw new CryptoException(202, "Failed to parse PKCS11 certificate: " + CryptoException.DescribeException(ex));
            }
        }

        /// <summary>
        /// Writes the 14 values in Import's order, the slot id as an INTEGER and all others as
        /// octet strings. The PEM text, certificate name and both handles go back into bytes
        /// through ByteUtil.Ji. Every property must be present with the type its cast expects, or
        /// the cast throws.
        /// </summary>
        public string Export(string password)
        {
            string libraryPath = (string)NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_DLL_PATH");
            BerCodec codec = new BerCodec();
            codec.BeginSequence();
            codec.WriteInteger((int)NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_SLOT_ID"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_SLOT_DESC"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_MANUFACTURER_ID"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_HARDWARE_VERSION"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_FIRMWARE_VERSION"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_TOKEN_LABEL"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_TOKEN_MANUFACTURER_ID"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_TOKEN_MODEL"));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_SERIAL_NUMBER"));
            codec.WriteOctetString(ByteUtil.Ji((string)NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_PUBLIC_KEY_PEM")));
            codec.WriteOctetString((byte[])NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_KEY_ID"));
            codec.WriteOctetString(ByteUtil.Ji((string)NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_CERT_NAME")));
            codec.WriteOctetString(ByteUtil.Ji(((ulong)NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_PRIVATE_KEY_HANDLE")).ToString()));
            codec.WriteOctetString(ByteUtil.Ji(((ulong)NetworkHelpers.GetDictionaryValue(this.Properties, "PKCS11_PUBLIC_KEY_HANDLE")).ToString()));
            codec.EndConstructedAuto();
            // The library path line comes first, then the bytes from ByteUtil.U between the BEGIN
            // and END SECURITY KEY lines, the layout Import splits apart.
            string result = libraryPath + "\n-----BEGIN SECURITY KEY-----\n" + ByteUtil.U(codec.GetEncodedBytes()) + "\n-----END SECURITY KEY-----";
            return result;
        }
    }
}
