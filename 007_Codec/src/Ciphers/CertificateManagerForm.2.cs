/*
 * Drives a certificate-browsing form. The listing calls on state.roundInfo report their results
 * through the event callbacks, which append store names to state.pendingOutput and certificate
 * records to state.pendingBlocks. Each listing is read back from those lists right after the call
 * returns. FillComboBox turns store names into combo entries, SetFilter sets which store is
 * queried, and RefreshListView turns records into ListView rows tagged with their record.
 * SetSelectedCert picks a tab from a record's state, reruns the load logic, then fills that tab's
 * view; picking a row stores the certificate on roundInfo and enables Remove and Apply.
 */
namespace Ciphers
{
	using nsoftware.core;
	using System;
	using System.Windows.Forms;
	using System.Collections;

	internal partial class CertificateManagerForm : System.Windows.Forms.Form, ICertmgrEvents
	{
		private static System.IFormatProvider formatProvider;
		protected System.Windows.Forms.CheckBox OptionsCheckBox;
		/// <summary>
		/// Record behind the last chosen list row. OnCertListSelectionChanged sets it and passes it
		/// to roundInfo, and OnClearClick resets it to null.
		/// </summary>
		private BinderItemRecord selectedCert;
		/// <summary>
		/// Shared working state: roundInfo runs the store queries, pendingBlocks and pendingOutput
		/// collect what the callbacks deliver during them, and isDirty narrows which certificates
		/// FireCertList keeps.
		/// </summary>
		private RijndaelManagedCipher.CipherStateHolder state;

        /// <summary>
        /// Drops the selection in all three lists and forgets the chosen certificate, so Remove
        /// stays disabled until a new row is picked.
        /// </summary>
        private void OnClearClick(object sender, System.EventArgs args)
        {
            ListViewHelper.GetSelectedItems<ListView>(this.CertList, 799, 855).Clear();
            ListViewHelper.GetSelectedItems<ListView>(this.ChainList, 339, 283).Clear();
            ListViewHelper.GetSelectedItems<ListView>(this.StoreList, 717, 645).Clear();
			selectedCert = null;
			this.RemoveButton.Enabled = false;
        }

        protected System.Windows.Forms.Button ActionButton;

        /// <summary>
        /// Does nothing in the designer. Otherwise it disables Apply and loads data only for the
        /// visible tab: the first tab gets type 1 (machine) stores in StoreCombo, and the second
        /// tab gets the user label and its store combo. SetSelectedCert calls it after switching
        /// tabs, so it also acts as a per-tab reload.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs args)
        {
            if (!DesignMode)
            {
                ProtocolClient
                    .ApplyControlState<Control>
                    (ApplyButton, false, 731, 748);
                if (ControlHelper
                        .GetSelectedTab<TabControl>
                            (this.MainTabs, 325, 'Ÿ') == this.TabFirst
                )
                {
                    this.FillComboBox(1, StoreCombo);
                }
                else if (ControlHelper
                        .GetSelectedTab<TabControl>
                            (this.MainTabs, 850, 'ͯ') == this.TabSecond
                )
                {
                    this.ShowSelectedDetails();
                }
            }
        }
        protected System.Windows.Forms.Button ApplyButton;
        void ICertmgrEvents.FireCertChain(
            byte[] certEncoded,
            string subject,
            string issuer,
            string serialNumber,
            int status,
            int info
        )
        {
        }
        /// <summary>
        /// Raised once per certificate while ListStoreCertificates runs.
        /// </summary>
        void ICertmgrEvents.FireCertList(
            byte[] certEncoded,
            string subject,
            string issuer,
            string serialNumber,
            bool hasPrivateKey
        )
        {
            // With isDirty set, certificates without a private key are dropped.
            if (state.isDirty && !hasPrivateKey)
                return;
            // The record copies the store, store type and password currently set on roundInfo,
            // plus the subject, and waits in pendingBlocks until RefreshListView turns it into a
            // row.
            ItemHelper
                .AddItem<object, System.Collections.ArrayList>
                    (
                        state.pendingBlocks,
                        new BinderItemRecord
                        (
                            state
                                .roundInfo
                                .GetStore(), state.roundInfo.GetStoreType(), state.roundInfo.GetStorePassword(),
                                subject
                        ),
                        786,
                        '͌'
                    );
        }
        void ICertmgrEvents.FireKeyList(
            string name,
            int keyLength,
            string container,
            int providerType
            )
        {
        }
        void ICertmgrEvents.FireError(
            int errorCode,
            string description
            )
        {
        }
        /// <summary>
        /// Each store name reported during ListCertificateStores or ListMachineStores waits in
        /// pendingOutput until FillComboBox copies it into the combo.
        /// </summary>
        void ICertmgrEvents.FireStoreList(
            string name
        ) => ItemHelper.AddItem<object, System.Collections.ArrayList>(state.pendingOutput, name, 621, 'ȳ');

