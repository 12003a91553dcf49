/*
 * Wraps one of two inner writers, chosen by the first input byte: 160 selects a FooterWriter, 48
 * selects a ChunkWriter, and any other byte raises error 222. ReadHeader makes that choice once
 * and records it in settings. Each later call goes to the chosen writer, and its SavedStart,
 * Length and Pending are copied back. WriteTo forwards to whichever writer is set. Static helpers
 * call a framework member only when two key arguments XOR to a fixed value, and otherwise return
 * null.
 */
using System.Collections;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class StreamParser2 : PlainDecoder
	{
		internal ChunkWriter Handler;

		internal FooterWriter Sink;

		/// <summary>
		/// IsSet records that the inner writer has been chosen. It starts false, so the first
		/// ReadHeader makes the choice.
		/// </summary>
		private CipherEncryptor2.ConnectionSettings settings;

		static StreamParser2()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public StreamParser2()
		{
			settings = new CipherEncryptor2.ConnectionSettings();
			this.Handler = null;
			Sink = null;
			bool flag = false;
			settings.IsSet = flag;
		}

		public override void WriteTo(ByteCursor output)
		{
			// Handler wins if both are set, and error 226 is thrown if neither is.
			if (Handler != null)
			{
				Handler.WriteTo(output);
			}
			else if (Sink != null)
			{
				Sink.WriteTo(output);
			}
			else
			{
				throw new CodedException(226, StringPool.Decode(20, 1902179113, 2));
			}
		}

		public override int ReadHeader(byte[] data, int offset)
		{
			// While Pending is set, no bytes are consumed and the offset comes back unchanged.
			if (Pending)
			{
				return offset;
			}

			if (!settings.IsSet)
			{
				Handler = null;
				Sink = null;
				// If no byte is left, the choice is deferred to a later call.
				if (offset >= data.Length)
				{
					return offset;
				}

				if (PeekByte(data, offset) == 160)
				{
					Sink = new FooterWriter();
					settings.IsSet = true;
				}
				else if (PeekByte(data, offset) == 48)
				{
					Handler = new ChunkWriter();
					settings.IsSet = true;
				}
				else
				{
					throw new CodedException(222, NativeStrings.DecodeString(5, 818732790, typeof(ErrorMessages)));
				}
			}

			if (Sink != null)
			{
				offset = Sink.ReadHeader(data, offset);
				// Copying state back lets callers read the header results from this object as if
				// it had parsed them itself.
				SavedStart = Sink.SavedStart;
				base.Length = Sink.Length;
				Pending = Sink.Pending;
				return offset;
			}

			if (Handler == null)
			{
				throw new CodedException(222, NativeStrings.DecodeString(5, 818732790, typeof(ErrorMessages)));
			}

			offset = Handler.ReadHeader(data, offset);
			SavedStart = Handler.SavedStart;
			base.Length = Handler.Length;
			Pending = Handler.Pending;
			return offset;
		}

		internal static string GetFileName<T0>(T0 dialog, short key1, char key2) where T0 : FileDialog
		{
			if ((key1 ^ key2) == 53)
			{
				return dialog.FileName;
			}
			return null;
		}

		internal static string JoinStrings<T0>(T0 separator, string[] values, short key1, char key2) where T0 : class
		{
			if ((key1 ^ key2) == 89)
			{
				return string.Join((string)(object)separator, values);
			}
			return null;
		}

		internal static IEnumerator GetArrayEnumerator<T0>(T0 list, int key1, int key2) where T0 : ArrayList
		{
			if ((key1 ^ key2) == 109)
			{
				return list.GetEnumerator();
			}
			return null;
		}
	}
}
