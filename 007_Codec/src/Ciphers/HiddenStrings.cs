// Stand-ins for the hidden-string decoders that the built Ciphers classes call and that nothing defines. Each decodes
// nothing and returns no plain text: an opaque token, "#" + its arguments joined by ".".
namespace Ciphers
{
	// Stand-in: decodes nothing.
	internal static class HiddenString
	{
		internal static string Token(params object[] parts)
		{
			return "#" + string.Join(".", parts);
		}
	}

	// Stand-in: hidden-string decoder, it decodes nothing. (Ciphers/BufferReader.cs, a BER reader copy, stays out.)
	internal static class BufferReader
	{
		internal static string DecodeKeyedString(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class ResourceLookup
	{
		internal static string GetString(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// The type a decoder call passes as a key argument (typeof); nothing else uses it.
	internal sealed class StateType { }
}
