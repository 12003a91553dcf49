/*
 * Loads the certificates carried in a PKCS#7 SignedData blob and reorders them into one linked
 * run, so that the first certificate after ordering becomes Leaf. LoadFromPkcs7 decodes and
 * collects the certificates. OrderChain builds the run by calling FindLinked over and over.
 * FindLinked links two certificates when the KeyUtils.w text of the h.v.ahs field of one equals
 * that of the h.v.T field of the other.
 */
using System;
using System.Collections;

namespace App.Networking
{
    sealed class CertificateChain
    {
        public DataBuffer Certificates = new DataBuffer();
        public byte[] Data = SecurityProvider.EmptyBytes;
        public CertificateHolder Leaf = null;

        /// <summary>
        /// Certificates is appended to rather than replaced, so calling this twice on one object
        /// orders the old and new certificates together.
        /// </summary>
        public void LoadFromPkcs7(byte[] b)
        {
            Asn1Value bi = new Pkcs7Document();
            (bi as Pkcs7Document).DecodeComplete(b);

            // Any content type other than SignedData is rejected before anything is added.
            if (!((bi as Pkcs7Document).G.t is SignedDataContent)) throw new CryptoException(271, "Blob is not a correct PKCS7 structure.");

            Asn1Value b5 = ((SignedDataContent)(bi as Pkcs7Document).G.t);

            for (int i = 0; i < ((SignedDataContent)b5).ahz.ChildCount(); i++) Certificates.Add(((Asn1Value)(b5 as SignedDataContent).ahz.GetChild(i)));

            this.OrderChain(Certificates);

            this.Data = b;
            Leaf = (Certificates.Q() == 0) ? (null):(new CertificateHolder((CertificateData)Certificates.m(0)));
        }


        /// <summary>
        /// Starts from whichever certificate came first in b and prepends each one found by
        /// FindLinked(d=true). It then appends each one found by FindLinked(d=false), starting
        /// again from that first certificate. Example: with A first, B.ahs equal to A.T and C.T
        /// equal to A.ahs, the result is B, A, C.
        /// </summary>
        private void OrderChain(DataBuffer b)
        {
            if (b.Q() <= 1) return;

            ConstructedValue current;
            Object found;
            ArrayList ordered = new DataBuffer();

            current = (CertificateData)b.m(0);
            b.k(0);

            (ordered as DataBuffer).Add(current as CertificateData);
            while (true)
            {
                found = this.FindLinked((CertificateData)current, b, true);
                if ((CertificateData)found != null)
                {
                    current = (CertificateData)found;
                    (ordered as DataBuffer).n((CertificateData)current,0);
                }
                else
                {
                    break;
                }
            }
            // After the prepending, the last element is still the starting certificate, so the
            // second walk extends the run from it.
            current = (CertificateData)(ordered as DataBuffer).m((ordered as DataBuffer).Q() - 1);
            while (true)
            {
                found = this.FindLinked(current as CertificateData, b, false);
                if (found as CertificateData != null)
                {
                    current = (CertificateData)found;
                    (ordered as DataBuffer).Add((CertificateData)current);
                }
                else
                {
                    break;
                }
            }

            // Only certificates placed in ordered are kept; anything still left in b that linked
            // to neither end is discarded here.
            b.Clear();
            for (int i = 0; i < (ordered as DataBuffer).Q(); i++) b.Add((ordered as DataBuffer).m(i));
        }

        private CertificateData FindLinked(CertificateData b, DataBuffer c, bool d)
        {
            Object e = KeyUtils.w(b.h.v.ahs.J);
            System.IConvertible T= KeyUtils.w(b.h.v.T.J);

            if (d)
            {
                for (int i = 0; i < c.Q(); i++)
                {
                    CertificateData Y = (CertificateData)c.m(i);
                    if ((T as string).Equals((string)KeyUtils.w(Y.h.v.ahs.J)))
                    {
                        // Removing the match from c means each certificate is linked at most once,
                        // which also ends both loops in OrderChain even if the links form a cycle.
                        c.k(i);
                        return Y;
                    }
                }
            }
            else
            {
                for (int i = 0; i < c.Q(); i++)
                {
                    CertificateData Y = (CertificateData)c.m(i);
                    if ((e as string).Equals((string)KeyUtils.w(Y.h.v.T.J)))
                    {
                        c.k(i);
                        return Y;
                    }
                }
            }

            return null;
        }
    }
}
