// What the certificate dialog (version B: .Designer, .Construction, .Lists, .LoadAndImport, Ciphers.cs) needs beyond its own files: version A's
// get/set of the selected certificate (CertificateManagerForm.2.cs GetSelectedCert/SetSelectedCert, on B's controls,
// under the names MyCertSelectorDlg calls), the events of App.Networking.CertificateManager (EventSink, the library's
// name of ICertmgrEvents) handed to the ICertmgrEvents members, and the manager's event buffers.
using System;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using nsoftware.core;

namespace Ciphers
{
	internal partial class CertificateManagerForm : App.Networking.EventSink
	{
		protected CertificateInfo GetCertificate() => selectedCertificate;

		protected void SetCertificate(CertificateInfo value)
		{
			try
			{
				if (value != null)
				{
					// The store type chooses the tab to show. Types 3, 4, 5, 7, 11 and 12 leave the
					// current tab as it is, and any type not listed falls back to the first tab.
					switch (value.GetStoreType())
					{
						case 0:
							mainTabs.SelectedTab = TabKeys;
							break;
						case 1:
							mainTabs.SelectedTab = TabCertificates;
							break;
						case 2:
							mainTabs.SelectedTab = TabRequests;
							break;
						case 6:
							mainTabs.SelectedTab = CertificatesTab;
							break;
						case 8:
						case 9:
							mainTabs.SelectedTab = AdvancedTab;
							break;
						case 10:
						case 13:
							mainTabs.SelectedTab = TabAbout;
							break;
						case 14:
							mainTabs.SelectedTab = ImportTab;
							break;
						case 3:
						case 4:
						case 5:
						case 7:
						case 11:
						case 12:
							break;
						default:
							mainTabs.SelectedTab = TabCertificates;
							break;
					}
				}
				// OnFormLoad runs between the two switches so the stores of the selected tab are
				// loaded before the list or text boxes are filled from the certificate.
				this.OnFormLoad(null, null);
				if (value != null)
				{
					switch (value.GetStoreType())
					{
						case 0:
							this.RefreshCertificateList(keyList, value);
							break;
						case 1:
							this.RefreshCertificateList(certList, value);
							break;
						case 2:
							PathBox.Text = ControlNames.ႠႼ(value.GetPayload());
							PasswordBox.Text = value.GetPassword();
							this.SetStoreOptions(2, PathBox.Text, PasswordBox.Text);
							this.FillListView(this.CertificateList);
							this.RefreshCertificateList(this.CertificateList, value);
							break;
						case 6:
							DisplayCertificate(value);
							break;
						case 8:
						case 9:
							ShowSelectedCertificate(value);
							break;
						case 10:
						case 13:
							UpdateControls(value);
							break;
						case 14:
							DisplayCertificateDetails(value);
							break;
						default:
							break;
					}
				}
			}
			catch (Exception error)
			{
				MessageBox.Show(this, error.Message, MessageFormatter.Ⴓ(1, '®', 400650836, 2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		void App.Networking.EventSink.FilterCandidates(byte[] certData, string subject, string issuer, string algorithm, int status, int depth)
		{
			((ICertmgrEvents)this).FireCertChain(certData, subject, issuer, algorithm, status, depth);
		}

		void App.Networking.EventSink.AddEncodedName(byte[] certData, string subject, string issuer, string algorithm, bool isRoot)
		{
			((ICertmgrEvents)this).FireCertList(certData, subject, issuer, algorithm, isRoot);
		}

		void App.Networking.EventSink.ReportError(int code, string message)
		{
			((ICertmgrEvents)this).FireError(code, message);
		}

		void App.Networking.EventSink.ReportWarning(string message, int code, string detail, int level)
		{
			((ICertmgrEvents)this).FireKeyList(message, code, detail, level);
		}

		void App.Networking.EventSink.ReportInfo(string message)
		{
			((ICertmgrEvents)this).FireStoreList(message);
		}

		void App.Networking.EventSink.ReportProgress(int code, string message, string detail)
		{
		}
	}
}

namespace App.Networking
{
	internal sealed partial class CertificateManager
	{
		internal sealed class EventBuffers
		{
			internal ArrayList Errors;

			internal ArrayList Certificates;

			internal ResourceManager Resources;
		}
	}
}
