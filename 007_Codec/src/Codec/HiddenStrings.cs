// Stand-ins for the hidden-string decoders the built Codec classes call and nothing defines (generated from their
// call sites). Each decodes nothing and returns no plain text: an opaque token, "#" + its arguments joined by ".".
// The hosts that no file defines take the decoder names from HiddenString; the others get their own.

namespace Codec
{
	// Stand-in: the decoder names the callers use; they decode nothing.
	internal abstract class HiddenString
	{
		internal static string Token(params object[] parts)
		{
			return "#" + string.Join(".", parts);
		}
		internal static string Decode(object a0, object a1, object a2) { return Token(a0, a1, a2); }
		internal static string Decode(object a0, object a1, object a2, object a3) { return Token(a0, a1, a2, a3); }
		internal static string DecodeString(object a0, object a1, object a2) { return Token(a0, a1, a2); }
		internal static string DecodeString(object a0, object a1, object a2, object a3) { return Token(a0, a1, a2, a3); }
		internal static string Ⴄ(object a0, object a1, object a2, object a3) { return Token(a0, a1, a2, a3); }
		internal static string Ⴅ(object a0, object a1, object a2) { return Token(a0, a1, a2); }
	}
}

namespace Codec
{
	partial class CertificateSaveDialog : HiddenString { }
	partial class CertificateTransform : HiddenString { }
	partial class ChainBase : HiddenString { }
	partial class DsaKeyPair : HiddenString { }
	partial class EndPointHelper : HiddenString { }
	partial class ErrorText : HiddenString { }
	partial class Hasher : HiddenString { }
	partial class ResourceLookup : HiddenString { }
	// Stand-in: hidden-string decoders, they decode nothing.
	partial class StringDecoder
	{
		internal static string Decode(object a0, object a1, object a2, object a3) { return Codec.HiddenString.Token(a0, a1, a2, a3); }
	}
	partial class StringDecoder2 : HiddenString { }
	partial class StringPool : HiddenString { }
}
