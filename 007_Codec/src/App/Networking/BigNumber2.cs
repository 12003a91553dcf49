/*
 * Fixed-capacity integer arithmetic built for modular exponentiation. Each number holds 32-bit
 * words plus a count of the words in use and a sign flag, and the arithmetic methods are static
 * and write into result objects the caller supplies. Add and Subtract branch on the sign flags and
 * pass the work to AddMagnitudes and SubtractMagnitudes. Divide keeps only a remainder, built from
 * shifts, comparisons and subtraction, and ModInverse runs a binary extended GCD. ModPow joins
 * these into Montgomery exponentiation through MontgomeryMultiply. Several methods flip their
 * operands' sign flags for the length of a call, so operands are shared mutable state while a call
 * runs.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking
{
	internal sealed class BigNumber2
	{
		/// <summary>
		/// Number of low-order words of Words that make up the value. Words above this count are
		/// not guaranteed to be zero, so a method that reads a fixed number of words, such as
		/// MontgomeryMultiply, relies on its caller clearing them.
		/// </summary>
		public int WordCount;

		/// <summary>
		/// Little-endian magnitude: Words[0] holds the least significant 32 bits. Every instance
		/// allocates MaxWords entries, which lets methods write one word past WordCount when a
		/// carry comes out of the top.
		/// </summary>
		public uint[] Words;

		/// <summary>
		/// In this class true marks a non-negative value and false a negative one. The
		/// constructors, Randomize and sums of two true-flagged values set it true, and Multiply
		/// sets it false only when the operands' flags differ.
		/// </summary>
		public bool IsNegative;

		/// <summary>
		/// A parameterless instance starts as the value 1, not 0, and ModInverse relies on this for
		/// its starting coefficient.
		/// </summary>
		public BigNumber2() : this(1u) {}

		public BigNumber2(uint value)
		{
			Words = new uint[MaxWords];
			Words[0] = value;
			WordCount = 1;
			IsNegative = true;
		}

		/// <summary>
		/// Fills the low wordCount words from a cryptographic random generator, four bytes per
		/// word. It then copies zeros from Zero over every higher word so nothing stale is left
		/// above WordCount. The result is not normalized, so it may have leading zero words.
		/// </summary>
		public static void Randomize(BigNumber2 number, int wordCount)
		{
			if (wordCount >= MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			RandomNumberGenerator randomNumberGenerator = CryptoHelpers.CreateRandomGenerator("RNG");
			byte[] buffer = new byte[4];
			for (int i = 0; i < wordCount; i++)
			{
				CryptoHelpers.FillBufferFrom(randomNumberGenerator, buffer);
				number.Words[i] = ByteUtil.ReadUInt32(buffer);
			}
			number.WordCount = wordCount;
			number.IsNegative = true;
			Array.Copy(Zero.Words, 0, number.Words, number.WordCount, MaxWords - number.WordCount);
		}

		/// <summary>
		/// Reads the whole array as a big-endian unsigned magnitude; see FromBytesRange.
		/// </summary>
		public static void FromBytes(byte[] data, BigNumber2 number)
		{
			FromBytesRange(data, 0, data.Length, number);
		}

		/// <summary>
		/// Parses length bytes starting at offset as a big-endian magnitude. Full 4-byte groups are
		/// taken from the end of the range backwards, so the last four bytes become Words[0]. Any 1
		/// to 3 leading bytes form one extra top word. For example, bytes 01 02 03 04 05 give
		/// Words[0] = 0x02030405 and Words[1] = 0x01. The sign flag is left unchanged.
		/// </summary>
		public static void FromBytesRange(byte[] data, int offset, int length, BigNumber2 number)
		{
			if (length >> 2 > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			number.WordCount = length >> 2;
			int remaining = length;
			for (int i = 0; i < number.WordCount; i++)
			{
				number.Words[i] = (data[offset + remaining - 4] & 255u) << 24 | (data[offset + remaining - 3] & 255u) << 16 | (data[offset + remaining - 2] & 255u) << 8 | data[offset + remaining - 1] & 255u;
				remaining -= 4;
			}
			if (remaining > 0)
			{
				number.WordCount++;
				number.Words[number.WordCount - 1] = 0u;
				int shift = 0;
				while (remaining > 0)
				{
					number.Words[number.WordCount - 1] |= (data[offset + remaining - 1] & 255u) << shift;
					remaining--;
					shift += 8;
				}
			}
			// Trims leading zero words but keeps one, so a range of zero bytes ends with WordCount
			// 1.
			while (number.Words[number.WordCount - 1] == 0u && number.WordCount > 1)
			{
				number.WordCount--;
			}
		}

		/// <summary>
		/// Bits here are counted from 1: bit 1 is the lowest bit of Words[0] and bit 33 the lowest
		/// bit of Words[1]. Divide and ModPow index bits this way, while SetBit and TestBit count
		/// from 0.
		/// </summary>
		public static int GetBit(BigNumber2 number, int bit)
		{
			return (int)(number.Words[bit - 1 >> 5] >> (bit - 1 & 31) & 1u);
		}

		/// <summary>
		/// Sets or clears the bit at a 0-based position; bit 40, for example, is bit 8 of Words[1].
		/// WordCount grows to cover the word written, but clearing a bit never shrinks it, so the
		/// value may then need Normalize.
		/// </summary>
		public static void SetBit(BigNumber2 number, int bit, bool value)
		{
			if (number.WordCount > MaxWords || bit >> 5 >= MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (value)
			{
				number.Words[bit >> 5] |= 1u << (bit & 31);
			}
			else
			{
				number.Words[bit >> 5] &= ~(1u << (bit & 31));
			}
			if (bit >> 5 >= number.WordCount)
			{
				number.WordCount = (bit >> 5) + 1;
			}
		}

		public static void Increment(BigNumber2 number)
		{
			Add(number, One, number);
		}

		/// <summary>
		/// Doubles the value in place. The word at index WordCount is cleared first so that the bit
		/// shifted out of the top word lands there. Example: Words[0] = 0x80000000 with WordCount 1
		/// becomes Words[0] = 0 and Words[1] = 1, with WordCount 2.
		/// </summary>
		public static void ShiftLeftOne(BigNumber2 number)
		{
			if (number.WordCount >= MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			number.Words[number.WordCount] = 0u;
			for (int i = number.WordCount; i >= 1; i--)
			{
				number.Words[i] = number.Words[i] << 1 | number.Words[i - 1] >> 31;
			}
			number.Words[0] = number.Words[0] << 1;
			if (number.Words[number.WordCount] != 0u)
			{
				number.WordCount++;
			}
		}

		/// <summary>
		/// Shifts left in place. Words are moved from the top down so each source word is read
		/// before anything overwrites it. With bits = 40, wordShift is 1 and bitShift is 8. Each
		/// word i moves to i+1, joined with the top 8 bits of word i−1, and word 0 becomes zero.
		/// The bits pushed out of the top word go into a new word, which counts only if it is
		/// nonzero.
		/// </summary>
		public static void ShiftLeft(BigNumber2 number, int bits)
		{
			if (bits == 0)
			{
				return;
			}
			int wordShift = bits >> 5;
			int bitShift = bits & 31;
			if (number.WordCount + wordShift >= MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			// A whole-word shift takes its own path because the general path would shift a uint by
			// 32. C# masks that shift count to 0, which would leave the words wrong.
			if (bitShift == 0)
			{
				for (int i = number.WordCount - 1; i >= 0; i--)
				{
					number.Words[i + wordShift] = number.Words[i];
				}
				for (int i = wordShift - 1; i >= 0; i--)
				{
					number.Words[i] = 0u;
				}
				number.WordCount += wordShift;
			}
			else
			{
				number.Words[number.WordCount + wordShift] = number.Words[number.WordCount - 1] >> 32 - bitShift;
				for (int i = number.WordCount - 1; i >= 1; i--)
				{
					number.Words[i + wordShift] = number.Words[i] << bitShift | number.Words[i - 1] >> 32 - bitShift;
				}
				number.Words[wordShift] = number.Words[0] << bitShift;
				for (int i = wordShift - 1; i >= 0; i--)
				{
					number.Words[i] = 0u;
				}
				if (number.Words[number.WordCount + wordShift] != 0u)
				{
					number.WordCount = number.WordCount + wordShift + 1;
					return;
				}
				number.WordCount += wordShift;
			}
		}

		/// <summary>
		/// Writes source shifted left by bits into target, leaving source unchanged. It moves one
		/// bit at a time: a copy of source is shifted right again and again, and its low bit is
		/// ORed into target at position bitIndex + bits. The cost grows with the bit length of
		/// source. Target's sign flag is not set.
		/// </summary>
		public static void ShiftLeftInto(BigNumber2 source, int bits, BigNumber2 target)
		{
			int wordShift = bits >> 5;
			int bitShift = bits % 32;
			if (wordShift + source.WordCount + 1 > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			BigNumber2 temp = new BigNumber2();
			CopyFrom(ref temp, source);
			// Clears every word the shifted value can reach before any bits are ORed in: source's
			// word count plus the whole-word shift, plus one.
			for (uint i = 0u; i < wordShift + source.WordCount + 1; i++)
			{
				target.Words[i] = 0u;
			}
			uint bitIndex = 0u;
			while (!IsZero(temp))
			{
				int bit = (int)temp.Words[0] & 1;
				// wordIndex is one above the real word index and is reduced when used. With bits =
				// 35 (wordShift 1, bitShift 3) and source bit 30, position becomes 33, wraps to 1
				// and moves up a word. The bit lands in word 2 at bit 1, which is bit 65 = 30 +
				// 35.
				uint wordIndex = (uint)((bitIndex >> 5) + wordShift + 1L);
				int position = (int)(bitIndex % 32u) + bitShift;
				if (position >= 32)
				{
					position -= 32;
					wordIndex++;
				}
				target.Words[wordIndex - 1u] |= (uint)(bit << position);
				ShiftRightOne(temp);
				bitIndex++;
			}
			// The count is set to the largest size the result can have and then trimmed.
			target.WordCount = source.WordCount + wordShift + 1;
			Normalize(target);
		}

		/// <summary>
		/// Halves the value in place. The word at WordCount is zeroed so the top word takes a zero
		/// in from above. At most one word is dropped from the count, which is all a 1-bit shift
		/// can free.
		/// </summary>
		public static void ShiftRightOne(BigNumber2 number)
		{
			if (number.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			number.Words[number.WordCount] = 0u;
			for (int i = 0; i < number.WordCount; i++)
			{
				number.Words[i] = number.Words[i] >> 1 | number.Words[i + 1] << 31;
			}
			if (number.Words[number.WordCount - 1] == 0u && number.WordCount > 1)
			{
				number.WordCount--;
			}
		}

		/// <summary>
		/// Shifts right in place, dropping the low bits. A shift that covers every significant word
		/// leaves a single zero word.
		/// </summary>
		public static void ShiftRight(BigNumber2 number, int bits)
		{
			if (bits == 0)
			{
				return;
			}
			if (number.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			int wordShift = bits >> 5;
			int bitShift = bits & 31;
			// When wordShift equals WordCount and bitShift is zero the code falls through. The copy
			// loop then does nothing and WordCount becomes 0.
			if (wordShift > number.WordCount || (wordShift == number.WordCount && bitShift != 0))
			{
				number.WordCount = 1;
				number.Words[0] = 0u;
				return;
			}
			if (bitShift == 0)
			{
				for (int i = 0; i < number.WordCount - wordShift; i++)
				{
					number.Words[i] = number.Words[i + wordShift];
				}
				number.WordCount -= wordShift;
				return;
			}
			// Each output word joins the low bitShift bits of the higher source word with the
			// remaining bits of the lower one. For WordCount 3 and bits 33: Words[0] = Words[2] <<
			// 31 | Words[1] >> 1 and Words[1] = Words[2] >> 1. The count drops to 1 if that new
			// top word is zero.
			for (int i = 0; i < number.WordCount - wordShift - 1; i++)
			{
				number.Words[i] = number.Words[i + wordShift + 1] << 32 - bitShift | number.Words[i + wordShift] >> bitShift;
			}
			number.Words[number.WordCount - wordShift - 1] = number.Words[number.WordCount - 1] >> bitShift;
			if (number.Words[number.WordCount - wordShift - 1] == 0u)
			{
				number.WordCount = number.WordCount - wordShift - 1;
				return;
			}
			number.WordCount -= wordShift;
		}

		/// <summary>
		/// Adds one 32-bit value to source's magnitude and writes into target. Comparing the low
		/// word with UintMask − value in long arithmetic shows whether the low-word sum wraps. If
		/// it does, the carry turns each following all-ones word into zero. It then either
		/// increments the first word that is not all ones or appends a new top word of 1. Target's
		/// sign flag is not set.
		/// </summary>
		public static void AddScalar(BigNumber2 source, uint value, BigNumber2 target)
		{
			if (source.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			target.WordCount = source.WordCount;
			if (source.WordCount == 0)
			{
				return;
			}
			if ((source.Words[0] & UintMask) > UintMask - (value & UintMask))
			{
				target.Words[0] = source.Words[0] + value;
				int i = 1;
				while (i < source.WordCount && source.Words[i] == uint.MaxValue)
				{
					target.Words[i] = 0u;
					i++;
				}
				if (i < source.WordCount)
				{
					target.Words[i] = source.Words[i] + 1u;
					return;
				}
				if (target.WordCount >= MaxWords)
				{
					throw new CryptographicException(NumberTooLargeMessage);
				}
				target.Words[i] = 1u;
				target.WordCount++;
				return;
			}
			target.Words[0] = source.Words[0] + value;
			for (int i = 1; i < source.WordCount; i++)
			{
				target.Words[i] = source.Words[i];
			}
		}

		/// <summary>
		/// Signed addition chosen by the sign flags. When the flags differ, the false-flagged
		/// operand is set to true for the call and the work becomes a Subtract of magnitudes. Its
		/// flag is restored afterwards unless that operand is also the result, whose flag Subtract
		/// has just set. Operands with matching flags go to AddMagnitudes, longer one first, as
		/// that method requires.
		/// </summary>
		public static void Add(BigNumber2 left, BigNumber2 right, BigNumber2 result)
		{
			if (left.WordCount > MaxWords || right.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (left.IsNegative && !right.IsNegative)
			{
				right.IsNegative = true;
				Subtract(left, right, result);
				if (result != right)
				{
					right.IsNegative = false;
				}
			}
			else if (!left.IsNegative && right.IsNegative)
			{
				left.IsNegative = true;
				Subtract(right, left, result);
				if (result != left)
				{
					left.IsNegative = false;
				}
			}
			else if (left.WordCount >= right.WordCount)
			{
				AddMagnitudes(left, right, result);
			}
			else
			{
				AddMagnitudes(right, left, result);
			}
		}

		/// <summary>
		/// Adds magnitudes word by word, with the carry kept in the upper 32 bits of sum. Needs
		/// longer.WordCount ≥ shorter.WordCount and room for one extra word in result. Result may
		/// be either operand, because each word is read before it is written. Example: 0xFFFFFFFF +
		/// 1 gives sum 0x1_00000000, so Words[0] = 0 and the carry sets Words[1] = 1, with
		/// WordCount 2.
		/// </summary>
		private static void AddMagnitudes(BigNumber2 longer, BigNumber2 shorter, BigNumber2 result)
		{
			result.IsNegative = true;
			uint[] longerWords = longer.Words;
			uint[] shorterWords = shorter.Words;
			uint[] resultWords = result.Words;
			int longerCount = longer.WordCount;
			int shorterCount = shorter.WordCount;
			long sum = 0L;
			int i;
			for (i = 0; i < shorterCount; i++)
			{
				sum = (longerWords[i] & UintMask) + (shorterWords[i] & UintMask) + (sum >> 32);
				resultWords[i] = (uint)sum;
			}
			bool carry = sum >> 32 != 0L;
			// Once the shorter operand runs out, the carry moves on only while words wrap from all
			// ones to zero.
			while (i < longerCount && carry)
			{
				carry = (resultWords[i] = longerWords[i] + 1u) == 0u;
				i++;
			}
			for (; i < longerCount; i++)
			{
				resultWords[i] = longerWords[i];
			}
			if (carry)
			{
				result.Words[longerCount] = 1u;
				result.WordCount = longerCount + 1;
			}
			else
			{
				result.WordCount = longerCount;
			}
			// The flag stays true unless both inputs are false-flagged, so two negatives give a
			// negative sum.
			if (!longer.IsNegative && !shorter.IsNegative)
			{
				result.IsNegative = false;
			}
		}

		/// <summary>
		/// Signed left − right, chosen by the sign flags. With mixed flags the work becomes Add,
		/// with one operand's flag flipped for the call. Negative minus non-negative gives a
		/// negative sum of magnitudes, and non-negative minus negative gives a non-negative one.
		/// Two negatives reduce to |right| − |left|, found by recursing with both flags set true
		/// and the operands swapped. Only the case where both flags are true subtracts directly.
		/// </summary>
		public static void Subtract(BigNumber2 left, BigNumber2 right, BigNumber2 result)
		{
			if (!left.IsNegative && right.IsNegative)
			{
				left.IsNegative = true;
				Add(left, right, result);
				left.IsNegative = false;
				result.IsNegative = false;
				return;
			}
			if (left.IsNegative && !right.IsNegative)
			{
				right.IsNegative = true;
				Add(left, right, result);
				right.IsNegative = false;
				result.IsNegative = true;
				return;
			}
			if (!left.IsNegative && !right.IsNegative)
			{
				left.IsNegative = true;
				right.IsNegative = true;
				Subtract(right, left, result);
				if (result != right)
				{
					right.IsNegative = false;
				}
				if (result != left)
				{
					left.IsNegative = false;
				}
				return;
			}
			// The magnitudes are put in order so SubtractMagnitudes never gets the smaller value
			// first. When right is larger, the result's flag is set false. IsGreater compares
			// magnitudes only.
			if (IsGreater(right, left))
			{
				SubtractMagnitudes(right, left, result);
				result.IsNegative = false;
			}
			else
			{
				SubtractMagnitudes(left, right, result);
			}
			if (!left.IsNegative && !right.IsNegative)
			{
				result.IsNegative = !result.IsNegative;
			}
		}

		/// <summary>
		/// Subtracts a magnitude no larger than the first one. The running difference is a signed
		/// long, so a borrow shows as −1 in its upper half, and the arithmetic shift adds that −1
		/// to the next word. Example: 0x1_00000000 − 1 gives −1 at word 0, stored as 0xFFFFFFFF.
		/// The borrow then takes word 1 from 1 to 0 and stops, and trimming leaves 0xFFFFFFFF with
		/// WordCount 1.
		/// </summary>
		private static void SubtractMagnitudes(BigNumber2 larger, BigNumber2 smaller, BigNumber2 result)
		{
			if (IsEqual(larger, smaller))
			{
				SetZero(result);
				return;
			}
			int largerCount = larger.WordCount;
			int smallerCount = smaller.WordCount;
			uint[] resultWords = result.Words;
			uint[] largerWords = larger.Words;
			uint[] smallerWords = smaller.Words;
			long difference = 0L;
			int i;
			for (i = 0; i < smallerCount; i++)
			{
				difference = (largerWords[i] & UintMask) - (smallerWords[i] & UintMask) + (difference >> 32);
				resultWords[i] = (uint)difference;
			}
			bool borrow = difference >> 32 != 0L;
			while (i < largerCount && borrow)
			{
				// The borrow goes on only while a word wraps from 0 to all ones.
				borrow = (resultWords[i] = largerWords[i] - 1u) == uint.MaxValue;
				i++;
			}
			for (; i < largerCount; i++)
			{
				resultWords[i] = largerWords[i];
			}
			result.WordCount = largerCount;
			while (result.Words[result.WordCount - 1] == 0u && result.WordCount > 1)
			{
				result.WordCount--;
			}
			result.IsNegative = true;
		}

		/// <summary>
		/// Schoolbook multiplication. The first pass multiplies left word 0 by each right word.
		/// Each later pass j adds left word j times right into result, starting at index j. Result
		/// words are written while operand words are still being read, so result must be a separate
		/// object with room for leftCount + rightCount words.
		/// </summary>
		public static void Multiply(BigNumber2 left, BigNumber2 right, ref BigNumber2 result)
		{
			if (left.WordCount > MaxWords || right.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (IsZero(left) || IsZero(right))
			{
				SetZero(result);
				return;
			}
			long carry = 0L;
			int leftCount = left.WordCount;
			int rightCount = right.WordCount;
			uint[] leftWords = left.Words;
			uint[] rightWords = right.Words;
			uint[] resultWords = result.Words;
			int index = 0;
			for (int i = 0; i < rightCount; i++)
			{
				long product = (rightWords[i] & UintMask) * (leftWords[0] & UintMask) + carry;
				resultWords[index++] = (uint)product;
				carry = product >> 32 & UintMask;
			}
			resultWords[index++] = (uint)carry;
			for (int j = 1; j < leftCount; j++)
			{
				carry = 0L;
				index = j;
				for (int i = 0; i < rightCount; i++)
				{
					// The sum can reach 2^64 − 1, which is past the signed long range, so it
					// wraps. The low-word cast and the masked upper half still give the right two
					// words.
					long product = (rightWords[i] & UintMask) * (leftWords[j] & UintMask) + (resultWords[index] & UintMask) + carry;
					resultWords[index++] = (uint)product;
					carry = product >> 32 & UintMask;
				}
				resultWords[rightCount + j] = (uint)carry;
			}
			result.WordCount = leftCount + rightCount;
			// Differing sign flags give a false flag, meaning negative; matching flags give true.
			if (left.IsNegative ^ right.IsNegative)
			{
				result.IsNegative = false;
			}
			else
			{
				result.IsNegative = true;
			}
			Normalize(result);
		}

		/// <summary>
		/// Drops leading zero words but never goes below one word, so zero is stored as a single
		/// zero word.
		/// </summary>
		public static void Normalize(BigNumber2 number)
		{
			if (number.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			int index = number.WordCount - 1;
			while (index > 0 && number.Words[index] == 0u)
			{
				index--;
			}
			number.WordCount = index + 1;
		}

		/// <summary>
		/// The one-element arrays act as slots whose contents can be exchanged. This lets ModPow
		/// and ModInverse change which object holds a value without copying MaxWords words.
		/// </summary>
		public static void Swap(BigNumber2[] first, BigNumber2[] second)
		{
			BigNumber2 temp = first[0];
			first[0] = second[0];
			second[0] = temp;
		}

		/// <summary>
		/// A count below 1 counts as zero. Otherwise every word in use is checked, so a value with
		/// leading zero words that has not been normalized is still recognized as zero.
		/// </summary>
		public static bool IsZero(BigNumber2 number)
		{
			if (number.WordCount < 1 || (number.WordCount == 1 && number.Words[0] == 0u))
			{
				return true;
			}
			for (int i = 0; i < number.WordCount; i++)
			{
				if (number.Words[i] != 0u)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Counts bits from 0. A negative position returns false instead of reading outside the
		/// array.
		/// </summary>
		public static bool TestBit(BigNumber2 number, int bit)
		{
			return bit >= 0 && (number.Words[bit >> 5] & (1UL << (bit & 31))) != 0UL;
		}

		/// <summary>
		/// Compares magnitudes only and ignores the sign flags. It decides by word count first, so
		/// both values must be normalized. Equal values return false.
		/// </summary>
		public static bool IsGreater(BigNumber2 left, BigNumber2 right)
		{
			int leftCount = left.WordCount;
			int rightCount = right.WordCount;
			if (leftCount == rightCount)
			{
				int index = leftCount - 1;
				while (index > 0 && left.Words[index] == right.Words[index])
				{
					index--;
				}
				return left.Words[index] > right.Words[index];
			}
			return leftCount > rightCount;
		}

		/// <summary>
		/// Equal means the same word count, the same words and matching sign flags. Two zeros with
		/// different flags also count as equal.
		/// </summary>
		public static bool IsEqual(BigNumber2 left, BigNumber2 right)
		{
			if (left.WordCount != right.WordCount)
			{
				return false;
			}
			if ((left.IsNegative ^ right.IsNegative) && !(IsZero(left) && IsZero(right)))
			{
				return false;
			}
			for (int i = 0; i < left.WordCount; i++)
			{
				if (left.Words[i] != right.Words[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the low bit of Words[0] only; WordCount is not checked.
		/// </summary>
		public static bool IsEven(BigNumber2 number)
		{
			return (number.Words[0] & 1u) == 0u;
		}

		/// <summary>
		/// Clears the whole array, not just the words in use, and leaves the sign flag unchanged.
		/// </summary>
		public static void SetZero(BigNumber2 number)
		{
			Array.Copy(Zero.Words, 0, number.Words, 0, MaxWords);
			number.WordCount = 1;
		}

		/// <summary>
		/// Copies all MaxWords words along with the count and the sign, so target also gets any
		/// stale words above WordCount.
		/// </summary>
		public static void CopyFrom(ref BigNumber2 target, BigNumber2 source)
		{
			Array.Copy(source.Words, 0, target.Words, 0, MaxWords);
			target.WordCount = source.WordCount;
			target.IsNegative = source.IsNegative;
		}

		/// <summary>
		/// Counts significant bits: the top word's index times 32, plus the position of its highest
		/// set bit. WordCount 2 with Words[1] = 1 gives 32 + 1 = 33, and WordCount 1 with Words[0]
		/// = 5 gives 3.
		/// </summary>
		public static int BitLength(BigNumber2 number)
		{
			int index = number.WordCount - 1;
			while (index > 1 && number.Words[index] == 0u)
			{
				index--;
			}
			uint word = number.Words[index];
			index <<= 5;
			while (word != 0u)
			{
				word >>= 1;
				index++;
			}
			return index;
		}

		/// <summary>
		/// Computes only dividend mod divisor, stored in remainder; no quotient is kept. It is
		/// binary long division: for each dividend bit from the top down, counted from 1 as in
		/// GetBit, the remainder is doubled and the bit appended. The remainder is below divisor
		/// before each step and so below twice divisor after, which means one subtraction is
		/// enough.
		/// </summary>
		public static void Divide(BigNumber2 dividend, BigNumber2 divisor, ref BigNumber2 remainder)
		{
			if (dividend.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (divisor.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (IsZero(divisor))
			{
				throw new CryptographicException(DivisionByZeroMessage);
			}
			BigNumber2 temp = new BigNumber2();
			SetZero(remainder);
			int bitLength = BitLength(dividend);
			for (int i = bitLength; i >= 1; i--)
			{
				ShiftLeftOne(remainder);
				remainder.Words[0] |= (uint)GetBit(dividend, i);
				if (IsGreater(remainder, divisor))
				{
					Subtract(remainder, divisor, temp);
					CopyFrom(ref remainder, temp);
				}
				else if (IsEqual(remainder, divisor))
				{
					SetZero(remainder);
				}
			}
		}

		/// <summary>
		/// Computes baseValue^exponent mod modulus with Montgomery multiplication. An even modulus
		/// returns at once and leaves result untouched, because Montgomery reduction needs an odd
		/// modulus. The steps: find −m0⁻¹ mod 2^32 from the modulus's low word m0; convert the base
		/// to Montgomery form b·R mod m, with R = 2^(32·count); square and multiply from the top
		/// exponent bit down; then Montgomery-multiply by 1 to leave Montgomery form.
		/// </summary>
		public static void ModPow(BigNumber2 baseValue, BigNumber2 exponent, BigNumber2 modulus, ref BigNumber2 result)
		{
			if (baseValue.WordCount > MaxWords || exponent.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (modulus.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (IsZero(modulus))
			{
				throw new CryptographicException(DivisionByZeroMessage);
			}
			if (IsEven(modulus))
			{
				return;
			}
			BigNumber2[] accumulator = new BigNumber2[1];
			BigNumber2[] temp = new BigNumber2[1];
			BigNumber2 radix = new BigNumber2();
			accumulator[0] = new BigNumber2();
			temp[0] = new BigNumber2();
			BigNumber2 montgomeryBase = new BigNumber2();
			// radix is set to 2^32 so ModInverse gives the inverse of the modulus's low word
			// modulo 2^32.
			radix.WordCount = 2;
			radix.Words[0] = 0u;
			radix.Words[1] = 1u;
			// accumulator still holds the constructor's 1 with WordCount 1, so this line makes it
			// the single word m0.
			accumulator[0].Words[0] = modulus.Words[0];
			ModInverse(accumulator[0], radix, ref montgomeryBase, ref temp[0]);
			// Negates the inverse modulo 2^32, since MaxValue − x + 1 wraps to −x.
			// MontgomeryMultiply needs this constant to clear each low word.
			uint inverse = uint.MaxValue - temp[0].Words[0] + 1u;
			int count = modulus.WordCount;
			// radix is reused as R = 2^(32·count): count zero words with a 1 above them.
			radix.WordCount = count + 1;
			radix.Words[radix.WordCount - 1] = 1u;
			for (int i = 0; i < count; i++)
			{
				radix.Words[i] = 0u;
			}
			// Clears baseValue's words from its WordCount up to count in place, which changes the
			// caller's array.
			for (int i = baseValue.WordCount; i < count; i++)
			{
				baseValue.Words[i] = 0u;
			}
			// accumulator becomes R mod m, and then montgomeryBase becomes (R mod m)·b mod m, the
			// base in Montgomery form.
			Divide(radix, modulus, ref accumulator[0]);
			Multiply(accumulator[0], baseValue, ref temp[0]);
			Divide(temp[0], modulus, ref montgomeryBase);
			// Pads montgomeryBase to exactly count words, because MontgomeryMultiply reads count
			// words of each operand.
			for (int i = montgomeryBase.WordCount; i < count; i++)
			{
				montgomeryBase.Words[i] = 0u;
			}
			montgomeryBase.WordCount = count;
			CopyFrom(ref accumulator[0], montgomeryBase);
			// The top exponent bit is covered by starting from the base, so the loop runs over
			// bits BitLength−1 down to 1, counted from 1. Each step squares into temp. A 1 bit
			// multiplies the square by the base back into accumulator; a 0 bit swaps the square
			// into accumulator. For exponent 5 (binary 101) the values are b, then b^2, then b^4·b
			// = b^5.
			for (int i = BitLength(exponent) - 1; i >= 1; i--)
			{
				MontgomeryMultiply(accumulator[0], accumulator[0], modulus, inverse, count, ref temp[0]);
				if (GetBit(exponent, i) == 1)
				{
					MontgomeryMultiply(temp[0], montgomeryBase, modulus, inverse, count, ref accumulator[0]);
				}
				else
				{
					Swap(accumulator, temp);
				}
			}
			// Multiplying by a plain 1, padded to count words, divides by R once more and takes
			// the value out of Montgomery form.
			temp[0].WordCount = 1;
			temp[0].Words[0] = 1u;
			for (int i = 1; i < count; i++)
			{
				temp[0].Words[i] = 0u;
			}
			MontgomeryMultiply(accumulator[0], temp[0], modulus, inverse, count, ref result);
			Normalize(result);
		}

		/// <summary>
		/// Binary extended GCD of modulus M and value V. Common factors of two are removed first
		/// and collected in factor. The loop keeps first = firstA·M + firstB·V and second =
		/// secondA·M + secondB·V. To halve an even side it halves both coefficients, or, if either
		/// is odd, first adds V to A and subtracts M from B, which keeps the sum the same. The loop
		/// ends when first reaches zero. When the GCD is 1, secondB·V ≡ 1 mod M.
		/// </summary>
		public static void ModInverse(BigNumber2 value, BigNumber2 modulus, ref BigNumber2 gcdResult, ref BigNumber2 inverseResult)
		{
			if (modulus.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (value.WordCount > MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (IsZero(modulus) || IsZero(value))
			{
				throw new CryptographicException(DivisionByZeroMessage);
			}
			BigNumber2 modulusCopy = new BigNumber2();
			BigNumber2 valueCopy = new BigNumber2();
			BigNumber2 first = new BigNumber2();
			BigNumber2 second = new BigNumber2();
			BigNumber2 gcd = new BigNumber2();
			BigNumber2 coefficient = new BigNumber2();
			BigNumber2[] temp = new BigNumber2[1];
			BigNumber2[] firstA = new BigNumber2[1];
			BigNumber2[] firstB = new BigNumber2[1];
			BigNumber2[] secondA = new BigNumber2[1];
			BigNumber2[] secondB = new BigNumber2[1];
			BigNumber2[] factor = new BigNumber2[1];
			temp[0] = new BigNumber2();
			// firstA starts at 1 because a parameterless instance is 1, which makes first = 1·M +
			// 0·V.
			firstA[0] = new BigNumber2();
			firstB[0] = new BigNumber2();
			secondA[0] = new BigNumber2();
			secondB[0] = coefficient;
			CopyFrom(ref modulusCopy, modulus);
			CopyFrom(ref valueCopy, value);
			factor[0] = gcd;
			factor[0].WordCount = 1;
			factor[0].Words[0] = 1u;
			while (IsEven(modulusCopy) && IsEven(valueCopy))
			{
				ShiftRightOne(modulusCopy);
				ShiftRightOne(valueCopy);
				ShiftLeftOne(factor[0]);
			}
			CopyFrom(ref first, modulusCopy);
			CopyFrom(ref second, valueCopy);
			SetZero(firstB[0]);
			SetZero(secondA[0]);
			secondB[0].WordCount = 1;
			secondB[0].Words[0] = 1u;
			do
			{
				while (IsEven(first))
				{
					ShiftRightOne(first);
					if (IsEven(firstA[0]) && IsEven(firstB[0]))
					{
						ShiftRightOne(firstA[0]);
						ShiftRightOne(firstB[0]);
					}
					else
					{
						Add(firstA[0], valueCopy, temp[0]);
						Swap(firstA, temp);
						ShiftRightOne(firstA[0]);
						Subtract(firstB[0], modulusCopy, temp[0]);
						Swap(firstB, temp);
						ShiftRightOne(firstB[0]);
					}
				}
				while (IsEven(second))
				{
					ShiftRightOne(second);
					if (IsEven(secondA[0]) && IsEven(secondB[0]))
					{
						ShiftRightOne(secondA[0]);
						ShiftRightOne(secondB[0]);
					}
					else
					{
						Add(secondA[0], valueCopy, temp[0]);
						Swap(secondA, temp);
						ShiftRightOne(secondA[0]);
						Subtract(secondB[0], modulusCopy, temp[0]);
						Swap(secondB, temp);
						ShiftRightOne(secondB[0]);
					}
				}
				// The larger side is reduced by the smaller one, along with its coefficients, so
				// the relation still holds. Subtract writes in place into first or second.
				if (IsGreater(first, second) || IsEqual(first, second))
				{
					Subtract(first, second, first);
					Subtract(firstA[0], secondA[0], temp[0]);
					Swap(firstA, temp);
					Subtract(firstB[0], secondB[0], temp[0]);
					Swap(firstB, temp);
				}
				else
				{
					Subtract(second, first, second);
					Subtract(secondA[0], firstA[0], temp[0]);
					Swap(secondA, temp);
					Subtract(secondB[0], firstB[0], temp[0]);
					Swap(secondB, temp);
				}
			}
			while (!IsZero(first));
			// Puts back the removed powers of two: gcd = factor · second. Swapping slots can leave
			// values in different objects, so gcd and coefficient are pointed at whichever objects
			// now hold them before the values are copied out.
			Multiply(factor[0], second, ref temp[0]);
			Swap(factor, temp);
			if (factor[0] != gcd)
			{
				gcd = factor[0];
			}
			// Adds M while the coefficient has the false, negative flag, which brings it into the
			// non-negative range.
			while (!secondB[0].IsNegative)
			{
				Add(secondB[0], modulus, temp[0]);
				Swap(temp, secondB);
			}
			if (coefficient != secondB[0])
			{
				coefficient = secondB[0];
			}
			CopyFrom(ref gcdResult, gcd);
			CopyFrom(ref inverseResult, coefficient);
		}

		/// <summary>
		/// Montgomery product left·right·R⁻¹ mod modulus, with R = 2^(32·count). Operands are read
		/// as exactly count words, so they must be padded, and inverse must be −m0⁻¹ mod 2^32.
		/// result is zeroed first, so it must not be left or right. Each outer step adds
		/// left[i]·right and reduction·modulus, then shifts the accumulator down one word. The
		/// modulus is then subtracted once if the result is still greater than it.
		/// </summary>
		public static void MontgomeryMultiply(BigNumber2 left, BigNumber2 right, BigNumber2 modulus, uint inverse, int count, ref BigNumber2 result)
		{
			if (left.WordCount > MaxWords || right.WordCount > MaxWords || modulus.WordCount > MaxWords || count >= MaxWords)
			{
				throw new CryptographicException(NumberTooLargeMessage);
			}
			if (IsZero(modulus))
			{
				throw new CryptographicException(DivisionByZeroMessage);
			}
			for (int i = 0; i < count + 1; i++)
			{
				result.Words[i] = 0u;
			}
			uint rightLow = right.Words[0];
			for (int i = 0; i < count; i++)
			{
				uint leftWord = left.Words[i];
				// uint arithmetic wraps mod 2^32, which is what this per-word reduction factor
				// needs.
				uint reduction = (result.Words[0] + leftWord * rightLow) * inverse;
				uint high = 0u;
				uint low = 0u;
				ulong leftProduct = (ulong)leftWord * right.Words[0];
				ulong modulusProduct = (ulong)reduction * modulus.Words[0];
				// The choice of reduction makes the low 32 bits of this sum zero, so only the
				// carry goes on. Word j is written at index j − 1, which shifts the accumulator
				// down one word.
				ulong sum = (leftProduct & 0xFFFFFFFFUL) + (modulusProduct & 0xFFFFFFFFUL) + result.Words[0] + low;
				sum = (sum >> 32) + (leftProduct >> 32) + (modulusProduct >> 32) + high;
				low = (uint)sum;
				high = (uint)(sum >> 32);
				for (int j = 1; j < count; j++)
				{
					leftProduct = (ulong)leftWord * right.Words[j];
					modulusProduct = (ulong)reduction * modulus.Words[j];
					sum = (leftProduct & 0xFFFFFFFFUL) + (modulusProduct & 0xFFFFFFFFUL) + result.Words[j] + low;
					result.Words[j - 1] = (uint)sum;
					sum = (sum >> 32) + (leftProduct >> 32) + (modulusProduct >> 32) + high;
					low = (uint)sum;
					high = (uint)(sum >> 32);
				}
				// The final carry is added into the two highest accumulator words.
				sum = (ulong)result.Words[count] + low;
				result.Words[count - 1] = (uint)sum;
				sum = (sum >> 32) + high;
				result.Words[count] = (uint)sum;
			}
			result.WordCount = count + 1;
			Normalize(result);
			if (IsGreater(result, modulus))
			{
				Subtract(result, modulus, result);
			}
			// WordCount is set back to count so the value stays padded for the next
			// MontgomeryMultiply call.
			result.WordCount = count;
		}

		/// <summary>
		/// 2^32 − 1, used to widen a uint to a long without sign extension.
		/// </summary>
		public static long UintMask = 4294967295L;
		/// <summary>
		/// Fixed size of every Words array, in 32-bit words. Operations throw NumberTooLargeMessage
		/// rather than grow past it.
		/// </summary>
		public static short MaxWords = 768;
		public static string NumberTooLargeMessage = "Number too large";
		public static string DivisionByZeroMessage = "Division by zero";
		/// <summary>
		/// Shared instances: Zero supplies zeros for the Array.Copy clears, and One is the value
		/// Increment adds. Both are ordinary mutable objects.
		/// </summary>
		public static BigNumber2 Zero = new BigNumber2(0u);
		public static BigNumber2 One = new BigNumber2(1u);
	}
}