        protected System.Windows.Forms.Button RemoveButton;
        protected System.Windows.Forms.TabControl MainTabs;
        protected System.Windows.Forms.TabPage TabFirst;

        protected BinderItemRecord GetSelectedCert() => selectedCert;

		protected System.Windows.Forms.TabPage TabSecond;
		protected System.Windows.Forms.TabPage TabThird;
		protected System.Windows.Forms.TabPage TabFourth;
		protected System.Windows.Forms.TabPage TabFifth;
		protected System.Windows.Forms.TabPage TabSixth;
		protected System.Windows.Forms.TabPage TabSeventh;
		protected System.Windows.Forms.GroupBox CertGroup;

        /// <summary>
        /// Works in two passes over the record's state: the first picks a tab, the second fills it.
        /// OnFormLoad runs in between so the newly shown tab has its lists loaded before the record
        /// is applied to them. Any exception ends in an error message box rather than leaving the
        /// method.
        /// </summary>
        protected void SetSelectedCert(BinderItemRecord value)
        {
            try
            {
				if (value != null)
				{
					// States 8 and 9 share the sixth tab, and 10 and 13 share the seventh. States
					// 3, 4, 5, 7, 11 and 12 keep the current tab, and any state not listed falls
					// back to the first tab.
					switch (value.GetState())
					{
						case 0:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabSecond, 'ɢ', 535);
							break;
						case 1:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabFirst, '÷', 130);
							break;
						case 2:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabThird, 'ʯ', 730);
							break;
						case 6:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabFourth, 'ƿ', 458);
							break;
						case 8:
						case 9:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabSixth, 'Ȁ', 629);
							break;
						case 10:
						case 13:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabSeventh, '˥', 656);
							break;
						case 14:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabFifth, 'Ɓ', 500);
							break;
						case 3:
						case 4:
						case 5:
						case 7:
						case 11:
						case 12:
							break;
						default:
							TabSelector
								.SelectTab<TabControl, TabPage>
									(this.MainTabs, this.TabFirst, 'ǖ', 419);
							break;
					}
				}
				// Passing null for both arguments works because OnFormLoad uses neither.
				this.OnFormLoad(null, null);
				if (value != null)
				{
					// States without a case here get only the tab change and reload. For example,
					// state 5 keeps the tab and fills nothing.
					switch (value.GetState())
					{
						case 0:
							this.ResetCertificateList(ChainList, value);
							break;
						case 1:
							this.ResetCertificateList(CertList, value);
							break;
						// The record's data is shown as text in FilePathBox and its name in
						// SubjectBox. The two boxes are then read back into a type 2 filter before
						// the store list is rebuilt and the record is passed with it to
						// ResetCertificateList.
						case 2:
							ControlBinder
								.SetControlText<Control, string>
									(
										this.FilePathBox,
										BufferCopier.ToText(value.GetData()),
										906,
										930
									);
							ControlBinder
								.SetControlText<Control, string>(SubjectBox, value.GetName(), 660, 700);
							this.SetFilter
								 (
									2,
									ErrorFormatter
									.GetControlText<Control>(this.FilePathBox, 'Ʊ', 'Ʃ'),
									ErrorFormatter
									.GetControlText<Control>(SubjectBox, 'ň', 'Ő')
								 );
							this.RefreshListView(this.StoreList);
							this.ResetCertificateList(this.StoreList, value);
							break;
						case 6:
							DisplayCertificateSummary(value);
							break;
						case 8:
						case 9:
							ShowSelectedCertificate(value);
							break;
						case 10:
						case 13:
							ShowCertificateData(value);
							break;
						case 14:
							DisplayCertificateDetails(value);
							break;
						default:
							break;
					}
				}
			}
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(
                    this, 
                    ex.Message,
					Sha224Algorithm.DecodeStringWithKey(11L, 4, 882167056, 10),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand
                );
            }
        }
        /// <summary>
        /// Shows the user name in DetailLabel, joined after the domain and a fetched string when
        /// the domain count is above zero. It then fills ListCombo with type 0 stores.
        /// </summary>
        private void ShowSelectedDetails()
        {
            System.IComparable domain = DictionaryFactory.GetDomainName(619, 541);
            System.Collections.IEnumerable user = DataEventPump.GetUserName(597, 'ɟ');
            if (MessageDispatcher.CountString<string>(domain as string, 996, 'Ϋ') > 0)
                ControlBinder.SetControlText<Control, string>
                    (
                        this.DetailLabel,
                        ChunkWriter.Concat<string, string, string>((string)(object)domain, MessageHelper.GetString(1335961757, 0, null), user as string, 44, 84),
                        1011,
                        987
                        );
            else
                this.DetailLabel.Text = (string)(object)user;
            this.FillComboBox(0, this.ListCombo);
        }
        /// <summary>
        /// Clears pendingOutput and the combo first so only names from this query appear. Type 0
        /// lists certificate stores and type 1 machine stores; any other type runs no query and
        /// leaves the combo empty.
        /// </summary>
        private void FillComboBox(int storeType, ComboBox combo)
        {
            ArrayCopier.ClearList<ArrayList>(state.pendingOutput, 516, 529);
            RegexTokenizer.GetItemCollection<ComboBox>(combo, 808, 852).Clear();
            state.roundInfo.SetStoreType(storeType);
            switch (storeType)
            {
                case 0:
                    state.roundInfo.ListCertificateStores();
                    break;
                case 1:
                    state.roundInfo.ListMachineStores();
                    break;
                default:
                    break;
            }
            // pendingOutput is read straight after the listing call, so FireStoreList must already
            // have run for every store by this point.
            foreach (string information in state.pendingOutput)
                RegexTokenizer
                    .GetItemCollection<ComboBox>(combo, 537, 613).Add(information);
            // The first entry is selected only when at least one store arrived; with none, the
            // index stays unset.
            if (RegexTokenizer.GetItemCollection<ComboBox>(combo, 356, 280).Count > 0)
                combo.SelectedIndex = 0;
            // Emptied afterwards so the next listing does not see these names again.
            state.pendingOutput.Clear();
        }
        /// <summary>
        /// Sets the store type, password and store name (as bytes) on roundInfo.
        /// ListStoreCertificates then queries that store, and FireCertList copies the same values
        /// into each record.
        /// </summary>
        private void SetFilter(int storeType, string store, string password)
        {
            state.roundInfo.SetStoreType(storeType);
            state.roundInfo.SetStorePassword(password);
            state.roundInfo.SetStore(BufferCopier.ToBytes(store));
        }
        /// <summary>
        /// Uses the chosen entry as a type 0 store with a formatted password value, then rebuilds
        /// ChainList from it.
        /// </summary>
        private void OnStoreComboChanged(object sender, System.EventArgs args)
        {
            this.SetFilter
                (
                    0,
                    (string)ReportReader.GetSelectedItem<ComboBox>((ComboBox)sender, 'Ǯ', 469),
                    ErrorFormatter.FormatMessage(1038540412, null, null, 2));
            this.RefreshListView(ChainList);
        }

        protected System.Windows.Forms.ComboBox StoreCombo;
        protected System.Windows.Forms.ListView CertList;
        protected System.Windows.Forms.ColumnHeader CertNameColumn;
        protected System.Windows.Forms.ListView ChainList;
        protected System.Windows.Forms.ColumnHeader ChainColumn;
        protected System.Windows.Forms.ComboBox ListCombo;
        protected System.Windows.Forms.GroupBox ChainGroup;
        protected System.Windows.Forms.ListView StoreList;
        protected System.Windows.Forms.ColumnHeader StoreColumn;
        protected System.Windows.Forms.GroupBox StoreGroup;

        /// <summary>
        /// Same as the store combo handler, but uses store type 1 and rebuilds CertList.
        /// </summary>
        private void OnListComboChanged(object sender, EventArgs args)
        {
            this.SetFilter
                (
                    1, 
                    (string)ReportReader.GetSelectedItem<ComboBox>((ComboBox)sender, 'Ɨ', 428), 
                    ErrorFormatter.FormatMessage(1038540409, null, null, 7
                    )
                );
            this.RefreshListView(CertList);
        }
        protected System.Windows.Forms.GroupBox FileGroup;
        protected System.Windows.Forms.TextBox FilePathBox;
        protected System.Windows.Forms.OpenFileDialog OpenDialog;
        protected System.Windows.Forms.Label DetailLabel;
        protected System.Windows.Forms.Label StatusLabel;
        protected System.Windows.Forms.TextBox SubjectBox;
        protected System.Windows.Forms.TextBox IssuerBox;
        protected System.Windows.Forms.TextBox SerialBox;
        protected System.Windows.Forms.Label ValidityLabel;
        protected System.Windows.Forms.Button ImportButton;
        protected System.Windows.Forms.GroupBox OptionsGroup;
        protected System.Windows.Forms.Button ExportButton;
        protected System.Windows.Forms.TextBox PasswordBox;

        /// <summary>
        /// Clears the rows and pendingBlocks, then runs ListStoreCertificates, whose FireCertList
        /// events fill pendingBlocks. Each record becomes one row holding its tag text, source and
        /// formatted validity.
        /// </summary>
        private void RefreshListView(ListView list)
        {
            FileWriteStream.GetListViewItems<ListView>(list, 324, 313).Clear();
            ControlHelper.RefreshControl<Control>(list, 'ĝ', 372);
            ArrayCopier.ClearList<ArrayList>(state.pendingBlocks, 881, 868);
            state.roundInfo.ListStoreCertificates();
            foreach (object entry in state.pendingBlocks)
            {
                // FireCertList queues only BinderItemRecord objects, so this cast holds for every
                // entry.
                BinderItemRecord cert = (BinderItemRecord)entry;
                ListViewItem item = new ListViewItem();
                nsoftware.ZenviRio.UIBinder.SetText<ListViewItem, string>(item, cert.GetTag(), 478, 408);
                WindowsControlHelper
                    .GetSubItems<ListViewItem>(item, 92, 94)
                    .Add(cert.GetSource());
                WindowsControlHelper
                    .GetSubItems<ListViewItem>(item, 632, 634)
                    .Add(FormatValidity(cert.GetValidity()));
                // The Tag carries the record back to OnCertListSelectionChanged and to the
                // first-row call below.
                TagHelper.SetTag<object, ListViewItem>(item, cert, 401, 491);
                FileWriteStream.GetListViewItems<ListView>(list, 537, 612).Add(item);
            }
            // Emptied so the next refresh starts from an empty list.
            state.pendingBlocks.Clear();
            // When rows exist, the first row's record goes to ResetCertificateList; an empty
            // result leaves the list blank.
            if (list.Items.Count > 0)
                this.ResetCertificateList(list, (BinderItemRecord)list.Items[0].Tag);
        }
        /// <summary>
        /// Returns early for a sender that is not a ListView or has no selected rows, leaving
        /// selectedCert unchanged. Otherwise the first selected row's record becomes the current
        /// certificate on both the form and roundInfo, and Remove and Apply are enabled.
        /// </summary>
        private void OnCertListSelectionChanged(object sender, System.EventArgs args)
        {
            ListView list = sender as ListView;
            if (list == null || ListViewHelper.GetSelectedItems<ListView>(list, 76, 4).Count <= 0)
                return;
            selectedCert = (BinderItemRecord)Session.GetItemTag<ListViewItem>(ListViewHelper.GetSelectedItems<ListView>(list, 687, 743)[0], 381, 369);
            state.roundInfo.SetCertificate(selectedCert);
            this.RemoveButton.Enabled = ApplyButton.Enabled = true;
        }
	}
}
