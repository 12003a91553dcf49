using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Codec
{
partial class CertificateManagerForm : Form, nsoftware.core.ICertmgrEvents {
  private void OnClearClick(object sender, System.EventArgs args) {
    this.StoreList.SelectedItems.Clear();
    this.ChainList.SelectedItems.Clear();
    this.CertList.SelectedItems.Clear();
    this.selectedCertificate = null;
    this.DeleteButton.Enabled = false;
  }
  private void OnFormLoad(object sender, System.EventArgs args) {
    if(this.DesignMode) {
    }
    else {
      ActionButton.Enabled = false;
      if(this.MainTabs.SelectedTab == this.CertificateTab) {
        this.PopulateComboBox(1, StoreCombo);
      }
      else {
        if(this.MainTabs.SelectedTab == this.KeyTab) {
          this.UpdateStatusText();
        }
      }
    }
  }
  void nsoftware.core.ICertmgrEvents.FireCertChain(byte[] certEncoded, string subject, string issuer, string serialNumber, int status, int info) {
  }
  void nsoftware.core.ICertmgrEvents.FireCertList(byte[] certEncoded, string subject, string issuer, string serialNumber, bool hasPrivateKey) {
    // While isBusy is set, certificates without a private key are skipped; otherwise every listed
    // certificate is kept.
    if(isBusy && !hasPrivateKey) {
    }
    else {
      // Each listed certificate becomes a Session built from the store settings active while the
      // listing runs, so the store type, store and password must be set before
      // ListStoreCertificates is called.
      certificates.Add(new Session(this.certMgr.Config.GetStoreType(), this.certMgr.Config.GetStore(), this.certMgr.Config.GetStorePassword(), subject));
    }
  }
  void nsoftware.core.ICertmgrEvents.FireKeyList(string keyContainer, int keyType, string algorithm, int keyLength) {
  }
  void nsoftware.core.ICertmgrEvents.FireError(int errorCode, string description) {
  }
  void nsoftware.core.ICertmgrEvents.FireStoreList(string storeName) {
    // Store names go into certMgr.Items first; PopulateComboBox copies them into its combo and
    // clears Items again.
    certMgr.Items.Add(storeName);
  }
  protected Session GetSelectedCertificate() {
    DataItemBase item = selectedCertificate;
    return (item as Session);
  }
  protected void SetSelectedCertificate(Session certificate) {
    try {
      if(certificate != null) {
        switch(certificate.GetState()) {
          case 0:
            this.MainTabs.SelectedTab = this.KeyTab;
            break;
          case 1:
            this.MainTabs.SelectedTab = this.CertificateTab;
            break;
          case 2:
            this.MainTabs.SelectedTab = this.ChainTab;
            break;
          case 6:
            this.MainTabs.SelectedTab = this.StoreTab;
            break;
          case 8:
            this.MainTabs.SelectedTab = this.ImportTab;
            break;
          case 10:
          case 13:
            this.MainTabs.SelectedTab = this.SecondTabPage;
            break;
        }
      }
      // Selecting a tab does not refresh it, so the load logic is run again for whichever tab the
      // state just picked, before the matching list entry is chosen below.
      this.OnFormLoad(null, null);
      if(certificate != null) {
        switch(certificate.GetState()) {
          case 0:
            this.SelectCertificateItem(ChainList, certificate);
            break;
          case 1:
            this.SelectCertificateItem(StoreList, certificate);
            break;
          case 2:
            // The payload is shown as the file name and the name as its password, and the same
            // text box values are passed to LoadStore as store type 2.
            this.SearchTextBox.Text = StringOps.FromBytes(certificate.GetPayload());
            this.DetailsTextBox.Text = certificate.GetName();
            this.LoadStore(2, this.SearchTextBox.Text, this.DetailsTextBox.Text);
            this.RefreshCertificateList(this.CertList);
            this.SelectCertificateItem(this.CertList, certificate);
            break;
          case 6:
            this.PopulateInfoFields(certificate);
            break;
          case 10:
            this.DisplayCertificateSummary(certificate);
            break;
          case 14:
            this.PopulateDetailFields(certificate);
            break;
        }
      }
    }
    catch(Exception error) {
      // Any failure while switching tabs or loading a store is shown in a message box instead of
      // being thrown to the caller.
      System.Windows.Forms.MessageBox.Show(this, error.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
    }
  }
  private void UpdateStatusText() {
    string machineName = System.Environment.MachineName;
    string userName = System.Environment.UserName;
    if(machineName.Length > 0) {
      this.PathLabel2.Text = machineName+"\\"+userName;
    }
    else {
      this.PathLabel2.Text = userName;
    }
    this.PopulateComboBox(0, this.ChainCombo);
  }
  private void PopulateComboBox(int storeType, System.Windows.Forms.ComboBox comboBox) {
    // Items is cleared both before and after filling the combo, so names from an earlier listing
    // never carry over.
    this.certMgr.Items.Clear();
    comboBox.Items.Clear();
    this.certMgr.Config.SetStoreType(storeType);
    switch(storeType) {
      case 0:
      this.certMgr.Config.ListCertificateStores();
      break;
      default:
      this.certMgr.Config.ListMachineStores();
      break;
    }
    foreach(string storeName in this.certMgr.Items) {
      comboBox.Items.Add(storeName);
    }
    // Choosing index 0 raises the combo's change handler, which loads that store and fills its
    // list; an empty combo leaves the list as it was.
    if(comboBox.Items.Count > 0) {
      comboBox.SelectedIndex = 0;
    }
    this.certMgr.Items.Clear();
  }
  private void LoadStore(int storeType, string store, string password) {
    this.certMgr.Config.SetStoreType(storeType);
    this.certMgr.Config.SetStorePassword(password);
    this.certMgr.Config.SetStore(StringOps.ToBytes(store));
  }
  private void OnStoreComboChanged(object sender, System.EventArgs args) {
    // The SelectedItem cast yields null when nothing is selected; user and machine stores are
    // opened with an empty password.
    this.LoadStore(0, (string)((System.Windows.Forms.ComboBox)sender).SelectedItem, "");
    this.RefreshCertificateList(ChainList);
  }
  private void OnChainComboChanged(object sender, System.EventArgs args) {
    this.LoadStore(1, (string)((System.Windows.Forms.ComboBox)sender).SelectedItem, "");
    this.RefreshCertificateList(StoreList);
  }
  /// <summary>
  /// Relies on FireCertList filling certificates while ListStoreCertificates runs; the collection
  /// is cleared afterwards, so only the ListViewItem tags keep the Sessions.
  /// </summary>
  private void RefreshCertificateList(System.Windows.Forms.ListView listView) {
    listView.Items.Clear();
    listView.Focus();
    certificates.Clear();
    this.certMgr.Config.ListStoreCertificates();
    foreach(Session certificate in certificates) {
      System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
      item.Text = certificate.GetPassword();
      item.SubItems.Add(certificate.GetServer());
      item.SubItems.Add(FormatColumnValue(certificate.GetUser()));
      item.Tag = certificate;
      listView.Items.Add(item);
    }
    certificates.Clear();
    if(listView.Items.Count > 0) {
      // The first entry is selected automatically, so a store that has certificates never opens
      // with nothing selected.
      this.SelectCertificateItem(listView, (Session)listView.Items[0].Tag);
    }
  }
  private void OnCertificateSelected(object sender, System.EventArgs args) {
    if(sender is System.Windows.Forms.ListView) {
      if((((System.Windows.Forms.ListView)sender).SelectedItems).Count > 0) {
        this.selectedCertificate = (Session)((System.Windows.Forms.ListView)sender).SelectedItems[0].Tag;
        this.certMgr.Config.SetCertificate(selectedCertificate);
        // Action and Delete are enabled only when a list item is actually selected.
        ActionButton.Enabled = (this.DeleteButton.Enabled = true);
      }
    }
  }
}
}
