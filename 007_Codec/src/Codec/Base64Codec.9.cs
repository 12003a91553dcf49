/*
 * A Base64Codec part that holds the codec's settings, buffers and a tokenizer that scans an input
 * stream. Named settings are read or written through ReadToken, and most of them sit in the shared
 * Settings object or in plain fields. Tokenize pulls input through ReadSegment in 63-byte windows
 * and moves through three steps: find a first marker, take the text before a delimiter as
 * fileName, then collect text up to an end marker. Input must be assigned before Tokenize runs,
 * because ReadSegment reads from it directly.
 */
using System;
using System.IO;
using System.Text;
using nsoftware.core;

namespace Codec
{
	internal sealed partial class Base64Codec : ClientBase
	{
		private byte[] hexBytes = LineTerminators.Empty;
		private string inputPath = DataHelper.GetText(2L, 4, 1907219302);
		private int Mode = 0;
		internal ByteStream Input = null;
		internal ByteStream Output = null;
		private int Retries = 1;
		private int ReadCount = 0;
		private bool isComplete = true;
		private bool UseBuffer = false;
		protected internal int Offset = 0;
		private string fileName = DsaKeyPair.DecodeString(9, 115044424, 1);
		private byte[] Data = LineTerminators.Empty;
		private string FilePath = StringDecoder2.Decode(857408699, '6', 4);
		private string TargetPath = StringDecoder2.Decode(857408695, 'J', 8);
		private int Counter = 76;
		internal int Index = 0;
		internal int Marker = -1;
		internal int Anchor = -1;
		/// <summary>
		/// Two swap buffers picked by Index. ActiveBuffer starts as Buffers[Index], so it matches
		/// Index only while both are changed together.
		/// </summary>
		internal byte[][] Buffers = null;
		/// <summary>
		/// Scratch window for Tokenize. Its 63-byte size must match the 63 used in ReadSegment.
		/// </summary>
		internal byte[] WorkBuffer = null;
		internal byte[] ActiveBuffer = null;
		private long totalLength = 0;
		private nsoftware.core.INetcodeEvents events = null;
		
		/// <summary>
		/// Resets Settings and the base state to their defaults and keeps e as the event sink only
		/// if it implements INetcodeEvents; otherwise events stays null. The buffers are allocated
		/// before BuildDecodeTables runs, so ActiveBuffer starts as Buffers[0].
		/// </summary>
		public Base64Codec(object e, object p) : base(p)
		{
			Settings.Format = 1;
			Settings.Text = StringDecoder2.Decode(857408695, '\u0096', 8);
			Settings.Bytes = LineTerminators.Empty;
			Settings.Stream = null;
			base.Target = null;
			Settings.FirstFlag = false;
			Settings.SecondFlag = false;
			Settings.ThirdFlag = false;
			Settings.FourthFlag = false;
			Settings.Length = 0L;
			Settings.BlockSize = 128;
			phase = 2;
			base.Position = 0;
			locked = false;
			Settings.ActiveFlag = false;
			Settings.OtherFlag = true;
			base.Enabled = true;
			if (e is nsoftware.core.INetcodeEvents)
			{
				events = (nsoftware.core.INetcodeEvents)e;
			}
			Buffers = new byte[2][];
			Buffers[0] = new byte[100];
			Buffers[1] = new byte[100];
			WorkBuffer = new byte[63];
			ActiveBuffer = this.Buffers[this.Index];
			this.BuildDecodeTables();
		}
		
		private static char[] encodeTable;
		private static char[] EncodeAlphabet;
		private static sbyte[] decodeTable;
		private static sbyte[] DecodeTable;
		private static int decodeLimit;
		private static int DecodeTableLength;
		internal bool[] SafeCharFlags = new bool[]{false, false, false, false, false, false, false, false, false, false, true, false, false, true, true, false, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, true, false, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false};
		private static char[] UpperHexDigits;
		private static char[] LowerHexDigits;
		private bool Finished = false;
        private ChunkLayout.LineOptions Settings = new ChunkLayout.LineOptions();

