/*
 * Reader adding only a public parameterless constructor to its StringSegment base.
 */
namespace Codec
{
    internal sealed class CertificateKeyReader : StringSegment
    {
        public CertificateKeyReader()
        {
        }
    }
}
