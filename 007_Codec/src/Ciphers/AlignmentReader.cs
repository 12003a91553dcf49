/*
 * Runs Record reads into one buffer until Record reports done, and passes writes straight to it.
 */
#pragma warning disable 1587



namespace Ciphers {
	internal sealed class AlignmentReader : InflaterBase {
		public override void WriteTo(BlockReader e) {
			Formatter.WriteTo(e);
		}

		public override int ReadBlock (byte[] e, int p) {

			while (!IsDone) {
				
				p = Formatter.ReadBlock (e, p);
				// Copying the flag ends the loop, so later calls return p unchanged.
				IsDone = Formatter.IsDone;
			}

			return p;
		}

		internal static int[] LookupTable;


		internal Record Formatter = new Record ();
	}
}
