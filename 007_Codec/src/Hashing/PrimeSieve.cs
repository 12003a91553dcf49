/*
 * Bit sieve over odd offsets, where bit k stands for 2k+1 and a set bit marks an excluded value. A
 * shared 9600-bit small sieve, built once in the static constructor, supplies odd primes; the
 * other constructor uses each one to strike offsets from a starting number, and Retrieve tests the
 * surviving offsets in ascending order.
 */
using System;

namespace Hashing
{
internal sealed class PrimeSieve
{
private long[] bits;
private static PrimeSieve smallSieve;
private int length;
private PrimeSieve()
{
PrimeSieve sieve = this;
// Bit 0 (value 1) is set first; starting at index nextIndex+nextPrime lands on p squared, e.g.
// 1+3=4 gives 9, and a step of p indices advances the value by 2p.
const int smallLength = 9600;sieve.length = smallLength;this.bits = new long[UnitIndex(length - 1) + 1];this.Set(0);int nextIndex, nextPrime;nextIndex = 1;nextPrime = 3;
do
{
SieveSingle(length, nextIndex + nextPrime, nextPrime);nextIndex = Search(length, nextIndex + 1);nextPrime = 2 * nextIndex + 1;
}
while (nextIndex > 0 && nextPrime < length);
}

internal PrimeSieve(BigNumber initValue, int searchLength)
{
this.bits = new long[UnitIndex(searchLength - 1) + 1];
PrimeSieve sieve = this;
sieve.length = searchLength;
int start, step, convertedStep;
MultiplierBase dividend, quotient;
start = 0;
step = smallSieve.Search(smallSieve.length, start);
convertedStep = step * 2 + 1;
dividend = new MultiplierBase();
quotient = new MultiplierBase();
do
{
dividend.ႠႳ(initValue.gk);
dividend.Ⴅ(convertedStep, quotient);
start = dividend.Ⴍ[dividend.hi];
start = convertedStep - start;
// Only odd offsets have bits, so an even start is moved up by p; (start-1)/2 then gives the bit
// index, e.g. with p=3 a start of 2 becomes 5, bit 2.
if (start % 2 == 0)
{
start += convertedStep;
}
SieveSingle(searchLength, (start - 1) / 2, convertedStep);step = smallSieve.Search(smallSieve.length, step + 1);convertedStep = step * 2 + 1;
}
while (step > 0);
}

private static int UnitIndex(int bitIndex)
{
int index = (int)((uint)bitIndex >> 6);
return index;
}

private static long Bit(int bitIndex)
{
long mask = 1L << (bitIndex & 63);
return mask;
}

private bool Get(int bitIndex)
{
int index = UnitIndex(bitIndex);
bool isSet = (this.bits[index] & Bit(bitIndex)) != 0L;
return isSet;
}

private void Set(int bitIndex)
{
int index = UnitIndex(bitIndex);
this.bits[index] |= Bit(bitIndex);
}

private int Search(int limit, int start)
{
int index;
if (start >= limit)
{
return -1;
}
index = start;
do
{
if (!this.Get(index))
{
return index;
}
index++;
}
while (index < limit - 1);
return -1;
}

private void SieveSingle(int limit, int start, int step)
{
while (start < limit)
{
this.Set(start);
start += step;
}
}

internal BigNumber Retrieve(BigNumber initValue, int certainty, Random random)
{
long nextLong;
int i, j;
int offset = 1;
i = 0;while (i < this.bits.Length)
{
nextLong = ~this.bits[i];
j = 0;while (j < 64)
{
if ((nextLong & 1L) == 1L)
{
BigNumber candidate = initValue.ႤႳ(BigNumber.ႤႰ(offset));
if (candidate.Ⴐ(certainty, random))
{
return candidate;
}
}
// Each bit advances offset by 2, keeping it equal to 2k+1 for bit k; null comes back only when no
// clear bit yields a candidate that passes the check.
nextLong = (long)((ulong)nextLong >> 1);offset += 2;j++;
}
i++;
}

return null;
}

[System.Security.SecuritySafeCritical]
static PrimeSieve()
{
ControlPropertySetters.HookResourceResolve();
smallSieve = new PrimeSieve();
}
}
}
