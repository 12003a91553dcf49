/*
 * Computes a SHA-512-style digest through HashAlgorithm's HashCore/HashFinal pipeline. HashCore
 * copies bytes into a 128-byte buffer and keeps a 128-bit bit count split across two fields.
 * ProcessBlock compresses each full buffer into eight chaining words, and HashFinal pads,
 * compresses once or twice more and writes the words out big-endian. Subclasses change the start
 * words through Initialize and the output length through HashSizeValue.
 */
using System;
using System.Security.Cryptography;

namespace Ciphers
{
	internal class Digest512 : HashAlgorithm
	{
		/// <summary>
		/// Holds 80 per-round words, one added in each round of ProcessBlock. They are filled by
		/// the static constructor before any instance exists.
		/// </summary>
		public static ulong[] RoundConstants;

		/// <summary>
		/// Holds the eight chaining words; ProcessBlock adds each block's result into them.
		/// </summary>
		protected ulong[] HashState;

		/// <summary>
		/// Holds the low 64 bits of the message length in bits. state.BitCount holds the high 64
		/// bits and is incremented when this field wraps to zero.
		/// </summary>
		private ulong lowBitCount;

		/// <summary>
		/// Set when the full 128-bit counter wraps; HashCore then accepts no more bytes.
		/// </summary>
		private bool counterOverflow;

		private CompactSpongeHashAlgorithm.StateSnapshot state;

