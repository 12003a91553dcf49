/*
 * Groups two mutable int values in public fields, both zero until assigned.
 */
namespace Internal {
	internal sealed class IntPair {
		public IntPair() {
		}

		public int First;

		public int Second;
	}
}
