using System;
using System.Text;

namespace App.Networking
{
	/// <summary>The modulus and exponent CryptoHelpers.TryReadRsaKeyFields reads from a DER RSA public key.</summary>
	internal sealed class RsaKeyFields
	{
		internal byte[] Modulus;
		internal byte[] Exponent;
	}

	/// <summary>A text builder for the log: n appends printf-style text (%s, %d), k text, w a line, b/c a hex dump; b() gives the text.</summary>
	internal sealed class ByteBuffer
	{
		private readonly StringBuilder text = new StringBuilder();

		internal void n(string format, object[] args)
		{
			int next = 0;
			for (int i = 0; i < format.Length; i++)
			{
				if (format[i] == '%' && i + 1 < format.Length && (format[i + 1] == 's' || format[i + 1] == 'd'))
				{
					text.Append(next < args.Length ? Convert.ToString(args[next++]) : "");
					i++;
				}
				else
				{
					text.Append(format[i]);
				}
			}
		}

		internal void k(string value) { text.Append(value); }

		internal void w(string line) { text.Append(line).Append("\r\n"); }

		internal void c(byte[] data) { b(data, 0, data.Length); }

		/// <summary>Appends data as hex, 16 bytes a line.</summary>
		internal void b(byte[] data, int offset, int count)
		{
			for (int i = 0; i < count; i++)
			{
				text.Append(data[offset + i].ToString("X2"));
				text.Append((i % 16 == 15 || i == count - 1) ? "\r\n" : " ");
			}
		}

		internal string b() { return text.ToString(); }
	}

	/// <summary>The steps of an XPath ("/a/b[2]"): L tells whether a step is left, j takes the next (empty steps are skipped).</summary>
	internal sealed class PathSegments
	{
		private readonly string[] steps;
		private int next;

		internal PathSegments(string path, string separator)
		{
			steps = path.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		}

		internal bool L() { return next < steps.Length; }

		internal string j() { return steps[next++]; }
	}

	/// <summary>The candidates of a prime search: lower, lower + step, … up to upper; null after that.</summary>
	internal sealed class PrimeSearchState
	{
		private BigNumber current;
		private readonly BigNumber upper;
		private readonly BigNumber step;
		private bool started;

		internal PrimeSearchState(BigNumber lower, BigNumber upper, BigNumber step)
		{
			current = lower;
			this.upper = upper;
			this.step = step;
		}

		internal BigNumber Next()
		{
			if (started) current = current.Add(step);
			started = true;
			return current.CompareTo(upper) > 0 ? null : current;
		}
	}

	/// <summary>
	/// The reduction polynomials of the binary-field curves of NamedCurve (m builds one from its
	/// exponents, j reads them back, d gives its bytes). Compressed points on binary-field curves
	/// (b, V) are not written: they throw the library's "Not implemented." error (702).
	/// </summary>
	internal sealed class PointMath
	{
		internal static void m(BigNumber2 polynomial, int degree, int k1, int k2, int k3)
		{
			BigNumber2.SetZero(polynomial);
			BigNumber2.SetBit(polynomial, degree, true);
			BigNumber2.SetBit(polynomial, k1, true);
			BigNumber2.SetBit(polynomial, k2, true);
			BigNumber2.SetBit(polynomial, k3, true);
			BigNumber2.SetBit(polynomial, 0, true);
		}

		internal static void j(BigNumber2 polynomial, int[] degree, int[] k1, int[] k2, int[] k3)
		{
			degree[0] = BigNumber2.BitLength(polynomial) - 1;
			int[] found = new int[3];
			int count = 0;
			for (int bit = 1; bit < degree[0] && count < 3; bit++)
			{
				if (BigNumber2.TestBit(polynomial, bit)) found[count++] = bit;
			}
			k1[0] = found[0];
			k2[0] = found[1];
			k3[0] = found[2];
		}

		internal static byte[] d(BigNumber2 value, int byteCount)
		{
			byte[] result = new byte[byteCount];
			for (int i = 0; i < byteCount; i++)
			{
				result[byteCount - 1 - i] = (byte)(value.Words[i >> 2] >> ((i & 3) * 8));
			}
			return result;
		}

		/// <summary>Decompresses a prime-field point: y with y² = x³ + ax + b (mod p) and the low bit given; false when x is not on the curve.</summary>
		internal static bool j(int bit, BigNumber2 x, BigNumber2 a, BigNumber2 b, BigNumber2 modulus, int form, ref BigNumber2 y)
		{
			Org.BouncyCastle.Math.BigInteger p = ToBig(modulus);
			if (!p.TestBit(0) || !p.TestBit(1)) throw new CryptoException(702, "Not implemented.");
			Org.BouncyCastle.Math.BigInteger xv = ToBig(x);
			Org.BouncyCastle.Math.BigInteger rhs = xv.Multiply(xv).Multiply(xv).Add(ToBig(a).Multiply(xv)).Add(ToBig(b)).Mod(p);
			Org.BouncyCastle.Math.BigInteger root = rhs.ModPow(p.Add(Org.BouncyCastle.Math.BigInteger.One).ShiftRight(2), p);
			if (!root.Multiply(root).Mod(p).Equals(rhs)) return false;
			if (root.TestBit(0) != (bit == 1)) root = p.Subtract(root);
			y = new BigNumber2(0u);
			BigNumber2.FromBytes(root.ToByteArrayUnsigned(), y);
			return true;
		}

		private static Org.BouncyCastle.Math.BigInteger ToBig(BigNumber2 value)
		{
			return new Org.BouncyCastle.Math.BigInteger(1, d(value, value.WordCount * 4));
		}

		internal static int b(BigNumber2 x, BigNumber2 y, BigNumber2 polynomial, int form) { throw new CryptoException(702, "Not implemented."); }

		internal static bool V(int bit, BigNumber2 x, BigNumber2 a, BigNumber2 b, BigNumber2 polynomial, int form, ref BigNumber2 y) { throw new CryptoException(702, "Not implemented."); }
	}

	/// <summary>
	/// The PKCS#11 data (store type 20) CertificateManager lists: reading it needs a PKCS#11 module,
	/// which is not written: x throws the library's "Not implemented." error (702).
	/// </summary>
	internal sealed class SignatureContext
	{
		private readonly DataBuffer entries = new DataBuffer();

		internal SignatureContext(object owner, object syncRoot) { }

		internal void x(string data, string pin) { throw new CryptoException(702, "Not implemented."); }

		internal DataBuffer U() { return entries; }

		internal void P() { }

		/// <summary>Signing with a key of a PKCS#11 token (L opens it): tokens are not implemented.</summary>
		internal void L(Certificate key) { throw new CryptoException(702, "Not implemented."); }
		internal bool X() { return false; }
		internal void b() { }
		internal void S(int mechanism) { throw new CryptoException(702, "Not implemented."); }
		internal void r(byte[] data) { throw new CryptoException(702, "Not implemented."); }
		internal void I() { throw new CryptoException(702, "Not implemented."); }
		internal object Y() { throw new CryptoException(702, "Not implemented."); }
	}
}

namespace nsoftware.ZenviRio
{
	partial class EditUser
	{
		/// <summary>The message length Digest160Algorithm counts: FirstValue the bytes in the block, SecondValue the total.</summary>
		internal sealed class NumericPair
		{
			internal int FirstValue;
			internal long SecondValue;
		}
	}
}
