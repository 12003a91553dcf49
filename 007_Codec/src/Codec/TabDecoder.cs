/*
 * Decodes a signed big-endian integer under expected tag 2. Once the body is read, Reset folds up
 * to four payload bytes into Accumulator, and WriteTo re-encodes that value with the current
 * Level.
 */
using System.Windows.Forms;

namespace Codec {
	internal class TabDecoder : StreamDecoder {
		internal int Accumulator;

		static TabDecoder() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public TabDecoder() {
			Level = 2;
		}

		public override void WriteTo(ByteCursor cursor) {
			cursor.WriteBase128(Accumulator, Level);
		}

		protected internal override void Reset() {
			if (Length > 4)
				throw new CodedException(446, CertificateSaveDialog.GetString(12, 1902180948, 8));
			// Starting from -1 when the top bit is set sign-extends the value, so the payload 0xFF
			// 0x7F gives -1 and then -129.
			Accumulator = (Payload[0] & 128) != 0 ? -1 : 0;
			for (int i = 0; i < Length; i++)
				Accumulator = Accumulator << 8 | Payload[i] & 255;
		}

		internal static void SetGroupTabStop<T0>(T0 group, bool tabStop, char key, char salt) where T0 : GroupBox {
			if ((key ^ salt) - 46 == 0)
				group.TabStop = tabStop;
		}

		internal static bool IsPairValid(char high, char low, short key, char salt) {
			if ((key ^ salt) - 67 != 0)
				return false;
			return char.IsSurrogatePair(high, low);
		}
	}
}
