using System;

namespace App.Networking
{
	/// <summary>
	/// The state of one AES-GCM operation (AesGcmAlgorithm's transforms): h/K the AES encryption
	/// schedule and rounds, Q the phase (2 once payload has been run), V the last tag.
	/// </summary>
	internal partial class AesState
	{
		internal uint[] h;
		internal int K;
		internal int Q;
		internal byte[] V;
		internal byte[] HashKey = new byte[16];
		internal byte[] Counter0 = new byte[16];
		internal byte[] Counter = new byte[16];
		internal byte[] Hash = new byte[16];
		internal byte[] KeyStream = new byte[16];
		internal int KeyStreamUsed = 16;
		internal byte[] Pending = new byte[16];
		internal int PendingCount;
		internal long AadLength;
		internal long DataLength;
	}

	/// <summary>The GCM mode (NIST SP 800-38D) over the AES block function of AesCore.</summary>
	internal sealed class GcmEngine
	{
		/// <summary>Resets the state: the hash key H = E(K, 0^128), no IV, no data.</summary>
		internal static void c(AesState s)
		{
			s.HashKey = new byte[16];
			AesCore.EncryptBlock(s.HashKey, s.h, s.K);
			s.Hash = new byte[16];
			s.KeyStreamUsed = 16;
			s.PendingCount = 0;
			s.AadLength = 0;
			s.DataLength = 0;
			s.Q = 0;
		}

		/// <summary>Sets the IV: J0 = IV || 0^31 1 for 96-bit IVs, else GHASH(IV padded || len).</summary>
		internal static void O(AesState s, byte[] iv)
		{
			byte[] j0 = new byte[16];
			if (iv.Length == 12)
			{
				Array.Copy(iv, j0, 12);
				j0[15] = 1;
			}
			else
			{
				byte[] y = new byte[16];
				for (int i = 0; i < iv.Length; i += 16)
				{
					byte[] block = new byte[16];
					Array.Copy(iv, i, block, 0, Math.Min(16, iv.Length - i));
					Xor(y, block);
					y = Multiply(y, s.HashKey);
				}
				byte[] lengths = new byte[16];
				PutLong(lengths, 8, (long)iv.Length * 8);
				Xor(y, lengths);
				j0 = Multiply(y, s.HashKey);
			}
			s.Counter0 = j0;
			s.Counter = (byte[])j0.Clone();
			s.Q = 1;
		}

		/// <summary>Hashes the associated data (before any payload).</summary>
		internal static void W(AesState s, byte[] aad)
		{
			if (aad == null) return;
			for (int i = 0; i < aad.Length; i += 16)
			{
				byte[] block = new byte[16];
				Array.Copy(aad, i, block, 0, Math.Min(16, aad.Length - i));
				Xor(s.Hash, block);
				s.Hash = Multiply(s.Hash, s.HashKey);
			}
			s.AadLength += aad.Length;
		}

		/// <summary>Runs payload: encrypting, plain → cipher; decrypting, cipher → plain. The hash always takes the cipher text.</summary>
		internal static void x(AesState s, byte[] plain, byte[] cipher, bool encrypt)
		{
			byte[] input = encrypt ? plain : cipher;
			byte[] output = encrypt ? cipher : plain;
			for (int i = 0; i < input.Length; i++)
			{
				if (s.KeyStreamUsed == 16)
				{
					Increment(s.Counter);
					s.KeyStream = (byte[])s.Counter.Clone();
					AesCore.EncryptBlock(s.KeyStream, s.h, s.K);
					s.KeyStreamUsed = 0;
				}
				output[i] = (byte)(input[i] ^ s.KeyStream[s.KeyStreamUsed++]);
				s.Pending[s.PendingCount++] = encrypt ? output[i] : input[i];
				if (s.PendingCount == 16)
				{
					Xor(s.Hash, s.Pending);
					s.Hash = Multiply(s.Hash, s.HashKey);
					s.PendingCount = 0;
				}
			}
			s.DataLength += input.Length;
			s.Q = 2;
		}

		/// <summary>Finishes the hash and writes the tag (cut to tag.Length bytes).</summary>
		internal static void d(AesState s, byte[] tag)
		{
			if (s.PendingCount > 0)
			{
				byte[] block = new byte[16];
				Array.Copy(s.Pending, block, s.PendingCount);
				Xor(s.Hash, block);
				s.Hash = Multiply(s.Hash, s.HashKey);
				s.PendingCount = 0;
			}
			byte[] lengths = new byte[16];
			PutLong(lengths, 0, s.AadLength * 8);
			PutLong(lengths, 8, s.DataLength * 8);
			Xor(s.Hash, lengths);
			s.Hash = Multiply(s.Hash, s.HashKey);
			byte[] full = (byte[])s.Counter0.Clone();
			AesCore.EncryptBlock(full, s.h, s.K);
			Xor(full, s.Hash);
			Array.Copy(full, tag, Math.Min(tag.Length, 16));
			s.Q = 0;
		}

		private static void Xor(byte[] a, byte[] b)
		{
			for (int i = 0; i < 16; i++) a[i] ^= b[i];
		}

		private static void Increment(byte[] counter)
		{
			for (int i = 15; i >= 12; i--)
			{
				if (++counter[i] != 0) break;
			}
		}

		private static void PutLong(byte[] buffer, int offset, long value)
		{
			for (int i = 7; i >= 0; i--) { buffer[offset + i] = (byte)value; value >>= 8; }
		}

		private static byte[] Multiply(byte[] x, byte[] y)
		{
			byte[] z = new byte[16];
			byte[] v = (byte[])y.Clone();
			for (int i = 0; i < 128; i++)
			{
				if ((x[i >> 3] & (0x80 >> (i & 7))) != 0) Xor(z, v);
				bool low = (v[15] & 1) != 0;
				for (int j = 15; j > 0; j--) v[j] = (byte)((v[j] >> 1) | (v[j - 1] << 7));
				v[0] >>= 1;
				if (low) v[0] ^= 0xE1;
			}
			return z;
		}
	}
}
