/*
 * Builds shared lookup tables once in the static constructor and uses them to turn text into
 * values. ParseRecords splits a comma-separated list of key=value pairs into a TimeZoneWriter
 * tree. It translates each key through Mappings by reverse lookup and gives it a level from
 * ComputeCode. ParseTimestamp and FormatDate convert between strings and DateTime, choosing
 * formats by a mode number or by year. ResolveValue collects two nodes from a Session, drops
 * either one the session cannot back, and passes both to CreateRsaParameters.
 */
using System;
using System.Collections;

namespace Codec
{
	internal sealed partial class AsymmetricKeyExporter
	{
		/// <summary>
		/// Single-bit masks from 128 down to 1, so BitMasks[i] selects bit i counted from the most
		/// significant bit of a byte; for example, index 2 gives 32.
		/// </summary>
		public static int[] BitMasks;

		public static string[] Labels;

		public static string KeyOne;

		public static string KeyTwo;

		public static string KeyThree;

		public static string KeyFour;

		public static RegexSearcher CipherOne;

		public static RegexSearcher CipherTwo;

		public static RegexSearcher CipherThree;

		public static RegexSearcher CipherFour;

		/// <summary>
		/// Key-to-string table filled in the static constructor; LookupString reads it by key and
		/// FindMatchingKey scans it by value.
		/// </summary>
		protected internal static Hashtable Mappings;

		public static int Counter;

