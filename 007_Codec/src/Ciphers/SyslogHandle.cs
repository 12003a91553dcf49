/*
 * Stores a BinderItemRecord as the base form's selected certificate and reads it back by cast.
 */
namespace Ciphers
{
	internal sealed class SyslogHandle : CertificateManagerForm
	{
		public SyslogHandle(BinderItemRecord value) : base(true)
		{
			SetHandle(value);
		}

		public BinderItemRecord Handle
		{
			get
			{
				var ts = GetSelectedCert();
				return ts as BinderItemRecord;
			}
		}

		public void SetHandle(BinderItemRecord value)
		{
			SetSelectedCert(value);
		}
	}
}
