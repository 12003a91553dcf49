/*
 * Fills the ChannelBase keys from a ByteBuffer holding four length-prefixed arrays, read in order
 * into SecretKey, SessionKey, NonceKey and DerivedKey, then calls Initialize with the string. The
 * static helpers act only when their two code arguments XOR to a fixed value.
 */
using System;

namespace Codec
{
	internal sealed class ControlStateWriter : ChannelBase
	{
		internal static void TruncateStream<T0>(T0 stream, long length, short first, char second) where T0 : System.IO.Stream
		{
			// Truncates only when second XOR first equals 127, for example first 0 and second 127.
			if (((second ^ first) - 127) == 0)
			{
				stream.SetLength(length);
			}
		}

		internal static void SetReadOnly<T0>(T0 textBox, bool value, char first, char second) where T0 : System.Windows.Forms.TextBoxBase
		{
			if (((second ^ first) - 94) == 0)
			{
				textBox.ReadOnly = value;
			}
		}

		static ControlStateWriter()
		{
			Bootstrap.Ⴗ();
		}

		public ControlStateWriter(ByteBuffer e, string p)
		{
			// Any read failure, including a short buffer, is rethrown as ProtocolException code
			// 280, and Initialize runs only after all four reads succeed.
			try
			{
				base.SecretKey = new DataSection(1, (byte[])e.ReadByteArray());
				SessionKey = new DataSection(1, (byte[])e.ReadByteArray());
				NonceKey = new DataSection(1, (byte[])e.ReadByteArray());
				DerivedKey = new DataSection(1, (byte[])e.ReadByteArray());
			}
			catch (Exception)
			{
				throw new ProtocolException(280, (string)(object)ListHandle.ႭႷ(12, 415822036, 5, typeof(ႣႨႥ)));
			}
			Initialize(p);
		}
	}
}
