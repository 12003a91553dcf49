/*
 * Keeps an ordered list of child inflater nodes and a running byte offset, and decodes data by
 * feeding it through those children. ReadCopy repeatedly picks the last child if it is still
 * unfinished, or creates and appends a new one through CreateNode, then lets that child read from
 * the buffer. When a child finishes, its saved position plus length is passed to DecodeBlock,
 * which adds it to the offset and may mark this node done. Subclasses supply WriteTo and
 * CreateNode, and the child list must be filled through WriteNode or ReadCopy before GetNode is
 * called.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Ciphers
{
	internal abstract class StreamCodecBase : InflaterBase
	{
		public override abstract void WriteTo(BlockReader writer);

		protected internal abstract InflaterBase CreateNode();

		/// <summary>
		/// Starts the offset at zero and the child list empty, so the first ReadCopy pass has no
		/// previous child to reuse.
		/// </summary>
		public StreamCodecBase()
		{
			this.progress = new KeyBlobReader.RotationState();
			this.progress.Offset = 0;
			this.Process2 = new RecordList();
			base.Count = 49;
		}

		public void WriteNode(InflaterBase node)
		{
			ListHelper.AddItem<object, ArrayList>(this.Process2, node, 39, 'y');
		}

		/// <summary>
		/// Returns the current number of children, which ReadCopy uses to find the last one at
		/// index count - 1.
		/// </summary>
		public int ReadCount()
		{
			int count = this.Process2.ComputeCount();
			return count;
		}

		/// <summary>
		/// A stored item that is not an InflaterBase makes the cast throw InvalidCastException.
		/// </summary>
		public InflaterBase GetNode(int index)
		{
			object result = (InflaterBase)this.Process2.FetchItem(index);
			return (InflaterBase)result;
		}

		/// <summary>
		/// Loops until base.IsDone is true and then returns the current position. Each pass hands
		/// the buffer to a child; a finished child has its state saved before its span is handed to
		/// DecodeBlock.
		/// </summary>
		protected internal override int ReadCopy(byte[] data, int position)
		{
			InflaterBase node = null;
			int count = 0;
			int result = 0;
			bool flag = false;
			byte[] bytes = ByteBufferTable.Values;
			char[] chars = CharTable.Values;
			int[] lookup = AlignmentReader.LookupTable;
			int state = 14;
			while (true)
			{
				switch (state)
				{
				case 0:
					flag = node.IsDone;
					state = flag ? 12 : 7;
					continue;
				case 1:
					// Reads only the last child: a new child is created when it is done, otherwise
					// it keeps reading.
					flag = this.GetNode(count - 1).IsDone;
					state = 5;
					continue;
				case 2:
					state = bytes[128] - 127;
					continue;
				case 3:
					// The amount counted is the child's SavedPosition plus its Length.
					position = this.DecodeBlock(node.SavedPosition + node.Length, data, position);
					state = 14;
					continue;
				case 4:
					// Clears the child's ready flag before each read, so every ReadBlock call
					// starts from that reset state.
					node.SetReady(false);
					position = node.ReadBlock(data, position);
					state = 2;
					continue;
				case 5:
					state = flag ? 13 : 15;
					continue;
				case 6:
					return result;
				case 7:
					result = position;
					state = lookup[208] - 5950;
					continue;
				case 8:
					result = position;
					state = 6;
					continue;
				case 9:
					count = this.Process2.ComputeCount();
					state = count <= 0 ? chars[510] - 21547 : 1;
					continue;
				case 10:
					state = 14;
					continue;
				case 11:
					flag = true;
					state = 5;
					continue;
				case 12:
					node.SaveState();
					state = 3;
					continue;
				case 13:
					node = this.CreateNode();
					ListHelper.AddItem<object, ArrayList>(this.Process2, node, 827, 'ͥ');
					state = 4;
					continue;
				case 14:
					flag = !base.IsDone;
					state = flag ? lookup[205] - 36478 : 8;
					continue;
				case 15:
					node = this.GetNode(count - 1);
					state = 4;
					continue;
				default:
					state = bytes[23] - 224;
					continue;
				}
			}
		}

		/// <summary>
		/// Adds the consumed amount to the offset, then checks for a terminator. Two zero bytes at
		/// position and position + 1 set IsDone and skip both bytes. The position is returned for
		/// the next read.
		/// </summary>
		protected internal int DecodeBlock(int consumed, byte[] data, int position)
		{
			bool flag;
			char[] alphabet = CharAlphabetTables.Values;
			char[] framerLookup = TextFramer.Lookup;
			char[] symbols = InflaterBase.Symbols;
			int[] permutation = FeedbackCipher.PermutationTable;
			byte[] bytes = ByteTable3.Values;
			int[] lookup = AlignmentReader.LookupTable;
			int[] reportTable = ReportBuilder.Table;
			char[] chars = CharTable.Values;
			int state = 14;
			while (true)
			{
				switch (state)
				{
				case 0:
				case 7:
					state = this.ReadByte(data, position) != 0 ? lookup[279] - 46446 : 10;
					continue;
				case 1:
					state = chars[287] - 24407;
					continue;
				case 2:
					base.IsDone = true;
					position += 2;
					state = 5;
					continue;
				case 4:
					state = 5;
					continue;
				case 5:
					state = bytes[104];
					continue;
				case 6:
					flag = !this.InBlock;
					state = flag ? symbols[501] - 6138 : framerLookup[31] - 28252;
					continue;
				case 8:
					flag = this.progress.Offset < this.Length;
					state = flag ? reportTable[298] - 56195 : alphabet[62] - 45297;
					continue;
				case 9:
					return position;
				case 10:
					flag = this.ReadByte(data, position + 1) != 0;
					state = flag ? 5 : 2;
					continue;
				case 11:
				case 12:
					// Checks that data holds a byte at position + 1 before the second ReadByte
					// looks at it.
					state = data.Length > position + 1 ? permutation[292] - 54250 : bytes[9] - 54;
					continue;
				case 13:
					// Marks this node done without moving the position.
					base.IsDone = true;
					state = 1;
					continue;
				case 14:
					this.progress.Offset = this.progress.Offset + consumed;
					state = 6;
					continue;
				default:
					state = alphabet[193] - 10346;
					continue;
				}
			}
		}

		/// <summary>
		/// Sets Visible only when ((key ^ salt) - 124) ^ counter is zero. The counter is zero on
		/// the first check, so that is when key ^ salt equals 124. For example, key 100 and salt 24
		/// give 124, so Visible is set and counter becomes 1. Next, square = 100 * 100 + 100 =
		/// 10100. That is even, so the method returns.
		/// </summary>
		internal static void ApplyVisibility<TControl>(TControl control, bool visible, char key, short salt) where TControl : Control
		{
			int counter = 0;
			int square = 0;
			char[] chars = ByteTable.Chars;
			int state = 4;
			while (true)
			{
				switch (state)
				{
				case 0:
					state = 6;
					continue;
				case 1:
					counter++;
					// key * key + key equals key * (key + 1), which is always even, so state 6
					// always goes on to the return.
					square = key * key;
					square = key + square;
					state = 6;
					continue;
				case 2:
				case 9:
					state = ((key ^ salt) - 124 ^ counter) == 0 ? 3 : 8;
					continue;
				case 3:
					control.Visible = visible;
					state = 1;
					continue;
				case 5:
				case 7:
					return;
				case 6:
					state = square % 2 != 0 ? 9 : 5;
					continue;
				case 8:
					state = chars[189] - 43291;
					continue;
				default:
					counter = 0;
					state = 9;
					continue;
				}
			}
		}

		internal RecordList Process2;
		private KeyBlobReader.RotationState progress;

		/// <summary>
		/// Pairs an X509Store with a store name and has no behaviour of its own.
		/// </summary>
		internal sealed class CertificateStoreInfo
		{
			internal X509Store Store;

			internal string StoreName;

			internal CertificateStoreInfo()
			{
			}
		}
	}
}
