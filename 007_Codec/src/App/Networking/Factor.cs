/*
 * Factor holds an int Value starting at 1. Each combine method compares Value with the other's
 * Value or with 1, then either calls P(other) or multiplies Value by n(other). ToString prints
 * through BigNumber.
 */
namespace App.Networking
{
	internal sealed class Factor : Lb
	{
		internal Factor()
		{
		}
		internal Factor(int other) : base(other)
		{
		}
		internal void CombineSameValue(Factor other)
		{
			if (Value == other.Value) P(other); else Value *= n(other);
		}
		internal void CombineWithBase(Lb other)
		{
			if (Value == 1) P(other); else Value *= n(other);
		}
		internal void CombineOtherwise(Factor other)
		{
			if (Value == other.Value) Value *= n(other); else P(other);
		}
		public override string ToString()
		{
			BigNumber number = new BigNumber((Lb)this, Value);
			return number.ToString();
		}
		internal int Value = 1;
	}
}
