/*
 * Computes SHA-1 digests through the HashAlgorithm pipeline. HashCore gathers input into 64-byte
 * blocks, keeps the message length in bits across two 32-bit counters, and calls ProcessBlock each
 * time a block fills. ProcessBlock expands the block to 80 words and mixes four 20-round passes
 * into the five chaining values in state. HashFinal pads the remainder with PadMessage, which
 * appends the bit length, then writes state out as a 20-byte hash.
 */
using System;
using System.Security.Cryptography;

// HashAlgorithm derived class that implements the SHA1
// hashing algorithm.

namespace Codec {

internal sealed class Sha1Digest : HashAlgorithm {
	private static uint[] roundConstants;
	private uint[] state;
	private byte[] buffer;
	private uint bitCountLow;
	private uint[] words;
	private int bufferLength;
	private uint bitCountHigh;
	private bool finalized;

	public Sha1Digest() {
		state = new uint[20];
		bufferLength = 0;
		buffer = new byte[64];
		bitCountHigh = 0u;
		bitCountLow = 0u;
		finalized = false;
		words = new uint[80];
		HashSizeValue = 160;
		Initialize();
	}

	static Sha1Digest() {
		roundConstants = new uint[] { 0x5A827999u, 0x6ED9EBA1u, 0x8F1BBCDCu, 0xCA62C1D6u };
	}

	/// <summary>
	/// Copies every piece of working state, so the copy can keep hashing from the same point
	/// without affecting this instance.
	/// </summary>
	public object Clone() {
		Sha1Digest copy = new Sha1Digest();

		for (int i = 0; i < 20; i++)
			copy.state[i] = state[i];

		copy.bufferLength = bufferLength;

		for (int i = 0; i < buffer.Length; i++)
			copy.buffer[i] = buffer[i];

		copy.bitCountHigh = bitCountHigh;
		copy.bitCountLow = bitCountLow;
		copy.finalized = finalized;

		for (int i = 0; i < words.Length; i++)
			copy.words[i] = words[i];

		return copy;
	}

	public override void Initialize() {
		bitCountLow = 0u;
		bitCountHigh = 0u;
		bufferLength = 0;
		state[0] = 1732584193u;
		state[1] = 4023233417u;
		state[2] = 2562383102u;
		state[3] = 271733878u;
		state[4] = 3285377520u;
		finalized = false;
	}

	protected override byte[] HashFinal() {
		// The flag keeps a second HashFinal call, with no Initialize in between, from padding
		// again; it returns the same digest.
		if (!finalized) {
			PadMessage();

			for (int i = 0; i < 64; i++)
				buffer[i] = 0;

			bitCountLow = 0u;
			bitCountHigh = 0u;
			finalized = true;
		}

		HashValue = new byte[20];

		for (int i = 0; i < 20; i++)
			HashValue[i] = (byte)(state[i >> 2] >> 8 * (3 - (i & 3)));

		return HashValue;
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize) {
		if (array == null)
			throw new ArgumentNullException("array");

		while (cbSize > 0) {
			// Copies only up to the block boundary; with 60 bytes buffered and 10 arriving, 4 go
			// in now and 6 on the next pass.
			int count = Math.Min(cbSize, 64 - bufferLength);
			Array.Copy(array, ibStart, buffer, bufferLength, count);
			ibStart += count;
			cbSize -= count;
			bufferLength += count;

			uint newCount = bitCountLow + (uint)(count * 8);
			// A sum smaller than the old low count means it wrapped around, so the carry goes into
			// the high word.
			if (newCount < bitCountLow) {
				bitCountHigh++;
				if (bitCountHigh == 0u)
					return;
			}
			bitCountLow = newCount;

			if (bufferLength == 64)
				ProcessBlock();
		}
	}

	private void ProcessBlock() {
		int i;
		uint temp;

		for (i = 0; i < 16; i++) {
			words[i] = (uint)(buffer[i * 4] << 24 & 4278190080L);
			words[i] |= (uint)buffer[i * 4 + 1] << 16 & 16711680u;
			words[i] |= (uint)buffer[i * 4 + 2] << 8 & 65280u;
			words[i] |= buffer[i * 4 + 3] & 255u;
		}

		for (i = 16; i < 80; i++) {
			// Each extra word is the XOR of four earlier words, rotated left by one bit.
			temp = words[i - 3] ^ words[i - 8] ^ words[i - 14] ^ words[i - 16];
			words[i] = temp << 1 | temp >> 31;
		}

		uint a = state[0];
		uint b = state[1];
		uint c = state[2];
		uint d = state[3];
		uint e = state[4];

		for (i = 0; i < 20; i++) {
			// Shift pairs act as rotations; the first pass picks bits of c or d according to b.
			temp = (a << 5 | a >> 27) + (b & c | ~b & d) + e + words[i] + roundConstants[0];
			e = d;
			d = c;
			c = b << 30 | b >> 2;
			b = a;
			a = temp;
		}

		for (i = 20; i < 40; i++) {
			temp = (a << 5 | a >> 27) + (b ^ c ^ d) + e + words[i] + roundConstants[1];
			e = d;
			d = c;
			c = b << 30 | b >> 2;
			b = a;
			a = temp;
		}

		for (i = 40; i < 60; i++) {
			// Each bit is the majority vote of b, c and d.
			temp = (a << 5 | a >> 27) + (b & c | b & d | c & d) + e + words[i] + roundConstants[2];
			e = d;
			d = c;
			c = b << 30 | b >> 2;
			b = a;
			a = temp;
		}

		for (i = 60; i < 80; i++) {
			temp = (a << 5 | a >> 27) + (b ^ c ^ d) + e + words[i] + roundConstants[3];
			e = d;
			d = c;
			c = b << 30 | b >> 2;
			b = a;
			a = temp;
		}

		state[0] += a;
		state[1] += b;
		state[2] += c;
		state[3] += d;
		state[4] += e;
		// Resetting the length lets HashCore and PadMessage refill the buffer from offset zero.
		bufferLength = 0;
	}

	private void PadMessage() {
		// Up to 55 bytes leaves room for the 0x80 marker and the 8-byte length; with 56 bytes, a
		// second block is needed.
		if (bufferLength <= 55) {
			buffer[bufferLength++] = 128;
			while (bufferLength < 56)
				buffer[bufferLength++] = 0;
		}
		else {
			buffer[bufferLength++] = 128;
			while (bufferLength < 64)
				buffer[bufferLength++] = 0;

			ProcessBlock();

			while (bufferLength < 56)
				buffer[bufferLength++] = 0;
		}

		// The bit length is stored big-endian, high counter first, in the last eight bytes.
		buffer[56] = (byte)(bitCountHigh >> 24);
		buffer[57] = (byte)(bitCountHigh >> 16);
		buffer[58] = (byte)(bitCountHigh >> 8);
		buffer[59] = (byte)bitCountHigh;
		buffer[60] = (byte)(bitCountLow >> 24);
		buffer[61] = (byte)(bitCountLow >> 16);
		buffer[62] = (byte)(bitCountLow >> 8);
		buffer[63] = (byte)bitCountLow;
		ProcessBlock();
	}
}

}
