/*
 * Implements arithmetic on 448-bit field elements held as sixteen 28-bit limbs, plus a two-scalar
 * multiply-and-add built on signed-digit recoding. Limbs run from c (lowest) through U, f, n, v,
 * p, T, L, h (starting at bit 224), R, W, j, y, d, q to b (highest). Carries out of the top are
 * folded back as 2^224 + 1, so the arithmetic is modulo 2^448 − 2^224 − 1. Add, Subtract and
 * Negate add multiples of that modulus and then do one carry pass, which leaves values loosely
 * reduced. Only ReduceFully gives the unique value below the modulus, and ZeroTestMask depends on
 * it.
 */
using System.Security.Cryptography;
namespace App.Networking
{
	sealed partial class CurveScalarMath
	{
		/// <summary>
		/// Rewrites a 256-bit little-endian scalar as digits that are zero or odd values in
		/// −15..15, where the sum of digits[i]·2^i equals the scalar. For example, 31 (bits 0–4
		/// set) becomes digits[0] = −1 and digits[5] = 1, since −1 + 32 = 31.
		/// </summary>
		public static void RecodeToSignedDigits(ref int[] digits, byte[] scalar)
		{
			// Loads bit i of the scalar, taking bytes from least significant, so scalar needs at
			// least 32 bytes and digits at least 256 slots.
			for (int i = 0; i <= 255; i++)
			{
				digits[i] = 1 & scalar[i >> 3] >> (i & 7);
			}
			for (int i = 0; i <= 255; i++)
			{
				if (digits[i] == 0)
				{
					continue;
				}
				// Looking at most 6 bits ahead keeps the shifted neighbour at 64 or below, and the
				// merge tests bound the result to ±15. Digits above i are still only 0 or 1 at
				// this point, so each neighbour adds exactly 2^step.
				for (int step = 1; step <= 6 && i + step < 256; step++)
				{
					if (digits[i + step] == 0)
					{
						continue;
					}
					// Absorbs the higher bit when the total stays at most 15. For 1,1,1,1 in bits
					// 0–3, digit 0 grows 3, 7, 15 while bits 1–3 become 0.
					if (digits[i] + (digits[i + step] << step) <= 15)
					{
						digits[i] += digits[i + step] << step;
						digits[i + step] = 0;
					}
					else if (digits[i] - (digits[i + step] << step) >= -15)
					{
						// Subtracting 2^step here is balanced by adding 2^(i+step) through the
						// carry below. This is how 15 + 16 turns into −1 plus a carry. Every digit
						// stays odd because only even amounts are ever added or subtracted.
						digits[i] -= digits[i + step] << step;
						// Ripples the carry upward: set bits become 0 until the first zero bit,
						// which becomes 1.
						for (int k = i + step; k <= 255; k++)
						{
							if (digits[k] == 0)
							{
								digits[k] = 1;
								break;
							}
							digits[k] = 0;
						}
					}
					else
					{
						// Neither merge fits in ±15, so this digit is final and later bits wait
						// for their own turn of the outer loop.
						break;
					}
				}
			}
		}
		/// <summary>
		/// Combines scalarA applied to point with scalarB applied to the static table nz in a
		/// single top-down pass over the recoded digits. The digits of both scalars share each step
		/// of the loop.
		/// </summary>
		public static void MultiplyAndAddScalars(ref ResultPoint result, byte[] scalarA, ProjectivePoint point, byte[] scalarB)
		{
			int[] digitsA = new int[256];
			int[] digitsB = new int[256];
			CachedPoint[] table = new CachedPoint[8];
			ExtendedPoint sum = new ExtendedPoint();
			ProjectivePoint temp = new ProjectivePoint();
			ProjectivePoint doubled = new ProjectivePoint();
			// Every table slot must hold an instance before the q calls below write into it by
			// ref.
			for (int i = 0; i < 8; i++)
			{
				table[i] = new CachedPoint();
			}
			CurveScalarMath.RecodeToSignedDigits(ref digitsA, scalarA);
			CurveScalarMath.RecodeToSignedDigits(ref digitsB, scalarB);
			// Fills table[0] from point, then builds each later entry by applying r to doubled and
			// the previous entry. Entry k serves digit magnitude 2k + 1, so the eight entries
			// cover 1, 3, …, 15.
			CurveScalarMath.q(ref table[0], point);
			CurveScalarMath.M(ref sum, point);
			CurveScalarMath.O(ref doubled, sum);
			CurveScalarMath.r(ref sum, doubled, table[0]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[1], temp);
			CurveScalarMath.r(ref sum, doubled, table[1]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[2], temp);
			CurveScalarMath.r(ref sum, doubled, table[2]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[3], temp);
			CurveScalarMath.r(ref sum, doubled, table[3]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[4], temp);
			CurveScalarMath.r(ref sum, doubled, table[4]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[5], temp);
			CurveScalarMath.r(ref sum, doubled, table[5]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[6], temp);
			CurveScalarMath.r(ref sum, doubled, table[6]);
			CurveScalarMath.O(ref temp, sum);
			CurveScalarMath.q(ref table[7], temp);
			// Prepares result before the loop, because if both scalars recode to all zeros the
			// loop never runs.
			CurveScalarMath.N(result);
			// Skips high positions where both digit arrays are zero, which saves loop passes
			// without changing the value.
			int index = 255;
			while (index >= 0 && digitsA[index] == 0 && digitsB[index] == 0)
			{
				index--;
			}
			for (; index >= 0; index--)
			{
				// One pass per digit position: K copies from result into sum, each scalar can add
				// or subtract one entry, and b writes back into result.
				CurveScalarMath.K(ref sum, result);
				// Digits are odd, so |d| >> 1 maps 1..15 to 0..7. A digit of 7 uses table[3]
				// through r, and −7 uses the same entry through B.
				if (digitsA[index] > 0)
				{
					CurveScalarMath.O(ref temp, sum);
					CurveScalarMath.r(ref sum, temp, table[digitsA[index] >> 1]);
				}
				else if (digitsA[index] < 0)
				{
					CurveScalarMath.O(ref temp, sum);
					CurveScalarMath.B(ref sum, temp, table[-digitsA[index] >> 1]);
				}
				// Same lookup for scalarB, but entries come from nz, with Y for positive digits
				// and a for negative digits.
				if (digitsB[index] > 0)
				{
					CurveScalarMath.O(ref temp, sum);
					CurveScalarMath.Y(ref sum, temp, CurveScalarMath.nz[digitsB[index] >> 1]);
				}
				else if (digitsB[index] < 0)
				{
					CurveScalarMath.O(ref temp, sum);
					CurveScalarMath.a(ref sum, temp, CurveScalarMath.nz[-digitsB[index] >> 1]);
				}
				CurveScalarMath.b(ref result, sum);
			}
		}
		/// <summary>
		/// Clears all sixteen limbs, giving the field value 0.
		/// </summary>
		public static void SetZero(FieldElement element)
		{
			element.c = 0u;
			element.U = 0u;
			element.f = 0u;
			element.n = 0u;
			element.v = 0u;
			element.p = 0u;
			element.T = 0u;
			element.L = 0u;
			element.h = 0u;
			element.R = 0u;
			element.W = 0u;
			element.j = 0u;
			element.y = 0u;
			element.d = 0u;
			element.q = 0u;
			element.b = 0u;
		}
		/// <summary>
		/// Only the lowest limb c is 1, giving the field value 1.
		/// </summary>
		public static void SetOne(FieldElement element)
		{
			element.c = 1u;
			element.U = 0u;
			element.f = 0u;
			element.n = 0u;
			element.v = 0u;
			element.p = 0u;
			element.T = 0u;
			element.L = 0u;
			element.h = 0u;
			element.R = 0u;
			element.W = 0u;
			element.j = 0u;
			element.y = 0u;
			element.d = 0u;
			element.q = 0u;
			element.b = 0u;
		}
		public static void Copy(ref FieldElement target, FieldElement source)
		{
			target.c = source.c;
			target.U = source.U;
			target.f = source.f;
			target.n = source.n;
			target.v = source.v;
			target.p = source.p;
			target.T = source.T;
			target.L = source.L;
			target.h = source.h;
			target.R = source.R;
			target.W = source.W;
			target.j = source.j;
			target.y = source.y;
			target.d = source.d;
			target.q = source.q;
			target.b = source.b;
		}
		/// <summary>
		/// Adds multiple times the modulus limb by limb, so the value modulo the modulus is
		/// unchanged. Every limb gains multiple·(2^28 − 1), and limb h loses multiple, which
		/// matches the modulus having all limbs at 2^28 − 1 except limb h at 2^28 − 2.
		/// </summary>
		public static void AddSmall(ref FieldElement element, uint multiple)
		{
			uint addend = 268435455u * multiple;
			element.c += addend;
			element.U += addend;
			element.f += addend;
			element.n += addend;
			element.v += addend;
			element.p += addend;
			element.T += addend;
			element.L += addend;
			element.h += addend;
			// This step applies the −2^224 term of the modulus, which sits in limb h.
			element.h -= multiple;
			element.R += addend;
			element.W += addend;
			element.j += addend;
			element.y += addend;
			element.d += addend;
			element.q += addend;
			element.b += addend;
		}
		/// <summary>
		/// Makes one carry pass that leaves each limb at its low 28 bits plus the carry from the
		/// limb below. Overflow above bit 448 re-enters at limbs h and c.
		/// </summary>
		public static void CarryPropagate(ref FieldElement element)
		{
			// Bits above 2^448 are worth 2^224 + 1, so top is added to h now and to c at the end.
			uint top = element.b >> 28;
			element.h += top;
			// Goes from the top limb down, reading each lower limb before it is masked. Each carry
			// moves up exactly one limb, and h's new carry already includes top.
			element.b = ((element.b & 268435455u) + (element.q >> 28));
			element.q = ((element.q & 268435455u) + (element.d >> 28));
			element.d = ((element.d & 268435455u) + (element.y >> 28));
			element.y = ((element.y & 268435455u) + (element.j >> 28));
			element.j = ((element.j & 268435455u) + (element.W >> 28));
			element.W = ((element.W & 268435455u) + (element.R >> 28));
			element.R = ((element.R & 268435455u) + (element.h >> 28));
			element.h = ((element.h & 268435455u) + (element.L >> 28));
			element.L = ((element.L & 268435455u) + (element.T >> 28));
			element.T = ((element.T & 268435455u) + (element.p >> 28));
			element.p = ((element.p & 268435455u) + (element.v >> 28));
			element.v = ((element.v & 268435455u) + (element.n >> 28));
			element.n = ((element.n & 268435455u) + (element.f >> 28));
			element.f = ((element.f & 268435455u) + (element.U >> 28));
			element.U = ((element.U & 268435455u) + (element.c >> 28));
			element.c = ((element.c & 268435455u) + top);
		}
		/// <summary>
		/// Computes left − right + 2·modulus limb by limb. The constant is 2·(2^28 − 1) per limb,
		/// and the extra −2 on h completes 2·modulus. Limbs stay non-negative only while each right
		/// limb is at most the matching left limb plus 2^29 − 2.
		/// </summary>
		public static void Subtract(ref FieldElement result, FieldElement left, FieldElement right)
		{
			result.c = 536870910u + left.c - right.c;
			result.U = 536870910u + left.U - right.U;
			result.f = 536870910u + left.f - right.f;
			result.n = 536870910u + left.n - right.n;
			result.v = 536870910u + left.v - right.v;
			result.p = 536870910u + left.p - right.p;
			result.T = 536870910u + left.T - right.T;
			result.L = 536870910u + left.L - right.L;
			result.h = 536870910u + left.h - right.h;
			result.R = 536870910u + left.R - right.R;
			result.W = 536870910u + left.W - right.W;
			result.j = 536870910u + left.j - right.j;
			result.y = 536870910u + left.y - right.y;
			result.d = 536870910u + left.d - right.d;
			result.q = 536870910u + left.q - right.q;
			result.b = 536870910u + left.b - right.b;
			// Adjusts limb h so the added constant is exactly twice the modulus.
			result.h -= 2u;
			CurveScalarMath.CarryPropagate(ref result);
		}
		public static void Add(ref FieldElement result, FieldElement left, FieldElement right)
		{
			result.c = left.c + right.c;
			result.U = left.U + right.U;
			result.f = left.f + right.f;
			result.n = left.n + right.n;
			result.v = left.v + right.v;
			result.p = left.p + right.p;
			result.T = left.T + right.T;
			result.L = left.L + right.L;
			result.h = left.h + right.h;
			result.R = left.R + right.R;
			result.W = left.W + right.W;
			result.j = left.j + right.j;
			result.y = left.y + right.y;
			result.d = left.d + right.d;
			result.q = left.q + right.q;
			result.b = left.b + right.b;
			CurveScalarMath.CarryPropagate(ref result);
		}
		/// <summary>
		/// Adds a small value to the lowest limb and moves only its carry into U. U is not masked,
		/// so a later CarryPropagate or ReduceFully must follow.
		/// </summary>
		public static void AddUintWithCarry(ref FieldElement element, uint value)
		{
			element.c += value;
			element.U += element.c >> 28;
			element.c = (element.c & 268435455u);
		}
		/// <summary>
		/// Subtracts value from c with wrapping uint arithmetic, then adds the modulus, which
		/// undoes the wrap as long as value is at most c + 2^28 − 1.
		/// </summary>
		public static void SubtractSmall(ref FieldElement element, uint value)
		{
			element.c -= value;
			CurveScalarMath.AddSmall(ref element, 1u);
			CurveScalarMath.CarryPropagate(ref element);
		}
		/// <summary>
		/// Produces 2·modulus − source, which equals −source modulo the modulus, using the same
		/// constant and h adjustment as Subtract.
		/// </summary>
		public static void Negate(ref FieldElement result, FieldElement source)
		{
			result.c = 536870910u - source.c;
			result.U = 536870910u - source.U;
			result.f = 536870910u - source.f;
			result.n = 536870910u - source.n;
			result.v = 536870910u - source.v;
			result.p = 536870910u - source.p;
			result.T = 536870910u - source.T;
			result.L = 536870910u - source.L;
			result.h = 536870910u - source.h;
			result.R = 536870910u - source.R;
			result.W = 536870910u - source.W;
			result.j = 536870910u - source.j;
			result.y = 536870910u - source.y;
			result.d = 536870910u - source.d;
			result.q = 536870910u - source.q;
			result.b = 536870910u - source.b;
			result.h -= 2u;
			CurveScalarMath.CarryPropagate(ref result);
		}
		/// <summary>
		/// Swaps the two elements when swap is 1 and leaves them alone when swap is 0, with the
		/// same operations either way. Values other than 0 or 1 give a partial mask.
		/// </summary>
		public static void ConditionalSwap(ref FieldElement first, ref FieldElement second, int swap)
		{
			// Negating turns 1 into all ones and leaves 0 as 0, so the mask either passes or
			// blocks the XOR difference.
			swap = -swap;
			uint diff;
			uint mask = (uint)swap;
			diff = ((first.c ^ second.c) & mask);
			first.c ^= diff;
			second.c ^= diff;
			diff = ((first.U ^ second.U) & mask);
			first.U ^= diff;
			second.U ^= diff;
			diff = ((first.f ^ second.f) & mask);
			first.f ^= diff;
			second.f ^= diff;
			diff = ((first.n ^ second.n) & mask);
			first.n ^= diff;
			second.n ^= diff;
			diff = ((first.v ^ second.v) & mask);
			first.v ^= diff;
			second.v ^= diff;
			diff = ((first.p ^ second.p) & mask);
			first.p ^= diff;
			second.p ^= diff;
			diff = ((first.T ^ second.T) & mask);
			first.T ^= diff;
			second.T ^= diff;
			diff = ((first.L ^ second.L) & mask);
			first.L ^= diff;
			second.L ^= diff;
			diff = ((first.h ^ second.h) & mask);
			first.h ^= diff;
			second.h ^= diff;
			diff = ((first.R ^ second.R) & mask);
			first.R ^= diff;
			second.R ^= diff;
			diff = ((first.W ^ second.W) & mask);
			first.W ^= diff;
			second.W ^= diff;
			diff = ((first.j ^ second.j) & mask);
			first.j ^= diff;
			second.j ^= diff;
			diff = ((first.y ^ second.y) & mask);
			first.y ^= diff;
			second.y ^= diff;
			diff = ((first.d ^ second.d) & mask);
			first.d ^= diff;
			second.d ^= diff;
			diff = ((first.q ^ second.q) & mask);
			first.q ^= diff;
			second.q ^= diff;
			diff = ((first.b ^ second.b) & mask);
			first.b ^= diff;
			second.b ^= diff;
		}
		/// <summary>
		/// Replaces element by its negation where mask bits are set. The mask is meant to be 0 or
		/// all ones, so that whole limbs are chosen.
		/// </summary>
		public static void ConditionalNegate(ref FieldElement element, uint mask)
		{
			FieldElement negated = new FieldElement();
			CurveScalarMath.Negate(ref negated, element);
			// Lifts the negation to 4·modulus − element without another carry pass, so its limbs
			// can exceed 28 bits.
			AddSmall(ref negated, 2u);
			element.c = ((element.c & ~mask) | (negated.c & mask));
			element.U = ((element.U & ~mask) | (negated.U & mask));
			element.f = ((element.f & ~mask) | (negated.f & mask));
			element.n = ((element.n & ~mask) | (negated.n & mask));
			element.v = ((element.v & ~mask) | (negated.v & mask));
			element.p = ((element.p & ~mask) | (negated.p & mask));
			element.T = ((element.T & ~mask) | (negated.T & mask));
			element.L = ((element.L & ~mask) | (negated.L & mask));
			element.h = ((element.h & ~mask) | (negated.h & mask));
			element.R = ((element.R & ~mask) | (negated.R & mask));
			element.W = ((element.W & ~mask) | (negated.W & mask));
			element.j = ((element.j & ~mask) | (negated.j & mask));
			element.y = ((element.y & ~mask) | (negated.y & mask));
			element.d = ((element.d & ~mask) | (negated.d & mask));
			element.q = ((element.q & ~mask) | (negated.q & mask));
			element.b = ((element.b & ~mask) | (negated.b & mask));
		}
		/// <summary>
		/// Brings element to its unique value below the modulus: it subtracts the modulus once and
		/// adds it back only if that subtraction went negative. The result is below the modulus
		/// only when the folded input is below twice the modulus.
		/// </summary>
		public static void ReduceFully(ref FieldElement element)
		{
			// Folds overflow above bit 448 into h and c, the same 2^224 + 1 rule as
			// CarryPropagate.
			element.h = element.h + (element.b >> 28);
			element.c = element.c + (element.b >> 28);
			element.b = (element.b & 268435455u);
			ulong carry;
			uint mask;
			uint middleMask;
			long borrow = 0L;
			// Subtracts the modulus limb by limb, carrying the borrow with arithmetic shifts on a
			// signed long.
			borrow = borrow + element.c - 268435455L;
			element.c = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.U - 268435455L;
			element.U = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.f - 268435455L;
			element.f = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.n - 268435455L;
			element.n = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.v - 268435455L;
			element.v = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.p - 268435455L;
			element.p = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.T - 268435455L;
			element.T = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.L - 268435455L;
			element.L = (uint)(borrow & 268435455L);
			borrow >>= 28;
			// Limb h of the modulus is 2^28 − 2, hence the extra + 1.
			borrow = borrow + element.h - 268435455L + 1L;
			element.h = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.R - 268435455L;
			element.R = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.W - 268435455L;
			element.W = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.j - 268435455L;
			element.j = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.y - 268435455L;
			element.y = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.d - 268435455L;
			element.d = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.q - 268435455L;
			element.q = (uint)(borrow & 268435455L);
			borrow >>= 28;
			borrow = borrow + element.b - 268435455L;
			element.b = (uint)(borrow & 268435455L);
			borrow >>= 28;
			// A final borrow of 0 means the value was at least the modulus, and −1 means it was
			// less. Any other value throws.
			bool valid = borrow == 0L || borrow == -1L;
			if (!valid) throw new CryptographicException(ob);
			// With borrow −1, mask becomes 2^28 − 1 and middleMask 2^28 − 2, which are the limbs
			// of the modulus. With borrow 0 both are zero, so the add-back does nothing.
			mask = (uint)(borrow & 268435455L);
			middleMask = (uint)(borrow & 268435454L);
			carry = 0uL;
			carry = carry + element.c + mask;
			element.c = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.U + mask;
			element.U = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.f + mask;
			element.f = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.n + mask;
			element.n = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.v + mask;
			element.v = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.p + mask;
			element.p = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.T + mask;
			element.T = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.L + mask;
			element.L = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.h + middleMask;
			element.h = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.R + mask;
			element.R = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.W + mask;
			element.W = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.j + mask;
			element.j = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.y + mask;
			element.y = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.d + mask;
			element.d = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.q + mask;
			element.q = (uint)(carry & 268435455uL);
			carry = (carry >> 28) + element.b + mask;
			element.b = (uint)(carry & 268435455uL);
			carry >>= 28;
			// Adding the modulus back after a −1 borrow must carry out exactly 1, and with a 0
			// borrow it must carry 0.
			valid = (long)carry + borrow == 0L;
			if (!valid) throw new CryptographicException(ob);
		}
		/// <summary>
		/// Returns −1 (all bits set) when element is zero modulo the modulus and 0 otherwise. The
		/// caller's element stays as it was, and the call can throw through ReduceFully.
		/// </summary>
		public static int ZeroTestMask(FieldElement element)
		{
			FieldElement reduced = new FieldElement();
			// Reduces a copy, because different limb patterns can hold the same value and only the
			// reduced form can be tested by OR-ing the limbs.
			CurveScalarMath.Copy(ref reduced, element);
			CurveScalarMath.ReduceFully(ref reduced);
			uint bits = reduced.c | reduced.U | reduced.f | reduced.n | reduced.v | reduced.p | reduced.T | reduced.L | reduced.h | reduced.R | reduced.W | reduced.j | reduced.y | reduced.d | reduced.q | reduced.b;
			if (bits == 0u) return -1; else return 0;
		}
	}
}
