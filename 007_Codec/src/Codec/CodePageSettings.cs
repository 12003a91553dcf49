/*
 * Holds a pair of text-encoding settings, a prefix used when decoding bytes and a Label used when
 * encoding text, plus a Buffer list. Construction picks mode 1 when code-page detection is on and
 * the current encoding's code page equals 932, and mode 0 otherwise. IntToBytes fills all three
 * members for the chosen mode. SplitParts and CombineParts read the pair from, and write it back
 * to, a single settings string. DecodeBytes2 and ParseHexInt64 fall back to the plain CodecHelper
 * conversions when the relevant member is null or empty.
 */
using System;
using System.Text;

namespace Codec
{
	internal sealed class CodePageSettings : CodecHelper
	{
		static CodePageSettings()
		{
			Bootstrap.Ⴗ();
			CodePageSettings.defaultEntries = new RecordList();
			CodePageSettings.defaultEntries.ႨႨ(Resources.Ⴓ(1631142476, null, 8));
			CodePageSettings.defaultEntries.ႨႨ(ExceptionFormatter.Ⴃ(1743226405, 3, 1, 7));
		}

		public CodePageSettings(bool detectCodePage)
		{
			this.Buffer = new RecordList();
			if (detectCodePage && Resources.Ⴄ<Encoding>(CodecHelper.GetEncoding(), 334, 317) == 932)
			{
				this.IntToBytes(1);
				return;
			}
			this.IntToBytes(0);
		}

		public CodePageSettings() : this(true)
		{
		}

		internal void IntToBytes(int mode)
		{
			// Out-of-range modes collapse to 0, so IntToBytes(5) or IntToBytes(-1) behave like
			// IntToBytes(0).
			this.Position = ((mode < 0 || mode >= 2) ? 0 : mode);
			// Buffer is rebuilt on every call, so switching mode discards the previous mode's
			// entries instead of appending to them.
			this.Buffer = new RecordList();
			switch (this.Position)
			{
			case 0:
				// Mode 0 leaves both prefix and Label null, so DecodeBytes2 and ParseHexInt64 use
				// the plain CodecHelper conversions.
				this.prefix = null;
				this.Label = null;
				this.Buffer.ႨႨ(Resources.Ⴓ(1631142470, null, 2));
				this.Buffer.ႨႨ(ExceptionFormatter.Ⴃ(1743226406, 7, 2, mode));
				break;
			case 1:
				this.Label = Labels2.Ⴍ(null, 806255568, 7, null);
				this.prefix = Resources.Ⴓ(1631142465, null, 5);
				this.Buffer.ႨႨ(Resources.Ⴓ(1631142467, null, 7));
				this.Buffer.ႨႨ(ExceptionFormatter.Ⴃ(1743226407, 14, 3, 8));
				this.Buffer.ႨႨ(Labels2.Ⴍ(null, 806255575, 0, null));
				break;
			}
		}

		internal int GetMode()
		{
			return this.Position;
		}

		internal string CombineParts()
		{
			string text;
			if (this.prefix != null)
			{
				text = this.prefix;
			}
			else
			{
				text = Resources.Ⴓ(1631142464, null, 4);
			}
			// A null or empty Label yields just the prefix part, with no separator added.
			if (this.Label == null || SignedDataReader.ComputeHash<string>(this.Label, 948, 989) <= 0)
			{
				return text;
			}
			// When the comparison of prefix and Label succeeds, the prefix part is returned alone
			// instead of being joined with the Label.
			if (StringComparer.Ⴗ<string, string>(text, this.Label, 475, 471))
			{
				return text;
			}
			if (SignedDataReader.ComputeHash<string>(text, 90, 51) > 0)
			{
				text = Formatter2.Ⴐ<string, string>(text, Config.Ⴃ(1542654323, null, 2, typeof(ႣႠႼ)), 722, 656);
			}
			return text + this.Label;
		}

		internal void SplitParts(string settings)
		{
			if (settings == null)
			{
				settings = Resources.Ⴓ(1631142468, null, 0);
			}
			// Only the first separator found splits the string, and everything after it becomes
			// the Label.
			int num = ComparisonHelper.Ⴃ<string, string>(settings, Config.Ⴃ(1542654322, null, 3, typeof(MenuItemEnabler)), 'ƒ', 'Ǚ');
			this.prefix = ((num == -1) ? settings : CodecHelper.SubstringRange(settings, 0, num));
			// With no separator, prefix and Label both take the whole string, so "X" splits into
			// "X" and "X".
			this.Label = ((num == -1) ? settings : CodecHelper.SubstringFrom(settings, num + 1));
		}

		internal string GetPrefix()
		{
			object obj;
			if (this.prefix != null)
			{
				obj = this.prefix;
			}
			else
			{
				obj = Resources.Ⴓ(1631142471, null, 3);
			}
			return (string)obj;
		}

		internal string GetSuffix()
		{
			object obj;
			if (this.Label != null)
			{
				obj = this.Label;
			}
			else
			{
				obj = Resources.Ⴓ(1631142464, null, 4);
			}
			return (string)obj;
		}

		internal string DecodeBytes2(byte[] data)
		{
			// The prefix is handed to DecodeOrThrow only when it is non-empty.
			if (this.prefix == null || SignedDataReader.ComputeHash<string>(this.prefix, 604, 565) <= 0)
			{
				return CodecHelper.BytesToString(data);
			}
			return CodecHelper.DecodeOrThrow(data, this.prefix);
		}

		internal byte[] ParseHexInt64(string text)
		{
			object obj;
			if (this.Label != null && SignedDataReader.ComputeHash<string>(this.Label, 133, 236) > 0)
			{
				obj = CodecHelper.EncodeWithEncoding(text, this.Label);
			}
			else
			{
				obj = CodecHelper.StringToBytes(text);
			}
			return (byte[])obj;
		}

		private static RecordList defaultEntries;

		private string prefix;
	}
}
