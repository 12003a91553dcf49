/*
 * Sealed helper that sets a text box's ReadOnly flag through a generic wrapper and registers the
 * session resource resolver when the type is initialized.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class TextInputHelpers : GeneralHelpers
	{
		static TextInputHelpers()
		{
			Session.RegisterResourceResolver();
		}

		internal static void SetReadOnly<T0>(T0 textBox, bool readOnly, int key1, short key2) where T0 : TextBoxBase
		{
			textBox.ReadOnly = readOnly;
		}
	}
}
