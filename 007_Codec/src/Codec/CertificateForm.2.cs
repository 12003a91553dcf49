/*
 * Drives a certificate-store browser form. Tab changes, combo-box changes and list selections
 * configure `certificateStore` and call its listing methods. The store reports results back
 * through the `ICertmgrEvents` callbacks, which append to `formState.Pending` (store names) or
 * `formState.Entries` (certificates). The calling method reads that collection right after the
 * listing call, copies it into a combo box or list view, then clears it. `formState.Context` holds
 * the currently selected `DataRecord`, which is shared by the selection handlers and
 * `SelectedRecord`.
 */
using System;
using System.Windows.Forms;
using nsoftware.core;

namespace Codec
{
	internal partial class CertificateForm : Form, ICertmgrEvents
	{
		private void OnClearClicked(object sender, EventArgs e)
		{
			// Clears the selection in all three lists and forgets the current record, so the
			// delete button has nothing to act on.
			CipherSettings.GetSelectedItems<ListView>(this.FilterResultsList, 7, 36).Clear();
			CipherSettings.GetSelectedItems<ListView>(this.CertificateList, 890, 857).Clear();
			CipherSettings.GetSelectedItems<ListView>(this.ExtensionsList, 201, 234).Clear();
			this.formState.Context = null;
			this.DeleteButton2.Enabled = false;
		}

		private void OnTabSelected(object sender, EventArgs e)
		{
			if (this.DesignMode)
			{
				return;
			}
			// Import starts disabled on every tab switch and is re-enabled only when a list item
			// is selected in `OnListSelectionChanged`.
			this.ImportButton.Enabled = false;
			if (this.MainTabControl.SelectedTab == this.CertificatesTab)
			{
				// The Certificates tab lists machine stores (type 1); the General tab goes through
				// `UpdateStoreLabel`, which lists type 0 stores.
				this.LoadStoreNames(1, this.FilterComboBox);
			}
			else if (this.MainTabControl.SelectedTab == this.GeneralTab)
			{
				this.UpdateStoreLabel();
			}
		}

		void ICertmgrEvents.FireCertChain(byte[] certEncoded, string subject, string issuer, string serialNumber, int trustStatus, int trustInfo)
		{
		}

		void ICertmgrEvents.FireCertList(byte[] certEncoded, string subject, string issuer, string serialNumber, bool hasPrivateKey)
		{
			// When `IsDirty` is false every certificate is kept; when true, only ones with a
			// private key. Each entry records the store type, bytes and password set at callback
			// time, plus the subject.
			if (!this.formState.IsDirty || hasPrivateKey)
			{
				this.formState.Entries.Add(new DataRecord(this.certificateStore.GetStoreType(), this.certificateStore.GetStoreBytes(), this.certificateStore.GetStorePassword(), subject));
			}
		}

		void ICertmgrEvents.FireKeyList(string keyContainer, int keyType, string algId, int keyLen)
		{
		}

		void ICertmgrEvents.FireError(int errorCode, string description)
		{
		}

		void ICertmgrEvents.FireStoreList(string certStore)
		{
			// Collected here and drained by `LoadStoreNames` once the listing call returns.
			this.formState.Pending.Add(certStore);
		}