		public Digest512()
		{
			state = new CompactSpongeHashAlgorithm.StateSnapshot();
			HashState = new ulong[8];
			state.ValidLength = 0;
			state.Buffer = new byte[128];
			state.BitCount = 0uL;
			lowBitCount = 0uL;
			state.IsComplete = false;
			counterOverflow = false;
			HashSizeValue = 512;
			try
			{
				GenericInvoker.Ⴄ<HashAlgorithm>(this, 913, 'Ν');
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Copies element by element into the target's own arrays, so the copy shares no buffer
		/// with this instance. The target needs arrays of the same sizes, which any freshly
		/// constructed instance has.
		/// </summary>
		protected void CopyStateTo(Digest512 target)
		{
			for (int i = 0; i < HashState.Length; i++)
			{
				target.HashState[i] = HashState[i];
			}
			target.state.ValidLength = state.ValidLength;
			for (int i = 0; i < state.Buffer.Length; i++)
			{
				target.state.Buffer[i] = state.Buffer[i];
			}
			target.state.BitCount = state.BitCount;
			target.lowBitCount = lowBitCount;
			target.state.IsComplete = state.IsComplete;
			target.counterOverflow = counterOverflow;
		}

		public virtual object Clone()
		{
			Digest512 copy = new Digest512();
			CopyStateTo(copy);
			return copy;
		}

		public override void Initialize()
		{
			lowBitCount = 0uL;
			state.BitCount = 0uL;
			state.ValidLength = 0;
			HashState[0] = 7640891576956012808uL;
			HashState[1] = 13503953896175478587uL;
			HashState[2] = 4354685564936845355uL;
			HashState[3] = 11912009170470909681uL;
			HashState[4] = 5840696475078001361uL;
			HashState[5] = 11170449401992604703uL;
			HashState[6] = 2270897969802886507uL;
			HashState[7] = 6620516959819538809uL;
			state.IsComplete = false;
			counterOverflow = false;
		}

		private ulong RotateRight(ulong value, int count)
		{
			// Callers pass counts 1 to 63. For example, RotateRight(1, 1) gives
			// 0x8000000000000000.
			return (value << 64 - count) | (value >> count);
		}

		protected override byte[] HashFinal()
		{
			// Padding happens only once; later calls re-serialize the same state. Zeroing the
			// buffer and counters removes leftover message bytes and the length after
			// finalization.
			if (!state.IsComplete)
			{
				AppendPadding();
				for (int i = 0; i < state.Buffer.Length; i++)
				{
					state.Buffer[i] = 0;
				}
				lowBitCount = 0uL;
				state.BitCount = 0uL;
				state.IsComplete = true;
			}
			HashValue = new byte[HashSizeValue / 8];
			for (int i = 0; i < HashValue.Length; i++)
			{
				// i >> 3 selects the word and ((7 - i) & 7) << 3 selects the shift. Byte 0 takes
				// bits 56 to 63 of word 0, byte 7 takes bits 0 to 7, and byte 8 starts word 1
				// again at shift 56.
				HashValue[i] = (byte)(HashState[i >> 3] >> (((7 - i) & 7) << 3));
			}
			return HashValue;
		}

		protected override void HashCore(byte[] array, int offset, int count)
		{
			if (array == null)
			{
				throw new ArgumentNullException(BufferReader.DecodeKeyedString(null, 1881472363, null, 7));
			}
			while (count > 0 && !counterOverflow)
			{
				count--;
				state.Buffer[state.ValidLength++] = array[offset++];
				lowBitCount += 8uL;
				// lowBitCount returns to zero after 2^61 bytes; the carry goes into the high half.
				if (lowBitCount == 0)
				{
					state.BitCount++;
					if (state.BitCount == 0)
					{
						counterOverflow = true;
					}
				}
				// ProcessBlock resets ValidLength to 0, so the next byte starts a new block.
				if (state.ValidLength == 128)
				{
					ProcessBlock();
				}
			}
		}

		private void ProcessBlock()
		{
			ulong[] words = new ulong[80];
			for (int i = 0; i < 16; i++)
			{
				ulong word = 0uL;
				for (int j = 0; j < 8; j++)
				{
					// Loads the block big-endian: byte i*8 becomes the most significant byte of
					// word i.
					word = (word << 8) | state.Buffer[i * 8 + j];
				}
				words[i] = word;
			}
			for (int t = 16; t < 80; t++)
			{
				ulong s0 = RotateRight(words[t - 15], 1) ^ RotateRight(words[t - 15], 8) ^ (words[t - 15] >> 7);
				ulong s1 = RotateRight(words[t - 2], 19) ^ RotateRight(words[t - 2], 61) ^ (words[t - 2] >> 6);
				// Each later word mixes four earlier ones, using wrapping unsigned addition.
				words[t] = words[t - 16] + s0 + words[t - 7] + s1;
			}
			ulong a = HashState[0];
			ulong b = HashState[1];
			ulong c = HashState[2];
			ulong d = HashState[3];
			ulong e = HashState[4];
			ulong f = HashState[5];
			ulong g = HashState[6];
			ulong h = HashState[7];
			for (int t = 0; t < 80; t++)
			{
				ulong sum0 = RotateRight(a, 28) ^ RotateRight(a, 34) ^ RotateRight(a, 39);
				ulong majority = (a & b) ^ (a & c) ^ (b & c);
				ulong temp2 = sum0 + majority;
				ulong sum1 = RotateRight(e, 14) ^ RotateRight(e, 18) ^ RotateRight(e, 41);
				ulong choice = (e & f) ^ (~e & g);
				ulong temp1 = h + sum1 + choice + RoundConstants[t] + words[t];
				h = g;
				g = f;
				f = e;
				e = d + temp1;
				d = c;
				c = b;
				b = a;
				a = temp1 + temp2;
			}
			// Adding the round results back into the chaining words carries state from block to
			// block.
			HashState[0] += a;
			HashState[1] += b;
			HashState[2] += c;
			HashState[3] += d;
			HashState[4] += e;
			HashState[5] += f;
			HashState[6] += g;
			HashState[7] += h;
			state.ValidLength = 0;
		}

		private void AppendPadding()
		{
			// A length of 111 or less leaves room for the 0x80 marker before offset 112, so one
			// block suffices. For example, with 100 bytes pending the marker goes at 100 and zeros
			// fill 101 to 111. At 112 to 127 bytes pending, the marker block is compressed first
			// and a second block of zeros carries the length.
			if (state.ValidLength <= 111)
			{
				state.Buffer[state.ValidLength++] = 128;
				while (state.ValidLength < 112)
				{
					state.Buffer[state.ValidLength++] = 0;
				}
			}
			else
			{
				state.Buffer[state.ValidLength++] = 128;
				while (state.ValidLength < 128)
				{
					state.Buffer[state.ValidLength++] = 0;
				}
				ProcessBlock();
				while (state.ValidLength < 112)
				{
					state.Buffer[state.ValidLength++] = 0;
				}
			}
			for (int i = 0; i < 8; i++)
			{
				// Writes the high 64 bits of the count big-endian into bytes 112 to 119.
				state.Buffer[112 + i] = (byte)(state.BitCount >> (56 - i * 8));
			}
			for (int i = 0; i < 8; i++)
			{
				// Writes the low 64 bits of the count into bytes 120 to 127, the end of the final
				// block.
				state.Buffer[120 + i] = (byte)(lowBitCount >> (56 - i * 8));
			}
			ProcessBlock();
		}

		/// <summary>
		/// Runs before first use of the type, so RoundConstants is filled before ProcessBlock reads
		/// it.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		static Digest512()
		{
			ModuleInit.Ⴗ();
			RoundConstants = new ulong[80]
			{
				4794697086780616226uL, 8158064640168781261uL, 13096744586834688815uL, 16840607885511220156uL, 4131703408338449720uL, 6480981068601479193uL, 10538285296894168987uL, 12329834152419229976uL,
				15566598209576043074uL, 1334009975649890238uL, 2608012711638119052uL, 6128411473006802146uL, 8268148722764581231uL, 9286055187155687089uL, 11230858885718282805uL, 13951009754708518548uL,
				16472876342353939154uL, 17275323862435702243uL, 1135362057144423861uL, 2597628984639134821uL, 3308224258029322869uL, 5365058923640841347uL, 6679025012923562964uL, 8573033837759648693uL,
				10970295158949994411uL, 12119686244451234320uL, 12683024718118986047uL, 13788192230050041572uL, 14330467153632333762uL, 15395433587784984357uL, 489312712824947311uL, 1452737877330783856uL,
				2861767655752347644uL, 3322285676063803686uL, 5560940570517711597uL, 5996557281743188959uL, 7280758554555802590uL, 8532644243296465576uL, 9350256976987008742uL, 10552545826968843579uL,
				11727347734174303076uL, 12113106623233404929uL, 14000437183269869457uL, 14369950271660146224uL, 15101387698204529176uL, 15463397548674623760uL, 17586052441742319658uL, 1182934255886127544uL,
				1847814050463011016uL, 2177327727835720531uL, 2830643537854262169uL, 3796741975233480872uL, 4115178125766777443uL, 5681478168544905931uL, 6601373596472566643uL, 7507060721942968483uL,
				8399075790359081724uL, 8693463985226723168uL, 9568029438360202098uL, 10144078919501101548uL, 10430055236837252648uL, 11840083180663258601uL, 13761210420658862357uL, 14299343276471374635uL,
				14566680578165727644uL, 15097957966210449927uL, 16922976911328602910uL, 17689382322260857208uL, 500013540394364858uL, 748580250866718886uL, 1242879168328830382uL, 1977374033974150939uL,
				2944078676154940804uL, 3659926193048069267uL, 4368137639120453308uL, 4836135668995329356uL, 5532061633213252278uL, 6448918945643986474uL, 6902733635092675308uL, 7801388544844847127uL
			};
		}
	}
}
