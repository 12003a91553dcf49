using Org.BouncyCastle.Utilities.Zlib;

namespace App.Networking
{
	/// <summary>A compressor whose input can run out: n tells whether all input has been taken.</summary>
	internal abstract class Compressor
	{
		protected readonly ZStream stream = new ZStream();

		internal bool n() { return stream.avail_in == 0; }
	}

	/// <summary>
	/// SSH "zlib" compression (RFC 4253 6.2) on BouncyCastle's zlib: the caller writes the zlib header
	/// once, so the stream is raw deflate. r gives input, dt compresses it, P ends the packet with a
	/// partial flush; X starts a new output count.
	/// </summary>
	internal sealed class Deflater : Compressor
	{
		private long produced;

		internal Deflater()
		{
			stream.deflateInit(JZlib.Z_DEFAULT_COMPRESSION, true);
		}

		internal void r(byte[] input, int offset, int count)
		{
			stream.next_in = input;
			stream.next_in_index = offset;
			stream.avail_in = count;
		}

		internal void X() { produced = stream.total_out; }

		internal int dt(byte[] output, int offset, int count) { return Run(output, offset, count, JZlib.Z_NO_FLUSH); }

		internal int P(byte[] output, int offset, int count) { produced = stream.total_out; return Run(output, offset, count, JZlib.Z_PARTIAL_FLUSH); }

		private int Run(byte[] output, int offset, int count, int flush)
		{
			stream.next_out = output;
			stream.next_out_index = offset;
			stream.avail_out = count;
			stream.deflate(flush);
			return (int)(stream.total_out - produced);
		}
	}

	/// <summary>SSH "zlib" decompression: v gives a packet's data, U(…) inflates it, U() is the input left.</summary>
	internal sealed class Inflater
	{
		private readonly ZStream stream = new ZStream();

		internal Inflater()
		{
			stream.inflateInit(true);
		}

		internal void v(byte[] input, int offset, int count)
		{
			stream.next_in = input;
			stream.next_in_index = offset;
			stream.avail_in = count;
		}

		internal int U(byte[] output, int offset, int count)
		{
			long before = stream.total_out;
			stream.next_out = output;
			stream.next_out_index = offset;
			stream.avail_out = count;
			stream.inflate(JZlib.Z_PARTIAL_FLUSH);
			return (int)(stream.total_out - before);
		}

		internal int U() { return stream.avail_in; }
	}
}
