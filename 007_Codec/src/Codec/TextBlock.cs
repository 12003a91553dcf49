/*
 * Decodes base-128 arcs from the buffer into a dotted-number string in Text (mode 6), the way
 * ASN.1 encodes object identifiers. Its other static helpers read the current directory, create an
 * encryptor, fetch a grid row or set a control margin only when key XOR check equals a fixed
 * value.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
	internal class TextBlock : DecoderBase
	{
		internal string Text;

		public TextBlock() {
			mode = 6;
		}

		public override void WriteBuffer(ByteWriter e) {
			e.Ⴃ(Text, mode);
		}

		protected internal override void OnCompleted() {
			Text = FormatArcs(DecodeArcs());
		}

		[SecuritySafeCritical]
		static TextBlock() {
			ResourceDecoder.RegisterResourceResolver();
		}

		private int[] DecodeArcs() {
			// Slot 0 is reserved for the first arc, which is split out of the first decoded value
			// at the end.
			int count = 1;
			int[] array = new int[255];
			if (pendingValue == 0)
			{
				throw new WrappedException(446, ErrorMessages.Ⴅ('®', 11, 2043367316, 5));
			}
			int index = 0;
			int remaining = pendingValue;
			while (remaining > 0)
			{
				int value = 0;
				int current;
				do
				{
					current = buffer[index++] & 255;
					// Refuses a value whose top seven bits are already set, since shifting seven
					// more bits would overflow the int.
					if ((value & 4261412864L) != 0L)
					{
						throw new WrappedException(446, PacketSerializer.LookupString('c', 6, 60405944, 7));
					}
					// Each byte adds its low seven bits, and a set high bit means more bytes
					// follow; 0x86 0x48 gives 6 * 128 + 72 = 840.
					value = (value << 7) + (current & -129);
					remaining--;
				}
				while ((current & 128) != 0);
				if (count == 255)
				{
					throw new WrappedException(446, GenericFormatter.Ⴅ<object, object, object>(ArgumentErrors.Ⴍ(null, 1, 1955131443, 'n'), (object)255, ErrorMessages.Ⴅ('»', 8, 2043366436, 6), 'å', '\u00AD'));
				}
				array[count++] = value;
			}
			int[] result = new int[count];
			NativeHelpers2.CopyArray(array, 0, result, 0, count);
			// The first encoded value packs two arcs as 40 * a + b, so 42 becomes arcs 1 and 2.
			int first = result[1];
			result[0] = first / 40;
			result[1] = first % 40;
			return result;
		}

		private static string FormatArcs(int[] arcs)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = arcs.Length;
			for (int i = 0; i < num; i++)
			{
				// Masking with 0xFFFFFFFF widens the int to a non-negative long before it is
				// appended.
				TeaEncryptor.Ⴃ<StringBuilder>(stringBuilder, 4294967295L & arcs[i], 665, 687);
				// Dots go only between arcs, so {1, 2, 840} becomes "1.2.840".
				if (i < num - 1)
				{
					ChunkWriter.ႥႣ<StringBuilder>(stringBuilder, '.', 158, 174);
				}
			}
			return stringBuilder.ToString();
		}

		[SecuritySafeCritical]
		internal static string BuildText(char key, int check)
		{
			string result = null;
			if ((check ^ key) == 58)
			{
				result = Environment.CurrentDirectory;
			}
			return result;
		}

		[SecuritySafeCritical]
		internal static ICryptoTransform CreateCryptoTransform<T>(T algorithm, byte[] rgbKey, byte[] rgbIV, int key, int check) where T : SymmetricAlgorithm
		{
			ICryptoTransform result = null;
			if ((check ^ key) == 111)
			{
				result = algorithm.CreateEncryptor(rgbKey, rgbIV);
			}
			return result;
		}

		[SecuritySafeCritical]
		internal static DataGridViewRow GetRowAt<T>(T rows, int index, short key, short check) where T : DataGridViewRowCollection
		{
			object result = null;
			if ((key ^ check) == 94)
			{
				result = ((DataGridViewRowCollection)rows)[index];
			}
			return result as DataGridViewRow;
		}

		[SecuritySafeCritical]
		internal static void ApplyMargin<T>(T control, Padding margin, short key, char check) where T : Control
		{
			if ((check ^ key) == 63)
			{
				control.Margin = margin;
			}
		}
	}
}
