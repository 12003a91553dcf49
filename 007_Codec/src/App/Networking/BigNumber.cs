using System;
using System.Globalization;
using System.Numerics;

namespace App.Networking
{
	/// <summary>
	/// The library's immutable big integer, in the instance form its callers use
	/// (new BigNumber(1, magnitude), ModPow = ModPow, Times = Multiply, Modulo = Mod, Plus = Add, Minus = Subtract,
	/// ModInverse = ModInverse, CommonDivisor = Gcd, ToBigEndianBytes = ToByteArray, BitSize = BitLength, Sign = sign, CompareWith = CompareTo,
	/// ToRadixString = ToString(radix)). The arithmetic is System.Numerics.BigInteger's.
	/// </summary>
	internal sealed class BigNumber : IComparable
	{
		private readonly BigInteger value;

		public static readonly BigNumber Zero = new BigNumber(BigInteger.Zero);
		public static readonly BigNumber rl = new BigNumber(BigInteger.One);
		public static readonly BigNumber One = rl;

		private BigNumber(BigInteger value) { this.value = value; }

		/// <summary>Sign (-1, 0, 1) and big-endian magnitude.</summary>
		public BigNumber(int sign, byte[] magnitude)
		{
			byte[] le = new byte[magnitude.Length + 1];
			for (int i = 0; i < magnitude.Length; i++) le[i] = magnitude[magnitude.Length - 1 - i];
			value = new BigInteger(le);
			if (sign < 0) value = -value;
			else if (sign == 0 && !value.IsZero) throw new FormatException("Zero sign with a non-zero magnitude.");
		}

		/// <summary>Big-endian two's complement.</summary>
		public BigNumber(byte[] twosComplement)
		{
			byte[] le = (byte[])twosComplement.Clone();
			Array.Reverse(le);
			value = new BigInteger(le);
		}

		public BigNumber(string text) : this(text, 10) { }

		public BigNumber(string text, int radix)
		{
			if (radix == 16)
				value = BigInteger.Parse("0" + text, NumberStyles.HexNumber);
			else if (radix == 10)
				value = BigInteger.Parse(text, CultureInfo.InvariantCulture);
			else
			{
				BigInteger v = BigInteger.Zero;
				foreach (char ch in text) v = v * radix + Convert.ToInt32(ch.ToString(), radix);
				value = v;
			}
		}

		/// <summary>A uniformly random value of up to the given number of bits.</summary>
		public BigNumber(int bits, Random random)
		{
			byte[] bytes = new byte[(bits + 7) / 8];
			random.NextBytes(bytes);
			if (bytes.Length > 0) bytes[0] &= (byte)(0xFF >> (bytes.Length * 8 - bits));
			value = new BigNumber(1, bytes).value;
		}

		/// <summary>A probable prime of exactly the given number of bits.</summary>
		public BigNumber(int bits, int certainty, Random random)
		{
			BigNumber candidate;
			do
			{
				candidate = new BigNumber(bits, random);
				candidate = new BigNumber(candidate.value | BigInteger.One << (bits - 1) | BigInteger.One);
			}
			while (!candidate.PassesMillerRabin(certainty, random));
			value = candidate.value;
		}

		public static BigNumber FromLong(long v) { return new BigNumber(new BigInteger(v)); }
		public static BigNumber FromInt(int v) { return new BigNumber(new BigInteger(v)); }

		public BigNumber Plus(BigNumber other) { return new BigNumber(value + other.value); }
		public BigNumber Add(BigNumber other) { return Plus(other); }
		public BigNumber Minus(BigNumber other) { return new BigNumber(value - other.value); }
		public BigNumber Subtract(BigNumber other) { return Minus(other); }
		public BigNumber Times(BigNumber other) { return new BigNumber(value * other.value); }
		public BigNumber Multiply(BigNumber other) { return Times(other); }

		/// <summary>The non-negative remainder.</summary>
		public BigNumber Modulo(BigNumber modulus)
		{
			BigInteger r = BigInteger.Remainder(value, modulus.value);
			return new BigNumber(r.Sign < 0 ? r + modulus.value : r);
		}
		public BigNumber Mod(BigNumber modulus) { return Modulo(modulus); }

		public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
		{
			if (exponent.value.Sign < 0) return ModInverse(modulus).ModPow(new BigNumber(-exponent.value), modulus);
			return new BigNumber(BigInteger.ModPow(Modulo(modulus).value, exponent.value, modulus.value));
		}

