/*
 * Looks up a text encoding by name through Encoding.GetEncoding, which throws on unrecognized
 * names.
 */
namespace Codec {
using System.Text;

internal sealed class EncodingResolver : TextPacket
{
  public EncodingResolver() : base() { }

  static EncodingResolver() {
    nsoftware.ZenviRio.EditUser.EnsureInitialized();
  }

  internal static Encoding GetEncodingByName<T0>(T0 name, char seedA, short seedB) where T0 : class
  {
    return Encoding.GetEncoding((string)(object)name);
  }
}
}
