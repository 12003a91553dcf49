/*
 * Lists certificate stores in combo boxes and a store's certificates in list views, with the
 * certificate-manager callbacks filling shared buffers on the dataSource. FillComboBox sets the
 * store type and asks activeFilter to list stores, so FireStoreList appends each store name to
 * dataSource.Certificates. FillListView asks for the store contents, so FireCertList appends
 * CertificateInfo objects to dataSource.Errors. Both methods read the buffer right after the call
 * returns, so they rely on the callbacks having run by then. A list selection sets
 * selectedCertificate, hands it to activeFilter and enables the Import and Apply buttons.
 */
using System;
using System.Windows.Forms;
using nsoftware.core;
namespace Ciphers
{
	internal partial class CertificateManagerForm : Form, ICertmgrEvents
	{
		private void OnClearClicked(object sender, EventArgs e)
		{
			this.certList.SelectedItems.Clear();
			this.keyList.SelectedItems.Clear();
			this.CertificateList.SelectedItems.Clear();
			// Apply stays disabled until a new list selection sets selectedCertificate again.
			this.selectedCertificate = null;
			this.ApplyButton.Enabled = false;
		}
		private void OnFormLoad(object sender, EventArgs e)
		{
			if (!this.DesignMode)
			{
				Sha224.SetEnabledState<Control>(this.ImportButton, false, 803, 879);
				if (this.mainTabs.SelectedTab == this.TabCertificates)
				{
					this.FillComboBox(1, this.FormatCombo);
				}
				else
				{
					if (this.mainTabs.SelectedTab == this.TabKeys)
					{
						this.ShowCertificateDetails();
					}
				}
			}
		}
		void ICertmgrEvents.FireCertChain(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, int trustStatus, int trustInfo)
		{
		}
		void ICertmgrEvents.FireCertList(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey)
		{
			// While isBusy is set, only certificates with a private key are kept; otherwise every
			// listed certificate is kept.
			if (!this.isBusy || hasPrivateKey)
			{
				// The entry is built from activeFilter's current state plus the subject;
				// certEncoded, issuer and serial number are not used.
				this.dataSource.Errors.Add(new CertificateInfo((this.activeFilter.GetMultibyteFlag()), this.activeFilter.GetRawBytes(), this.activeFilter.GetPassword(), certSubject));
			}
		}
		void ICertmgrEvents.FireKeyList(string keyContainer, int keyType, string algorithmId, int keyLength)
		{
		}
		void ICertmgrEvents.FireError(int errorCode, string description)
		{
		}
		void ICertmgrEvents.FireStoreList(string certStore)
		{
			this.dataSource.Certificates.Add(certStore);
		}
		protected CertificateInfo SelectedCertificate
		{
			get
			{
				System.IDisposable certificate = selectedCertificate;
				// The as cast yields null when no certificate is selected or the field holds some
				// other IDisposable.
				return certificate as CertificateInfo;
			}
		}
		private void ShowCertificateDetails()
		{
			object prefix = AesCipher.GetEnvironmentInfo(313, 'Ŧ');
			object name = ErrorMessages.Ⴅ('̒', 894);
			if (AesCipher.ComputeHash<string>((string)prefix, 959, 1015) > 0)
			{
				this.NameLabel.Text = ControlActions.Ⴍ<string, string, string>((object)prefix as string, BufferReader.DecodeTableString(1935161432, 5, null), (object)name as string, 978, 989);
			}
			else
			{
				this.NameLabel.Text = (string)name;
			}
			this.FillComboBox(0, this.keyStoreComboBox);
		}
		private void FillComboBox(int mode, ComboBox comboBox)
		{
			// The buffer is cleared before listing and again at the end, so store names from an
			// earlier call never reach this combo box.
			this.dataSource.Certificates.Clear();
			comboBox.Items.Clear();
			this.activeFilter.SetStoreType(mode);
			// Mode 0 lists current-user stores and mode 1 lists local-machine stores; any other
			// value lists nothing and leaves the combo box empty.
			if (mode == 0)
			{
				this.activeFilter.ListCurrentUserStores();
			}
			else
			{
				if (mode == 1)
				{
					this.activeFilter.ListLocalMachineStores();
				}
			}
			foreach (string storeName in this.dataSource.Certificates)
			{
				comboBox.Items.Add(storeName);
			}
			if (comboBox.Items.Count > 0)
			{
				// The first store is selected only when at least one store name was returned.
				comboBox.SelectedIndex = 0;
			}
			this.dataSource.Certificates.Clear();
		}
		private void SetStoreOptions(int mode, string storeName, string label)
		{
			this.activeFilter.SetStoreType(mode);
			this.activeFilter.SetPassword(label);
			this.activeFilter.SetCertData(ControlNames.ႳႠ(storeName));
		}
		private void OnStoreChanged(object sender, EventArgs e)
		{
			this.SetStoreOptions(0, (string)((ComboBox)sender).SelectedItem, MessageFormatter.Ⴓ(13, '-', 400652097, 5));
			this.FillListView(this.keyList);
		}
		private void OnKeyStoreChanged(object sender, EventArgs e)
		{
			this.SetStoreOptions(1, (string)((ComboBox)sender).SelectedItem, MessageFormatter.Ⴓ(3, '\u00a0', 400652102, 2));
			this.FillListView(this.certList);
		}
		private void FillListView(ListView listView)
		{
			listView.Items.Clear();
			ControlActions.Ⴀ<Control>(listView, 471, 'Ʈ');
			// Clearing first keeps certificates from a previous store out of this list.
			this.dataSource.Errors.Clear();
			this.activeFilter.GetStoreContents();
			foreach (CertificateInfo certificate in this.dataSource.Errors)
			{
				ListViewItem item = new ListViewItem();
				item.Text = certificate.GetFriendlyName();
				item.SubItems.Add(certificate.GetIdentifier());
				item.SubItems.Add(FormatText(certificate.GetValidTo()));
				item.Tag = certificate;
				listView.Items.Add(item);
			}
			this.dataSource.Errors.Clear();
			if (listView.Items.Count > 0)
			{
				// The first certificate is passed on when the list is not empty; an empty store
				// skips this call.
				this.RefreshCertificateList(listView, (CertificateInfo)(listView.Items[0].Tag));
			}
		}
		private void OnListSelectionChanged(object sender, EventArgs e)
		{
			ListView listView = sender as ListView;
			if (listView != null)
			{
				// A selection change that leaves nothing selected keeps the previous certificate
				// and leaves the button states unchanged.
				if (listView.SelectedItems.Count > 0)
				{
					this.selectedCertificate = (CertificateInfo)(listView.SelectedItems[0].Tag);
					this.activeFilter.SetCertificate(this.selectedCertificate);
					this.ImportButton.Enabled = this.ApplyButton.Enabled = true;
				}
			}
		}
	}
}
