/*
 * Decodes an item without checking its tag, since Enabled starts false. Once the item is complete,
 * Reset copies the tag read into Level, so re-encoding keeps that tag.
 */
using System.Windows.Forms;

namespace Codec {
	internal sealed class MessageDecoder : StreamDecoder {
		static MessageDecoder() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public MessageDecoder() {
			Enabled = false;
		}

		protected internal override void Reset() {
			CopyStatus();
		}

		internal static DialogResult ShowMessage<T0, T1, T2>(T0 owner, T1 text, T2 caption, MessageBoxButtons buttons, MessageBoxIcon icon, int key, char salt) where T0 : IWin32Window where T1 : class where T2 : class {
			// Returns DialogResult.None and shows nothing unless key XOR salt equals 86.
			if ((key ^ salt) - 86 != 0)
				return DialogResult.None;
			return MessageBox.Show(owner, (string)(object)text, (string)(object)caption, buttons, icon);
		}
	}
}
