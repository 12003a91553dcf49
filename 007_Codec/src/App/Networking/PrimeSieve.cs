/*
 * Keeps a bit array in which bit j stands for the odd offset 2j + 1 and a set bit marks a rejected
 * offset. The static SmallSieve, 9600 bits long, marks odd composites. The other constructor walks
 * SmallSieve's clear bits as odd primes and marks every ms-th bit from an index computed from
 * start. FindProbablePrime then tests only the offsets still clear.
 */
using System;

namespace App.Networking
{
	/// <remarks>Probabilistic prime generation using Sieve of Eratosthenes.</remarks>
	internal sealed class PrimeSieve
	{
		private long[] bits;
		private int size;

		private PrimeSieve()
		{
			// 150 longs hold the 9600 bits. Index 0, the number 1, is marked before sieving
			// starts.
			size = 9600;
			bits = new long[WordIndex(size - 1) + 1];

			SetBit(0);

			int p0 = 1, p1 = 3;
			do
			{
				// For the prime p1 at index p0, marking starts at index p0 + p1, which is the
				// number 3*p1. It steps p1 bits, i.e. 2*p1 in value. For 3 this marks 9, 15, 21
				// and so on.
				MarkMultiples(size, p0 + p1, p1);
				p0 = FindNextClear(size, p0 + 1);
				p1 = 2 * p0 + 1;
			}
			while (p0 > 0 && p1 < size);
		}

		internal PrimeSieve(BigNumber start, int length)
		{
			bits = new long[WordIndex(length - 1) + 1];
			size = length;

			int bt = 0;
			// Index 0 is set, so the first clear index is 1 and the first ms is 3.
			int p = SmallSieve.FindNextClear(SmallSieve.size, bt);
			int ms = (p << 1) + 1;
			Lb dividend = new Lb();
			Lb quotient = new Lb();
			int ns;
			do
			{
				dividend.L(start.re);
				dividend.s(ms, quotient);
				ns = dividend.m[dividend.ry];
				ns = ms - ns;

				// Adjust parity
				if ((ns & 1) == 0)
				{
					// Adding the odd ms makes an even ns odd, because only odd offsets have bits;
					// for example, ms 3 and ns 2 become 5.
					ns += ms;
				}

				// (ns - 1) >> 1 is the bit whose offset is ns, and stepping ms bits advances the
				// offset by 2*ms. For example, ns 5 and ms 3 mark offsets 5, 11 and 17.
				MarkMultiples(length, (ns - 1) >> 1, ms);
				p = SmallSieve.FindNextClear(SmallSieve.size, p + 1);
				ms = (p << 1) + 1;
			}
			while (p > 0);
		}

		private static int WordIndex(int index)
		{
			return (int)((uint)index >> 6);
		}

		private static long BitMask(int index)
		{
			// C# masks a long shift count to its low 6 bits, so this is the bit at index % 64
			// within the word that WordIndex picks.
			return 1L << index;
		}

		private bool IsSet(int index)
		{
			int num = WordIndex(index);
			return (bits[num] & BitMask(index)) != 0;
		}

		private void SetBit(int index)
		{
			int num = WordIndex(index);
			bits[num] |= BitMask(index);
		}

		/// <summary>
		/// Returns -1 when from is at or past limit, or when the scan reaches limit - 1 while bits
		/// are still set. Index limit - 1 itself is never returned.
		/// </summary>
		private int FindNextClear(int limit, int from)
		{
			if (from >= limit)
			{
				return -1;
			}

			int current = from;
			while (IsSet(current))
			{
				current++;
				if (current >= limit - 1)
				{
					return -1;
				}
			}

			return current;
		}

		private void MarkMultiples(int limit, int from, int step)
		{
			while (from < limit)
			{
				SetBit(from);
				from += step;
			}
		}

		/// <summary>
		/// Scans words from low to high. ~bits turns clear bits into ones, and offset tracks 2j + 1
		/// for the current bit. Returns the first candidate whose f(certainty, random) is true, or
		/// null if none is.
		/// </summary>
		internal BigNumber FindProbablePrime(BigNumber start, int certainty, Random random)
		{
			int offset = 1;

			for (int i = 0; i < bits.Length; i++)
			{
				long num = ~bits[i];
				for (int j = 0; j < 64; j++)
				{
					if ((num & 1) == 1)
					{
						BigNumber candidate = start.F(BigNumber.w(offset)) as BigNumber;
						if (candidate.f(certainty, random))
						{
							return candidate;
						}
					}

					num = (long)((ulong)num >> 1);
					offset += 2;
				}
			}

			return null;
		}

		private static PrimeSieve SmallSieve = new PrimeSieve();
	}
}
