/*
 * Certificate selection dialog built on the certificate manager form, with a Cert property for the
 * chosen certificate.
 */
using App.Networking;
using SelectCertDlg = Ciphers.CertificateManagerForm;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace nsoftware.ZenviRio
{
    internal sealed class MyCertSelectorDlg : SelectCertDlg
    {
        public MyCertSelectorDlg(Certificate certificate) :
        base(true)
        {
            Cert = certificate;
        }

        /// <summary>
        /// Both accessors go straight to the base form, so the value reflects the dialog's current
        /// selection.
        /// </summary>
        public Certificate Cert
        {
            get
            {
                return GetCertificate();
            }
            set
            {
                SetCertificate(value);
            }
        }
    }
}
