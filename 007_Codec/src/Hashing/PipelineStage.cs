/*
 * A pipeline stage made of four fixed parts. It encodes them in order into one wrapped element and
 * decodes them from a byte buffer in the same order.
 */
using Hashing;
using System;
using System.Security;


namespace Hashing
{
    #region Auxillary Types

    internal sealed class PipelineStage : StreamDecoder3
    {
        internal CertificateContext Certificates = new CertificateContext();
        internal WriterAdapter Records = new WriterAdapter();
        internal HandleHelper Alerts = new HandleHelper();
        internal MonitorHelper Receiver = new MonitorHelper();

        public PipelineStage()
        {
            // WriteTo passes this value to SetOffset; ItemProcessor uses 49.
            limit = 48;
        }

        [SecuritySafeCritical]
        static PipelineStage()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        public override void WriteTo(DerCodec codec)
        {
            DerCodec content = new DerCodec();
            // The write order here must match the decode order in DecodeChunk.
            Certificates.WriteTo(content);
            Records.WriteTo(content);
            Alerts.WriteTo(content);
            Receiver.WriteTo(content);
            content.SetOffset(limit);
            codec.WriteElement(content.ReadEncodedObject());
        }

        protected internal override int DecodeChunk(byte[] data, int offset)
        {
            // Each part must report IsDone before the next one reads. Otherwise the offset reached
            // so far is returned and the later parts are left untouched.
            offset = Certificates.DecodeAt(data, offset);
            if (!Certificates.IsDone)
                return offset;

            offset = Records.DecodeAt(data, offset);
            if (!Records.IsDone)
                return offset;

            offset = Alerts.DecodeAt(data, offset);
            if (!Alerts.IsDone)
                return offset;

            offset = Receiver.DecodeAt(data, offset);
            if (!Receiver.IsDone)
                return offset;

            // DecodeNext runs only after all four parts have finished.
            offset = DecodeNext(data, offset);
            return offset;
        }

        [SecuritySafeCritical]
        internal static object CreateInstance<T0>(T0 type, char key, short seed) where T0 : Type
        {
            // The type needs a public parameterless constructor, or Activator throws
            // MissingMethodException.
            return Activator.CreateInstance(type);
        }
    }
    #endregion //Auxillary Types
}
