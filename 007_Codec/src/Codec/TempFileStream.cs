/*
 * Reads bytes from a single file, or from a numbered run of files when the path holds a marked run
 * of '?' characters. OpenCurrent closes the current inner channel, puts the counter om in place of
 * the '?' run and opens the result. NextByte and BytesAvailable call OpenCurrent again whenever
 * the open part has no bytes left. A failed open after the first part ends the sequence, and reads
 * then return -1.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Codec
{
	internal sealed partial class TempFileStream : ByteChannel
	{
		/// <summary>
		/// The channel for the part now open. It becomes null once the sequence has ended.
		/// </summary>
		private ByteChannel innerStream;

		/// <summary>
		/// Text keeps the path template as given. Enabled tells whether a '?' run was found, so
		/// later parts may still be opened.
		/// </summary>
		private ElementFactory.Descriptor state;

		public TempFileStream(string e)
		{
			this.state.Text = ((object)StringDecoder2.Ⴃ(857408703, 'y', 0)) as string;
			this.state.Enabled = false;
			this.om = 0;
			this.state.Text = e;
			this.OpenCurrent(e);
		}

		private void OpenCurrent(string e)
		{
			try
			{
				if (this.innerStream != null)
				{
					this.innerStream.Close();
				}
			}
			catch (IOException)
			{
				throw new CodecException(304, FileHandle.Ⴗ<string, string, string>(DsaKeyPair.DecodeString(14, 115044474, 4), e, StringDecoder.Decode(typeof(DateHelper), 195683665, 30, 3), 719, 763));
			}
			if (ListHelper.Ⴗ<string, string>(e, StringDecoder2.Ⴃ(857410987, 'a', 2), 'ʏ', 658) > 0)
			{
				this.state.Enabled = true;
				int num = ListHelper.Ⴗ<string, string>(e, StringDecoder2.Ⴃ(857410985, '\u009a', 0), 'ƭ', 432);
				int num2 = 0;
				// num2 counts the consecutive '?' characters starting at num. For a run "??" it
				// ends at 2.
				for (int i = num; i < DsaKeyPair.ComputeChecksum<string>(e, 581, 'ɏ'); i++)
				{
					if (CachedPage.GetCharAt<string>(e, i, 526, 638) != '?')
					{
						break;
					}
					num2++;
				}
				string number = (string)ResourceLookup.Ⴄ<object, object>(StringDecoder2.Ⴃ(857408699, '\u009a', 4), this.om, 'ʔ', '˵');
				// number is extended by concatenation until num2 no longer exceeds the value
				// measured on it.
				while (num2 > DsaKeyPair.ComputeChecksum<string>(number, 908, 'Ά'))
				{
					number = GenericStrings.Ⴍ<string, string>(StringDecoder2.Ⴃ(857409169, 'Ö', 3), number, 'Η', 942);
				}
				// Rebuilds the path as the text before num, then number, then the text after the
				// '?' run.
				e = FileHandle.Ⴗ<string, string, string>(StringUtil.ႭႨ(e, 0, num), number, StringUtil.ႥႤ(e, num + num2), 765, 713);
				// Counts the parts opened, so the next call substitutes the next number.
				this.om++;
			}
			bool exists = new PathChecker(e).ႭႭ();
			// A missing input is an error only for the first open. For later parts, the open below
			// decides.
			if (this.om == 0 && !exists)
			{
				throw new CodecException(4, FileHandle.Ⴗ<string, string, string>(ArrayFactory.Ⴀ(null, 294265872, 6), e, Hasher.Ⴈ(447553968, 0, 4), 506, 462));
			}
			try
			{
				this.innerStream = new CipherStream(new ByteTableG(e));
			}
			catch (IOException)
			{
				// After the first part, a failed open marks the end of the sequence. The channel
				// is set to null and Enabled is cleared, so NextByte returns -1 and BytesAvailable
				// returns 0 without touching a null channel. om is stepped back to the count of
				// parts actually opened.
				if (this.om <= 0)
				{
					throw new CodecException(4, ArrayFactory.Ⴀ(null, 294267889, 2) + e + ResourceLookup.Ⴅ(1359359894, null, null, 8));
				}
				this.innerStream = null;
				this.state.Enabled = false;
				this.om--;
			}
		}

		public override int NextByte()
		{
			// Moves on to the next part once the current one is exhausted.
			if (this.state.Enabled && this.BytesAvailable() == 0)
			{
				this.OpenCurrent(this.state.Text);
			}
			if (this.innerStream == null)
			{
				return -1;
			}
			int result = this.innerStream.NextByte();
			return result;
		}

		public override int Read(byte[] e)
		{
			int result = this.Read(e, 0, e.Length);
			return result;
		}

		public override int Read(byte[] e, int p, int count)
		{
			if (e == null)
			{
				throw new NullReferenceException();
			}
			if (p < 0)
			{
				throw new Exception();
			}
			if (p > e.Length)
			{
				throw new Exception();
			}
			if (count < 0)
			{
				throw new Exception();
			}
			if (p + count > e.Length)
			{
				throw new Exception();
			}
			if (p + count < 0)
			{
				throw new Exception();
			}
			if (count == 0)
			{
				return 0;
			}
			int num = this.NextByte();
			if (num == -1)
			{
				return -1;
			}
			e[p] = (byte)num;
			int num2 = 1;
			// An IOException after the first byte is swallowed so that the bytes already copied
			// are returned. For example, a count of 4 with two bytes left returns 2, and the next
			// call returns -1.
			try
			{
				while (num2 < count)
				{
					num = this.NextByte();
					if (num == -1)
					{
						break;
					}
					e[p + num2] = (byte)num;
					num2++;
				}
			}
			catch (IOException)
			{
			}
			return num2;
		}

		public override long Seek(long e)
		{
			long result = this.innerStream.Seek(e);
			return result;
		}

		public override int BytesAvailable()
		{
			if (this.state.Enabled && this.innerStream.BytesAvailable() == 0)
			{
				this.OpenCurrent(this.state.Text);
			}
			if (this.innerStream == null)
			{
				return 0;
			}
			int result = this.innerStream.BytesAvailable();
			return result;
		}

		public override void Flush()
		{
			if (this.innerStream != null)
			{
				this.innerStream.Flush();
			}
		}

		public override bool IsSeekable()
		{
			bool result = this.innerStream.IsSeekable();
			return result;
		}

		/// <summary>
		/// Returns om, the count of numbered parts opened so far, which is 0 for a plain path.
		/// </summary>
		public int GetOffset()
		{
			int result = this.om;
			return result;
		}

		static TempFileStream()
		{
			StaticInitializer.Ⴃ();
		}

		/// <summary>
		/// Each helper acts only when key XOR check equals the constant in its test. Otherwise it
		/// returns null, or 4 for CountMatches.
		/// </summary>
		internal static PropertyInfo FindProperty<T0, T1>(T1 type, T0 name, char key, int check) where T0 : class
		where T1 : Type
		{
			if (((key ^ check) - 4) == 0)
			{
				return type.GetProperty((string)(object)name);
			}
			return null;
		}

		internal static int CountMatches<T0>(T0 matches, short key, char check) where T0 : MatchCollection
		{
			if (((key ^ check) - 119) == 0)
			{
				return matches.Count;
			}
			return 4;
		}

		internal static string CreateTempPath(char key, short check)
		{
			if (((key ^ check) - 71) == 0)
			{
				return Path.GetTempFileName();
			}
			return null;
		}
	}
}
