/*
 * Converts between a delimited text of "key:value" pairs and an EvidenceLoader of RecordEntry
 * nodes. ParseEntry splits the text, maps each recognised key to a numeric kind and writes one
 * entry per pair. DecodeText goes the other way: it loads nodes from bytes through Process and
 * rebuilds a text by writing a per-kind string before each value. All keys, separators and
 * prefixes come from decoding helpers at run time rather than literals.
 */
namespace Ciphers
{
	internal sealed partial class CryptoHelper2
	{
		public static EvidenceLoader ParseEntry(string input)
		{
			EvidenceLoader results = new EvidenceLoader();
			// Each piece from this split must hold one key and one value around the colon that
			// IndexOfChar finds.
			string[] array = BufferCopier.Split(input, Reader.GetString(5, 1252259221, typeof(TypeRefB)));
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				int num3 = FileLogWriter.IndexOfChar<string>(text, ':', 434, 495);
				// A position of zero or less means the colon is missing or nothing precedes it,
				// and a position at or past the count from CountString leaves nothing after it.
				// Either case rejects the whole input, not just this piece.
				if (num3 <= 0 || num3 >= MessageDispatcher.CountString<string>(text, 263, 'ň'))
				{
					throw new DecodeException(DiagnosticLog.GetString(968023386, 6, 29));
				}
				// Only the key goes through ConvertToLower, so the comparisons below see that form
				// while the value is kept exactly as written after the colon.
				string key = AddressResolver.ConvertToLower<string>(BufferCopier.Substring(text, 0, num3), 180, 187);
				string value = BufferCopier.SubstringFrom(text, num3 + 1);
				int kind;
				RecordEntry entry = new RecordEntry();
				entry.Value = value;
				if (DeleteHelper.AreEqual<string, string>(key, GenericWriter.GetString('Ì', 1302886830, 6), 369, 291))
				{
					kind = 1;
				}
				else if (DeleteHelper.AreEqual<string, string>(key, StringDecoder2.DecodeString(0, 2, 711960936), 767, 685))
				{
					kind = 6;
				}
				else if (DeleteHelper.AreEqual<string, string>(key, MessageHelper.GetString(1335960062, 7, null), 925, 975))
				{
					kind = 2;
				}
				else if (DeleteHelper.AreEqual<string, string>(key, Reader.GetString(6, 1252260716, typeof(SignatureComponents)), 61, 111))
				{
					kind = 8;
				}
				else if (DeleteHelper.AreEqual<string, string>(key, StringDecoder.DecryptString(1856257479, 4L, 7, null), 57, 107))
				{
					kind = 7;
				}
				else if (DeleteHelper.AreEqual<string, string>(key, MessageHelper.GetString(1335960060, 3, input), 137, 219))
				{
					throw new DecodeException(MessageDecoder.JoinText<string, string>(key, Sha224Algorithm.DecodeStringWithKey(10L, 0, 882165413, 9), 377, 261));
				}
				else if (DeleteHelper.AreEqual<string, string>(key, ErrorFormatter.GetString(1038538362, null, null, 8), 566, 612))
				{
					throw new DecodeException(MessageDecoder.JoinText<string, string>(key, Sha224Algorithm.DecodeStringWithKey(4L, 6, 882165411, 9), 607, 547));
				}
				else
				{
					// Any unrecognised key also aborts the whole parse, so no partial result is
					// returned.
					throw new DecodeException(key + Sha224Algorithm.DecodeStringWithKey(15L, 2, 882165415, 3));
				}
				// Bit 128 is set on top of the kind, so for example kind 6 is stored as 6 | 128 =
				// 134.
				entry.SetCount(kind | 128);
				results.WriteNode(entry);
			}
			return results;
		}

		public static string DecodeText(byte[] data)
		{
			EvidenceLoader loader = new EvidenceLoader();
			loader.Process(data);
			string result = ErrorFormatter.GetString(1038540414, null, null, 0);
			// ReadCount is called again on every pass, and entries whose Value is null are
			// skipped, adding neither a separator nor a prefix.
			for (int i = 0; i < loader.ReadCount(); i++)
			{
				RecordEntry entry = (RecordEntry)loader.GetNode(i);
				if (entry.Value == null)
				{
					continue;
				}
				// The separator goes only between entries: while the count of result is not above
				// zero, the first kept entry gets none.
				if (MessageDispatcher.CountString<string>(result, 171, 'ä') > 0)
				{
					result = MessageDecoder.JoinText<string, string>(result, Reader.GetString(7, 1252259223, typeof(DeleteHelper)), 916, 1000);
				}
				// Kind 4 has a prefix here even though ParseEntry never assigns it. Any kind
				// outside 1, 2, 4, 6, 7 and 8 throws and ends the whole decode.
				switch (entry.Kind)
				{
				case 1:
					result = MessageDecoder.JoinText<string, string>(result, GenericWriter.GetString('¨', 1302886824, 8), 393, 501);
					break;
				case 2:
					result = MessageDecoder.JoinText<string, string>(result, StringDecoder.DecryptString(1856257497, 0L, 4, null), 102, 26);
					break;
				case 4:
					result = MessageDecoder.JoinText<string, string>(result, SecureChannel.LookupString(262694893, 2, '\u0016', typeof(TypeRefA)), 21, 105);
					break;
				case 6:
					result = MessageDecoder.JoinText<string, string>(result, DiagnosticLog.GetString(968023742, 2, 1), 214, 170);
					break;
				case 7:
					result = MessageDecoder.JoinText<string, string>(result, MessageHelper.GetString(1335960041, 0, null), 996, 920);
					break;
				case 8:
					result = MessageDecoder.JoinText<string, string>(result, DiagnosticLog.GetString(968023723, 0, 15), 36, 88);
					break;
				default:
					throw new DecodeException(Sha224Algorithm.DecodeString(8, 668916970, null, null));
				}
				result = result + entry.Value;
			}
			return result;
		}
	}
}
