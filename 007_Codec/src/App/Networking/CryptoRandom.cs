/*
 * A Random subclass that gets its bytes from the generator returned by
 * CryptoHelpers.TryCreateRandomGenerator. Next and NextDouble fill the shared 4-byte buffer
 * state.U through NextBytes and then convert it. Next(int) and Next(int, int) build on NextDouble,
 * so each call overwrites the bytes the previous call read.
 */
using System;

namespace App.Networking
{
	internal sealed class CryptoRandom : Random
	{
		public override int Next()
		{
			this.NextBytes(this.state.U);
			int num = BitConverter.ToInt32(this.state.U, 0);
			// Clearing the sign bit maps the four bytes to 0..int.MaxValue; bytes that read as -1
			// give 2147483647.
			return (int)((uint)num & 0x7FFFFFFFu);
		}

		public override int Next(int maxValue)
		{
			if (maxValue < 0)
			{
				throw new ArgumentOutOfRangeException("maxValue");
			}

			return this.Next(0, maxValue);
		}

		public override int Next(int minValue, int maxValue)
		{
			if (minValue > maxValue)
			{
				throw new ArgumentOutOfRangeException("minValue is greater than maxValue.");
			}

			// Rounds min + d*(max-min) - 0.5 away from zero, then clamps the result to [minValue,
			// maxValue]. Example with min 0 and max 10: d = 0 gives -0.5, which rounds to -1 and
			// clamps to 0. Equal bounds return minValue.
			return (int)Math.Min(Math.Max(Math.Round(minValue + this.NextDouble() * (maxValue - minValue) - 0.5, 0, MidpointRounding.AwayFromZero), minValue), maxValue);
		}

		public override void NextBytes(byte[] buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentOutOfRangeException("buffer");
			}

			this.state.c.GetBytes(buffer);
		}

		public override double NextDouble()
		{
			this.NextBytes(this.state.U);
			uint num = BitConverter.ToUInt32(this.state.U, 0);
			// Dividing by 2^32 gives a value in [0, 1); 0x80000000 yields 0.5.
			return num / 4294967296.0;
		}

		private AesState.b state;

		public CryptoRandom()
		{
			this.state = new AesState.b();
			this.state.c = CryptoHelpers.TryCreateRandomGenerator("RNG") ;
			this.state.U = new byte[4];
		}
	}
}
