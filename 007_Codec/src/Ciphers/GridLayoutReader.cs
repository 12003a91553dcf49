/*
 * Parses a byte array of nested length-prefixed blocks into eight BigNumber values, then passes
 * the string argument to Initialize. After each block, flag bits in GetCurrentByte decide whether
 * a header block or an inner wrapper must be stepped over. A separate generic helper sets a grid
 * column's minimum width inside a state loop.
 */
using System;
using System.Windows.Forms;

namespace Ciphers
{
	internal sealed class GridLayoutReader : StreamNodeBase
	{
		/// <summary>
		/// Runs once per type, before the first instance is built, so the resolver is registered
		/// before any parsing.
		/// </summary>
		static GridLayoutReader()
		{
			Session.RegisterResourceResolver();
		}

		public GridLayoutReader(byte[] e, string p)
		{
			BlockReader reader = new BlockReader(e);
			try
			{
				reader.ResetBuffer();
				reader.ReadLength();
			}
			catch (Exception)
			{
				string text = ErrorFormatter.FormatMessage(1038539196, null, null, 2);
				throw new DecodeException(280, text);
			}
			Array array = reader.ReadBlock();
			// Flag 0x10 marks the first block as a header that must hold exactly one string. Flag
			// 4 on the following block means it wraps another sequence, which then replaces the
			// outer reader.
			if (((reader.GetCurrentByte() & 0x10) == 16))
			{
				BlockReader header = new BlockReader((byte[])array);
				header.ReadString();
				header.VerifyEmpty();
				array = reader.ReadBlock();
				if (((reader.GetCurrentByte() & 4) == 4))
				{
					reader = new BlockReader((byte[])array);
					reader.ResetBuffer();
					reader.ReadLength();
					array = reader.ReadBlock();
				}
			}
			// Whichever path was taken, the current block must carry flag 2 before it is read as
			// the first number.
			if (((reader.GetCurrentByte() & 2) != 2))
			{
				string @string = StringDecoder2.DecodeString(4, 4, 711962473);
				throw new DecodeException(280, @string);
			}
			try
			{
				// The eight blocks are read in fixed order, each as a number with sign argument 1.
				// Any failure is reported as DecodeException code 280.
				this.Primary = new BigNumber(1, (byte[])array);
				base.Secondary = new BigNumber(1, reader.ReadBlock());
				this.Filter = new BigNumber(1, reader.ReadBlock());
				this.Resolved = new BigNumber(1, reader.ReadBlock());
				this.Reader = new BigNumber(1, reader.ReadBlock());
				this.Buffer = new BigNumber(1, reader.ReadBlock());
				this.Cache = new BigNumber(1, reader.ReadBlock());
				this.Mapper = new BigNumber(1, reader.ReadBlock());
			}
			catch (Exception)
			{
				string @string = ErrorFormatter.FormatMessage(1038539194, null, null, 4);
				throw new DecodeException(280, @string);
			}
			this.Initialize(p);
		}

		/// <summary>
		/// Only states 2 and 9 write the width. Case 0 yields 9 when ((key1 ^ key2) - 112) ^ count
		/// is zero, for example when key1 ^ key2 is 112 and count is 0. The loop ends only in state
		/// 1 or 4.
		/// </summary>
		internal static void SetMinimumWidth<T0>(T0 column, int width, int key1, int key2) where T0 : DataGridViewColumn
		{
			int count = 0;
			int state = 8;
			while (true)
			{
				switch (state)
				{
				case 0:
					state = (((key1 ^ key2) - 112 ^ count) == 0) ? 9 : ReportBuilder.Table[90] - 64458;
					break;
				case 1:
				case 4:
					return;
				case 2:
				case 9:
					column.MinimumWidth = width;
					count++;
					state = ByteTable3.Data[196];
					break;
				case 3:
					state = 0;
					break;
				case 5:
				case 7:
					count++;
					state = ByteTable3.Data[196];
					break;
				case 6:
					state = ByteTable3.Data[4];
					break;
				default:
					count = 0;
					state = FeedbackCipher.PermutationTable[18] - 39441;
					break;
				}
			}
		}
	}
}
