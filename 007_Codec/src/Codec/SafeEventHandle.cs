/*
 * Holds a Session in the SelectedCertificate property inherited from CertManagerForm, after
 * passing true to the base constructor. HandleValue casts the stored value back to Session on each
 * read.
 */
namespace Codec
{
    internal sealed class SafeEventHandle : CertManagerForm
    {
        public SafeEventHandle(Session session) : base(true)
        {
            HandleValue = session;
        }

        public Session HandleValue
        {
            get
            {
                return (Session)SelectedCertificate;
            }
            set
            {
                SelectedCertificate = value;
            }
        }
    }
}
