/*
 * A fixed-size password dialog with OK and Cancel buttons bound to the form's accept and cancel
 * keys, plus a check box that toggles masking of the typed text. The constructor creates a
 * container for the text box, label and check box, then lays out all five controls. InitResource
 * can replace captions afterward, and Password reads the text box back.
 */
namespace nsoftware.core {
	public class LoadCertificateForm : System.Windows.Forms.Form {
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private Hashing.IntegerConverter.ComponentContainer controls;
		public LoadCertificateForm() {
			controls = new Hashing.IntegerConverter.ComponentContainer();
			object e = null;
			// Components starts out null here, so Dispose disposes it only if something assigns it
			// later.
			controls.Components = e as System.ComponentModel.IContainer;
			// InitializeComponent stores new controls into the container's fields, so the
			// container must exist before this call.
			InitializeComponent();
		}
		public string Password {
			get {
				object e = Hashing.ValueConverter.GetControlText<System.Windows.Forms.Control> (controls.PasswordTextBox, 949, 'τ');
				return e as string;
			}
		}

		public void InitResource(System.Resources.ResourceManager mgr) {
			// A null manager keeps the captions set during layout.
			if (mgr == null) {
				return;
			}
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, 
				string>(this, Hashing.ResourceLookup.GetString<System.Resources.ResourceManager, 
				string> (mgr, Hashing.StringTable.DecodeString(7, null, 730696910), 22, 35), 277, 
				'ų');
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, 
				string>(okButton, Hashing.ResourceLookup.GetString<System.Resources.ResourceManager, 
				string>(mgr, Hashing.ByteStringFactory.DecodeString(null, 8, null, 
				755724038), 391, 434), 569, 'ɟ');
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, 
				string>(cancelButton, Hashing.ResourceLookup.GetString<System.Resources.ResourceManager, 
				string>(mgr, Hashing.ByteStringFactory.DecodeString(null, 5, null, 
				755724060), 537, 556), 579, 'ȥ');
			controls.ShowPasswordCheckBox.Text = mgr.GetString (Hashing.BlobReaderBase.DecodeString(1284320844, 
				2, null));
			controls.PasswordLabel.Text = mgr.GetString (Hashing.ArgumentHelper.DecodeString(null, 2, 
				1027068244));
		}

		private void OnShowPasswordChanged(object e, System.EventArgs p) {
			bool hidden = !Hashing.AnchorHelper.IsChecked<System.Windows.Forms.CheckBox> (controls.ShowPasswordCheckBox, 1016, 
				'ϡ');
			// Unchecking restores '*' masking; checking sets '\0', which makes the text box show
			// plain text.
			if (hidden) {
				controls.PasswordTextBox.PasswordChar = '*';
			} else {
				Hashing.TextBuilder.SetPasswordChar<System.Windows.Forms.TextBox> (controls.PasswordTextBox, '\0', 'ǘ', 389);
			}
		}

