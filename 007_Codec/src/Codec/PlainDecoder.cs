/*
 * A StreamDecoder that adds nothing, so it decodes with the base defaults.
 */
namespace Codec {
	internal class PlainDecoder : StreamDecoder {
		static PlainDecoder() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public PlainDecoder() {
		}
	}
}
