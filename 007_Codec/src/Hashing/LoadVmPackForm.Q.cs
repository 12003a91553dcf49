/*
 * Drives a certificate-manager form: combo boxes list certificate stores, list views show the
 * certificates in a chosen store, and the selected record decides which tab is shown and how it is
 * filled. Listing runs through formState.Secondary. The ICertmgrEvents handlers collect reported
 * store names into loadedItems and certificates into pendingItems. FillStoreCombo and
 * RefreshCertificateList copy those collections into the controls and then empty them.
 * SetStoreItem configures Secondary's store before certificates are listed, and formState.Primary
 * holds the current selection.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using nsoftware.core;

namespace Hashing
{
	internal partial class CertificateManagerForm : Form, ICertmgrEvents
	{
		/// <summary>
		/// Clears the selection in all three list views and drops the current record. Only the
		/// Remove button is disabled here; the Browse button is disabled by OnFormLoad.
		/// </summary>
		private void OnResetClick(object e, EventArgs p)
		{
			PageCache.GetSelectedItems<ListView>(this.CertificateList, 534, 'ȵ').Clear();
			PageCache.GetSelectedItems<ListView>(this.CertificateListView, 743, '˄').Clear();
			PageCache.GetSelectedItems<ListView>(this.KeyListView, 880, '͓').Clear();
			this.formState.Primary = (null as CryptoRecord);
			this.RemoveButton.Enabled = false;
		}

		/// <summary>
		/// Repopulates the visible tab. The general tab gets store names of type 1, the branch that
		/// calls ListMachineStores, and the certificates tab goes through ShowSubject. Any other
		/// tab only has the Browse button disabled.
		/// </summary>
		private void OnFormLoad(object e, EventArgs p)
		{
			FileEntry.SetEnabled<Control>(this.BrowseButton, false, 552, 609);
			if (PageCache.GetSelectedTab<TabControl>(this.mainTabs, 935, 922) == this.GeneralTab)
			{
				this.FillStoreCombo(1, this.StoreComboBox);
			}
			else if (PageCache.GetSelectedTab<TabControl>(this.mainTabs, 82, 111) == this.CertificatesTab)
			{
				this.ShowSubject();
			}
		}

		void ICertmgrEvents.FireCertChain(byte[] csps, string cert, string subjects, string certEncoded, int status, int storeIndex)
		{
		}

		void ICertmgrEvents.FireCertList(byte[] store, string cert, string subject, string issuer, bool expired)
		{
			// A certificate is recorded unless isBusy is set, in which case only calls with the
			// expired flag true get through. The record captures Secondary's current store type,
			// store and password, so SetStoreItem must have run first.
			if (!this.isBusy || expired)
			{
				LookupHelpers.AddOrLocate<ArrayList, object>(this.pendingItems, new CryptoRecord(this.formState.Secondary.GetStoreType(), this.formState.Secondary.GetStore(), this.formState.Secondary.GetStorePassword(), cert), 'ʑ', 'ʲ');
			}
		}

		void ICertmgrEvents.FireKeyList(string csp, int provType, string key, int keySpec)
		{
		}

		void ICertmgrEvents.FireError(int errorCode, string description)
		{
		}

		void ICertmgrEvents.FireStoreList(string store)
		{
			// Collected names are read back by FillStoreCombo.
			LookupHelpers.AddOrLocate<ArrayList, object>(this.loadedItems, store, '̓', '͠');
		}

		protected CryptoRecord SelectedCertificate
		{
			get
			{
				return (CryptoRecord)this.formState.Primary;
			}
			// Setting a record switches to the tab for its mode, re-runs OnFormLoad to fill that
			// tab, then loads the record's own data. Null shows the general tab. Modes with no
			// case, such as 3, leave the tab unchanged and load nothing.
			set
			{
				try
				{
					if (value == null)
					{
						TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.GeneralTab, 877, '͌');
					}
					else
					{
						switch (value.GetMode())
						{
						case 0:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.CertificatesTab, 798, '̿');
							break;
						case 1:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.GeneralTab, 516, 'ȥ');
							break;
						case 2:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.RequestTab, 476, 'ǽ');
							break;
						case 6:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.KeysTab, 928, '\u0381');
							break;
						case 8:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.ExportTab, 241, 'Ð');
							break;
						case 10:
						case 13:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.AdvancedTab, 650, 'ʫ');
							break;
						case 14:
							TabHelper.SelectTab<TabPage, TabControl>(this.mainTabs, this.ImportTab, 459, 'Ǫ');
							break;
						}
					}
					// Must follow the tab switch, because OnFormLoad chooses its work from the
					// selected tab.
					this.OnFormLoad(null, null);
					if (value != null)
					{
						switch (value.GetMode())
						{
						case 0:
							this.SyncListSelection(this.CertificateListView, value);
							break;
						case 1:
							this.SyncListSelection(this.CertificateList, value);
							break;
						case 2:
							// The subject box shows the record's data bytes as text. Both boxes
							// are then read back to point Secondary at store type 2 with that
							// store and password, so the KeyListView refresh lists that store.
							ControlTextSetter.SetText<Control, string>(this.SubjectTextBox, Transcoder.BytesToString(value.GetData()), 986, 'μ');
							ControlTextSetter.SetText<Control, string>(this.AuthUserBox, value.GetName(), 959, 'ϙ');
							this.SetStoreItem(2, ValueConverter.GetControlText<Control>(this.SubjectTextBox, 5, 't'), ValueConverter.GetControlText<Control>(this.AuthUserBox, 46, '_'));
							this.RefreshCertificateList(this.KeyListView);
							this.SyncListSelection(this.KeyListView, value);
							break;
						case 6:
							this.ShowCertificateDetails(value);
							break;
						case 8:
							this.ShowSubjectDetails(value);
							break;
						case 10:
						case 13:
							this.ApplyItemState(value);
							break;
						case 14:
							this.DisplayCertificate(value);
							break;
						}
					}
				}
				catch (Exception ex)
				{
					// A failure in switching or loading is shown in a message box with the
					// exception's message rather than thrown to the caller.
					MessageBox.Show(this, ex.Message, DecodedStrings.Get(null, 1, null, 755723132), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void ShowSubject()
		{
			string text = BinaryPayloadRecord.BuildUserDomain('ǆ', 487);
			string text2 = ChildRecord.GetUserName(669, 652);
			// With a positive result from ComputeKey on the first part, the label joins both parts
			// with a separator; otherwise only the second part is shown. The key combo is then
			// filled with store type 0.
			if (ChunkWriter.ComputeKey<string>(text, '˗', 721) > 0)
			{
				ControlTextSetter.SetText<Control, string>(this.FileLabel, ParserBase.Concatenate<string, string, string>(text, DecodedStrings.Get(null, 0, null, 755723375), text2, 198, 'ª'), 1008, 'Ζ');
			}
			else
			{
				this.FileLabel.Text = text2;
			}
			this.FillStoreCombo(0, this.KeyComboBox);
		}

		private void FillStoreCombo(int e, ComboBox p)
		{
			// Cleared first so the combo shows only names reported by this listing.
			Hashing.CollectionUtil.Clear<ArrayList>(this.loadedItems, 343, 359);
			HandleInterop.GetComboItems<ComboBox>(p, 608, 'Ⱥ').Clear();
			formState.Secondary.SetStoreType(e);
			// Other type values set the store type but list nothing, which leaves the combo empty.
			switch (e)
			{
			case 0:
				formState.Secondary.ListUserStores();
				break;
			case 1:
				formState.Secondary.ListMachineStores();
				break;
			}
			object obj = ListEnumerators.Enumerate<ArrayList>(this.loadedItems, 423, 397);
			try
			{
				while (((IEnumerator)obj).MoveNext())
				{
					string text = (string)((IEnumerator)obj).Current;
					HandleInterop.GetComboItems<ComboBox>(p, 888, '̢').Add(text);
				}
			}
			finally
			{
				IDisposable disposable = obj as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// The first store is selected when any exist; for an empty list SelectedIndex is left
			// as it is.
			if (HandleInterop.GetComboItems<ComboBox>(p, 341, 'ď').Count > 0)
			{
				p.SelectedIndex = 0;
			}
			// Emptied after copying so names do not carry over into the next listing.
			this.loadedItems.Clear();
		}

		private void SetStoreItem(int e, string p, string @as)
		{
			// All three settings must be in place before a listing call; the store name is passed
			// as encoded bytes.
			formState.Secondary.SetStoreType(e);
			formState.Secondary.SetStorePassword(@as);
			formState.Secondary.SetStore(Transcoder.GetBytesEncoded(p));
		}

		private void OnSourceStoreChanged(object e, EventArgs p)
		{
			// Type 0 matches the user-store listing in FillStoreCombo, and type 1 in
			// OnTargetStoreChanged matches the machine-store listing.
			this.SetStoreItem(0, (string)MatchCursor.GetSelectedItem<ComboBox>((ComboBox)e, 398, 496), CbcCipher.DecodeString(4, 'á', 1103844200));
			this.RefreshCertificateList(this.CertificateListView);
		}

		private void OnTargetStoreChanged(object e, EventArgs p)
		{
			this.SetStoreItem(1, (string)MatchCursor.GetSelectedItem<ComboBox>((ComboBox)e, 782, 880), CbcCipher.DecodeString(0, '\u009B', 1103844204));
			this.RefreshCertificateList(this.CertificateList);
		}

		private void RefreshCertificateList(ListView e)
		{
			StructReader.GetListViewItems<ListView>(e, 'Ƒ', 'ǻ').Clear();
			BinaryPayloadRecord.FocusControl<Control>(e, 867, 832);
			Hashing.CollectionUtil.Clear<ArrayList>(this.pendingItems, 780, 828);
			formState.Secondary.ListStoreCertificates();
			object obj = ListEnumerators.Enumerate<ArrayList>(this.pendingItems, 76, 102);
			try
			{
				while (((IEnumerator)obj).MoveNext())
				{
					// Each row shows source name, alias and resolved description, and keeps the
					// record in its Tag for OnListSelectionChanged. For example, three reported
					// certificates give three rows, and the first row is then synced as the
					// selection.
					CryptoRecord certificate = (CryptoRecord)((IEnumerator)obj).Current;
					ListViewItem listViewItem = new ListViewItem();
					AsnStructure.SetText<string, ListViewItem>(listViewItem, certificate.GetSourceName(), 983, 'χ');
					CertRequestForm.GetSubItems<ListViewItem>(listViewItem, '¼', '¥').Add(certificate.GetAlias());
					CertRequestForm.GetSubItems<ListViewItem>(listViewItem, 'Ǒ', 'ǈ').Add(this.ResolveText(certificate.GetDescription()));
					Sha384Hash2.SetTag<object, ListViewItem>(listViewItem, certificate, '˫', '˖');
					StructReader.GetListViewItems<ListView>(e, 'ĩ', 'Ń').Add(listViewItem);
				}
			}
			finally
			{
				IDisposable disposable = obj as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			this.pendingItems.Clear();
			// With no rows, no selection is synced.
			if (e.Items.Count > 0)
			{
				this.SyncListSelection(e, (CryptoRecord)e.Items[0].Tag);
			}
		}

		private void OnListSelectionChanged(object e, EventArgs p)
		{
			object obj = e as ListView;
			// Ignores senders that are not list views and changes that leave nothing selected, so
			// deselecting keeps the previous record. Otherwise the first selected row's Tag
			// becomes the current record, is handed to Secondary, and both buttons are enabled.
			if (obj is ListView && PageCache.GetSelectedItems<ListView>((ListView)obj, 904, 'Ϋ').Count > 0)
			{
				this.formState.Primary = (CryptoRecord)ConfigurationException.GetItemTag<ListViewItem>(PageCache.GetSelectedItems<ListView>((ListView)obj, 290, 'ā')[0], 'ȟ', 'ɉ');
				this.formState.Secondary.SetCertificate(this.formState.Primary);
				this.RemoveButton.Enabled = (this.BrowseButton.Enabled = true);
			}
		}
	}
}