		protected DataRecord SelectedRecord
		{
			get
			{
				return (DataRecord)this.formState.Context;
			}
			set
			{
				// Works in two passes: it picks a tab from the record's mode, then applies the
				// record. Modes 3, 7, 9, 11, 12, 13 and 14 leave the current tab unchanged; null
				// goes to the Certificates tab.
				try
				{
					if (value == null)
					{
						this.MainTabControl.SelectTab(this.CertificatesTab);
					}
					else
					{
						switch (value.GetMode())
						{
						case 0:
							this.MainTabControl.SelectTab(this.GeneralTab);
							break;
						case 1:
							this.MainTabControl.SelectTab(this.CertificatesTab);
							break;
						case 2:
							this.MainTabControl.SelectTab(this.RequestTab);
							break;
						case 4:
							this.MainTabControl.SelectTab(this.ImportTab);
							break;
						case 5:
							this.MainTabControl.SelectTab(this.ExportTab);
							break;
						case 6:
						case 8:
							this.MainTabControl.SelectTab(this.RevocationTab);
							break;
						case 10:
							this.MainTabControl.SelectTab(this.ToolsTab);
							break;
						}
					}
					// Runs the tab handler directly so the store combo boxes are refilled before
					// the record is applied below.
					this.OnTabSelected(null, null);
					if (value != null)
					{
						switch (value.GetMode())
						{
						case 0:
							this.SelectRecordInList(this.CertificateList, value);
							break;
						case 1:
						case 2:
							this.SelectRecordInList(this.FilterResultsList, value);
							break;
						case 3:
						case 4:
						case 7:
						case 11:
							break;
						case 5:
							// For mode 5, the record's data becomes the store name and its text
							// the password, configured as store type 2.
							this.CountryTextBox.Text = StringUtil.ToText(value.GetData());
							this.AltNameTextBox.Text = value.GetText();
							this.ConfigureStore(2, this.CountryTextBox.Text, this.AltNameTextBox.Text);
							break;
						case 6:
							this.ApplyExportRecord(value);
							break;
						case 8:
						case 9:
							this.ApplyRevocationRecord(value);
							break;
						case 10:
						case 13:
							this.BindSettings(value);
							break;
						case 12:
							this.LoadCertificates(this.ExtensionsList);
							this.SelectRecordInList(this.ExtensionsList, value);
							break;
						case 14:
							this.ApplyToolRecord(value);
							break;
						default:
							this.SelectRecordInList(this.CertificateList, value);
							break;
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception from tab switching or record handling is shown to the user
					// instead of propagating.
					MessageBox.Show(this, ex.Message, ResourceLookup.GetString(1359356978, null, null, 7), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void UpdateStoreLabel()
		{
			object prefix = UdpSocket.GetHostDescription('ɣ', 602);
			string text = (string)DefaultTexts.GetStoreCaption('ǅ', 423);
			// A non-empty prefix is joined to the caption with a separator; otherwise the caption
			// is used alone.
			if ((prefix as string).Length > 0)
			{
				this.FilePathLabel.Text = (prefix as string) + ResourceLookup.GetString(1359357209, null, null, 8) + text;
			}
			else
			{
				this.FilePathLabel.Text = text;
			}
			this.LoadStoreNames(0, this.KeyAlgorithmComboBox);
		}

		private void LoadStoreNames(int storeType, ComboBox comboBox)
		{
			// Cleared before and after the listing, so names left over from another listing never
			// reach this combo box.
			this.formState.Pending.Clear();
			comboBox.Items.Clear();
			this.certificateStore.SetStoreType(storeType);
			// Only types 0 and 1 start a listing; any other type leaves the combo box empty.
			switch (storeType)
			{
			case 0:
				this.certificateStore.ListStores();
				break;
			case 1:
				this.certificateStore.ListMachineStores();
				break;
			}
			foreach (object current in this.formState.Pending)
			{
				comboBox.Items.Add((string)current);
			}
			if (comboBox.Items.Count > 0)
			{
				comboBox.SelectedIndex = 0;
			}
			this.formState.Pending.Clear();
		}

		private void ConfigureStore(int storeType, string store, string password)
		{
			// Sets the type, then the password, then the store name converted to bytes.
			this.certificateStore.SetStoreType(storeType);
			this.certificateStore.SetStorePassword(password);
			this.certificateStore.SetStoreBytes(StringUtil.ToBytes(store));
		}

		private void OnFormatChanged(object sender, EventArgs e)
		{
			// Store type 0 feeds `CertificateList`, while `OnSortChanged` uses type 1 for
			// `FilterResultsList`.
			this.ConfigureStore(0, (string)((ComboBox)sender).SelectedItem, StringDecoder2.Decode(857408701, ',', 2));
			this.LoadCertificates(this.CertificateList);
		}

		private void OnSortChanged(object sender, EventArgs e)
		{
			this.ConfigureStore(1, (string)((ComboBox)sender).SelectedItem, StringDecoder2.Decode(857408695, 'q', 8));
			this.LoadCertificates(this.FilterResultsList);
		}

		private void LoadCertificates(ListView listView)
		{
			listView.Items.Clear();
			TeaCore.TryFocusControl<Control>(listView, '\u0082', 166);
			// `Entries` is emptied before `ListCertificates` so it holds only this store's
			// certificates, as added by `FireCertList`.
			this.formState.Entries.Clear();
			this.certificateStore.ListCertificates();
			foreach (DataRecord current in this.formState.Entries)
			{
				ListViewItem value = new ListViewItem();
				value.Text = current.GetTitle();
				value.SubItems.Add(current.GetSubject());
				value.SubItems.Add(this.FormatMessage(current.GetKey()));
				// The row's `Tag` carries the record, which is how `OnListSelectionChanged` gets
				// it back.
				value.Tag = current;
				listView.Items.Add(value);
			}
			this.formState.Entries.Clear();
			if (listView.Items.Count > 0)
			{
				// The first row is selected automatically when the store has any certificates.
				this.SelectRecordInList(listView, (DataRecord)listView.Items[0].Tag);
			}
		}

		private void OnListSelectionChanged(object sender, EventArgs e)
		{
			ListView listView = sender as ListView;
			// An empty selection returns early, so the previous `Context` and button states stay
			// as they were.
			if (listView == null || CipherSettings.GetSelectedItems<ListView>(listView, 633, 602).Count <= 0)
			{
				return;
			}
			this.formState.Context = (DataRecord)CipherSettings.GetSelectedItems<ListView>(listView, 319, 284)[0].Tag;
			this.certificateStore.SelectRecord(this.formState.Context);
			this.ImportButton.Enabled = true;
			this.DeleteButton2.Enabled = true;
		}
	}
}