		protected override void Dispose(bool disposing) {
			// The component container is released only on explicit disposal, not from a finalizer.
			if (disposing && controls.Components != null) {
				controls.Components.Dispose ();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
			okButton = new System.Windows.Forms.Button ();
			cancelButton = new System.Windows.Forms.Button();
			controls.PasswordTextBox = new System.Windows.Forms.TextBox();
			controls.PasswordLabel = new System.Windows.Forms.Label ();
			controls.ShowPasswordCheckBox = new System.Windows.Forms.CheckBox();
			Hashing.PacketCodec.SuspendControlLayout<System.Windows.Forms.Control> (this, '\u0014', 96);
			Hashing.RecordWriter2.SetDialogResult<System.Windows.Forms.Button> (okButton, System.Windows.Forms.DialogResult.OK, 
				22, 84);
			Hashing.RecordBase.SetLocation<System.Windows.Forms.Control> (okButton, new System.Drawing.Point 
				(260, 38), 240, '\u0083');
			Hashing.AesEncryptor.SetControlName<System.Windows.Forms.Control, 
				string>(okButton, Hashing.ByteStringFactory.DecodeString(null, 8, null, 755724086), 582, 'ɷ');
			GenCertDlg.SetControlSize<System.Windows.Forms.Control> (okButton, new System.Drawing.Size 
				(75, 23), 'ȁ', 526);
			Hashing.StreamDecoder.SetTabIndex<System.Windows.Forms.Control> (okButton, 3, 'Ǳ', 482);
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, string>(okButton, Hashing.ByteStringFactory.DecodeString(null, 6, null, 
				755723434), 233, '\u008F');
			Hashing.ReceiveBuffer2.SetButtonStyle<System.Windows.Forms.ButtonBase> (okButton, true, 738, 659);
			Hashing.RecordWriter2.SetDialogResult<System.Windows.Forms.Button> (cancelButton, System.Windows.Forms.DialogResult.Cancel, 
				822, 884);
			Hashing.RecordBase.SetLocation<System.Windows.Forms.Control> (cancelButton, new System.Drawing.Point 
				(341, 38), 557, 'ɞ');
			Hashing.AesEncryptor.SetControlName<System.Windows.Forms.Control, 
				string>(cancelButton, Hashing.ByteStringFactory.DecodeString(null, 3, null, 755723433), 576, 'ɱ');
			GenCertDlg.SetControlSize<System.Windows.Forms.Control> (cancelButton, new System.Drawing.Size 
				(75, 23), 'Ɨ', 408);
			Hashing.StreamDecoder.SetTabIndex<System.Windows.Forms.Control> (cancelButton, 4, 'ǩ', 506);
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, 
				string>(cancelButton, Hashing.ExceptionText.DecodeString(typeof(Hashing.StringEntry), 6L, 2089791229, 6), 
				921, 'Ͽ');
			Hashing.ReceiveBuffer2.SetButtonStyle<System.Windows.Forms.ButtonBase> (cancelButton, true, 370, 259);
			Hashing.RecordBase.SetLocation<System.Windows.Forms.Control> (controls.PasswordTextBox, new System.Drawing.Point 
				(74, 12), 25, 'j');
			Hashing.AesEncryptor.SetControlName<System.Windows.Forms.Control, 
				string>(controls.PasswordTextBox, Hashing.NativeHandle.DecodeString(1883255984, null, 4), 104, 'Y');
			GenCertDlg.SetControlSize<System.Windows.Forms.Control> (controls.PasswordTextBox, new System.Drawing.Size 
				(342, 20), 'Ķ', 313);
			Hashing.StreamDecoder.SetTabIndex<System.Windows.Forms.Control> (controls.PasswordTextBox, 1, 'ř', 330);
			Hashing.TextBuilder.SetPasswordChar<System.Windows.Forms.TextBox> (controls.PasswordTextBox, '*', 'Ǜ', 390);
			Hashing.SessionHelpers.ConfigureControlAutoSize<System.Windows.Forms.Control> (controls.PasswordLabel, true, 'ɹ', 632);
			Hashing.RecordBase.SetLocation<System.Windows.Forms.Control> (controls.PasswordLabel, new System.Drawing.Point 
				(12, 15), 403, 'Ǡ');
			Hashing.AesEncryptor.SetControlName<System.Windows.Forms.Control, 
				string>(controls.PasswordLabel, Hashing.BlobReaderBase.DecodeString(1284320861, 3, null), 587, 'ɺ');
			GenCertDlg.SetControlSize<System.Windows.Forms.Control> (controls.PasswordLabel, new System.Drawing.Size 
				(56, 13), 'Ù', 214);
			Hashing.StreamDecoder.SetTabIndex<System.Windows.Forms.Control> (controls.PasswordLabel, 0, 'ƈ', 411);
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, 
				string>(controls.PasswordLabel, Hashing.ErrorMessages.DecodeString(null, 92631801, 5), 553, 'ɏ');
			Hashing.SessionHelpers.ConfigureControlAutoSize<System.Windows.Forms.Control> (controls.ShowPasswordCheckBox, true, '\u0090', 145);
			Hashing.RecordBase.SetLocation<System.Windows.Forms.Control> (controls.ShowPasswordCheckBox, new System.Drawing.Point 
				(15, 38), 952, 'ϋ');
			Hashing.AesEncryptor.SetControlName<System.Windows.Forms.Control, 
				string>(controls.ShowPasswordCheckBox, Hashing.ExceptionText.DecodeString(typeof(Hashing.ChannelReader), 1L, 2089791147, 2), 616, 'ə');
			GenCertDlg.SetControlSize<System.Windows.Forms.Control> (controls.ShowPasswordCheckBox, new System.Drawing.Size 
				(102, 17), 'Ɵ', 400);
			Hashing.StreamDecoder.SetTabIndex<System.Windows.Forms.Control> (controls.ShowPasswordCheckBox, 2, 'Þ', 205);
			Hashing.ControlTextApplier.SetText<System.Windows.Forms.Control, 
				string>(controls.ShowPasswordCheckBox, Hashing.NativeHandle.DecodeString(1883255992, null, 8), 663, '˱');
			Hashing.ReceiveBuffer2.SetButtonStyle<System.Windows.Forms.ButtonBase> (controls.ShowPasswordCheckBox, true, 659, 738);
			controls.ShowPasswordCheckBox.CheckedChanged +=
				new System.EventHandler(OnShowPasswordChanged);
			AcceptButton = okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF (6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(428, 73);
			this.Controls.Add(controls.ShowPasswordCheckBox);
			this.Controls.Add (controls.PasswordLabel);
			this.Controls.Add (controls.PasswordTextBox);
			this.Controls.Add (cancelButton);
			this.Controls.Add (okButton);
			this.FormBorderStyle = 
				System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = Hashing.StringTable.DecodeString(6, null, 730696938);
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Hashing.StringTable.DecodeString(4, null, 730696950);
			this.ResumeLayout (false);
			this.PerformLayout ();
		}
		[System.Security.SecuritySafeCritical]
		static LoadCertificateForm () {
			Hashing.ControlPropertySetters.HookResourceResolve ();
		}
		
		[System.Security.SecuritySafeCritical]
		internal static unsafe nint PointerToHandle (void* e, char p, char @as) {
			// The pointer comes back only when the two chars XOR to 55; otherwise the result is
			// zero.
			if ((@as ^ p) - 55 == 0) {
				return (System.IntPtr)e;
			}
			return default(nint);
		}

		[System.Security.SecuritySafeCritical]
		internal static int GetProcessExitCode<T0> (T0 e, char p, int @as) where T0 : System.Diagnostics.Process {
			// The exit code is read only when @as XOR p equals 85; otherwise @as itself is
			// returned.
			if ((@as ^ p) - 85 == 0) {
				return e.ExitCode;
			}
			return @as;
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetGridBackColor<T0> (T0 e, System.Drawing.Color p, char @as, char by) 
			where T0 : System.Windows.Forms.DataGridView {
			// The colour is applied only when the two chars XOR to 30; otherwise nothing changes.
			if ((@as ^ by) - 30 == 0) {
				e.BackgroundColor = p;
			}
		}
	}
}
