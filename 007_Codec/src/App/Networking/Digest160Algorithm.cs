/*
 * Computes a 160-bit message digest as a HashAlgorithm. Input arrives through HashCore, which
 * updates a two-part byte counter and stages bytes in a 64-byte buffer. Each full buffer is turned
 * into sixteen little-endian words and passed to Compress, which runs two separate lines of five
 * 16-step rounds and folds both into the five-word state. HashFinal pads the leftover bytes,
 * appends the bit length, compresses once or twice more and writes the state little-endian into a
 * 20-byte result. Initialize must set the state before any data is hashed; the constructor calls
 * it.
 */
using System;
using System.Security.Cryptography;
namespace App.Networking
{
	internal sealed class Digest160Algorithm: HashAlgorithm
	{
		/// <summary>
		/// Number of bytes currently held in buffer, from 0 to 63 between calls; HashCore resets it
		/// to 0 each time a full block is compressed.
		/// </summary>
		private int bufferOffset;
		/// <summary>
		/// Staging area for one 64-byte block; only the first bufferOffset bytes hold pending
		/// input.
		/// </summary>
		private byte[] buffer;
		/// <summary>
		/// Five-word chaining value that Compress updates in place and HashFinal writes out as the
		/// digest.
		/// </summary>
		private uint[] state;
		/// <summary>
		/// Running input length in bytes: SecondValue holds the low 32 bits and FirstValue counts
		/// each wrap past 2^32, so together they give the total for the length field in HashFinal.
		/// </summary>
		private nsoftware.ZenviRio.EditUser.NumericPair byteCount;
		public Digest160Algorithm()
		{
			byteCount = new nsoftware.ZenviRio.EditUser.NumericPair();
			byteCount.FirstValue = 0;
			byteCount.SecondValue = 0L;
			bufferOffset = 0;
			buffer = new byte[64];
			state = new uint[5];
			// 160 bits yields the 20-byte HashValue allocated in HashFinal.
			HashSizeValue = 160;
			try
			{
				Initialize();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Returns an independent hasher with the same counters, pending buffer bytes and state, so
		/// hashing can go on from a shared prefix without disturbing this instance. The arrays are
		/// copied element by element into the new object's own arrays.
		/// </summary>
		public object Duplicate()
		{
			Digest160Algorithm copy = new Digest160Algorithm();
			copy.byteCount.FirstValue = byteCount.FirstValue;
			copy.byteCount.SecondValue = byteCount.SecondValue;
			copy.bufferOffset = bufferOffset;
			for (int i = 0; i < buffer.Length; i++)
			{
				copy.buffer[i] = buffer[i];
			}
			for (int i = 0; i < state.Length; i++)
			{
				copy.state[i] = state[i];
			}
			return copy;
		}
		/// <summary>
		/// Restores the empty-input state: no bytes counted, nothing buffered, and the fixed
		/// starting words loaded into state.
		/// </summary>
		public override void Initialize()
		{
			bufferOffset = 0;
			byteCount.FirstValue = 0;
			byteCount.SecondValue = 0L;
			state[0] = 1732584193u;
			state[1] = 4023233417u;
			state[2] = 2562383102u;
			state[3] = 271733878u;
			state[4] = 3285377520u;
		}
		/// <summary>
		/// Pads and finishes the current block, then emits the state. The leftover byte count is
		/// taken from the low six bits of the byte counter, which matches bufferOffset as long as
		/// every byte went through HashCore.
		/// </summary>
		protected override byte[] HashFinal()
		{
			uint[] block = new uint[16];
			// Packs the leftover bytes into words little-endian: byte i goes into word i/4 at bit
			// position 8*(i%4). Unused words stay zero.
			for (int i = 0; i < ((int)byteCount.SecondValue & 63); i++)
			{
				block[i >> 2] |= (buffer[i] & 255u) << 8 * (i & 3);
			}
			// Sets the top bit of the byte right after the data, a single 0x80 marker. Example:
			// with 3 leftover bytes the marker lands in word 0 at bit 31, the high byte of that
			// word.
			block[(int)byteCount.SecondValue >> 2 & 15] |= 1u << 8 * ((int)byteCount.SecondValue & 3) + 7;
			// Words 14 and 15 must hold the length, so if more than 55 bytes are used (data plus
			// marker would reach byte 56 or beyond) this block is compressed as is and the length
			// goes into a fresh all-zero block.
			if (((int)byteCount.SecondValue & 63) > 55)
			{
				Compress(block);
				block = new uint[16];
			}
			// Bit length is byte count times 8, split over two words. Example: 1000 bytes gives
			// 8000 in word 14 and 0 in word 15.
			block[14] = (uint)((int)byteCount.SecondValue << 3);
			// High word takes the top 3 bits of the low byte count, shifted out by the multiply by
			// 8, plus the wrap count shifted left by 3.
			block[15] = (uint)((uint)byteCount.SecondValue >> 29 | byteCount.FirstValue << 3);
			Compress(block);
			// 160 / 8 = 20 bytes; each of the five state words fills four of them, least
			// significant byte first.
			HashValue = new byte[HashSizeValue / 8];
			StoreUInt32(state[0], HashValue, 0);
			StoreUInt32(state[1], HashValue, 4);
			StoreUInt32(state[2], HashValue, 8);
			StoreUInt32(state[3], HashValue, 12);
			StoreUInt32(state[4], HashValue, 16);
			return HashValue;
		}
		/// <summary>
		/// Adds count bytes from data starting at offset. It updates the length first, then fills
		/// and compresses whole 64-byte blocks, and keeps any remainder in buffer for the next call
		/// or for HashFinal.
		/// </summary>
		protected override void HashCore(byte[] data, int offset, int count)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			// Keeps SecondValue below 2^32 by carrying into FirstValue. Example: SecondValue
			// 4294967290 plus count 10 gives FirstValue + 1 and SecondValue 4294967300 -
			// 4294967296 = 4.
			if (byteCount.SecondValue + count > 4294967295L)
			{
				byteCount.FirstValue = byteCount.FirstValue + 1;
				byteCount.SecondValue = byteCount.SecondValue + count - 4294967295L - 1L;
			}
			else
			{
				byteCount.SecondValue = byteCount.SecondValue + count;
			}
			// Loops while the input can fill the rest of the buffer. A count exactly equal to the
			// free space still compresses a block and leaves count at 0.
			while (count >= buffer.Length - bufferOffset)
			{
				Array.Copy(data, offset, buffer, bufferOffset, buffer.Length - bufferOffset);
				ProcessBuffer();
				// These two lines still read the old bufferOffset, so they advance by exactly the
				// bytes just copied; bufferOffset has to be reset only after them. Example:
				// bufferOffset 10 and count 100 copies 54 bytes, leaving count 46 to be buffered
				// after the loop.
				count -= buffer.Length - bufferOffset;
				offset += buffer.Length - bufferOffset;
				bufferOffset = 0;
			}
			if (count > 0)
			{
				Array.Copy(data, offset, buffer, bufferOffset, count);
				bufferOffset += count;
			}
		}
		/// <summary>
		/// Converts the full 64-byte buffer into sixteen little-endian words and compresses them;
		/// callers refill the buffer afterwards.
		/// </summary>
		private void ProcessBuffer()
		{
			uint[] block = new uint[16];
			int i = 0;
			for (int num = 0; num < buffer.Length / 4; num++, i += 4)
			{
				block[num] = ToUInt32(buffer, i);
			}
			Compress(block);
		}
		/// <summary>
		/// Mixes one 16-word block x into state. The l and r variables are two copies of the state
		/// that run through separate step sequences, each using a different word order, shift
		/// amounts and round helpers. Every step updates one variable and rotates another by 10,
		/// and the five roles move one place each step.
		/// </summary>
		private void Compress(uint[] x)
		{
			uint al = state[0];
			uint bl = state[1];
			uint cl = state[2];
			uint dl = state[3];
			uint el = state[4];
			uint ar = state[0];
			uint br = state[1];
			uint cr = state[2];
			uint dr = state[3];
			uint er = state[4];
			uint[] t;
			t = LeftRound1(al, bl, cl, dl, el, x[0], 11u);
			al = t[0];
			cl = t[1];
			t = LeftRound1(el, al, bl, cl, dl, x[1], 14u);
			el = t[0];
			bl = t[1];
			t = LeftRound1(dl, el, al, bl, cl, x[2], 15u);
			dl = t[0];
			al = t[1];
			t = LeftRound1(cl, dl, el, al, bl, x[3], 12u);
			cl = t[0];
			el = t[1];
			t = LeftRound1(bl, cl, dl, el, al, x[4], 5u);
			bl = t[0];
			dl = t[1];
			t = LeftRound1(al, bl, cl, dl, el, x[5], 8u);
			al = t[0];
			cl = t[1];
			t = LeftRound1(el, al, bl, cl, dl, x[6], 7u);
			el = t[0];
			bl = t[1];
			t = LeftRound1(dl, el, al, bl, cl, x[7], 9u);
			dl = t[0];
			al = t[1];
			t = LeftRound1(cl, dl, el, al, bl, x[8], 11u);
			cl = t[0];
			el = t[1];
			t = LeftRound1(bl, cl, dl, el, al, x[9], 13u);
			bl = t[0];
			dl = t[1];
			t = LeftRound1(al, bl, cl, dl, el, x[10], 14u);
			al = t[0];
			cl = t[1];
			t = LeftRound1(el, al, bl, cl, dl, x[11], 15u);
			el = t[0];
			bl = t[1];
			t = LeftRound1(dl, el, al, bl, cl, x[12], 6u);
			dl = t[0];
			al = t[1];
			t = LeftRound1(cl, dl, el, al, bl, x[13], 7u);
			cl = t[0];
			el = t[1];
			t = LeftRound1(bl, cl, dl, el, al, x[14], 9u);
			bl = t[0];
			dl = t[1];
			t = LeftRound1(al, bl, cl, dl, el, x[15], 8u);
			al = t[0];
			cl = t[1];
			t = LeftRound2(el, al, bl, cl, dl, x[7], 7u);
			el = t[0];
			bl = t[1];
			t = LeftRound2(dl, el, al, bl, cl, x[4], 6u);
			dl = t[0];
			al = t[1];
			t = LeftRound2(cl, dl, el, al, bl, x[13], 8u);
			cl = t[0];
			el = t[1];
			t = LeftRound2(bl, cl, dl, el, al, x[1], 13u);
			bl = t[0];
			dl = t[1];
			t = LeftRound2(al, bl, cl, dl, el, x[10], 11u);
			al = t[0];
			cl = t[1];
			t = LeftRound2(el, al, bl, cl, dl, x[6], 9u);
			el = t[0];
			bl = t[1];
			t = LeftRound2(dl, el, al, bl, cl, x[15], 7u);
			dl = t[0];
			al = t[1];
			t = LeftRound2(cl, dl, el, al, bl, x[3], 15u);
			cl = t[0];
			el = t[1];
			t = LeftRound2(bl, cl, dl, el, al, x[12], 7u);
			bl = t[0];
			dl = t[1];
			t = LeftRound2(al, bl, cl, dl, el, x[0], 12u);
			al = t[0];
			cl = t[1];
			t = LeftRound2(el, al, bl, cl, dl, x[9], 15u);
			el = t[0];
			bl = t[1];
			t = LeftRound2(dl, el, al, bl, cl, x[5], 9u);
			dl = t[0];
			al = t[1];
			t = LeftRound2(cl, dl, el, al, bl, x[2], 11u);
			cl = t[0];
			el = t[1];
			t = LeftRound2(bl, cl, dl, el, al, x[14], 7u);
			bl = t[0];
			dl = t[1];
			t = LeftRound2(al, bl, cl, dl, el, x[11], 13u);
			al = t[0];
			cl = t[1];
			t = LeftRound2(el, al, bl, cl, dl, x[8], 12u);
			el = t[0];
			bl = t[1];
			t = LeftRound3(dl, el, al, bl, cl, x[3], 11u);
			dl = t[0];
			al = t[1];
			t = LeftRound3(cl, dl, el, al, bl, x[10], 13u);
			cl = t[0];
			el = t[1];
			t = LeftRound3(bl, cl, dl, el, al, x[14], 6u);
			bl = t[0];
			dl = t[1];
			t = LeftRound3(al, bl, cl, dl, el, x[4], 7u);
			al = t[0];
			cl = t[1];
			t = LeftRound3(el, al, bl, cl, dl, x[9], 14u);
			el = t[0];
			bl = t[1];
			t = LeftRound3(dl, el, al, bl, cl, x[15], 9u);
			dl = t[0];
			al = t[1];
			t = LeftRound3(cl, dl, el, al, bl, x[8], 13u);
			cl = t[0];
			el = t[1];
			t = LeftRound3(bl, cl, dl, el, al, x[1], 15u);
			bl = t[0];
			dl = t[1];
			t = LeftRound3(al, bl, cl, dl, el, x[2], 14u);
			al = t[0];
			cl = t[1];
			t = LeftRound3(el, al, bl, cl, dl, x[7], 8u);
			el = t[0];
			bl = t[1];
			t = LeftRound3(dl, el, al, bl, cl, x[0], 13u);
			dl = t[0];
			al = t[1];
			t = LeftRound3(cl, dl, el, al, bl, x[6], 6u);
			cl = t[0];
			el = t[1];
			t = LeftRound3(bl, cl, dl, el, al, x[13], 5u);
			bl = t[0];
			dl = t[1];
			t = LeftRound3(al, bl, cl, dl, el, x[11], 12u);
			al = t[0];
			cl = t[1];
			t = LeftRound3(el, al, bl, cl, dl, x[5], 7u);
			el = t[0];
			bl = t[1];
			t = LeftRound3(dl, el, al, bl, cl, x[12], 5u);
			dl = t[0];
			al = t[1];
			t = LeftRound4(cl, dl, el, al, bl, x[1], 11u);
			cl = t[0];
			el = t[1];
			t = LeftRound4(bl, cl, dl, el, al, x[9], 12u);
			bl = t[0];
			dl = t[1];
			t = LeftRound4(al, bl, cl, dl, el, x[11], 14u);
			al = t[0];
			cl = t[1];
			t = LeftRound4(el, al, bl, cl, dl, x[10], 15u);
			el = t[0];
			bl = t[1];
			t = LeftRound4(dl, el, al, bl, cl, x[0], 14u);
			dl = t[0];
			al = t[1];
			t = LeftRound4(cl, dl, el, al, bl, x[8], 15u);
			cl = t[0];
			el = t[1];
			t = LeftRound4(bl, cl, dl, el, al, x[12], 9u);
			bl = t[0];
			dl = t[1];
			t = LeftRound4(al, bl, cl, dl, el, x[4], 8u);
			al = t[0];
			cl = t[1];
			t = LeftRound4(el, al, bl, cl, dl, x[13], 9u);
			el = t[0];
			bl = t[1];
			t = LeftRound4(dl, el, al, bl, cl, x[3], 14u);
			dl = t[0];
			al = t[1];
			t = LeftRound4(cl, dl, el, al, bl, x[7], 5u);
			cl = t[0];
			el = t[1];
			t = LeftRound4(bl, cl, dl, el, al, x[15], 6u);
			bl = t[0];
			dl = t[1];
			t = LeftRound4(al, bl, cl, dl, el, x[14], 8u);
			al = t[0];
			cl = t[1];
			t = LeftRound4(el, al, bl, cl, dl, x[5], 6u);
			el = t[0];
			bl = t[1];
			t = LeftRound4(dl, el, al, bl, cl, x[6], 5u);
			dl = t[0];
			al = t[1];
			t = LeftRound4(cl, dl, el, al, bl, x[2], 12u);
			cl = t[0];
			el = t[1];
			t = LeftRound5(bl, cl, dl, el, al, x[4], 9u);
			bl = t[0];
			dl = t[1];
			t = LeftRound5(al, bl, cl, dl, el, x[0], 15u);
			al = t[0];
			cl = t[1];
			t = LeftRound5(el, al, bl, cl, dl, x[5], 5u);
			el = t[0];
			bl = t[1];
			t = LeftRound5(dl, el, al, bl, cl, x[9], 11u);
			dl = t[0];
			al = t[1];
			t = LeftRound5(cl, dl, el, al, bl, x[7], 6u);
			cl = t[0];
			el = t[1];
			t = LeftRound5(bl, cl, dl, el, al, x[12], 8u);
			bl = t[0];
			dl = t[1];
			t = LeftRound5(al, bl, cl, dl, el, x[2], 13u);
			al = t[0];
			cl = t[1];
			t = LeftRound5(el, al, bl, cl, dl, x[10], 12u);
			el = t[0];
			bl = t[1];
			t = LeftRound5(dl, el, al, bl, cl, x[14], 5u);
			dl = t[0];
			al = t[1];
			t = LeftRound5(cl, dl, el, al, bl, x[1], 12u);
			cl = t[0];
			el = t[1];
			t = LeftRound5(bl, cl, dl, el, al, x[3], 13u);
			bl = t[0];
			dl = t[1];
			t = LeftRound5(al, bl, cl, dl, el, x[8], 14u);
			al = t[0];
			cl = t[1];
			t = LeftRound5(el, al, bl, cl, dl, x[11], 11u);
			el = t[0];
			bl = t[1];
			t = LeftRound5(dl, el, al, bl, cl, x[6], 8u);
			dl = t[0];
			al = t[1];
			t = LeftRound5(cl, dl, el, al, bl, x[15], 5u);
			cl = t[0];
			el = t[1];
			t = LeftRound5(bl, cl, dl, el, al, x[13], 6u);
			bl = t[0];
			dl = t[1];
			t = RightRound1(ar, br, cr, dr, er, x[5], 8u);
			ar = t[0];
			cr = t[1];
			t = RightRound1(er, ar, br, cr, dr, x[14], 9u);
			er = t[0];
			br = t[1];
			t = RightRound1(dr, er, ar, br, cr, x[7], 9u);
			dr = t[0];
			ar = t[1];
			t = RightRound1(cr, dr, er, ar, br, x[0], 11u);
			cr = t[0];
			er = t[1];
			t = RightRound1(br, cr, dr, er, ar, x[9], 13u);
			br = t[0];
			dr = t[1];
			t = RightRound1(ar, br, cr, dr, er, x[2], 15u);
			ar = t[0];
			cr = t[1];
			t = RightRound1(er, ar, br, cr, dr, x[11], 15u);
			er = t[0];
			br = t[1];
			t = RightRound1(dr, er, ar, br, cr, x[4], 5u);
			dr = t[0];
			ar = t[1];
			t = RightRound1(cr, dr, er, ar, br, x[13], 7u);
			cr = t[0];
			er = t[1];
			t = RightRound1(br, cr, dr, er, ar, x[6], 7u);
			br = t[0];
			dr = t[1];
			t = RightRound1(ar, br, cr, dr, er, x[15], 8u);
			ar = t[0];
			cr = t[1];
			t = RightRound1(er, ar, br, cr, dr, x[8], 11u);
			er = t[0];
			br = t[1];
			t = RightRound1(dr, er, ar, br, cr, x[1], 14u);
			dr = t[0];
			ar = t[1];
			t = RightRound1(cr, dr, er, ar, br, x[10], 14u);
			cr = t[0];
			er = t[1];
			t = RightRound1(br, cr, dr, er, ar, x[3], 12u);
			br = t[0];
			dr = t[1];
			t = RightRound1(ar, br, cr, dr, er, x[12], 6u);
			ar = t[0];
			cr = t[1];
			t = RightRound2(er, ar, br, cr, dr, x[6], 9u);
			er = t[0];
			br = t[1];
			t = RightRound2(dr, er, ar, br, cr, x[11], 13u);
			dr = t[0];
			ar = t[1];
			t = RightRound2(cr, dr, er, ar, br, x[3], 15u);
			cr = t[0];
			er = t[1];
			t = RightRound2(br, cr, dr, er, ar, x[7], 7u);
			br = t[0];
			dr = t[1];
			t = RightRound2(ar, br, cr, dr, er, x[0], 12u);
			ar = t[0];
			cr = t[1];
			t = RightRound2(er, ar, br, cr, dr, x[13], 8u);
			er = t[0];
			br = t[1];
			t = RightRound2(dr, er, ar, br, cr, x[5], 9u);
			dr = t[0];
			ar = t[1];
			t = RightRound2(cr, dr, er, ar, br, x[10], 11u);
			cr = t[0];
			er = t[1];
			t = RightRound2(br, cr, dr, er, ar, x[14], 7u);
			br = t[0];
			dr = t[1];
			t = RightRound2(ar, br, cr, dr, er, x[15], 7u);
			ar = t[0];
			cr = t[1];
			t = RightRound2(er, ar, br, cr, dr, x[8], 12u);
			er = t[0];
			br = t[1];
			t = RightRound2(dr, er, ar, br, cr, x[12], 7u);
			dr = t[0];
			ar = t[1];
			t = RightRound2(cr, dr, er, ar, br, x[4], 6u);
			cr = t[0];
			er = t[1];
			t = RightRound2(br, cr, dr, er, ar, x[9], 15u);
			br = t[0];
			dr = t[1];
			t = RightRound2(ar, br, cr, dr, er, x[1], 13u);
			ar = t[0];
			cr = t[1];
			t = RightRound2(er, ar, br, cr, dr, x[2], 11u);
			er = t[0];
			br = t[1];
			t = RightRound3(dr, er, ar, br, cr, x[15], 9u);
			dr = t[0];
			ar = t[1];
			t = RightRound3(cr, dr, er, ar, br, x[5], 7u);
			cr = t[0];
			er = t[1];
			t = RightRound3(br, cr, dr, er, ar, x[1], 15u);
			br = t[0];
			dr = t[1];
			t = RightRound3(ar, br, cr, dr, er, x[3], 11u);
			ar = t[0];
			cr = t[1];
			t = RightRound3(er, ar, br, cr, dr, x[7], 8u);
			er = t[0];
			br = t[1];
			t = RightRound3(dr, er, ar, br, cr, x[14], 6u);
			dr = t[0];
			ar = t[1];
			t = RightRound3(cr, dr, er, ar, br, x[6], 6u);
			cr = t[0];
			er = t[1];
			t = RightRound3(br, cr, dr, er, ar, x[9], 14u);
			br = t[0];
			dr = t[1];
			t = RightRound3(ar, br, cr, dr, er, x[11], 12u);
			ar = t[0];
			cr = t[1];
			t = RightRound3(er, ar, br, cr, dr, x[8], 13u);
			er = t[0];
			br = t[1];
			t = RightRound3(dr, er, ar, br, cr, x[12], 5u);
			dr = t[0];
			ar = t[1];
			t = RightRound3(cr, dr, er, ar, br, x[2], 14u);
			cr = t[0];
			er = t[1];
			t = RightRound3(br, cr, dr, er, ar, x[10], 13u);
			br = t[0];
			dr = t[1];
			t = RightRound3(ar, br, cr, dr, er, x[0], 13u);
			ar = t[0];
			cr = t[1];
			t = RightRound3(er, ar, br, cr, dr, x[4], 7u);
			er = t[0];
			br = t[1];
			t = RightRound3(dr, er, ar, br, cr, x[13], 5u);
			dr = t[0];
			ar = t[1];
			t = RightRound4(cr, dr, er, ar, br, x[8], 15u);
			cr = t[0];
			er = t[1];
			t = RightRound4(br, cr, dr, er, ar, x[6], 5u);
			br = t[0];
			dr = t[1];
			t = RightRound4(ar, br, cr, dr, er, x[4], 8u);
			ar = t[0];
			cr = t[1];
			t = RightRound4(er, ar, br, cr, dr, x[1], 11u);
			er = t[0];
			br = t[1];
			t = RightRound4(dr, er, ar, br, cr, x[3], 14u);
			dr = t[0];
			ar = t[1];
			t = RightRound4(cr, dr, er, ar, br, x[11], 14u);
			cr = t[0];
			er = t[1];
			t = RightRound4(br, cr, dr, er, ar, x[15], 6u);
			br = t[0];
			dr = t[1];
			t = RightRound4(ar, br, cr, dr, er, x[0], 14u);
			ar = t[0];
			cr = t[1];
			t = RightRound4(er, ar, br, cr, dr, x[5], 6u);
			er = t[0];
			br = t[1];
			t = RightRound4(dr, er, ar, br, cr, x[12], 9u);
			dr = t[0];
			ar = t[1];
			t = RightRound4(cr, dr, er, ar, br, x[2], 12u);
			cr = t[0];
			er = t[1];
			t = RightRound4(br, cr, dr, er, ar, x[13], 9u);
			br = t[0];
			dr = t[1];
			t = RightRound4(ar, br, cr, dr, er, x[9], 12u);
			ar = t[0];
			cr = t[1];
			t = RightRound4(er, ar, br, cr, dr, x[7], 5u);
			er = t[0];
			br = t[1];
			t = RightRound4(dr, er, ar, br, cr, x[10], 15u);
			dr = t[0];
			ar = t[1];
			t = RightRound4(cr, dr, er, ar, br, x[14], 8u);
			cr = t[0];
			er = t[1];
			t = RightRound5(br, cr, dr, er, ar, x[12], 8u);
			br = t[0];
			dr = t[1];
			t = RightRound5(ar, br, cr, dr, er, x[15], 5u);
			ar = t[0];
			cr = t[1];
			t = RightRound5(er, ar, br, cr, dr, x[10], 12u);
			er = t[0];
			br = t[1];
			t = RightRound5(dr, er, ar, br, cr, x[4], 9u);
			dr = t[0];
			ar = t[1];
			t = RightRound5(cr, dr, er, ar, br, x[1], 12u);
			cr = t[0];
			er = t[1];
			t = RightRound5(br, cr, dr, er, ar, x[5], 5u);
			br = t[0];
			dr = t[1];
			t = RightRound5(ar, br, cr, dr, er, x[8], 14u);
			ar = t[0];
			cr = t[1];
			t = RightRound5(er, ar, br, cr, dr, x[7], 6u);
			er = t[0];
			br = t[1];
			t = RightRound5(dr, er, ar, br, cr, x[6], 8u);
			dr = t[0];
			ar = t[1];
			t = RightRound5(cr, dr, er, ar, br, x[2], 13u);
			cr = t[0];
			er = t[1];
			t = RightRound5(br, cr, dr, er, ar, x[13], 6u);
			br = t[0];
			dr = t[1];
			t = RightRound5(ar, br, cr, dr, er, x[14], 5u);
			ar = t[0];
			cr = t[1];
			t = RightRound5(er, ar, br, cr, dr, x[0], 15u);
			er = t[0];
			br = t[1];
			t = RightRound5(dr, er, ar, br, cr, x[3], 13u);
			dr = t[0];
			ar = t[1];
			t = RightRound5(cr, dr, er, ar, br, x[9], 11u);
			cr = t[0];
			er = t[1];
			t = RightRound5(br, cr, dr, er, ar, x[11], 11u);
			br = t[0];
			dr = t[1];
			// Combines both lines with the old state in a rotated pattern. dr temporarily holds
			// the new state[0], and state[0] is read on the line before it is overwritten, so this
			// order of assignments must stay as is.
			dr += cl + state[1];
			state[1] = state[2] + dl + er;
			state[2] = state[3] + el + ar;
			state[3] = state[4] + al + br;
			state[4] = state[0] + bl + cr;
			state[0] = dr;
		}
		/// <summary>
		/// Reads four bytes at e as a little-endian word. Example: bytes 01 02 03 04 give
		/// 0x04030201.
		/// </summary>
		private static uint ToUInt32(byte[] b, int e)
		{
			return (uint)b[e + 3] << 24 & 4278190080u | (uint)b[e + 2] << 16 & 16711680u | (uint)b[e + 1] << 8 & 65280u | b[e] & 255u;
		}
		/// <summary>
		/// Writes b into e at f least significant byte first, the reverse of ToUInt32.
		/// </summary>
		private static void StoreUInt32(uint b, byte[] e, int f)
		{
			e[f + 3] = (byte)(b >> 24 & 255u);
			e[f + 2] = (byte)(b >> 16 & 255u);
			e[f + 1] = (byte)(b >> 8 & 255u);
			e[f] = (byte)(b & 255u);
		}
		/// <summary>
		/// Circular left shift of b by e bits; the shift amounts used here are between 5 and 15.
		/// </summary>
		private static uint RotateLeft(uint b, uint e)
		{
			return b << (int)e | b >> 32 - (int)e;
		}
		/// <summary>
		/// Bitwise parity of the three inputs; the first left round and the last right round use
		/// it.
		/// </summary>
		private static uint F1(uint b, uint e, uint f)
		{
			return b ^ e ^ f;
		}
		/// <summary>
		/// Bitwise select: each result bit comes from e where b is 1 and from f where b is 0.
		/// </summary>
		private static uint F2(uint b, uint e, uint f)
		{
			return (b & e) | (~b & f);
		}
		/// <summary>
		/// OR of b with the complement of e, then XOR with f.
		/// </summary>
		private static uint F3(uint b, uint e, uint f)
		{
			return (b | ~e) ^ f;
		}
		/// <summary>
		/// Bitwise select driven by f: bits of b where f is 1, bits of e where f is 0.
		/// </summary>
		private static uint F4(uint b, uint e, uint f)
		{
			return (b & f) | (e & ~f);
		}
		/// <summary>
		/// XOR of b with (e OR NOT f), used by the last left round and the first right round.
		/// </summary>
		private static uint F5(uint b, uint e, uint f)
		{
			return b ^ (e | ~f);
		}
		/// <summary>
		/// One step: b gains F1 of the next three words plus the message word i, is rotated by j
		/// and gets h added. The step returns the new b and f rotated by 10, which the caller
		/// writes back into the matching two variables.
		/// </summary>
		private static uint[] LeftRound1(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F1(e, f, g) + i;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Same step shape as LeftRound1 but with F2 and an added round constant.
		/// </summary>
		private static uint[] LeftRound2(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F2(e, f, g) + i + 1518500249u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Same step shape with F3 and this round's constant.
		/// </summary>
		private static uint[] LeftRound3(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F3(e, f, g) + i + 1859775393u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Same step shape with F4 and this round's constant.
		/// </summary>
		private static uint[] LeftRound4(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F4(e, f, g) + i + 2400959708u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Same step shape with F5 and this round's constant.
		/// </summary>
		private static uint[] LeftRound5(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F5(e, f, g) + i + 2840853838u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// The right line uses the functions in reverse order, so its last round uses F1 with no
		/// added constant, the same arithmetic as LeftRound1.
		/// </summary>
		private static uint[] RightRound5(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F1(e, f, g) + i;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Right-line step with F2 and its own constant.
		/// </summary>
		private static uint[] RightRound4(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F2(e, f, g) + i + 2053994217u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Right-line step with F3 and its own constant.
		/// </summary>
		private static uint[] RightRound3(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F3(e, f, g) + i + 1836072691u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// Right-line step with F4 and its own constant.
		/// </summary>
		private static uint[] RightRound2(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F4(e, f, g) + i + 1548603684u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
		/// <summary>
		/// First right-line round: F5 with its own constant, so the two lines differ from the very
		/// first step.
		/// </summary>
		private static uint[] RightRound1(uint b, uint e, uint f, uint g, uint h, uint i, uint j)
		{
			b += Digest160Algorithm.F5(e, f, g) + i + 1352829926u;
			b = Digest160Algorithm.RotateLeft(b, j) + h;
			f = Digest160Algorithm.RotateLeft(f, 10u);
			return new uint[]
			{
				b,
				f
			};
		}
	}
}
