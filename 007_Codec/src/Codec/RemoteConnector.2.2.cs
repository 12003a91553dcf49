using System;

using System.Security.Cryptography;

using System.Text;

using System.Windows.Forms;

namespace Codec
{

internal sealed class ChecksumCodec : ProtocolMessage
{

	public ChecksumCodec() { mode = 48; }

	public override void WriteBuffer(Message output)
	{
		Message message = new Message();
		for (int index = 0; index < Buffer.ႠႤ(); index++)
		{
			// Every item must be a GridRowWriter; one wrong item aborts the whole list before
			// anything reaches the output.
			if (!(Buffer.ႠႤ(index) is GridRowWriter))
				throw new WrappedException(222, ResourceLookup.Ⴀ(1476013853, null, 4));
			((GridRowWriter)Buffer.ႠႤ(index)).WriteBuffer(message);
		}
		// The collected entries are wrapped once under this mode byte, then appended as a single
		// block.
		message.ႥႼ(mode);
		output.ႭႣ(message.ႤႨ());
	}

	protected internal override DecoderBase CreateItem()
	{
		object item = new GridRowWriter();
		return item as DecoderBase;
	}

	internal static double ComputePower(double value, double exponent, short key, int check)
	{
		double result = exponent;
		// The call runs only when check XOR key equals 57; otherwise the exponent is returned as
		// is.
		if (((check ^ key) - 57) == 0)
			result = Math.Pow(value, exponent);
		return result;
	}

	internal static void FillRandomBytes<T>(T generator, byte[] data, short key, int check) where T : RandomNumberGenerator
	{
		if (((check ^ key) - 57) == 0)
			generator.GetBytes(data);
	}

	internal static int HashBlock<T>(T hash, byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, short key, int check) where T : HashAlgorithm
	{
		int result = outputOffset;
		if (((check ^ key) - 57) == 0)
			result = hash.TransformBlock(input, inputOffset, inputCount, output, outputOffset);
		return result;
	}

	internal sealed class UshortBuffer
	{
		internal ushort[] Values;
	}

	internal sealed class FlagState
	{
		internal int Position;
		internal bool IsEnd;
		internal bool IsValid;
	}
}

internal sealed class TextEncodingHelper : ProtocolMessage
{

	public TextEncodingHelper() { mode = 48; }

	public override void WriteBuffer(Message output)
	{
		Message message = new Message();
		for (int index = 0; index < base.Buffer.ႠႤ(); index++)
		{
			if (!(base.Buffer.ႠႤ(index) is SymmetricKeyReader))
				throw new WrappedException(222, ResourceLookup.Ⴀ(1476013848, null, 1));
			((SymmetricKeyReader)base.Buffer.ႠႤ(index)).WriteBuffer(message);
		}
		message.ႥႼ(mode);
		output.ႭႣ(message.ႤႨ());
	}

	protected internal override DecoderBase CreateItem()
	{
		object item = new SymmetricKeyReader();
		return item as DecoderBase;
	}

	internal static void ConfigureListView<T>(T listView, bool fullRowSelect, int key, short check) where T : ListView
	{
		if (((key ^ check) - 122) == 0)
			listView.FullRowSelect = fullRowSelect;
	}

	internal static Encoding GetEncoding(int key, short check)
	{
		Encoding result = null;
		if (((key ^ check) - 122) == 0)
			result = Encoding.UTF8;
		return result;
	}
}

internal sealed class SymmetricKeyReader : DecoderBase
{
	internal string text = ErrorMessages.Ⴅ('&', 8, 2043365934, 1);
	internal int Mode = 0;

	public SymmetricKeyReader() { mode = 160; }

