/*
 * Parses a BER structure of three parts: a body, a signature algorithm, and a bit string kept as
 * Checksum. The body is walked with a running index, and optional elements are recognised by tag
 * and consumed only when present. Later fields therefore shift forward when earlier optional ones
 * are missing.
 */
namespace App.Networking
{
    internal sealed class KeyStoreBlob
    {
        public int Version;
        public string Label = null;
        public string AlgorithmOid = null;
        public string KeyName = null;
        public string SecondaryName = null;
        public byte[] PrivateData = null;
        public byte[] Checksum = null;
        public DataBuffer Certificates = new DataBuffer();
        public DataBuffer CertificateNames = new DataBuffer();
        public void Parse(byte[] data)
        {
            BerCodec codec = new BerCodec(data);
            codec.ParseRecursive();
            var body = codec.GetChild(0);
            // PrivateData keeps the raw bytes of the whole body, not any single field.
            this.PrivateData = body.GetBuffer();
            int index = 0;
            // Tag 2 is the ASN.1 INTEGER tag; without it the body starts directly with the header.
            if ((body as BerCodec).GetChild(index).GetTag() == 2)
            {
                this.Version = (body as BerCodec).GetChild(index++).ReadIntegerAfter(0);
            }

            Asn1Header header = new Asn1Header();
            ((Asn1Header)header).G(body.GetChild(index++).GetBuffer(), 0);
            this.Label = header.t.s;
            ObjectIdentifier oid = new ObjectIdentifier();
            oid.r(body.GetChild(index++).GetBuffer());
            this.AlgorithmOid = KeyUtils.HS(KeyUtils.w(oid));
            TimeValue keyName = new TimeValue();
            ((TimeValue)keyName).DecodeComplete(body.GetChild(index++).GetBuffer());
            this.KeyName = keyName.GetNormalizedTime();
            // Tag 23 is the ASN.1 UTCTime tag; only then is a second time value read into
            // SecondaryName.
            if (body.GetChild(index).GetTag() == 23)
            {
                TimeValue secondaryName = new TimeValue();
                ((TimeValue)secondaryName).DecodeComplete(body.GetChild(index++).GetBuffer());
                this.SecondaryName = secondaryName.GetNormalizedTime();
            }

            // Tag 48 is a SEQUENCE. Each entry adds one certificate and one name, so Certificates
            // and CertificateNames stay matched by position.
            if ((body as BerCodec).GetChild(index).GetTag() == 48)
            {
                var certificateList = (body as BerCodec).GetChild(index++);
                for (int i = 0; i < (certificateList as BerCodec).GetChildCount(); i++)
                {
                    var entry = (certificateList as BerCodec).GetChild(i);
                    System.Array certificate = (entry as BerCodec).GetChild(0).ReadBytesAfter(0);
                    this.Certificates.Add(certificate);
                    TimeValue name = new TimeValue(ByteUtil.Jr((entry as BerCodec).GetChild(1).ReadBytesAfter(0)));
                    System.String nameText = ((TimeValue)name).GetNormalizedTime();
                    this.CertificateNames.Add(nameText);
                    if (((BerCodec)entry).GetChildCount() > 2)
                    {
                        var attributes = ((BerCodec)entry).GetChild(2).ReadBytesAfter(0);
                    }
                }
            }

            // Tag 160 is context-specific [0]; it is consumed only while the index is still inside
            // the body.
            if (index < (body as BerCodec).GetChildCount() && body.GetChild(index).GetTag() == 160)
            {
                var extensions = (body as BerCodec).GetChild(index++).ReadBytesAfter(0);
            }

            var signatureAlgorithm = codec.GetChild(1).ReadBytesAfter(0);
            // The third top-level child is read as a bit string into Checksum.
            this.Checksum = codec.GetChild(2).ReadBitString();
        }
    }
}
