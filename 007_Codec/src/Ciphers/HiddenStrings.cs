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
		internal static string DecodeTableString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	// Stand-ins: the hidden-string decoders of the certificate dialog (CertificateManagerForm); they decode nothing.
	internal static class MessageFormatter
	{
		internal static string GetString(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
		internal static string Decode(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
		internal static string Ⴓ(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	internal static class KeyContextHolder
	{
		internal static string GetString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
		internal static string Ⴄ(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	internal static class ResourceStrings
	{
		internal static string Get(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
		internal static string GetString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
		internal static string Ⴄ(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	internal static class TextCodec
	{
		internal static string Decode(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	internal static class EnvironmentText
	{
		internal static string Decode(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	internal static partial class ErrorMessages
	{
		internal static string Get(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	internal static partial class AesCipher
	{
		internal static string DecodeString(object a0, object a1, object a2) { return HiddenString.Token(a0, a1, a2); }
	}

	internal static partial class ControlHelper
	{
		internal static string GetText(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// Stand-in: hidden-string decoder, it decodes nothing.
	internal static class ResourceLookup
	{
		internal static string GetString(object a0, object a1, object a2, object a3) { return HiddenString.Token(a0, a1, a2, a3); }
	}

	// The type a decoder call passes as a key argument (typeof); nothing else uses it.
	internal sealed class StateType { }

	// The types the certificate dialog's decoder calls pass as key arguments (typeof); nothing else uses them.
	internal sealed class Accumulator { }
	internal sealed class BlockHeader { }
	internal sealed class ByteLookup { }
	internal sealed class CertificateToolStrip { }
	internal sealed class ComboBoxValues { }
	internal sealed class ControlState { }
	internal sealed class EntryTable { internal sealed class Entry { } }
	internal sealed class FormHelpers { }
	internal sealed class HashState { }
	internal sealed class KeySchedule { }
	internal sealed class NativeHelpers { }
	internal sealed class NodeInfo { }
	internal sealed class PadHelper { }
	internal sealed class ProtocolBase { }
	internal sealed class StatusBlock { }
	internal sealed class StreamState { }
	internal sealed class StringSlicer { }
	internal sealed class TabPageHelper { }
	internal sealed class TableCache { }
	internal sealed class TokenReader { internal sealed class Token { } }
	internal sealed class ValueHolder { }
}