	public override void WriteBuffer(Message output)
	{
		Message message = new Message();
		message.ႥႼ(mode);
		// Only the low four bits choose the entry type; 160 gives type 0, which reaches the
		// default case.
		Mode = mode & 15;
		switch (mode & 15)
		{
			case 1:
			case 2:
			case 6:
				message.ႭႥ(ByteEncoder.ႰႤ(text));
				break;
			case 7:
			{
				string[] parts = (string[])ByteEncoder.ႭႨ(text, StringHelper.Ⴗ(695704773, 4, '\u0096', 6));
				// Tag 7 text must split into exactly four parts; each part is masked to one byte,
				// so 300 is written as 44.
				if (parts.Length != 4)
					throw new WrappedException(ContentMessage.CombinePaths<string, string>(text, HostResolver.DecodeString(typeof(ProtocolSession), 1792542937, 6, null), 382, 'ř'));
				byte[] address = new byte[4];
				address[0] = (byte)(TeaAlgorithm.ParseIntegerValue<string>(parts[0], 685, 695) & 255);
				address[1] = (byte)(TeaAlgorithm.ParseIntegerValue<string>(parts[1], 15, 21) & 255);
				address[2] = (byte)(TeaAlgorithm.ParseIntegerValue<string>(parts[2], 615, 637) & 255);
				address[3] = (byte)(TeaAlgorithm.ParseIntegerValue<string>(parts[3], 43, 49) & 255);
				message.ႭႥ(address);
				break;
			}
			default:
				throw new WrappedException(string.Concat(ArgumentErrors.Ⴍ(null, 3, 1955135417, 'ó'), mode, ChunkWriter.Ⴃ(11L, 85629352, 5, 22)));
		}
		output.ႭႣ(message.ႤႨ());
	}

	public override int DecodeChunk(byte[] data, int offset)
	{
		if (offset >= data.Length)
			return offset;
		int start = offset;
		DecoderBase reader = null;
		int tag = ReadByte(data, offset) & 15;
		Mode = tag;
		switch (tag)
		{
			case 0:
				reader = new ႨႤႳ();
				break;
			case 1:
			case 2:
			case 6:
				reader = new MatchResultReader();
				break;
			case 7:
				reader = new TextHelper();
				break;
			default:
				throw new WrappedException(string.Concat(ArgumentErrors.Ⴍ(null, 3, 1955135417, 'ó'), tag, ChunkWriter.Ⴃ(11L, 85629352, 5, 22)));
		}
		// Decoding always marks the mode as a context-specific tag (bit 0x80) while keeping the
		// low-nibble name type.
		mode = tag | 128;
		// A tag outside 0, 1, 2, 6 or 7 is rejected by the switch above, so reader is set here.
		reader.SetMode(ReadByte(data, offset));
		offset = reader.DecodeChunk(data, offset);
		// When the inner reader has too few bytes it sets isPartial; returning the start offset
		// lets the caller retry once more data arrives.
		if (reader.isPartial)
			return start;
		// Only tag 0 whose inner type text matches the expected identifier is read as a
		// zero-terminated string; every other case takes the plain branch.
		bool plainValue = tag != 0 || !ControlUtilities.TextMatches<string, string>(((ႨႤႳ)reader).Ⴓ.Ⴓ, StringFactory.Ⴀ(0, 766308144, null), 39, 'm');
		if (!plainValue)
		{
			byte[] value = ((ႨႤႳ)reader).Ⴈ.Ⴃ.buffer;
			int length = 0;
			// Stops at the first zero byte or at the buffer end, so a value with no terminator is
			// taken whole.
			while (length < value.Length && value[length] != 0)
				length++;
			text = ByteEncoder.ႷႤ(value, 0, length);
		}
		else if (tag != 7)
		{
			text = ByteEncoder.ႤႼ(reader.buffer);
		}
		else if (reader.buffer.Length == 4)
		{
			object[] parts = new object[7];
			// Masking with 255 turns each signed-looking byte into 0 to 255, e.g. 0xC0 gives 192.
			parts[0] = reader.buffer[0] & 255;
			parts[1] = StringHelper.Ⴗ(695704769, offset, 'j', 2);
			parts[2] = reader.buffer[1] & 255;
			parts[3] = StringHelper.Ⴗ(695704773, offset, '~', 6);
			parts[4] = reader.buffer[2] & 255;
			parts[5] = StringHelper.Ⴗ(695704773, 6, 'Z', 6);
			parts[6] = reader.buffer[3] & 255;
			text = LegacyChunkDecoder.JoinParts(parts, 'ʧ', 664);
		}
		else
		{
			throw new WrappedException(446, ErrorMessages.Ⴅ('\u001E', offset, 2043367321, 8));
		}
		resultIndex = reader.resultIndex;
		pendingValue = reader.pendingValue;
		offset = DecodeSegment(data, offset);
		return offset;
	}

	internal static int GetKeySize<T>(T algorithm, int key, short check) where T : SymmetricAlgorithm
	{
		// Returns 5 unless check XOR key equals 91.
		int result = 5;
		if (((check ^ key) - 91) == 0)
			result = algorithm.KeySize;
		return result;
	}
}
}
