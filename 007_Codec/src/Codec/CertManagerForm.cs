/*
 * Drives a certificate-manager window from a query object whose callbacks fill a shared store.
 * PopulateComboBox and PopulateListView clear a list in certificateStore, trigger
 * certificateQuery, then read back what FireStoreList or FireCertList appended, and clear the list
 * again. Selecting a row stores its Session in formState and hands it to certificateQuery. Setting
 * SelectedCertificate switches tabs and fills controls from a Session's GetVersionText value.
 */
using System;
using System.Windows.Forms;
using nsoftware.core;

namespace Codec
{
	internal partial class CertManagerForm : Form, ICertmgrEvents
	{
		/// <summary>
		/// Resets selection in all three lists and forgets the current Session, so Delete is
		/// disabled until a row is picked again.
		/// </summary>
		private void ClearResults(object e, EventArgs p)
		{
			this.CertificateList.SelectedItems.Clear();
			this.ChainList.SelectedItems.Clear();
			this.KeyList.SelectedItems.Clear();
			this.formState = null;
			this.DeleteButton.Enabled = false;
		}

		private void InitializeTabs(object e, EventArgs p)
		{
			// Skipped in the designer, where the query object and store must not be driven.
			if (!this.DesignMode)
			{
				this.CancelButton.Enabled = false;
				if (this.MainTabControl.SelectedTab == this.ListTabPage)
				{
					this.PopulateComboBox(1, this.StoreComboBox);
				}
				else if (this.MainTabControl.SelectedTab == this.CertificatesTab)
				{
					this.LoadSubjectDetails();
				}
			}
		}

		/// <summary>
		/// Ignores chain, key and error callbacks.
		/// </summary>
		void ICertmgrEvents.FireCertChain(byte[] certEncoded, string certSubject, string received, string currCertInfoStr, int errorCode, int success)
		{
		}

		void ICertmgrEvents.FireCertList(byte[] certEncoded, string certSubject, string received, string storeInfoStr, bool moreHeaders)
		{
			// Records are kept only while isBusy is set and moreHeaders is false. The new Session
			// copies the query's current mode, bytes and data.
			if (this.isBusy && !moreHeaders)
			{
				this.certificateStore.Certificates.Add(new Session(this.certificateQuery.GetMode(), this.certificateQuery.GetBytes(), this.certificateQuery.GetData(), certSubject));
			}
		}

		void ICertmgrEvents.FireKeyList(string publicKey, int algorithm, string signatureOID, int keyLen)
		{
		}

		void ICertmgrEvents.FireError(int errorCode, string description)
		{
		}

		void ICertmgrEvents.FireStoreList(string storeName)
		{
			this.certificateStore.StoreNames.Add(storeName);
		}

