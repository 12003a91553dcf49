/*
 * Handles the certificate form's button and checkbox events and keeps its current record in
 * formState. Click handlers build a DataRecord from text box values and pass it to an apply method
 * or to BindSettings, which updates the path box and the import and delete buttons. Connecting
 * asks for credentials through a PasswordDialog captioned from formState's ResourceManager. Both
 * click handlers show exceptions in an error message box instead of letting them propagate.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace Codec {

	internal partial class CertificateForm : System.Windows.Forms.Form, nsoftware.core.ICertmgrEvents
	{
		/// <summary>
		/// A null record hides both buttons and leaves the PathTextBox text as it was. A non-null
		/// record shows them and writes its bytes, converted by StringUtil.FromBytes, into the box.
		/// </summary>
		private void BindSettings(DataRecord e)
		{
			if (e == null)
			{
				CacheBase.SetVisible(ImportButton, false, 181, 161);
				CacheBase.SetVisible(DeleteButton2, false, 503, 483);
			}
			else
			{
				PathTextBox.Text = StringUtil.FromBytes(e.GetBytes());
				CacheBase.SetVisible(ImportButton, true, 862, 842);
				CacheBase.SetVisible(DeleteButton2, true, 412, 392);
			}
			// Cleared on both paths so the box reads as unedited after this programmatic update.
			// The record, including null, then becomes the form's context.
			PathTextBox.Modified = false;
			formState.Context = e;
		}
		/// <summary>
		/// The sender chooses which record is built. A sender matching none of the four controls
		/// does nothing.
		/// </summary>
		private void OnGenerateClick(object e, System.EventArgs p)
		{    
			try {
				if (e == this.DeleteButton) {
					ApplyStoreRecord(new DataRecord(6, this.IssuerTextBox.Text, this.ExpiryTextBox.Text, StringDecoder.Decode(typeof(BufferLayoutB), 195683239, 29, 5)));
				}
				else if (e == this.ChangePasswordButton) {
					ApplyKeyRecord(new DataRecord(14, KeyTextBox.Text, this.PasswordTextBox.Text, StringDecoder.Decode(typeof(StringKeyA), 195683232, 12, 2)));
				}
				else if (e == BrowseButton2) {
					ApplyEmailRecord(new DataRecord(this.EmailTextBox2.Text));
				}
				else if (e == ClearLogButton) {
					BindSettings(new DataRecord(13, CommentTextBox.Text, StringDecoder2.Decode(857408696, '¸', 7), StringDecoder.Decode(typeof(StringKeyB), 195683238, 21, 4)));
				}
			} catch (System.Exception exception) {
				System.Windows.Forms.MessageBox.Show(this, exception.Message, ArrayFactory.Decode(null, 294266846, 4), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
		private void OnAddClick(object e, System.EventArgs p)
		{				
			PasswordDialog dialog = default(PasswordDialog);
			try {
				// first thing we need to do is get a password...
				dialog = new PasswordDialog();
				dialog.ApplyResources(Resources());
				// Any result other than OK ends the handler without connecting.
				if (dialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) {
					// we are done (username/password box cancelled)
					return;
				}
				// now that we have the information, connect
				certificateList.Connect(dialog.EnteredText(), dialog.EnteredPassword());
				OnConnected();            
			} catch (System.Exception exception) {
				// Runs whether Connect or OnConnected threw, before the message is shown.
				certificateList.Reset();
				System.Windows.Forms.MessageBox.Show(this, exception.Message, StringDecoder.Decode(typeof(WriteStreamOps), 195682948, 8, 1), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
		private void OnAutoRenewChanged(object e, System.EventArgs p)
		{
			if ((e == this.AutoRenewCheckBox)) {
				// The flag passed is the inverse of the checkbox, so checking it passes false.
				SymmetricCipher.ApplyPasswordMask(this.AltNameTextBox, !(this.AutoRenewCheckBox.Checked), 'Q', 118);                
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
        public System.Resources.ResourceManager Resources()
        {
            // A null value comes back as null, which PasswordDialog.ApplyResources skips. Any
            // other type fails the cast with InvalidCastException.
            object loc_1 = formState.Resources;
            return (System.Resources.ResourceManager) loc_1;
        }
	
	/// <summary>
	/// formatProvider is set to the invariant culture only after StaticInitializer.Initialize has
	/// run.
	/// </summary>
	static CertificateForm()
	{
        StaticInitializer.Initialize();
        formatProvider = System.Globalization.CultureInfo.InvariantCulture;
    }
}
}
