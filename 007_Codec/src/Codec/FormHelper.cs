/*
 * Decoder variant that skips the tag check against mode in DecodeChunk. Once an element finishes,
 * it copies the decoded tag into mode, so CreateResult writes the buffer back with that tag. Its
 * static helpers set or read a Windows Forms property only when the XOR of their two key arguments
 * equals a fixed constant.
 */
namespace Codec{
	sealed class FormHelper : DecoderBase {

    public FormHelper() {
		this.canContinue = false;
	}

    protected internal override void OnCompleted() {
		this.CaptureMode();
	}

	[System.Security.SecuritySafeCritical]
	static FormHelper() {
		ResourceDecoder.RegisterResourceResolver();
	}

	[System.Security.SecuritySafeCritical]
	internal static void SetTabLocation<T0>(T0 page, System.Drawing.Point location, short key, int salt) where T0 : System.Windows.Forms.TabPage {
		if (((salt ^ key) - 68) == 0) {
			page.Location = location;
		}
	}

	[System.Security.SecuritySafeCritical]
	internal static void SetDefaultExtension<T0, T1>(T0 dialog, T1 extension, char key, int salt) where T0 : System.Windows.Forms.FileDialog where T1 : class {
		if (((salt ^ key) - 94) == 0) {
			dialog.DefaultExt = (string)(object)extension;
		}
	}

	[System.Security.SecuritySafeCritical]
	internal static System.Windows.Forms.FormWindowState GetWindowState<T0>(T0 form, char key, int salt) where T0 : System.Windows.Forms.Form {
		if (((salt ^ key) - 23) == 0) {
			return form.WindowState;
		}
		// Any other key pair yields Normal rather than the form's state.
		return System.Windows.Forms.FormWindowState.Normal;
	}
	}
}
