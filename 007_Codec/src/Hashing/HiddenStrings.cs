// Stand-ins for the hidden-string decoders that nsoftware/core (AboutBox, LoadCertificateForm) calls on Hashing classes
// and that nothing defines. Each decodes nothing and returns no plain text: an opaque token, "#" + its arguments
// joined by ".".
namespace Hashing
{
	// Stand-in: decodes nothing.
	internal static class HiddenString
	{
		internal static string Token(params object[] parts)
		{
			return "#" + string.Join(".", parts);
		}
	}

	// Stand-in: hidden-string decoders, they decode nothing.
	internal static class ExceptionText
	{
		internal static string Ⴍ(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
		internal static string DecodeString(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class AlgorithmInitializer
	{
		internal static string Ⴍ(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class NativeHandle
	{
		internal static string DecodeString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	// Stand-in: hidden-string decoders, they decode nothing.
	internal static class BlobReaderBase
	{
		internal static string Ⴈ(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
		internal static string DecodeString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class StringTable
	{
		internal static string DecodeString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class ByteStringFactory
	{
		internal static string DecodeString(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class ArgumentHelper
	{
		internal static string DecodeString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class ErrorMessages
	{
		internal static string DecodeString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	// The types the decoder calls pass as a key argument (typeof); nothing else uses them. (Hashing/icsuiApi18.cs has a
	// RAS layout also named StringEntry; it stays out with the Hashing copy.)
	internal sealed class ႥႤႣ { }
	internal sealed class ႳႣႣ { }
	internal sealed class ChannelReader { }
	internal sealed class StringEntry { }
}
