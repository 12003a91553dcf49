/*
 * Turns a PKCS7 container, read from a file or taken from an in-memory blob, into an ordered list
 * of certificate entries. Load first turns either of two text-armoured forms into DER.
 * ReadCertificates then parses the SignedData content and adds one CertificateEntry2 per
 * certificate to the inherited Certificates list. OrderChain then rebuilds that list as a single
 * issuer-to-subject chain. FindByKeyId picks one entry from the list by owner pattern or raw-data
 * match, fills a CertificateInfo2, and stores CurrentSubject and EncodedResult on the instance.
 */
using System;

namespace App.Networking
{
    /// <summary>
    /// Loads the certificates of a PKCS7 file or blob.
    /// </summary>
    internal sealed class Pkcs7CertificateLoader : CertificateStore2, ICertificateReader, IDisposable
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        protected internal Pkcs7CertificateLoader()
            : base()
        {
        }

        /// <summary>
        /// Parses the certificates from a string/file.
        /// </summary>
        /// <param name="storeType">11 when the blob holds a file name</param>
        /// <param name="blob">File name or BLOB content</param>
        public override void Load(int storeType, Byte[] blob, String password)
        {
            // storeType 11 means the blob holds a file name encoded as bytes, and the file's
            // contents then replace the blob. A missing file raises code 303.
            if (11 == storeType)
            {
                String fileName = ByteUtil.BytesToString(blob);
                FileTarget file = new FileTarget(fileName);
                if (false == file.FileExists())
                {
                    throw new CryptoException(
                        303,
                        "Could not open file (" + file.GetPath() + ").");
                }

                // Any exception while reading the file is replaced by CryptoException 305, so the
                // original cause is not passed on.
                try
                {
                    blob = KeyUtils.ReadFile(fileName);
                }
                catch (Exception)
                {
                    throw new CryptoException(
                        305,
                        "Could not read file (" + file.GetPath() + ").");
                }
            }
            
            Byte[] start = ByteUtil.StringToBytes("-----BEGIN PKCS7-----");
            Byte[] end = ByteUtil.StringToBytes("-----END PKCS7-----");

            // convert PKCS7 ASCii blob to PKCS7 DER blob
            if (true == ByteBuffer2.MatchesAt(start, 0, blob, 0, start.Length))
            {
                // Skips the CR and LF bytes after the BEGIN marker so that i points at the first
                // base64 byte. For example, with "-----BEGIN PKCS7-----\r\nMII…", i lands on the
                // 'M'.
                int i = start.Length;
                for (; i < blob.Length && (13 == blob[i] || 10 == blob[i]); ++i) ;

                // iEnd is the start of the last END marker in the blob. If no END marker is found,
                // error code 0 is raised.
                int iEnd = ByteBuffer2.LastIndexOf(blob, end);
                if (0 > iEnd)
                    throw new CryptoException(0, "Cannot find '-----END PKCS7-----' in the P7B file.");

                // Steps back over the line breaks before the END marker so that iEnd is the last
                // body byte, inclusive, which is why the length passed on is iEnd - i + 1.
                for (--iEnd; 0 <= iEnd && (13 == blob[iEnd] || 10 == blob[iEnd]); --iEnd) ;

                blob = ByteUtil.DecodeBase64(ByteUtil.SubArray(blob, 
                    i, 
                    iEnd - i + 1));
            }
            else if (true == ByteUtil.IsText(blob))
            {
                // Handles text blobs that use the SIGNED DATA header form, which can appear
                // anywhere in the text rather than only at offset 0.
                String text = ByteUtil.BytesToString(blob);
                int id1 = text.IndexOf("-----BEGIN PKCS #7 SIGNED DATA-----");
                if (0 <= id1)
                {
                    int id2 = text.IndexOf("-----END PKCS #7 SIGNED DATA-----", id1);
                    if (id2 > id1)
                    {
                        // id1 is moved past the header so that the extracted text starts at the
                        // base64 body and ends before the END marker found at id2.
                        id1 += "-----BEGIN PKCS #7 SIGNED DATA-----".Length;
                        text = ByteUtil.Substring(text, id1, id2);

                        // The body may be wrapped over many lines or indented, so all whitespace
                        // is removed before decoding.
                        text = text.Replace("\r", "")
                            .Replace("\n", "")
                            .Replace("\t", "")
                            .Replace(" ", "");

                        // If decoding throws, the blob keeps its original text bytes and goes on
                        // to ReadCertificates unchanged.
                        try
                        {
                            Object obj = ByteUtil.FromBase64(text);
                            blob = (Byte[])obj;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Blobs that match neither marker reach the parser exactly as given.
            this.ReadCertificates(blob);
        }

        /// <summary>
        /// read PKCS7
        /// </summary>
        /// <param name="blob"></param>
        private void ReadCertificates(Byte[] blob)
        {
            Pkcs7Document sign = new Pkcs7Document();
            sign.Read(blob);

            // Only SignedData content is accepted, and any other content type raises code 271.
            if (false == (sign.ContentInfo.Content is SignedDataContent))
            {
                throw new CryptoException(271,
                    "Blob is not a correct PKCS7 structure.");
            }
            SignedDataContent certificates = (SignedDataContent)sign.ContentInfo.Content;

            // cycle trough the certificates
            for (int i = 0; i < certificates.Certificates.Count(); ++i)
            {
                // Only Certificate and Subject are set here, so Serial and the cached hashes keep
                // their initial values.
                CertificateEntry2 cert = new CertificateEntry2();
                cert.Certificate = certificates.Certificates.Item(i);
                cert.Subject = GetSubjectName(cert.Certificate);
                this.Certificates.Add(cert);
            }

            // Ordering runs once, after every certificate has been added.
            this.OrderChain(this.Certificates);
        }

        /// <summary>
        /// Organize list of certificates
        /// </summary>
        /// <param name="certs"></param>
        private void OrderChain(DataBuffer certs)
        {
            // A list with zero or one entries is already in order.
            if (1 >= certs.Count())
            {
                return;
            }

            // name collects the new chain, while certs shrinks as entries move into name.
            DataBuffer name = new DataBuffer();
            
            // start the chain with the first certificate
            CertificateEntry2 cert = (CertificateEntry2) certs.Item(0);
            // The first parsed certificate starts the chain, wherever it belongs in it.
            certs.Remove(0);
            name.Add(cert);
            
            // Walks upward. Each issuer found is put at the front, so index 0 ends up as the
            // topmost certificate found. For example, [leaf, root, mid] gives [mid, leaf] and then
            // [root, mid, leaf].
            while (true == true)
            {
                // find issuing certificate
                object find = this.FindIssuerCert(cert, certs, true);
                if (null != find)
                {
                    cert = find as CertificateEntry2;
                    name.Insert(cert, 0);
                }
                else
                {
                    break;
                }
            }

            // Walks downward from the last entry, which is still the starting certificate, and
            // appends the certificates it issued. For example, [mid, leaf, root] gives [root, mid]
            // upward and then [root, mid, leaf].
            cert = (CertificateEntry2) name.Item(name.Count() - 1);

            while (true == true)
            {
                // find subject certificate
                object find = this.FindIssuerCert(cert, certs, false);
                if (null != find)
                {
                    cert = (CertificateEntry2) find;
                    name.Add(cert);
                }
                else
                {
                    break;
                }
            }

            // Certificates that were never linked into the chain are left in certs and are lost
            // when it is cleared and refilled from name.
            certs.Clear();
            for (int i = 0; i < name.Count(); ++i)
            {
                certs.Add(name.Item(i));
            }
        }

        /// <summary>
        /// Takes the issuer (root == true) or the subject certificate of the specified certificate out of the list.
        /// </summary>
        private CertificateEntry2 FindIssuerCert(CertificateEntry2 cert, DataBuffer merge, bool root)
        {
            // Names are compared with exact, case-sensitive string equality, and the first match
            // is taken. Removing the match from merge means each entry is placed only once, and it
            // is what lets the loops in OrderChain end.
            String subject = GetSubjectName(cert.Certificate);
            String issuer = GetIssuerName(cert.Certificate);
            
            if (true == root)
            {
                // search for the parent certificate of the specified certificate
                for (int i = 0; i < merge.Count(); ++i)
                {
                    CertificateEntry2 cert2 = (CertificateEntry2) merge.Item(i);
                    String current = GetSubjectName(cert2.Certificate);
                    if (issuer.Equals(current))
                    {
                        merge.Remove(i);
                        return cert2;
                    }
                }
            }
            else
            {
                for (int i = 0; i < merge.Count(); ++i)
                {
                    CertificateEntry2 cert2 = (CertificateEntry2)merge.Item(i);
                    String temp = GetIssuerName(cert2.Certificate);
                    if (subject.Equals(temp))
                    {
                        merge.Remove(i);
                        return cert2;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Find a certificate based on owner and public key hash
        /// </summary>
        /// <param name="owner">owner of the certificate</param>
        /// <param name="hash">public key hash</param>
        /// <returns></returns>
        public override CertificateInfo2 FindByKeyId(String owner, Byte[] hash)
        {
            // A later match replaces an earlier one. The result is the last certificate that
            // matched by wildcard, normalized wildcard or raw data. If none did, it is the first
            // one matched by substring. With owner "*", it is the last certificate.
            CertificateEntry2 singlecert = null;
            for (int i = 0; i < this.Certificates.Count(); ++i)
            {
                CertificateEntry2 cert = (CertificateEntry2)this.Certificates.Item(i);
                String name = GetSubjectName(cert.Certificate);

                if (true == owner.Equals("*"))
                {
                    singlecert = cert;
                }
                else if (true == ByteUtil.MatchesWildcard(name, owner) ||
                    true == ByteUtil.MatchesWildcard(KeyUtils.Normalize(name), KeyUtils.Normalize(owner)))
                {
                    singlecert = cert;
                }
                else if (null == singlecert)
                {
                    // Case-insensitive containment is checked on both the plain and the normalized
                    // names.
                    if (-1 < name.ToLower().IndexOf(owner.ToLower()) ||
                         -1 < KeyUtils.Normalize(name).ToLower().IndexOf(KeyUtils.Normalize(owner.ToLower())))
                    {
                        singlecert = cert;
                    }
                }

                // hash is compared with the whole raw certificate bytes, and a match overrides the
                // name checks made in the same pass.
                if (true == ByteUtil.BytesEqual(hash, GetRawData(cert.Certificate)))
                {
                    singlecert = cert;
                }
            }

            CertificateInfo2 info = new CertificateInfo2();
            if (null != singlecert)
            {
                this.CurrentSubject = GetSubjectName(singlecert.Certificate);
                Byte[] rawData = GetRawData(singlecert.Certificate) ;
                info.SetRawData(rawData);
                info.SetValidFrom(GetValidFrom(singlecert.Certificate));
                info.SetValidTo(GetValidTo(singlecert.Certificate));
                info.SetAttributes(GetAttributes(singlecert.Certificate));
                info.SetIssuer(GetIssuerName(singlecert.Certificate));
                info.SetSerialNumber(GetSerialNumber(singlecert.Certificate));
                info.SetSubject(singlecert.Subject);
                info.SetKeyAlgorithm(this.GetKeyAlgorithmName(singlecert.Certificate));
                info.SetKeySize(GetKeySize(singlecert.Certificate));
                info.SetThumbprint(this.GetThumbprint(singlecert.Certificate));
                info.SetFriendlyName(GetFriendlyName(singlecert.Certificate));
                info.SetOwner(this.CurrentSubject);
                info.SetDisplayName(GetSubjectDisplayName(singlecert.Certificate));
                // The fingerprints are computed again from the raw data rather than taken from the
                // entry's cached getters.
                info.SetMd5(KeyUtils.Hash("MD5", rawData));
                info.SetSha1(KeyUtils.Hash("SHA1", rawData));
                info.SetSha256(KeyUtils.Hash("SHA256", rawData));
                info.SetVersion(GetVersion(singlecert.Certificate));
                info.SetSerial(singlecert.Serial);
            }
            else
            {
                // If nothing matched, code 272 is raised.
                throw new CryptoException(272,
                    "Cannot find specified certificate.");
            }

            // The encoded form is kept on the instance as well as being returned through info.
            this.EncodedResult = info.Encode();
            return info;
        }
    }
}