		/// <summary>The inverse modulo m, by the extended Euclidean algorithm.</summary>
		public BigNumber ModInverse(BigNumber m)
		{
			BigInteger a = Modulo(m).value, b = m.value, x0 = BigInteger.One, x1 = BigInteger.Zero;
			while (!b.IsZero)
			{
				BigInteger q = BigInteger.DivRem(a, b, out BigInteger r);
				a = b; b = r;
				BigInteger t = x0 - q * x1; x0 = x1; x1 = t;
			}
			if (!a.IsOne) throw new ArithmeticException("BigNumber not invertible.");
			return new BigNumber(x0).Modulo(m);
		}

		public BigNumber CommonDivisor(BigNumber other) { return new BigNumber(BigInteger.GreatestCommonDivisor(value, other.value)); }
		public BigNumber Gcd(BigNumber other) { return CommonDivisor(other); }

		public int BitSize()
		{
			BigInteger v = value.Sign < 0 ? -value - 1 : value;
			int bits = 0;
			while (!v.IsZero) { v >>= 1; bits++; }
			return bits;
		}
		public int BitLength() { return BitSize(); }
		public int Sign() { return value.Sign; }
		public bool TestBit(int bit) { return !(value >> bit & BigInteger.One).IsZero; }

		public int CompareWith(BigNumber other) { return value.CompareTo(other.value); }
		public int CompareTo(BigNumber other) { return CompareWith(other); }
		int IComparable.CompareTo(object other) { return CompareWith((BigNumber)other); }
		public bool Equals(BigNumber other) { return other != null && value.Equals(other.value); }
		public override bool Equals(object other) { return Equals(other as BigNumber); }
		public override int GetHashCode() { return value.GetHashCode(); }

		/// <summary>Big-endian two's complement, shortest form (a leading zero byte when the top bit of a positive value is set).</summary>
		public byte[] ToBigEndianBytes()
		{
			byte[] le = value.ToByteArray();
			Array.Reverse(le);
			return le;
		}
		public byte[] ToByteArray() { return ToBigEndianBytes(); }
		/// <summary>The big-endian magnitude with no sign byte.</summary>
		public byte[] ToUnsignedByteArray()
		{
			byte[] bytes = ToBigEndianBytes();
			if (bytes.Length > 1 && bytes[0] == 0) return ByteUtil.CopyRange(bytes, 1, bytes.Length - 1);
			return bytes;
		}

		public string ToRadixString(int radix)
		{
			if (radix == 16)
			{
				string hex = BigInteger.Abs(value).ToString("x").TrimStart('0');
				return (value.Sign < 0 ? "-" : "") + (hex.Length == 0 ? "0" : hex);
			}
			return value.ToString(CultureInfo.InvariantCulture);
		}
		public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }

		public bool IsProbablePrime(int certainty) { return PassesMillerRabin(certainty, new Random()); }

		/// <summary>Miller-Rabin with (certainty + 1) / 2 random bases.</summary>
		public bool PassesMillerRabin(int certainty, Random random)
		{
			BigInteger n = BigInteger.Abs(value);
			if (n < 2) return false;
			if (n < 4) return true;
			if (n.IsEven) return false;
			BigInteger d = n - 1;
			int s = 0;
			while (d.IsEven) { d >>= 1; s++; }
			int rounds = Math.Max(1, (certainty + 1) / 2);
			byte[] bytes = n.ToByteArray();
			for (int i = 0; i < rounds; i++)
			{
				BigInteger a;
				do { random.NextBytes(bytes); bytes[bytes.Length - 1] &= 0x7F; a = new BigInteger(bytes); } while (a < 2 || a >= n - 1);
				BigInteger x = BigInteger.ModPow(a, d, n);
				if (x.IsOne || x == n - 1) continue;
				bool composite = true;
				for (int r = 1; r < s && composite; r++)
				{
					x = BigInteger.ModPow(x, 2, n);
					if (x == n - 1) composite = false;
				}
				if (composite) return false;
			}
			return true;
		}
	}

	/// <summary>Array copies under the names the library calls: CopyElements copies a range (Array.Copy), TickMilliseconds is the tick count in milliseconds.</summary>
	internal sealed class ArrayUtil
	{
		public static void CopyElements(Array source, int sourceIndex, Array target, int targetIndex, int count) { Array.Copy(source, sourceIndex, target, targetIndex, count); }
		public static void Copy(Array source, int sourceIndex, Array target, int targetIndex, int count) { Array.Copy(source, sourceIndex, target, targetIndex, count); }
		public static long TickMilliseconds() { return DateTime.Now.Ticks / 10000; }
	}
}
