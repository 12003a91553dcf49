using System;

namespace App.Networking
{
	/// <summary>
	/// A certificate store opened from its data (Certificate opens one for every file or blob store
	/// so that the chain can be built from the store's other certificates; store type 99 finds the
	/// store's type this way): Open reads a PKCS#12 (PFX) or PEM/DER store given as data or as a file
	/// path, GetCertificates lists its certificates. It also keeps the keys CertificateManager
	/// creates, by name (U adds, S(name) removes, v finds, S() and b() give and test the last one).
	/// A PKCS#11 token (a native Cryptoki module, store type 20 data through h) is not written: h
	/// throws the library's "Not implemented." error (702).
	/// </summary>
	internal sealed class Pkcs11Session
	{
		private readonly DataBuffer keys = new DataBuffer();
		private readonly DataBuffer certificates = new DataBuffer();
		private bool open;
		private int storeType = 99;
		private CertificateHolder selected;

		internal void U(KeyStore key) { keys.Add(key); }

		internal void S(string name)
		{
			for (int i = keys.ItemCount() - 1; i >= 0; i--)
			{
				if (((KeyStore)keys.GetAt(i)).GetKeyName() == name) keys.DeleteAt(i);
			}
		}

		internal object v(string name)
		{
			for (int i = 0; i < keys.ItemCount(); i++)
			{
				if (((KeyStore)keys.GetAt(i)).GetKeyName() == name) return keys.GetAt(i);
			}
			return null;
		}

		internal KeyStore S() { return keys.ItemCount() == 0 ? null : (KeyStore)keys.GetAt(keys.ItemCount() - 1); }

		internal bool b() { return keys.ItemCount() > 0; }

		internal void Open(byte[] store, string password)
		{
			byte[] data = store;
			string path = ByteUtil.Utf8String(store);
			bool file = path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) < 0 && System.IO.File.Exists(path);
			if (file) data = KeyUtils.ReadFile(path);
			certificates.Clear();
			try
			{
				Org.BouncyCastle.Pkcs.Pkcs12Store pfx = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
				pfx.Load(new System.IO.MemoryStream(data), (password ?? "").ToCharArray());
				foreach (string alias in pfx.Aliases)
				{
					Org.BouncyCastle.Pkcs.X509CertificateEntry entry = pfx.GetCertificate(alias);
					if (entry != null) certificates.Add(new CertificateHolder(entry.Certificate.GetEncoded()));
				}
				storeType = file ? 2 : 3;
				open = true;
				return;
			}
			catch (Exception)
			{
			}
			RegexReplacer blocks = KeyUtils.PemBlockPattern.FindAll(ByteUtil.DecodeLatin1(data));
			if (blocks.IsAtEnd())
			{
				do
				{
					if (ByteUtil.SameIgnoringCase(blocks.GetGroupValue(3), "CERTIFICATE")) certificates.Add(new CertificateHolder(KeyUtils.ToDer(ByteUtil.EncodeLatin1(blocks.GetGroupValue(0)))));
				} while (blocks.MoveNext());
				storeType = file ? 6 : 7;
				open = true;
			}
			else if (data.Length > 0 && data[0] == 0x30)
			{
				certificates.Add(new CertificateHolder(data));
				storeType = file ? 8 : 9;
				open = true;
			}
		}

		internal void LoadFile(string path) { Open(ByteUtil.EncodeLatin1(path), ""); }
		internal void h(byte[] data, string pin) { throw new CryptoException(702, "Not implemented."); }
		internal bool IsOpen() { return open; }
		internal int GetStoreType() { return storeType; }
		internal TokenInfo GetTokenInfo() { return new TokenInfo(); }

		/// <summary>Selects the certificate whose subject matches ("*" the first).</summary>
		internal void SelectCertificate(string subject)
		{
			selected = null;
			for (int i = 0; i < certificates.ItemCount() && selected == null; i++)
			{
				CertificateHolder holder = (CertificateHolder)certificates.GetAt(i);
				if (subject == "*" || KeyUtils.MatchesDistinguishedName(subject, KeyUtils.ToDistinguishedName(holder.Data.Structure.Tbs.SubjectName.RdnSequence))) selected = holder;
			}
		}

		internal DataBuffer GetCertificates() { return certificates; }

		/// <summary>The selected certificate of the store (null when none).</summary>
		internal TokenEntry a() { return selected == null ? null : new TokenEntry { c = selected.Data }; }

		/// <summary>The store's flags: a file or blob store is no hardware token and has no protected path.</summary>
		internal sealed class TokenInfo
		{
			internal bool IsHardware() { return false; }
			internal bool IsProtectedPath() { return false; }
		}

		/// <summary>A certificate found on the token.</summary>
		internal sealed class TokenEntry
		{
			internal CertificateData c;
		}
	}
}