        /// <summary>
        /// Handles each named setting the same way: a query returns the current value formatted as
        /// a string, and an assignment stores the parsed argument and returns a fixed reply. Names
        /// that match no branch go to the base class. The last branch writes isComplete, the same
        /// field that SetEnabled sets.
        /// </summary>
        protected internal override string ReadToken(IntTableB e)
		{
			if (e.IsNamed(DataHelper.GetText(12L, 6, 1907216707)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408696, 'j', 7), (object)this.GetLength(), 'ʪ', 'ˋ');
				}
				this.SetLength(e.GetLong());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(ChainBase.GetText(null, 0, 1432106549, 13)))
			{
				if (e.IsQuery())
				{
					return this.DecodeHex();
				}
				this.SetHexInput(e.GetString());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(ResourceLookup.GetText(1359359988, null, null, 1)))
			{
				if (e.IsQuery())
				{
					return this.GetTextValue();
				}
				this.SetTextValue(e.GetString());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(StringDecoder.Decode(typeof(GroupHelper), 195684284, 14, 7)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408698, 'Ã', 5), (object)this.GetRetryLimit(), 'Ñ', '°');
				}
				this.SetRetryLimit(e.GetInt());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(ArrayFactory.GetText(null, 294265882, 7)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408703, '\u0006', 0), (object)this.GetFlag(), 'Ο', 'Ͼ');
				}
				this.SetFlag(e.GetBool());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(ErrorText.Get(null, 3, 1757173589)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408696, 'i', 7), (object)this.GetLockedFlag(), 'ė', 'Ŷ');
				}
				this.SetLockedFlag(e.GetBool());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(StringDecoder2.Decode(857411179, 'o', 5)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408696, 'P', 7), (object)this.GetActiveFlag(), 'Y', '8');
				}
				this.SetActiveFlag(e.GetBool());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(ResourceLookup.GetText(1359359968, null, null, 5)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408701, 'ª', 2), (object)this.GetOtherFlag(), 'Ɂ', 'Ƞ');
				}
				this.SetOtherFlag(e.GetBool());
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			if (e.IsNamed(Hasher.GetText(447554120, 4, 2)))
			{
				if (e.IsQuery())
				{
					return (string)ResourceLookup.Format<object, object>(StringDecoder2.Decode(857408702, 'È', 1), (object)isComplete, 'Ʈ', 'Ǐ');
				}
				isComplete = e.GetBool();
				return StringDecoder2.Decode(857408702, '\u0096', 1);
			}
			return base.ReadToken(e);
		}
		
		public void SelectFormatOne()
		{
			this.Open(1);
		}
		
		public void SelectFormatTwo()
		{
			this.Open(2);
		}
		
		public void SetEnabled(bool e)
		{
			this.isComplete = e;
		}
		
		/// <summary>
		/// Keeps a copy of the given range, so later changes to the caller's array do not reach
		/// Data.
		/// </summary>
		public void SetRawData(byte[] e, int p, int @as)
		{
			Data = StringUtil.CopyRange(e, p, @as);
		}
		
		public byte[] GetRawData()
		{
			return Data;
		}
		
		public void SetStateData(byte[] e, int p, int @as)
		{
			Settings.Bytes = StringUtil.CopyRange(e, p, @as);
		}
		
		public byte[] GetStateData()
		{
			return Settings.Bytes;
		}
		
		public void SetOffset(int e)
		{
			this.Offset = e;
		}
		
		public int GetRetryLimit()
		{
			return Counter;
		}
		
		public void SetRetryLimit(int e)
		{
			this.Counter = e;
		}
		
		public long GetLength()
		{
			return Settings.Length;
		}
		
		public void SetLength(long e)
		{
			Settings.Length = e;
		}
		
		public string DecodeHex()
		{
			return StringUtil.BytesToString(hexBytes) as string;
		}
		
		/// <summary>
		/// The input is kept only when it is non-null and the ComputeChecksum value is non-zero;
		/// otherwise hexBytes is set to empty. A leading "0x" or "0X" (bytes 48, then 120 or 88)
		/// with more text after it sends the rest through ProcessAll. For example, "0x1F" passes
		/// bytes 2..3 to ProcessAll.
		/// </summary>
		public void SetHexInput(string e)
		{
			if (e != null && DsaKeyPair.ComputeChecksum<string>(e, 137, '\u0083') != 0)
			{
				this.hexBytes = StringUtil.StringToBytes(e);
				if (this.hexBytes.Length > 2 && this.hexBytes[0] == 48 && (this.hexBytes[1] == 120 || this.hexBytes[1] == 88))
				{
					this.hexBytes = this.ProcessAll(this.hexBytes, 2, this.hexBytes.Length - 2);
				}
			}
			else
			{
				this.hexBytes = LineTerminators.Empty;
			}
		}
		
		public string GetTextValue()
		{
			return inputPath;
		}
		
		public void SetTextValue(string e)
		{
			this.inputPath = e;
		}
		
		public bool GetLockedFlag()
		{
			return locked;
		}
		
		public void SetLockedFlag(bool e)
		{
			this.locked = e;
		}
		
		public bool GetActiveFlag()
		{
			return Settings.ActiveFlag;
		}
		
		public void SetActiveFlag(bool e)
		{
			this.Settings.ActiveFlag = e;
		}
		
		public bool GetOtherFlag()
		{
			return Settings.OtherFlag;
		}
		
		public void SetOtherFlag(bool e)
		{
			this.Settings.OtherFlag = e;
		}
		
		/// <summary>
		/// Moves p carried-over bytes from offset e to the front of WorkBuffer, then reads up to 63
		/// - p new bytes after them. The string returned covers carried plus new bytes. For
		/// example, e=58 and p=5 puts bytes 58..62 at 0..4 and reads up to 58 more bytes into
		/// 5..62.
		/// </summary>
		private string ReadSegment(int e, int p)
		{
			DateHelper.CopyBlock(WorkBuffer, e, WorkBuffer, 0, p);
			int read = Input.Read(WorkBuffer, p, 63 - p);
			// A -1 read is counted as zero bytes, so the result is only the carried bytes; callers
			// treat that as end of input.
			if (read == -1)
			{
				read = 0;
			}
			return StringUtil.RangeToString(WorkBuffer, 0, read + p) as string;
		}
		
		/// <summary>
		/// Runs as a loop with a step variable and returns only from step 3 or by throwing. Each
		/// step searches the current window and carries the unsearched tail into the next
		/// ReadSegment call, so a match is never lost at a window boundary.
		/// </summary>
		internal string Tokenize()
		{
			TextBuilder builder = null;
			int step = 1;
			string text = this.ReadSegment(0, 0);
			int position;
			int remaining;
			
			while (true)
			{
				switch (step)
				{
					case 1:
						position = ListHelper.IndexOf<string, string>(text, MessageText.Get(148881915, null, 1, 12), 'ɇ', 602);
						if (position == -1)
						{
							// Marker not found: keep the last 5 characters (or fewer) so a marker split
							// across two reads is still matched. If only those come back, no new
							// input arrived and the header is missing.
							int length = DsaKeyPair.ComputeChecksum<string>(text, 683, 'ʡ');
							int keep = Math.Min(length, 5);
							text = this.ReadSegment(length - keep, keep);
							if (DsaKeyPair.ComputeChecksum<string>(text, 191, 'µ') == keep)
							{
								throw new CodecException(1, ErrorText.Get(null, 0, 1757173600));
							}
						}
						else
						{
							step = 2;
							// Skips six characters past the match. For example, a 63-character
							// window with a match at 10 carries 47 characters, starting at 16.
							remaining = DsaKeyPair.ComputeChecksum<string>(text, 291, 'ĩ') - (position + 6);
							text = this.ReadSegment(position + 6, remaining);
						}
						break;
					case 2:
						// When no delimiter is found, the flow returns to step 1 on the same text
						// without reading more input.
						position = ListHelper.IndexOf<string, string>(text, DsaKeyPair.DecodeString(5, 115044435, 0), 'ƙ', 388);
						if (position == -1)
						{
							step = 1;
						}
						else
						{
							// Everything before the delimiter becomes fileName, and a new builder
							// is started for the body collected in step 3.
							fileName = StringUtil.Substring(text, 0, position);
							step = 3;
							remaining = DsaKeyPair.ComputeChecksum<string>(text, 395, 'Ɓ') - (position + 1);
							builder = new TextBuilder();
							text = this.ReadSegment(position + 1, remaining);
						}
						break;
					case 3:
						position = ListHelper.IndexOf<string, string>(text, Hasher.GetText(447554136, 5, 6), 'š', 380);
						if (position == -1)
						{
							// With no end marker, all but the last character goes into the builder
							// and that one character is carried forward. Empty text, or a refill
							// that returns only the carried character, means input ran out and
							// throws.
							int length = DsaKeyPair.ComputeChecksum<string>(text, 336, 'Ś');
							if (length == 0)
							{
								throw new CodecException(1, ErrorText.Get(null, 2, 1757173602));
							}
							builder.Append(StringUtil.Substring(text, 0, length - 1));
							text = this.ReadSegment(length - 1, 1);
							if (text.Length == 1)
							{
								throw new CodecException(1, ErrorText.Get(null, 2, 1757173602));
							}
						}
						else
						{
							remaining = DsaKeyPair.ComputeChecksum<string>(text, 383, 'ŵ') - (position + 1);
							// Shifts the bytes after the end marker to the front of WorkBuffer;
							// text keeps the window that was searched.
							this.ReadSegment(position + 1, remaining);
							// If the second pattern sits directly before the end marker, that one
							// character is left out of the result.
							if (ListHelper.IndexOf<string, string>(text, DsaKeyPair.DecodeString(3, 115045845, 2), '|', 97) + 1 == position)
							{
								position--;
							}
							text = GenericStrings.Concat<string, string>(builder.ToText(), StringUtil.Substring(text, 0, position), 'ʊ', 691);
							// When MatchSuffix is false, the collected text replaces
							// Settings.Text; otherwise it is appended to it. Either way
							// Settings.Text is returned.
							if (!TokenReader.MatchSuffix<string, string>(Settings.Text, LineTerminators.Terminator, '\u0003', 125))
							{
								Settings.Text = text;
							}
							else
							{
								Settings.Text = GenericStrings.Concat<string, string>(Settings.Text, text, '˳', 714);
							}
							return Settings.Text;
						}
						break;
				}
			}
		}
    }
}