		static AsymmetricKeyExporter()
		{
			// Called before anything else here, so it runs ahead of every string lookup that fills
			// the fields below.
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			AsymmetricKeyExporter.BitMasks = new int[]
			{
				128,
				64,
				32,
				16,
				8,
				4,
				2,
				1
			};
			string[] array = new string[8];
			array[0] = CertificateTransform.DecodeString(699238822, null, 7, 0);
			array[1] = StringDecoder.DecryptString(null, 4, 1527738665);
			array[2] = Checker.DecodeString(null, 915543947, 8);
			array[3] = ErrorText.DecodeString(null, 1, '_', 1841367771);
			array[4] = StringTables.DecodeString(2L, 1978553580, 12, 0);
			array[5] = CertificateTransform.DecodeString(699238782, null, 25, 0);
			array[6] = StringDecoder.DecryptString(null, 6, 1527738688);
			array[7] = Checker.DecodeString(null, 915543966, 8);
			AsymmetricKeyExporter.Labels = array;
			// Nine parts alternate text with the integers 2, 2, 3 and 2; JoinValues combines them
			// into KeyOne.
			object[] array2 = new object[9];
			array2[0] = StringDecoder.DecryptString(null, 3, 1527738699);
			array2[1] = 2;
			array2[2] = NativeStrings.DecodeString(2, 818729503, typeof(TextBufferBase));
			array2[3] = 2;
			array2[4] = StringTables.DecodeString(3L, 1978553593, 1, 5);
			array2[5] = 3;
			array2[6] = TripleDesTransform.DecodeString(null, 424075647, 2, typeof(DateTimeValue));
			array2[7] = 2;
			array2[8] = Checker.DecodeString(null, 915543983, 7);
			AsymmetricKeyExporter.KeyOne = nsoftware.ZenviRio.EditUser.JoinValues(array2, 'ɬ', 'Ȣ');
			AsymmetricKeyExporter.KeyTwo = StringPool.DecodeString(12, 1902179830, 8);
			AsymmetricKeyExporter.KeyThree = StringPool.DecodeString(3, 1902179404, 0);
			AsymmetricKeyExporter.KeyFour = StringPool.DecodeString(13, 1902179445, 2);
			// Each searcher is built from its matching key with the same second argument, 6, so
			// KeyOne to KeyFour must be assigned before these lines.
			AsymmetricKeyExporter.CipherOne = new RegexSearcher(AsymmetricKeyExporter.KeyOne, 6);
			AsymmetricKeyExporter.CipherTwo = new RegexSearcher(AsymmetricKeyExporter.KeyTwo, 6);
			AsymmetricKeyExporter.CipherThree = new RegexSearcher(AsymmetricKeyExporter.KeyThree, 6);
			AsymmetricKeyExporter.CipherFour = new RegexSearcher(AsymmetricKeyExporter.KeyFour, 6);
			AsymmetricKeyExporter.Mappings = new Hashtable();
			AsymmetricKeyExporter.Counter = 0;
			// Ten pairs are stored here, and these are the only entries the lookup methods below
			// can find.
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, StringTables.DecodeString(12L, 1978553208, 3, 1), ErrorText.DecodeString(null, 4, 'Æ', 1841367592));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, CertificateTransform.DecodeString(699238753, null, 5, 1), NativeStrings.DecodeString(7, 818729863, typeof(Helpers.DataBlock64)));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, LoginInfo.DecodeString(1162233459, 5, 'ö'), Checker.DecodeString(null, 915543996, 3));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, StringTables.DecodeString(14L, 1978553548, 1, 2), EnumHelper.DecodeString(null, 1536492296, null, 5));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, StringPool.DecodeString(8, 1902180246, 4), StringDecoder.DecryptString(null, 4, 1527738815));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, ErrorText.DecodeString(null, 5, '\u0018', 1841367589), TripleDesTransform.DecodeString(null, 424075619, 8, typeof(ResourceMarker)));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, NativeStrings.DecodeString(6, 818729851, typeof(TripleDesTransform)), CertificateTransform.DecodeString(699238680, null, 3, 6));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, Checker.DecodeString(null, 915543874, 1), LoginInfo.DecodeString(1162233454, 2, '\u0010'));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, EnumHelper.DecodeString(null, 1536492294, null, 7), StringTables.DecodeString(1L, 1978553556, 9, 0));
			NetworkHelper.SetEntry(AsymmetricKeyExporter.Mappings, StringDecoder.DecryptString(null, 0, 1527738791), StringPool.DecodeString(28, 1902180264, 0));
		}

		/// <summary>
		/// Mode 24 tries a list of eight candidate formats through ParseDateWithFormats. Any other
		/// num parses str directly, first adding a prefix when the first two characters read as a
		/// number below 50. For example, a str starting with "49" gets the prefix and one starting
		/// with "50" does not.
		/// </summary>
		public static DateTime ParseTimestamp(int num, string str)
		{
			DateTime date;
			if (num == 24)
			{
				string[] array = new string[8];
				array[0] = NativeStrings.DecodeString(2, 818729842, typeof(ErrorLogger));
				array[1] = ErrorText.DecodeString(null, 6, '.', 1841367612);
				array[2] = StringPool.DecodeString(19, 1902180287, 4);
				array[3] = StringTables.DecodeString(3L, 1978553560, 0, 0);
				array[4] = LoginInfo.DecodeString(1162233444, 5, '¿');
				array[5] = CertificateTransform.DecodeString(699238672, null, 28, 2);
				array[6] = StringPool.DecodeString(20, 1902179654, 7);
				// Unlike the other seven formats, this one is produced with str passed in.
				array[7] = StringDecoder.DecryptString(str, 5, 1527738799);
				date = DateTimeValue.ParseDateWithFormats(str, array, true);
			}
			else
			{
				if (StringOps.ParseInt(StringOps.Substring(str, 0, 2)) < 50)
				{
					str = CipherEncryptor2.ConcatStrings<string, string>(ErrorText.DecodeString(null, 1, 'µ', 1841367562), str, 'ÿ', '»');
				}
				date = DateTimeValue.ParseDate(str);
			}
			return date;
		}

		/// <summary>
		/// Forward lookup from a Mappings key to its stored string; FindMatchingKey performs the
		/// reverse lookup.
		/// </summary>
		public static string LookupString(string str2)
		{
			return (string)NetworkHelper.GetEntry(AsymmetricKeyExporter.Mappings, str2);
		}

		/// <summary>
		/// Walks vendor one character at a time. A key runs up to '=' with spaces dropped, and a
		/// value runs until an unquoted ',' or the last character. Double quotes open and close a
		/// quoted section whose content, commas included, goes into the value without the quote
		/// marks. For a = 1,b="x,y" it yields key a with value " 1" (value spaces are kept) and key
		/// b with value x,y. An empty vendor yields an empty result.
		/// </summary>
		public static TimeZoneWriter ParseRecords(string vendor)
		{
			TimeZoneWriter result = new TimeZoneWriter();
			TextBuilder keyText = new TextBuilder();
			TextBuilder valueText = new TextBuilder();
			bool readingKey = true;
			bool inQuotes = false;
			bool recordComplete = false;
			for (int i = 0; i < TextFileWriter.MeasureLength<string>(vendor, 344, 261); i++)
			{
				char c = SlotPair.ReadChar<string>(vendor, i, '̞', '̩');
				if (readingKey)
				{
					if (c == '=')
					{
						readingKey = false;
					}
					else if (c != ' ')
					{
						keyText.AppendChar(c);
					}
				}
				else if (inQuotes)
				{
					if (c == '"')
					{
						inQuotes = false;
					}
					else
					{
						valueText.AppendChar(c);
					}
				}
				else if (c == '"')
				{
					inQuotes = true;
				}
				else if (c == ',')
				{
					readingKey = true;
					recordComplete = true;
				}
				else
				{
					valueText.AppendChar(c);
				}
				// The final character closes the pending record even without a trailing comma. If
				// that character is itself a comma, both triggers fall on the same pass and only
				// one record is emitted.
				if (i == TextFileWriter.MeasureLength<string>(vendor, 575, 610) - 1)
				{
					recordComplete = true;
				}
				if (recordComplete)
				{
					// Each record becomes a RequestHandler wrapped in its own ReadOnlyWriter. The
					// key is first mapped back through Mappings, so ComputeCode sees the
					// translated key.
					RequestHandler handler = new RequestHandler();
					string key = AsymmetricKeyExporter.FindMatchingKey(keyText.ToString());
					((TextPacket)handler.Setters).Value = key;
					handler.Pipeline.Level = AsymmetricKeyExporter.ComputeCode(key);
					handler.Pipeline.Payload = StringOps.ToPayload(valueText.ToString());
					ReadOnlyWriter writer = new ReadOnlyWriter();
					writer.AddChild(handler);
					result.AddChild(writer);
					recordComplete = false;
					// Fresh builders are needed because the old ones still hold the previous
					// record's text.
					keyText = new TextBuilder();
					valueText = new TextBuilder();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first Mappings key whose stored value Matches str2, or str2 itself when none
		/// does. Hashtable enumeration order is not defined, so if several values match, which key
		/// comes back is not fixed.
		/// </summary>
		private static string FindMatchingKey(string str2)
		{
			IEnumerator keys = NetworkHelper.GetKeyEnumerator(AsymmetricKeyExporter.Mappings);
			while (keys.MoveNext())
			{
				string text = (string)keys.Current;
				string value = (string)NetworkHelper.GetEntry(AsymmetricKeyExporter.Mappings, text);
				if (nsoftware.core.AboutBox.Matches<string, string>(str2, value, 'Ȣ', 552))
				{
					return text;
				}
			}
			return str2;
		}

		/// <summary>
		/// Returns 22 when str matches any of four fixed strings and 19 otherwise.
		/// </summary>
		private static int ComputeCode(string str)
		{
			if (nsoftware.core.AboutBox.Matches<string, string>(str, StringTables.DecodeString(5L, 1978553210, 1, 3), 'λ', 945))
			{
				return 22;
			}
			if (nsoftware.core.AboutBox.Matches<string, string>(str, TripleDesTransform.DecodeString(null, 424075616, 0, typeof(ObjectCaster)), '˖', 732))
			{
				return 22;
			}
			if (nsoftware.core.AboutBox.Matches<string, string>(str, StringTables.DecodeString(14L, 1978553527, 10, 4), 'ʄ', 654))
			{
				return 22;
			}
			if (nsoftware.core.AboutBox.Matches<string, string>(str, LoginInfo.DecodeString(1162232732, 7, 'M'), 's', 121))
			{
				return 22;
			}
			return 19;
		}

		/// <summary>
		/// Builds both forms up front, each with its own format and suffix. The long form is
		/// returned only for years 2050 and later: 2049 gives the short form and 2050 the long one.
		/// </summary>
		public static string FormatDate(DateTime dtm)
		{
			string shortForm = CipherEncryptor2.ConcatStrings<string, string>(dtm.ToString(StringDecoder.DecryptString(null, 5, 1527738817), ListItemSelector.GetCulture(563, 532)), StringPool.DecodeString(3, 1902179906, 8), 'ǭ', 'Ʃ');
			string longForm = CipherEncryptor2.ConcatStrings<string, string>(dtm.ToString(StringPool.DecodeString(7, 1902180284, 7), ListItemSelector.GetCulture(445, 410)), StringPool.DecodeString(22, 1902179913, 3), 'ͷ', '̳');
			if (DateParts.GetYear(ref dtm, 735, 'ʆ') >= 2050)
			{
				return longForm;
			}
			return shortForm;
		}

		/// <summary>
		/// The successor is dropped when the header length is zero or less, and the root is dropped
		/// when the session has no items. CreateRsaParameters then receives null for each dropped
		/// node.
		/// </summary>
		public static object ResolveValue(Session session)
		{
			IRootNode root = (IRootNode)session.CreateEntry();
			ISuccessorNode successor = (ISuccessorNode)session.GetMajorOsVersion();
			if (TextFileWriter.MeasureLength<string>(session.GetHeader(), 478, 387) <= 0)
			{
				successor = null;
			}
			if (!session.HasItems())
			{
				root = null;
			}
			return AsymmetricKeyExporter.CreateRsaParameters(root, successor);
		}
	}
}
