using System.Security.Cryptography.X509Certificates;

namespace rqo240H
{
	/// <summary>
	/// A certificate taken from a store: type 0 the user's store, 1 the machine's store (by store
	/// name), 2 a PFX file, 3 a PFX blob; the subject "*" takes the first one, otherwise the first
	/// whose subject contains it. GetEncoded() gives its encoded bytes.
	/// </summary>
	internal sealed class StoreCertificate
	{
		private readonly X509Certificate2 certificate;

		public StoreCertificate(int storeType, string store, string password, string subject)
		{
			X509Certificate2Collection found = new X509Certificate2Collection();
			if (storeType == 0 || storeType == 1)
			{
				X509Store certificates = new X509Store(store, storeType == 0 ? StoreLocation.CurrentUser : StoreLocation.LocalMachine);
				certificates.Open(OpenFlags.ReadOnly);
				found.AddRange(certificates.Certificates);
				certificates.Close();
			}
			else if (storeType == 2)
			{
				found.Import(store, password, X509KeyStorageFlags.DefaultKeySet);
			}
			else if (storeType == 3)
			{
				found.Import(System.Text.Encoding.UTF8.GetBytes(store), password, X509KeyStorageFlags.DefaultKeySet);
			}
			else
			{
				throw new ComponentException(271, "Unsupported certificate store type: " + storeType + ".");
			}
			foreach (X509Certificate2 candidate in found)
			{
				if (subject == "*" || candidate.Subject.IndexOf(subject, System.StringComparison.OrdinalIgnoreCase) >= 0)
				{
					certificate = candidate;
					break;
				}
			}
			if (certificate == null)
			{
				throw new ComponentException(271, "Certificate not found: " + subject + ".");
			}
		}

		public byte[] GetEncoded()
		{
			return certificate.RawData;
		}
	}
}
