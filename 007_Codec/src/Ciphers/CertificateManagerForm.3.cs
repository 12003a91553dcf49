/*
 * Handles selection, file browsing and display of certificate records in a certificate manager
 * window. The button handlers call BrowseFileIntoTextBox, which shows the shared OpenDialog and
 * copies the chosen path into a text box. The store browse path then reloads the store list
 * through SetFilter and RefreshListView, and falls back to PromptForPassword if that throws. The
 * display methods fill text boxes from a BinderItemRecord, store it in the shared selectedCert
 * field, and enable or disable the Apply and Remove buttons. OnLoadFileClicked and OnApplyClicked
 * decode edited text into a record only when HasChanges reports the box as changed.
 */
using System;
using System.Windows.Forms;
using System.ServiceProcess;
using nsoftware.core;

namespace Ciphers
{
	internal partial class CertificateManagerForm : Form, ICertmgrEvents
	{
		/// <summary>
		/// Clears the current selection and refreshes the list, then selects every item whose
		/// tagged record has the same tag as p. Tags are compared with ArrayCodec.AreEqual rather
		/// than by object identity, so a newly built record can still match its list entry. If
		/// several items match, each is selected and selectedCert ends as the last one. If none
		/// match, the selection stays empty and the buttons are left as they were.
		/// </summary>
		private void ResetCertificateList(ListView e, BinderItemRecord p)
		{
			ListViewHelper.GetSelectedItems<ListView>(e, 655, 711).Clear();
			ControlHelper.RefreshControl<Control>(e, 'ς', 939);
			foreach (ListViewItem item in FileWriteStream.GetListViewItems<ListView>(e, 249, 132))
			{
				BinderItemRecord record = (BinderItemRecord)Session.GetItemTag<ListViewItem>(item, 1021, 1009);
				if (!ArrayCodec.AreEqual(p.GetTag(), record.GetTag()))
					continue;
				CodecFactory.SetSelected<ListViewItem>(item, true, 390, 'Ƹ');
				ListItemUpdater.SetFocused<ListViewItem>(item, true, '\u0017', '&');
				selectedCert = record;
				ProtocolClient.ApplyControlState<Control>(ApplyButton, true, 73, 126);
				ProtocolClient.ApplyControlState<Control>(this.RemoveButton, true, 653, 698);
			}
		}
		/// <summary>
		/// A single click handler that branches on the control that raised the event; any sender
		/// not tested earlier falls to the last two branches, which choose their dialog text from
		/// state.Flag.
		/// </summary>
		private void OnSelectionChanged(object e, System.EventArgs p)
		{
			if (e == this.StoreBrowseButton)
			{
				if (this.BrowseFileIntoTextBox(this.FilePathBox, StringDecoder2.DecodeString(8, 5, 711958864)))
				{
					// If reloading the store with the SubjectBox text as the third argument
					// throws, the user is asked for a password instead.
					try
					{
						this.SetFilter(2, ErrorFormatter.GetText<Control>(this.FilePathBox, 't', 'l'), ErrorFormatter.GetText<Control>(SubjectBox, '\u0019', '\u0001'));
						this.RefreshListView(this.StoreList);
					}
					catch (System.Exception)
					{
						this.PromptForPassword();
					}
				}
			}
			else if (e == this.CertBrowseButton)
			{
				this.BrowseFileIntoTextBox(this.CertificateFileBox, Sha224Algorithm.DecodeString(3, 668914724, null, null));
			}
			else if (e == ExportButton)
			{
				this.BrowseFileIntoTextBox(PasswordBox, ErrorFormatter.DecodeString(1038539960, null, null, 7));
			}
			else if (e == ImportButton)
			{
				this.BrowseFileIntoTextBox(ImportFileBox, StringDecoder2.DecodeString(8, 7, 711958842));
			}
			else if (state.Flag)
			{
				this.BrowseFileIntoTextBox(KeyFileBox, Sha224Algorithm.DecodeStringWithKey(5L, 2, 882167028, 15));
			}
			else
			{
				this.BrowseFileIntoTextBox(KeyFileBox, SecureChannel.LookupString(262696531, 3, '\u0002', typeof(nsoftware.core.LoadCertificateForm)));
			}
		}
		/// <summary>
		/// Shows the password dialog repeatedly until the store reloads without throwing or the
		/// user cancels. Each failed attempt shows the dialog again. On success the accepted
		/// password is copied into SubjectBox, which the store browse branch passes on its next
		/// reload.
		/// </summary>
		private void PromptForPassword()
		{
			nsoftware.core.LoadCertificateForm dialog = new nsoftware.core.LoadCertificateForm();
			bool loaded = false;
			while (!loaded)
			{
				try
				{
					// Any result other than OK ends the loop with loaded still false.
					if (ChunkWriter.ShowDialog<Form, IWin32Window>(dialog as nsoftware.core.LoadCertificateForm, this, 159, 221) != DialogResult.OK)
						break;
					this.SetFilter(2, ErrorFormatter.GetText<Control>(this.FilePathBox, '\u007F', 'g'), dialog.Password);
					this.RefreshListView(this.StoreList);
					loaded = true;
				}
				catch
				{
					loaded = false;
				}
			}
			if (loaded == false)
			{
				dialog.Dispose();
			}
			else
			{
				SubjectBox.Text = ((nsoftware.core.LoadCertificateForm)dialog).Password;
			}
		}
		/// <summary>
		/// Configures the shared OpenDialog with p joined to a second decoded string, then shows
		/// the dialog. On OK the chosen file name is written into e and the method returns true;
		/// otherwise e is left unchanged and it returns false.
		/// </summary>
		private bool BrowseFileIntoTextBox(TextBox e, string p)
		{
			bool result;
			CodecFactory.ConfigureFileDialog<FileDialog, string>(OpenDialog, MessageDecoder.JoinText<string, string>(p, Sha224Algorithm.DecodeStringWithKey(12L, 1, 882166983, 6), 335, 307), 1015, 'ή');
			if (DialogHelper.ShowDialog<CommonDialog>(OpenDialog, 139, 144) == DialogResult.OK)
			{
				e.Text = MessageHelper.GetFileName<FileDialog>(OpenDialog, 813, 840);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Fills the summary boxes from the record. When the encoded value is non-empty, it is
		/// appended to the title after a decoded separator, so the title shows both. The record
		/// then becomes selectedCert and Apply and Remove are enabled.
		/// </summary>
		private void DisplayCertificateSummary(BinderItemRecord e)
		{
			ControlBinder.SetControlText<Control, string>(KeyFileBox, ArrayCodec.Encode(e.GetData()), 229, 205);
			ControlBinder.SetControlText<Control, string>(IssuerBox, e.GetName(), 297, 257);
			ControlBinder.SetControlText<Control, string>(this.SummaryTitleBox, e.GetTitle(), 953, 913);
			object value = ArrayCodec.Encode(e.GetValue());
			if (MessageDispatcher.CountString<string>((String)value, 742, 'ʩ') > 0)
			{
				ControlBinder.SetControlText<Control, string>(this.SummaryTitleBox, ChunkWriter.Concat<string, string, string>(ErrorFormatter.GetText<Control>(this.SummaryTitleBox, 'ĉ', 'đ'), MessageHelper.DecodeString(1335961748, 5, null), value as string, 226, 154), 731, 755);
			}
			selectedCert = e;
			ApplyButton.Enabled = this.RemoveButton.Enabled = true;
		}
		/// <summary>
		/// Follows the same steps as DisplayCertificateSummary, but writes to the details boxes
		/// instead.
		/// </summary>
		private void DisplayCertificateDetails(BinderItemRecord e)
		{
			ControlBinder.SetControlText<Control, string>(ImportFileBox, ArrayCodec.Encode(e.GetData()), 290, 266);
			ControlBinder.SetControlText<Control, string>(SerialBox, e.GetName(), 848, 888);
			ControlBinder.SetControlText<Control, string>(DetailsTitleBox, e.GetTitle(), 766, 726);
			object value = ArrayCodec.Encode(e.GetValue());
			if (MessageDispatcher.CountString<string>((String)value, 971, '΄') > 0)
			{
				ControlBinder.SetControlText<Control, string>(DetailsTitleBox, ChunkWriter.Concat<string, string, string>(ErrorFormatter.GetText<Control>(DetailsTitleBox, 'Ƿ', 'ǯ'), MessageHelper.DecodeString(1335961751, 6, null), (string)value, 200, 176), 866, 842);
			}
			selectedCert = e;
			ApplyButton.Enabled = this.RemoveButton.Enabled = true;
		}
		/// <summary>
		/// An empty box clears the selection through ShowSelectedCertificate(null). A decoding or
		/// construction error is shown in a message box and leaves selectedCert unchanged.
		/// </summary>
		private void OnLoadFileClicked(object e, System.EventArgs p)
		{
			if (StorageException.HasChanges<TextBoxBase>(this.EncodedCertBox, 818, 804))
			{
				try
				{
					if (MessageDispatcher.CountString<string>(ErrorFormatter.GetText<Control>(this.EncodedCertBox, '͘', '̀'), 480, 'Ư') != 0)
					{
						ShowSelectedCertificate(new BinderItemRecord(ArrayCodec.Decode(ErrorFormatter.GetText<Control>(this.EncodedCertBox, '͘', '̀'))));
					}
					else
					{
						ShowSelectedCertificate(null);
					}
				}
				catch (Exception there_was_a_problem)
				{
					MessageBox.Show(this, Hash384Algorithm.GetExceptionMessage<Exception>(there_was_a_problem, 797, 832), ErrorFormatter.DecodeString(1038539931, null, null, 3), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
		/// <summary>
		/// A record whose GetState() is 8 puts its encoded data in CertificateFileBox and its
		/// encoded value in EncodedCertBox. Any other record puts a fixed decoded text in
		/// CertificateFileBox and its encoded data in EncodedCertBox. A null record disables Apply
		/// and Remove.
		/// </summary>
		private void ShowSelectedCertificate(BinderItemRecord e)
		{
			if (e == null)
			{
				this.RemoveButton.Enabled = ApplyButton.Enabled = false;
			}
			else
			{
				if (e.GetState() == 8)
				{
					ControlBinder.SetControlText<Control, string>(this.CertificateFileBox, ArrayCodec.Encode(e.GetData()), 361, 321);
					ControlBinder.SetControlText<Control, string>(this.EncodedCertBox, ArrayCodec.Encode(e.GetValue()), 978, 1018);
				}
				else
				{
					ControlBinder.SetControlText<Control, string>(this.CertificateFileBox, ErrorFormatter.DecodeString(1038540411, null, null, 5), 148, 188);
					ControlBinder.SetControlText<Control, string>(this.EncodedCertBox, ArrayCodec.Encode(e.GetData()), 403, 443);
				}
				ProtocolClient.ApplyControlState<Control>(ApplyButton, true, 485, 466);
				ProtocolClient.ApplyControlState<Control>(this.RemoveButton, true, 745, 734);
			}
			// Resetting Modified makes the box count as unedited after every display, including
			// the null case.
			this.EncodedCertBox.Modified = false;
			selectedCert = e;
		}
		/// <summary>
		/// Follows the same pattern as OnLoadFileClicked, but for EncodedKeyBox. A non-empty box is
		/// decoded into a new record built from 10, the decoded bytes and two decoded strings. An
		/// empty box clears the selection, and errors are reported in a message box.
		/// </summary>
		private void OnApplyClicked(object e, System.EventArgs p)
		{
			if (StorageException.HasChanges<TextBoxBase>(EncodedKeyBox, 640, 662))
			{
				try
				{
					if (MessageDispatcher.CountString<string>(ErrorFormatter.GetText<Control>(EncodedKeyBox, 'ͣ', 'ͻ'), 673, 'ˮ') != 0)
					{
						ShowCertificateData(new BinderItemRecord(10, ArrayCodec.Decode(ErrorFormatter.GetText<Control>(EncodedKeyBox, 'ͣ', 'ͻ')), ErrorFormatter.DecodeString(1038540415, null, null, 1), Sha224Algorithm.DecodeStringWithKey(0L, 1, 882167207, 8)));
					}
					else
					{
						ShowCertificateData(null);
					}
				}
				catch (Exception there_was_a_problem)
				{
					MessageBox.Show(this, Hash384Algorithm.GetExceptionMessage<Exception>(there_was_a_problem, 205, 144), MessageHelper.DecodeString(1335961746, 6, null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
		/// <summary>
		/// Writes the record's encoded value back into EncodedKeyBox, so the box shows the
		/// re-encoded form rather than the raw typed text. A null record disables Apply and Remove.
		/// In both cases Modified is reset and selectedCert is updated.
		/// </summary>
		private void ShowCertificateData(BinderItemRecord e)
		{
			if (e == null)
			{
				ProtocolClient.ApplyControlState<Control>(ApplyButton, false, 601, 622);
				this.RemoveButton.Enabled = false;
			}
			else
			{
				ControlBinder.SetControlText<Control, string>(EncodedKeyBox, ArrayCodec.Encode(e.GetValue()), 996, 972);
				ProtocolClient.ApplyControlState<Control>(ApplyButton, true, 874, 861);
				ProtocolClient.ApplyControlState<Control>(this.RemoveButton, true, 894, 841);
			}
			EncodedKeyBox.Modified = false;
			selectedCert = e;
		}
	}
}
