/*
 * Holds a tag and a label that control how text is turned into bytes and back, set either by a
 * mode or by splitting one line at a separator. The constructor can pick the mode from the current
 * code page, and ApplyMode rebuilds the header's source list and sets Tag and Label.
 * NewGuidString, GetName and GetValue read these back, using fallback strings when they are null.
 * DecodeText uses Tag to choose a decoder and EncodeText uses Label to choose an encoder, each
 * only when ComputeKey on that value is positive.
 */
using System;
using System.Security;
using System.Text;

namespace Hashing
{
	internal sealed class ConfigReader : Transcoder
	{
		/// <summary>
		/// Filled once by the static constructor with two decoded entries.
		/// </summary>
		private static ItemList knownNames;

		/// <summary>
		/// Stays 0 or 1, because ApplyMode clamps any other value to 0.
		/// </summary>
		private int mode;

		private RecordWriter.RecordHeader header;

		[SecuritySafeCritical]
		static ConfigReader()
		{
			ControlPropertySetters.HookResourceResolve();
			knownNames = new ItemList();
			knownNames.AddItem(CbcCipher.DecodeString(3, '\0', 1103844207));
			knownNames.AddItem(ByteStringFactory.DecodeString(null, 6, null, 755722517));
		}

		/// <summary>
		/// When e is false, Tag and Label stay unset, Source stays empty and mode keeps its default
		/// of 0.
		/// </summary>
		public ConfigReader(bool e)
		{
			header = new RecordWriter.RecordHeader();
			header.Source = new ItemList();
			if (!e)
			{
				return;
			}
			// A code page of 932 selects mode 1, and any other code page selects mode 0.
			if (AlgorithmInitializer.GetCodePage<Encoding>(Transcoder.GetEncoding(), '˲', 755) == 932)
			{
				ApplyMode(1);
			}
			else
			{
				ApplyMode(0);
			}
		}

		public ConfigReader()
			: this(true)
		{
		}

		internal void ApplyMode(int e)
		{
			mode = ((e >= 0 && e < 2) ? e : 0);
			// Replacing the list means repeated calls do not pile up entries. Mode 1 ends with
			// three entries and mode 0 with four.
			header.Source = new ItemList();
			if (mode == 1)
			{
				header.Label = BlobReaderBase.DecodeString(1284320182, 8, null);
				Tag = CbcCipher.DecodeString(0, '¦', 1103844204);
				header.Source.AddItem(CbcCipher.DecodeString(8, '\u0093', 1103844196));
			}
			else
			{
				Tag = null;
				header.Label = null;
				header.Source.AddItem(CbcCipher.DecodeString(7, 'Y', 1103844203));
				header.Source.AddItem(ByteStringFactory.DecodeString(null, 5, null, 755722518));
			}
			header.Source.AddItem(ByteStringFactory.DecodeString(null, 0, null, 755722515));
			header.Source.AddItem(BlobReaderBase.DecodeString(1284320190, 0, null));
		}

		internal int GetMode()
		{
			return mode;
		}

		internal string NewGuidString()
		{
			string result = Tag ?? CbcCipher.DecodeString(5, 'x', 1103844201);
			// Returns the name alone when there is no label, when the label's key is not positive,
			// or when the name already equals the label.
			if (header.Label == null || ChunkWriter.ComputeKey<string>(header.Label, 'ɐ', 598) <= 0 || MessageDecoder.ValuesEqual<string, string>(result, header.Label, 1009, 927))
			{
				return result;
			}
			// The joining string is inserted only when the name's key is positive, and the label
			// is then appended.
			if (ChunkWriter.ComputeKey<string>(result, 'ʟ', 665) > 0)
			{
				result = (string)NodeListBase.JoinValues<string, string>(result, ErrorMessages.DecodeString(null, 92632473, 7), 270, 314);
			}
			return result + header.Label;
		}

		internal void ParseLine(string e)
		{
			if (e == null)
			{
				// A null line becomes a decoded default, so neither Tag nor Label ends up null
				// here.
				e = CbcCipher.DecodeString(4, 'K', 1103844200);
			}
			int index = BlockCipherTransform.IndexOf<string, string>(e, ErrorMessages.DecodeString(null, 92632474, 4), 'ç', 'Ä');
			// With no separator (index -1), Tag and Label both become the whole line. Otherwise
			// Tag takes the text before the separator and Label takes the text from index + 1.
			Tag = ((index == -1) ? e : Transcoder.SafeSubstring(e, 0, index));
			header.Label = ((index == -1) ? e : Transcoder.SubstringFrom(e, index + 1));
		}

		internal string GetName()
		{
			return Tag ?? CbcCipher.DecodeString(5, '\u001C', 1103844201);
		}

		internal string GetValue()
		{
			return header.Label ?? CbcCipher.DecodeString(4, 'à', 1103844200);
		}

		internal string DecodeText(byte[] e)
		{
			if (Tag != null && ChunkWriter.ComputeKey<string>(Tag, 'ǿ', 505) > 0)
			{
				// Decoding depends on Tag, while EncodeText depends on Label.
				return Transcoder.DecodeWithEncoding(e, Tag);
			}
			return Transcoder.BytesToString(e);
		}

		internal byte[] EncodeText(string e)
		{
			if (header.Label != null && ChunkWriter.ComputeKey<string>(header.Label, 'ɇ', 577) > 0)
			{
				return Transcoder.LoadEncrypted(e, header.Label);
			}
			return Transcoder.GetBytesEncoded(e);
		}
	}
}
