/*
 * Keeps one certificate's subject, serial, validity flag and data object, and works out MD5, SHA1
 * and SHA256 fingerprints of the exported certificate bytes only when they are first asked for,
 * keeping each result in its own field.
 */
using System;

namespace App.Networking
{
    /// <summary>
    /// Class keeps track of all certificate details.
    /// </summary>
    internal sealed class CertificateEntry2
    {
        public String GetMd5Hash()
        {
            // The hash is computed only while the field still holds its initial value and a
            // certificate is set. Once it is filled, later calls return the stored string without
            // exporting again. If no certificate is set, the field's current value is returned
            // unchanged.
            if (("" == Md5Hash) && (null != Certificate))
            {
                Md5Hash = KeyUtils.Hash("MD5", this.Certificate.Export());
            }
            return Md5Hash;
        }

        public String GetSha1Hash()
        {
            if (("" == Sha1Hash) && (null != Certificate))
            {
                Sha1Hash = KeyUtils.Hash("SHA1", this.Certificate.Export());
            }
            return Sha1Hash;
        }

        public String GetSha256Hash()
        {
            if (("" == Sha256Hash) && (null != Certificate))
            {
                Sha256Hash = KeyUtils.Hash("SHA256", this.Certificate.Export());
            }
            return Sha256Hash;
        }

        internal String Subject = "";
        internal String Serial = "";
        internal String Md5Hash = "";
        internal String Sha1Hash = "";
        internal String Sha256Hash = "";
        internal CertificateData Certificate = null;
        internal bool IsValid = false;
    }
}