		protected Session SelectedCertificate
		{
			get
			{
				return this.formState;
			}
			// Any exception from the tab or fill steps is shown in a message box rather than
			// thrown.
			set
			{
				try
				{
					if (value == null)
					{
						this.MainTabControl.SelectedTab = this.ListTabPage;
					}
					else
					{
						// Values 6, 9, 10 and 14 have no tab here and leave the current tab
						// selected. They are still handled by the second switch.
						switch (value.GetVersionText())
						{
						case 0:
							this.MainTabControl.SelectedTab = this.CertificatesTab;
							break;
						case 1:
							this.MainTabControl.SelectedTab = this.ListTabPage;
							break;
						case 2:
							this.MainTabControl.SelectedTab = this.DetailsTabPage;
							break;
						case 4:
							this.MainTabControl.SelectedTab = this.KeysTab;
							break;
						case 5:
							this.MainTabControl.SelectedTab = this.ChainTabPage;
							break;
						case 8:
							this.MainTabControl.SelectedTab = this.AdvancedTab;
							break;
						case 13:
							this.MainTabControl.SelectedTab = this.DetailsTab;
							break;
						}
					}
					// Called directly so the combo or label of the newly chosen tab is refreshed
					// even when the selection is unchanged.
					this.InitializeTabs(null, null);
					if (value == null)
					{
						return;
					}
					switch (value.GetVersionText())
					{
					case 0:
						this.PopulateItems(this.ChainList, value);
						break;
					case 1:
						this.PopulateItems(this.CertificateList, value);
						break;
					case 2:
						// The bytes are shown encoded, then ApplyFilter decodes that same text
						// back, so the query receives what the box displays.
						this.ConfirmTextBox.Text = ByteEncoder.Encode(value.GetLineBreakText());
						this.ExportTextBox.Text = value.GetTarget();
						this.ApplyFilter(2, this.ConfirmTextBox.Text, this.ExportTextBox.Text);
						break;
					case 4:
						this.PopulateListView(this.KeyList);
						this.PopulateItems(this.KeyList, value);
						break;
					case 6:
						this.ShowCertificateDetails(value);
						break;
					case 9:
						this.ApplyRecordToForm(value);
						break;
					case 10:
						this.ApplyCertificateFields(value);
						break;
					case 14:
						this.ShowRecordDetails(value);
						break;
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void LoadSubjectDetails()
		{
			string prefix = StringConverter.GetEnvironmentInfo(400, 'ǌ') as string;
			string name = StringConverter.GetEnvironmentInfo(802, 'Ϳ') as string;
			// With an empty prefix the label shows only the name, without the separator.
			if (prefix.Length <= 0)
			{
				this.ImportLabel.Text = name;
			}
			else
			{
				this.ImportLabel.Text = prefix + ResourceLookup.GetString(1476011670, null, 0) + name;
			}
			this.PopulateComboBox(0, this.KeyStoreComboBox);
		}

		private void PopulateComboBox(int v, ComboBox combo)
		{
			// Cleared first so only names reported during this call reach the combo.
			this.certificateStore.StoreNames.Clear();
			combo.Items.Clear();
			this.certificateQuery.SetMode(v);
			switch (v)
			{
			case 0:
				this.certificateQuery.RenderDocument();
				break;
			case 1:
				this.certificateQuery.RenderMachineText();
				break;
			}
			foreach (string storeName in this.certificateStore.StoreNames)
			{
				combo.Items.Add(storeName);
			}
			// An empty list leaves no selection and so raises no selection-changed handler.
			if (combo.Items.Count > 0)
			{
				combo.SelectedIndex = 0;
			}
			// Cleared again so the next caller starts from an empty list.
			this.certificateStore.StoreNames.Clear();
		}

		private void ApplyFilter(int v, string str, string oid)
		{
			this.certificateQuery.SetMode(v);
			this.certificateQuery.SetData(oid);
			// Mode and data are set before the decoded bytes. The bytes come from the combo's
			// selected store name.
			this.certificateQuery.SetBytes(ByteEncoder.Decode(str));
		}

		private void OnStoreChanged(object e, EventArgs p)
		{
			this.ApplyFilter(0, (string)((ComboBox)e).SelectedItem, ErrorMessages.GetString('\u0007', 1, 2043365934, 1));
			this.PopulateListView(this.ChainList);
		}

		private void OnKeyStoreChanged(object e, EventArgs p)
		{
			this.ApplyFilter(1, (string)((ComboBox)e).SelectedItem, ErrorMessages.GetString('ñ', 9, 2043365935, 0));
			this.PopulateListView(this.CertificateList);
		}

		private void PopulateListView(ListView listView)
		{
			listView.Items.Clear();
			ControlStateHelper.UpdateControl(listView, '\u03A2', 970);
			// FireCertList appends to Certificates during SerializeCertificate. Clearing before
			// and after keeps each fill limited to this call's results.
			this.certificateStore.Certificates.Clear();
			this.certificateQuery.SerializeCertificate();
			foreach (Session record in this.certificateStore.Certificates)
			{
				ListViewItem item = new ListViewItem();
				item.Text = record.GetEndpoint();
				item.SubItems.Add(record.GetTitle());
				item.SubItems.Add(this.FormatText(record.ToDisplayString()));
				item.Tag = record;
				listView.Items.Add(item);
			}
			this.certificateStore.Certificates.Clear();
			if (listView.Items.Count > 0)
			{
				// The first row's Session fills the view at once, with no row selected.
				this.PopulateItems(listView, (Session)listView.Items[0].Tag);
			}
		}

		private void OnListSelectionChanged(object e, EventArgs p)
		{
			ListView listView = e as ListView;
			// With no selected row, formState keeps its previous value, possibly null, and that
			// value is passed to SetCursor.
			if (listView != null && listView.SelectedItems.Count > 0)
			{
				this.formState = (Session)listView.SelectedItems[0].Tag;
			}
			this.certificateQuery.SetCursor(this.formState);
			this.CancelButton.Enabled = true;
			this.DeleteButton.Enabled = true;
		}
	}
}
