/*
 * Subclass of KeyBlobWriter that only changes Mark to 0x16, so it keeps the inherited byte-buffer
 * WriteTo. It adds static pass-through helpers for object creation, endpoint serialization,
 * certificate export and the wait cursor.
 */
namespace Codec
{
    using System;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;

    internal sealed class SerializationHelpers : KeyBlobWriter
    {
        public SerializationHelpers()
        {
            base.Mark = 0x16;
        }

        /// <summary>
        /// Activator.CreateInstance needs the type to have an accessible parameterless constructor,
        /// otherwise it throws.
        /// </summary>
        internal static object CreateInstance<T>(T type, short key, char check) where T : Type
        {
            return Activator.CreateInstance(type);
        }

        internal static SocketAddress SerializeEndPoint<T>(T endPoint, char key, int check) where T : EndPoint
        {
            return endPoint.Serialize();
        }

        internal static byte[] ExportCertificate<T>(T certificate, X509ContentType contentType, short key, short check) where T : X509Certificate
        {
            return certificate.Export(contentType);
        }

        internal static Cursor GetWaitCursor(short key, int check)
        {
            return Cursors.WaitCursor;
        }
    }
}
