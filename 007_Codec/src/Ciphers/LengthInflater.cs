/*
 * Decodes an element that holds a signed integer, with tag 2 by default, into Value.
 */
namespace Ciphers {
	internal class LengthInflater : InflaterBase {
		internal int Value;

		public override void WriteTo(BlockReader e) {
			e.WriteVarint(Value, Count);
		}

		public LengthInflater() {
			Count = 2;
		}

		protected internal override void Reset() {
			if (Length > 4) {
				throw new DecodeException(446, StringDecoder.DecryptString(1856255622, 14L, 7, null));
			}
			// Sign-extends from the first byte's top bit, so {0xFF, 0x7F} gives -129.
			Value = (Window[0] & 0x80) != 0 ? (-1) : 0;
			for (int i = 0; i < Length; i++) {
				Value = (Value << 8) | (Window[i] & 0xFF);
			}
		}

		static LengthInflater() {
			Session.RegisterResourceResolver();
		}
	}
}
