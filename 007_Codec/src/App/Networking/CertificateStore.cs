/*
 * Wraps one .NET X509Store and turns its certificates into CertificateInfo2 records, PEM keys, PFX
 * blobs and issuer chains. OpenStore must run first, and CloseStore or disposal ends it. Most
 * lookups scan the whole store and keep the last certificate whose friendly name or subject equals
 * the alias, so later entries win. FindCertificate leaves state that later calls read. ConfigKey
 * and lookupData keep the subject and encoded bytes it was given, and context.sessionContext keeps
 * the record it built. ExportPfx and CreateCertificateRequest depend on that state. Methods that
 * add or remove certificates reopen the store with write access and close it afterwards.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace App.Networking
{	
	/// <summary>
	/// Manages certificates held in an X.509 certificate store.
	/// </summary>
	internal sealed class CertificateStore : SecurityProvider, ICertificateReader, IDisposable
	{
		#region Instance Variables

		/// <summary>
		/// Set by OpenStore. AddSignedCertificate and AddSignedCertificateWithoutPassword pass it
		/// to KeyUtils.BuildCertificate and use it as the password when loading the result; an
		/// empty value loads with a null password.
		/// </summary>
		private string storePin;
		/// <summary>
		/// A copy of the encoded bytes given to the last FindCertificate call, used later by
		/// CreateCertificateRequest as the public-key match for GetPublicKey2 and GetPublicKeyPem.
		/// </summary>
		private byte[] lookupData;
		/// <summary>
		/// Holds the open store in certStore and, in sessionContext, the record built by the most
		/// recent FindCertificate call.
		/// </summary>
		private GcmPacketTransform.CipherContext context;
        
        #endregion

		public CertificateStore() : base(new Object())
		{
		}
        
        #region Dispose

		/// <summary>
		/// Closes the store only on an explicit dispose, before the base class releases its own
		/// state.
		/// </summary>
		public override void DisposeCore(bool disposing)
		{
			if(disposing)
			{
				CloseStore();
			}
            
			base.DisposeCore (disposing);
		}

		#endregion

		
		#region Open-Close StoreCert
		
		/// <summary>
		/// Opens the certificate store with the given name in the current user or local machine location.
		/// </summary>	
		public void OpenStore(int storeType, byte[] storeName, string pin)
		{
			// The PIN is only stored here, and read later when certificates are built and added.
			storePin = pin; 
			// A storeType of 0 selects the current user location, and any other value selects the
			// local machine. The name arrives as bytes and is turned into text first.
			context.certStore = new X509Store((ByteUtil.ToText(storeName)), ((storeType == 0) ? 
				StoreLocation.CurrentUser : StoreLocation.LocalMachine));
			
			// Read-only is enough for lookups; methods that write reopen the store with ReadWrite.
			context.certStore.Open(OpenFlags.ReadOnly);
		}

		#region Close
		/// <summary>
		/// Closes the certificate store.
		/// </summary>	
		public  void CloseStore()
		{
			// Calling this twice is harmless, because the field is cleared after the first close.
			if (context.certStore != null)
			{
				context.certStore.Close();
				context.certStore = null;
			}
		}
		#endregion

		#endregion		

		#region Functions


		#region FindByThumbprint
        
		/// <summary>
		/// Gets a certificate by its thumbprint.
		/// </summary>
		/// <param name="thumbprint"></param>
		public CertificateInfo2 FindByThumbprint(String thumbprint)
		{
			// Empty issuer, serial and subject with a null encoded value mean only the thumbprint
			// branch can match.
			return (FindCertificate("", "", "", null, thumbprint));
		}

		#endregion

		#region FindBySubject
		/// <summary>
		/// Gets a certificate by its subject or by its encoded form.
		/// </summary>
		/// <param name="subject"></param>
		/// <param name="encoded"></param>
		public CertificateInfo2 FindBySubject(String subject, byte[] encoded)
		{
			// The subject is tried first, and the encoded bytes only when the subject test fails
			// for a certificate.
			return (FindCertificate("", "", subject, encoded, null));
		}
		#endregion

		#region FindByIssuerAndSerial
		/// <summary>
		/// Gets a certificate by its issuer and serial number.
		/// </summary>
		/// <param name="issuer"></param>
		/// <param name="serialNumber"></param>
		public CertificateInfo2 FindByIssuerAndSerial(String issuer, String serialNumber)
		{
			// Both issuer and serial must be non-empty for this branch to take part; with either
			// empty, no certificate matches on them.
			return (FindCertificate(issuer, serialNumber, "", null, null));
		}
		#endregion


		#region FindCertificate

		/// <summary>
		/// Gets the certificate by the following criteria.
		///  The last matching certificate of the store wins.
		/// </summary>
		/// <param name="issuer">matches the certificate with the given issuer,
		/// empty string to skip</param>
		/// <param name="serialNumber">matches a given serial number</param>
		/// <param name="subject">matches the certificate with the given subject</param>
		/// <param name="encoded">matches the encoded certificate</param>
		/// <param name="thumbprint">matches a given thumbprint with 
		/// an underlying algorithm determined by its length</param>
		/// <returns>matched certificate info, empty if nothing matched</returns>

		public CertificateInfo2 FindCertificate(
			String  issuer,
			String  serialNumber,
			String  subject,
			byte[]  encoded,
			String  thumbprint)
		{
			X509Certificate2 cert = null;  /*cert found*/
			String algorithm = null;
			// Kept for later calls: ExportPfx matches against ConfigKey, and
			// CreateCertificateRequest uses ConfigKey with lookupData to find the public key.
			ConfigKey = subject;
			lookupData = ByteUtil.Clone(encoded);

			// The hash is picked from the length of the hex string. 32 characters are 16 bytes
			// (MD5), 40 are 20 bytes (SHA1) and 64 are 32 bytes (SHA256). Any other non-empty
			// length throws before the store is scanned.
			if (thumbprint != null  &&  thumbprint.Length > 0)
			{
				// Lower-casing lets upper-case input match the lower-cased thumbprints and hashes
				// it is compared with.
				thumbprint = thumbprint.ToLower();
				if (thumbprint.Length == 32)
				{
					algorithm = "MD5";
				}
				else if (thumbprint.Length == 40)
				{
					algorithm = "SHA1";
				}
				else if (thumbprint.Length == 64)
				{
					algorithm = "SHA256";
				}
				else
				{
					throw new CryptoException(
						272,
						"Unsupported thumbprint hash algorithm.");
				}
			}

			// The loop never stops early, so when several certificates match, the last one in
			// store order is returned.
			foreach (X509Certificate2 localCert in context.certStore.Certificates)
			{

				#region matches the correct certificate
				// A thumbprint, when given, decides alone; issuer, subject and encoded bytes are
				// then ignored.
				if (thumbprint != null  &&
					thumbprint.Length > 0)
				{
					// For SHA1 the store's own thumbprint is compared first. When that differs,
					// the hash computed by KeyUtils.Hash over the raw bytes is compared as well.
					if (algorithm.Equals("SHA1")  &&
						localCert.Thumbprint.ToLower().Equals(thumbprint))
					{
						//fast search for SHA1 thumbprint
						cert = localCert;
					}
					else if (
						KeyUtils.Hash(algorithm, localCert.RawData)
						.Equals(thumbprint))
					{
						cert = localCert;
					}
				}
				else if (
					issuer.Length > 0   &&
					serialNumber.Length > 0)
				{
					// Both comparisons are exact and case-sensitive against the store's issuer and
					// serial strings.
					if (issuer.Equals(localCert.Issuer)  &&
						serialNumber.Equals(localCert.SerialNumber))
					{
						cert = localCert;
					}
				}
					//Matching Certificate Subject
				else if (
					subject.Length > 0  &&
					subject.Equals(localCert.Subject))
				{
					cert = localCert;
				}
				else if (
					cert == null  &&
					subject.Length > 0  &&
					KeyUtils.MatchesDistinguishedName(subject, localCert.Subject))
				{
					cert = localCert;
				}
				else if (ByteUtil.AreEqual(KeyUtils.CopyBytes(encoded),
					localCert.Export(X509ContentType.Cert)))
				{
					cert = localCert;
				}
				#endregion

			}

			// A new record replaces the previous one each call, even when nothing matched; an
			// empty record is the "not found" result.
			context.sessionContext = new CertificateInfo2();

			if (cert == null)
			{
				return context.sessionContext;
			}
            
			context.sessionContext.SetEncoded(ByteUtil.Clone(cert.RawData));
			context.sessionContext.SetValidNotBefore(FormatNotBefore(cert));
			context.sessionContext.SetValidNotAfter(FormatNotAfter(cert));
			context.sessionContext.SetCertificateExtensions(GetExtensions(cert));
			// Names are stored with their parts in reverse order (see ReverseDistinguishedName),
			// while the OID forms come from the raw encoded names.
			context.sessionContext.SetIssuerDN(ReverseDistinguishedName(cert.Issuer));
			context.sessionContext.SetIssuerDNOID(KeyUtils.FormatNameOids(cert.IssuerName.RawData,
				true));
			context.sessionContext.SetFriendlyName(GetDisplayName(cert));
			context.sessionContext.SetKeyAlgorithm(GetKeyAlgorithmName(cert));
			context.sessionContext.SetKeyLength(GetKeySize(cert));
			context.sessionContext.SetSerialNumber(cert.SerialNumber);
			context.sessionContext.SetSignatureAlgorithm(GetSignatureAlgorithmName(cert));
			context.sessionContext.SetSubjectDN(ReverseDistinguishedName(cert.Subject));
			context.sessionContext.SetSubjectDNOID(KeyUtils.FormatNameOids(cert.SubjectName.RawData, true));
			// All three thumbprints are computed from the raw bytes, whichever algorithm the
			// search used.
			context.sessionContext.SetThumbprintMD5(KeyUtils.Hash("MD5", cert.RawData));
			context.sessionContext.SetThumbprintSha1(KeyUtils.Hash("SHA1", cert.RawData));
			context.sessionContext.SetThumbprintSHA256(KeyUtils.Hash("SHA256", cert.RawData));
			context.sessionContext.SetVersion(GetVersionString(cert));
			context.sessionContext.SetAlias(cert.FriendlyName);
			return context.sessionContext;
		}

		/// <summary>
		/// Reverses the order of the parts of an issuer or subject name.
		/// </summary>
		/// <param name="dn"></param>
		/// <returns></returns>
		private string ReverseDistinguishedName(string dn)
		{
			// For example, "CN=A, O=B, C=US" splits into three parts and comes out as "C=US, O=B,
			// CN=A". A value that itself contains ", " is split as well.
			string[] val = dn.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
			string res = "";
			foreach (string singleVal in val)
			{
				if (res.Length > 0)
				{
					// Each part is put in front of what was built so far, which reverses the
					// order. Stray commas at either end of a part are trimmed.
					res = singleVal.Trim(new char[] { ',' }) + ", " + res;
				}
				else
				{
					res = singleVal.Trim(new char[] { ',' }) + res;
				}
			}
			return res;
		}

		/// <summary>
		/// Deletes the certificates with the given friendly name or subject.
		/// </summary>
		/// <param name="alias"></param>
		public void RemoveCertificate( String alias)
		{
			// Reopened with write access for the removal and closed again at the end. Every
			// certificate whose friendly name or subject equals the alias is removed, not just the
			// last one.
			context.certStore.Open(OpenFlags.ReadWrite);

			foreach (X509Certificate2 cert in context.certStore.Certificates)
			{
				if (alias.Equals(cert.FriendlyName)  ||
					alias.Equals(cert.Subject))
				{
					context.certStore.Remove(cert);
				}
			}
			context.certStore.Close();
		}


		/// <summary>
		/// Gets the certificate version.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal String GetVersionString(X509Certificate2 cert)
		{
			// Versions 1 to 3 map to "V1" to "V3"; any other value gives an empty string.
			switch (cert.Version)
			{
				case 1:
					return "V1";
				case 2:
					return "V2";
				case 3:
					return "V3";
				default:
					return "";
			}
		}
		/// <summary>
		/// Gets the not before date.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal String FormatNotBefore(X509Certificate2 cert)
		{
			// The pattern gives a two-digit day, an abbreviated month name, a four-digit year and
			// a 24-hour time.
			String dateStr = DateTimeUtil.FormatDate(cert.NotBefore, "dd-MMM-yyyy HH:mm:ss");
			return dateStr;
		}
		/// <summary>
		/// Gets the not after date.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal String FormatNotAfter(X509Certificate2 cert)
		{
			String dateStr = DateTimeUtil.FormatDate(cert.NotAfter, "dd-MMM-yyyy HH:mm:ss");
			return dateStr;
		}
		/// <summary>
		/// Gets the extensions.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal DataBuffer GetExtensions(X509Certificate2 cert)
		{
			DataBuffer info = new DataBuffer();
			// One entry per extension, in certificate order, holding the OID string, the raw
			// extension value and the critical flag.
			foreach (X509Extension ext in cert.Extensions)
			{
				info.Add(new CertificateEntry(ext.Oid.Value, 
					ext.RawData,  ext.Critical));
			}
			return info;
		}

		/// <summary>
		/// Gets the friendly name, or the subject when there is none.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal String GetDisplayName(X509Certificate2 cert)
		{
			// An empty friendly name falls back to the subject, so the result is never empty for a
			// certificate with a subject.
			String foundbyName = cert.FriendlyName.Length > 0 ? cert.FriendlyName
				: cert.Subject;
			return foundbyName;
		}
		/// <summary>
		/// Exports the private key of a certificate as PEM.
		/// </summary>
		/// <param name="alias"></param>
		/// <returns></returns>
		public string ExportPrivateKeyPem(string alias)
		{
			X509Certificate2  chosen =  null;

			// The last certificate whose friendly name or subject equals the alias is used.
			foreach (X509Certificate2 localCert in context.certStore.Certificates)
			{
				if (alias.Equals(localCert.FriendlyName)  ||
					alias.Equals(localCert.Subject))
				{
					chosen = localCert;
				}
			}

			if (chosen != null)
			{

				// RSA keys become a PKCS#1 RSAPrivateKey (version 0 with modulus, exponents,
				// primes and CRT values). This is then wrapped in a PKCS#8 PrivateKeyInfo under
				// the rsaEncryption OID and PEM-encoded as "PRIVATE KEY".
				if (chosen.PrivateKey is RSA)
				{
					RSAParameters rsaParameters;
					// Passing true exports the private parameters, so this needs a key that allows
					// export.
					rsaParameters = ((RSA) chosen.PrivateKey).
					ExportParameters(true);
					RsaPrivateKeyAsn1 rsaKeyValue;
					rsaKeyValue = new RsaPrivateKeyAsn1();


					rsaKeyValue.Version.integerValue = 0;
					rsaKeyValue.Modulus.content =
						new BigNumber(1, rsaParameters.Modulus).ToByteArray();
					rsaKeyValue.PublicExponent.content =
						new BigNumber(1, rsaParameters.Exponent).ToByteArray();
					rsaKeyValue.PrivateExponent.content =
						new BigNumber(1, rsaParameters.D).ToByteArray();
					rsaKeyValue.Prime1.content =
						new BigNumber(1, rsaParameters.P).ToByteArray();
					rsaKeyValue.Prime2.content =
						new BigNumber(1, rsaParameters.Q).ToByteArray();
					rsaKeyValue.Exponent1.content =
						new BigNumber(1, rsaParameters.DP).ToByteArray();
					rsaKeyValue.Exponent2.content =
						new BigNumber(1, rsaParameters.DQ).ToByteArray();
					rsaKeyValue.Coefficient.content =
						new BigNumber(1, rsaParameters.InverseQ).ToByteArray();
					rsaKeyValue.Header.isEnabled = false;

					PrivateKeyInfoAsn1 privateKeyInfo = new PrivateKeyInfoAsn1();
					privateKeyInfo.Version.integerValue = 0;
					privateKeyInfo.Algorithm.Oid.Value = "1.2.840.113549.1.1.1";
					privateKeyInfo.PrivateKey.content = rsaKeyValue.GetValueBytes();
					privateKeyInfo.Header.isEnabled = false;
					return  ByteUtil.ToAsciiString(ByteUtil.ToPem(privateKeyInfo.GetValueBytes(), "PRIVATE KEY"));
				}
				else if (chosen.PrivateKey is DSA)
				{
					DSAParameters dSAParameters;
					dSAParameters = ((DSACryptoServiceProvider) chosen.PrivateKey).
					ExportParameters(true);
					DsaParametersAsn1 dsaKeyValue = new DsaParametersAsn1();

					dsaKeyValue.P.content = new BigNumber(1, dSAParameters.P).ToByteArray();
					dsaKeyValue.Q.content = new BigNumber(1, dSAParameters.Q).ToByteArray();
					dsaKeyValue.G.content = new BigNumber(1, dSAParameters.G).ToByteArray();
					RawInteger integer = new RawInteger();
					integer.content = new BigNumber(1, dSAParameters.X).ToByteArray();
					PrivateKeyInfoAsn1 privateKeyInfo = new PrivateKeyInfoAsn1();
					privateKeyInfo.Version.integerValue = 0;
					privateKeyInfo.Algorithm.Oid.Value = "1.2.840.10040.4.1";
					privateKeyInfo.Algorithm.Parameters.SetEnabled(true);
					privateKeyInfo.Algorithm.Parameters = dsaKeyValue;
					privateKeyInfo.PrivateKey.content = integer.GetValueBytes();
					privateKeyInfo.Header.isEnabled = false;
					return ByteUtil.ToAsciiString(ByteUtil.ToPem(privateKeyInfo.GetValueBytes(), "PRIVATE KEY"));
				}
			}
			// Returned when no certificate matches, or when its private key is neither RSA nor
			// DSA.
			return "";
		}

		/// <summary>
		/// Checks whether the certificate has a private key.
		/// </summary>
		/// <param name="alias"></param>
		/// <returns></returns>
		public bool HasPrivateKey(string alias)
		{
			X509Certificate2 chosen = null;

			foreach (X509Certificate2 localCert in context.certStore.Certificates)
			{
				if (alias.Equals(localCert.FriendlyName)  ||
					alias.Equals(localCert.Subject))
				{
					chosen = localCert;
				}
			}
			if (chosen != null)
			{
				// Returns false both when no certificate matches and when the match has no private
				// key.
				return chosen.HasPrivateKey;
			}
			else
				return false;
		}
		/// <summary>
		/// Gets the key container name by friendly name or subject.
		/// </summary>
		/// <param name="alias"></param>
		/// <returns></returns>
		public string GetKeyContainerName(string alias)
		{
			X509Certificate2 chosen = null;

			foreach (X509Certificate2 localCert in context.certStore.Certificates)
			{
				if (alias.Equals(localCert.FriendlyName)  ||
					alias.Equals(localCert.Subject))
				{
					chosen = localCert;
				}
			}
			if (chosen != null)
			{
				// The container name is read from the private key object of the last certificate
				// that matched, or from its public key object when it has no private key.
				return ((ICspAsymmetricAlgorithm) (chosen.HasPrivateKey ? chosen.PrivateKey : chosen.PublicKey.Key)).CspKeyContainerInfo.KeyContainerName;
			}
			else
				return "";
		}

		/// <summary>
		/// Gets the public key as PEM by subject or public key.
		/// </summary>
		/// <param name="subject"></param>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public string GetPublicKeyPem(string subject, byte[] pKey)
		{
			X509Certificate2 chosen = null;

			// Matching follows FindCertificate. An exact subject always matches, a loose
			// distinguished-name match counts only while nothing is chosen, and otherwise the
			// encoded public key bytes are compared with pKey.
			foreach (X509Certificate2 aCert in context.certStore.Certificates)
			{
				if (subject.Equals(aCert.Subject))
				{
					chosen = aCert;
				}
				else if (chosen == null  &&
					KeyUtils.MatchesDistinguishedName(subject, aCert.Subject))
				{
					chosen = aCert;
				}
				else if (ByteUtil.AreEqual(pKey,
					aCert.PublicKey.EncodedKeyValue.RawData))
				{
					chosen = aCert;
				}
			}

			if (chosen != null)
			{
				// Only RSA and DSA keys are converted; any other algorithm, like no match, gives
				// an empty string.
				if (chosen.PublicKey.Oid.Value.Equals("1.2.840.113549.1.1.1"))
				{
					// The key bytes are shifted one place to the right in a new array, leaving a
					// zero first byte as the BIT STRING unused-bits count. A 270-byte key becomes
					// 271 bytes.
					byte[] rPKey = chosen.GetPublicKey();
					byte[] edPKey = new byte[rPKey.Length + 1];
					Array.Copy(rPKey, 0, edPKey, 1, rPKey.Length);
					SubjectPublicKeyInfoAsn1 rPublicKeyValue =
						new SubjectPublicKeyInfoAsn1();

					rPublicKeyValue.Algorithm.Oid.Value
						= "1.2.840.113549.1.1.1";
					rPublicKeyValue.PublicKey.content = edPKey;
					return ByteUtil.ToAsciiString(ByteUtil.ToPem(rPublicKeyValue.GetValueBytes(),
						"PUBLIC KEY"));
				}
				else if (chosen .PublicKey.Oid.Value.Equals("1.2.840.10040.4.1"))
				{
					Asn1Value parameters = new Asn1Value();
					parameters.SetTag(48);
					// The DSA domain parameters are decoded from the certificate and reused as the
					// algorithm parameters of the SubjectPublicKeyInfo.
					parameters.DecodeComplete(chosen.PublicKey.EncodedParameters.RawData);
					byte[] dPKey = chosen.GetPublicKey();
					byte[] eDPKey = new byte[dPKey.Length + 1];
					Array.Copy(dPKey, 0, eDPKey, 1, dPKey.Length);
					SubjectPublicKeyInfoAsn1 dPublicKeyValue = 
						new SubjectPublicKeyInfoAsn1();
					dPublicKeyValue.Algorithm.Oid.Value =
						"1.2.840.10040.4.1";
					dPublicKeyValue.Algorithm.Parameters.isEnabled = true;
					dPublicKeyValue.Algorithm.Parameters.Tag = 48;
					dPublicKeyValue.Algorithm.Parameters = parameters;
					dPublicKeyValue.PublicKey.content = eDPKey;
					return ByteUtil.ToAsciiString(ByteUtil.ToPem(dPublicKeyValue.GetValueBytes(),
						"PUBLIC KEY"));
				}
			}		
			return "";
		}

		#endregion

		#region Key properties
		/// <summary>
		/// Gets the key length in bits.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal int GetKeySize(X509Certificate2 cert)
		{
			try
			{
				// The certificate is parsed again so the key size can be read from it.
				CertificateHolder holder = new CertificateHolder(cert.RawData);
				// The size is in bytes and is scaled to bits, so 256 becomes 2048.
				return (holder.Key.GetKeySize() * 8);
			}
			catch (Exception)
			{
			}
			// Any failure while parsing or sizing the key gives 0 instead of an exception.
			return 0;
		}

		/// <summary>
		/// Gets the key algorithm name.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal String GetKeyAlgorithmName(X509Certificate2 cert)
		{
			// Only the RSA and DSA OIDs get a name; other key algorithms give an empty string.
			if (cert.GetKeyAlgorithm().Equals(
				"1.2.840.113549.1.1.1"))
			{
				return "RSA_RSA";
			}
			else if (cert.GetKeyAlgorithm().Equals
				("1.2.840.10040.4.1"))
			{
				return "X957_DSA";
			}
			return "";
		}

		/// <summary>
		/// Gets the signature algorithm of the certificate.
		/// </summary>
		/// <param name="cert"></param>
		/// <returns></returns>
		protected internal String GetSignatureAlgorithmName(X509Certificate2 cert)
		{
			String oid = KeyUtils.SignatureOidToName(cert.SignatureAlgorithm.Value);
			return oid;
		}
		#endregion



		#region Key

		/// <summary>
		/// Passes every certificate of the store to the certificate manager.
		/// </summary>
		/// <param name="manager"></param>
		public void ExportCertificateChain(CertificateManager manager)
		{
			// Every certificate in the store is PEM-encoded and reported to the manager with its
			// friendly name, identifier, key algorithm and private-key flag.
			for (int certCount = 0; certCount < context.certStore.Certificates.Count; certCount++)
			{
				byte[] encodedCert =
					ByteUtil.ToPem(
					context.certStore.Certificates[certCount].RawData,
					"CERTIFICATE");

				Certificate certInfo =
					new Certificate(encodedCert);

				manager.LogCertFlags(encodedCert, certInfo.GetFriendlyName(),
					certInfo.GetIdentifier(), certInfo.GetPublicKeyAlgorithm(), certInfo.IsPrivateKeyAvailable());
			}

		}

		/// <summary>
		/// For building the upper level chain.
		/// </summary>		
		private void AddIssuerChain(X509Certificate2 cert, DataBuffer certChain)
		{
			String reverse = cert.Subject;
			String forward = cert.Issuer;

			// A self-signed certificate (subject equals issuer) ends the chain, which also ends
			// the recursion.
			if (reverse.Equals(forward))
			{
				return;
			}

			CertificateManager manager = new CertificateManager(null, new object());
			// The current user stores are searched first, then the local machine stores. The store
			// lists come from the manager as text separated by CRLF.
			String[] storeTypes = ByteUtil.Split(manager.ListCurrentUserStores(), "\r\n", true, false);

			for (int index = 0; index < storeTypes.Length; index++)
			{
				X509Store store = new X509Store(storeTypes[index], StoreLocation.CurrentUser);
				store.Open(OpenFlags.ReadOnly);
				foreach (X509Certificate2 upperCertdata in store.Certificates)
				{
					// Issuers are found by exact subject text, not by key identifiers. The first
					// different certificate with that subject is added, and the search then
					// continues from it.
					if (forward.Equals(upperCertdata.Subject))
					{
						byte[] upperCert =
							ByteUtil.ToPem(upperCertdata.RawData, "CERTIFICATE");
						store.Close();
						if (KeyUtils.AreDifferent(cert.RawData, upperCert))
						{
							certChain.Add(new Certificate(upperCert));
							// Returns right after recursing, so at most one issuer is added per
							// level. If no issuer is found, the chain just ends.
							AddIssuerChain(upperCertdata, certChain);
							return;
						}
					}
				}
				store.Close();
			}
			String[] storeTypes1 = ByteUtil.Split(manager.ListLocalMachineStores(), "\r\n", true, false);
			for (int index = 0; index < storeTypes1.Length; index++)
			{
				X509Store store = new X509Store(storeTypes1[index], StoreLocation.LocalMachine);
				store.Open(OpenFlags.ReadOnly);
				foreach (X509Certificate2 upperCertdata in store.Certificates)
				{
					if (forward.Equals(upperCertdata.Subject))
					{
						byte[] upperCert =
							ByteUtil.ToPem(upperCertdata.RawData, "CERTIFICATE");
						store.Close();
						if (KeyUtils.AreDifferent(cert.RawData, upperCert))
						{
							certChain.Add(new Certificate(upperCert));
							AddIssuerChain(upperCertdata, certChain);
							return;
						}
					}
				}
				store.Close();
			}
		}


		/// <summary>
		/// Builds a certificate and adds it to the certificate store.
		/// </summary>
		public void AddSignedCertificate(
			String subject,
			int version ,
			int keyAlg ,
			int publicKeySize,
			Certificate issuerCertificate ,
			CertificateInfo2 certInfo ,
			DataBuffer extensions  ,
			String provider ,
			int capi ,
			String friendlyName ,
			String options)
		{
			// KeyUtils builds the encoded certificate with the store PIN, which is then the
			// password for loading it below.
			byte[] convertedDer = KeyUtils.BuildCertificate(subject, version, storePin, 
				keyAlg, publicKeySize, issuerCertificate, certInfo, extensions, capi, friendlyName, 
				options);
			X509Certificate2 newCert = null;
			if (storePin.Length > 0)
			{
				// The flags make the key exportable and keep it in the machine key set after the
				// object is released.
				newCert = new X509Certificate2(convertedDer, storePin, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);        
			}
			else
			{
				newCert = new X509Certificate2(convertedDer, (string) null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
			}
			// Reopened with write access just for the add, then closed.
			context.certStore.Open(OpenFlags.ReadWrite);
			context.certStore.Add(newCert);
			context.certStore.Close();
		}
		public byte[] ExportPfx(string password)
		{
			// Returns an empty array when nothing matches ConfigKey.
			byte[] encodedCert = SecurityProvider.EmptyBytes;
			context.certStore.Open(OpenFlags.ReadWrite);
			foreach (X509Certificate2 localCert in context.certStore.Certificates)
			{
				// "*" exports any certificate. Otherwise the subject given to the last
				// FindCertificate call is matched loosely. Each match overwrites the result, so
				// only the last matching certificate is returned.
				if (ConfigKey.Equals("*")  ||
					KeyUtils.MatchesDistinguishedName(ConfigKey, localCert.Subject))
				{
					// An empty password is passed as null.
					encodedCert = localCert.Export(X509ContentType.Pfx,
						password.Length == 0 ? null : password);
				}
			}
			context.certStore.Close();
			return encodedCert;
		}
		public void AddSignedCertificateWithoutPassword(
			String subject,
			int version ,
			int keyAlg ,
			int publicKeySize,
			Certificate issuerCertificate ,
			CertificateInfo2 certInfo ,
			DataBuffer extensions  ,
			String provider ,
			int capi ,
			String friendlyName)
		{
			// Same steps as AddSignedCertificate, except that empty options go to
			// KeyUtils.BuildCertificate; the store PIN is still used.
			byte[] byteEncoding = KeyUtils.BuildCertificate(subject,
				version, storePin, keyAlg, publicKeySize, issuerCertificate, certInfo, extensions,
				capi, friendlyName, "");
			X509Certificate2 newCert = null;
			if (storePin.Length > 0)
			{
				newCert = new X509Certificate2(byteEncoding,
					storePin, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);        
			}
			else
			{
				newCert = new X509Certificate2(byteEncoding,
					(string) null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
			}
			context.certStore.Open(OpenFlags.ReadWrite);
			context.certStore.Add(newCert);
			context.certStore.Close();
		}

		public String CreateCertificateRequest(
			byte[] byData,
			int serialNumberLength,
			int validBeforeDays,
			int validAfterDays,
			String hashAlgorithm)
		{
			// The input is a PEM certificate request. Its subject, public key and attributes
			// become a new certificate that is signed with a key from this store.
			byte[] decoding = ByteUtil.FromPem(byData, "NEW CERTIFICATE REQUEST");
			CertificationRequest request =  new CertificationRequest();
			request.DecodeComplete(decoding);
			IntegerValue version = new IntegerValue();
			// In X.509 encoding, the version value 2 marks a version 3 certificate.
			version.integerValue = 2;
			CertificateAsn1 newCert = new CertificateAsn1();
			newCert.TbsCertificate.Version.Inner = version;
			// The serial number is serialNumberLength random bytes.
			newCert.TbsCertificate.SerialNumber.content = new BigNumber(1, ByteUtil.RandomBytes(serialNumberLength)).ToByteArray();
			newCert.TbsCertificate.Signature.Oid.Value = KeyUtils.SignatureNameToOid(hashAlgorithm);
			// The issuer name comes from the record left by the last FindCertificate call, so that
			// call must come first.
			newCert.TbsCertificate.Issuer.Names = KeyUtils.ParseName(context.sessionContext.GetSignerName());
			int[] timeTag = new int[1];
			TimeValue notBefore = newCert.TbsCertificate.Validity.NotBefore;
			// The validity starts validBeforeDays from now (UTC) and lasts validAfterDays more.
			// With -1 and 365, it starts yesterday and ends 364 days after today. FormatTime
			// reports through timeTag[0] the time tag to use, which is copied onto each field.
			notBefore.timeString = KeyUtils.FormatTime(DateTime.UtcNow.AddDays(validBeforeDays),
				timeTag);
			newCert.TbsCertificate.Validity.NotBefore.Tag = timeTag[0];
			TimeValue notAfter = newCert.TbsCertificate.Validity.NotAfter;
			notAfter.timeString = KeyUtils.FormatTime(DateTime.UtcNow.AddDays(validBeforeDays).AddDays(validAfterDays), timeTag);
			newCert.TbsCertificate.Validity.NotAfter.Tag = timeTag[0];
			newCert.TbsCertificate.Subject = request.RequestInfo.Subject;
			// The public key algorithm is always set to RSA, whatever the request contains.
			newCert.TbsCertificate.SubjectPublicKeyInfo.Algorithm.Oid.Value = "1.2.840.113549.1.1.1";
			newCert.TbsCertificate.SubjectPublicKeyInfo.PublicKey = request.RequestInfo.SubjectPublicKeyInfo.PublicKey;
			newCert.SignatureAlgorithm.Oid.Value = newCert.TbsCertificate.Signature.Oid.Value;
			AttributeList attributes = request.RequestInfo.Attributes;
			// Request attributes become certificate extensions only when there is at least one.
			if (attributes != null && attributes.ChildCount() > 0)
			{
				newCert.TbsCertificate.Extensions.isEnabled = true;
				SetValue extensionSet = KeyUtils.ToExtensionSet(attributes);
				newCert.TbsCertificate.Extensions.content = ((ExtensionList)(object) extensionSet).GetValueBytes();
			}

			// The signing key is found by the signer alias in the session record. The public key
			// is found by the subject and encoded bytes given to FindCertificate.
			PrivateKeyInfo privateKeyInfo = (PrivateKeyInfo)(object) GetPrivateKey(context.sessionContext.GetSignerAlias());
			RsaPublicKeyStructure publicKeyInfo = (RsaPublicKeyStructure)(object) GetPublicKey2(ConfigKey, lookupData);
			// Returns null, before any signing, when the signer has no usable private key.
			if (privateKeyInfo == null)
			{
				return null;
			}

			RSAParameters param = new RSAParameters();
			// The public modulus and exponent are taken first, and overwritten below whenever the
			// signer has a private key in the store.
			if (GetPublicKeyPem(ConfigKey, lookupData).Length > 0)
			{
				param.Modulus = ToBytes(publicKeyInfo.GetModulus());

				param.Exponent = ToBytes(publicKeyInfo.GetPublicExponent());
			}

			if (HasPrivateKey(context.sessionContext.GetSignerAlias()))

			{
				param.Modulus = ToBytes(privateKeyInfo.GetModulus());
				param.D = ToBytes(privateKeyInfo.GetPrivateExponent());
				if (privateKeyInfo is RsaPrivateKeyStructure)
				{
					RsaPrivateKeyStructure rPK = (RsaPrivateKeyStructure)(object) privateKeyInfo;
					param.Exponent = ToBytes(rPK.GetPublicExponent());
					param.P = ToBytes(rPK.GetPrimeP());
					param.Q = ToBytes(rPK.GetPrimeQ());
					param.DP = ToBytes(rPK.GetPrimeExponentP());
					param.DQ = ToBytes(rPK.GetCrtCoefficient());
					param.InverseQ = ToBytes(rPK.GetPrimeExponentQ());
				}
			}
			PaddedRsa rsaKey = new PaddedRsa();
			rsaKey.ImportParameters(param);
			// The encoded TbsCertificate is signed with PKCS#1 padding, using the hash algorithm
			// named by hashAlgorithm.
			byte[] bSign = rsaKey.SignHashPkcs1(newCert.TbsCertificate.GetValueBytes(),
				CryptoProviderBase.GetProvider().CreateHashAlgorithm(hashAlgorithm));
			// A zero byte is prepended as the BIT STRING unused-bits count.
			if (bSign != null && bSign.Length > 0)
			{
				byte[] encodedSign = new byte[bSign.Length + 1];
				ArrayUtil.Copy(bSign, 0, encodedSign, 1, bSign.Length);
				newCert.SignatureValue.content = encodedSign;
			}
			else
			{
				newCert.SignatureValue.content = bSign;
			}

			// Returns the whole signed certificate as PEM text.
			return ByteUtil.ToAsciiString(ByteUtil.ToPem(newCert.GetValueBytes(), "CERTIFICATE"));
		}
		public void ImportCertificateWithKeyContainer(byte[] encodedCert, String keyContainerName, String providerName, int keyNumber)
		{
			// The provider name is passed by reference, so this call may change it before it is
			// used below.
			uint dwFlag = CryptoProviderContext.ParseProviderType(ref providerName);
			CspKeyContainerInfo cInfo = new CspKeyContainerInfo(new
				CspParameters((int) dwFlag, providerName, keyContainerName));
			
			// Fails early when the named key container cannot be reached, before any certificate
			// is parsed.
			if (!cInfo.Accessible)
			{
				String message = "Could not find key: a key with that name does not exist.";
				throw new CryptoException(221, message) ;
			}
			
			CspParameters param = new CspParameters((int) dwFlag, providerName, keyContainerName);
			param.KeyNumber = keyNumber;
			// The RSA object is bound to the existing container, and keyNumber selects which key
			// in it.
			RSACryptoServiceProvider rsake = new RSACryptoServiceProvider(param);

			byte[] certByte = ByteUtil.FromPem(encodedCert, "CERTIFICATE");
			X509Certificate2 cert = new X509Certificate2(certByte);
			
			// With a container name given, the public key in the certificate must equal the
			// container's. Both are compared as public-only CSP blobs.
			if (!ByteUtil.IsBlank(keyContainerName))
			{ 
				if (!ByteUtil.AreEqual(((RSACryptoServiceProvider) (cert.PublicKey.Key)).ExportCspBlob(false), rsake.ExportCspBlob(false)))
				{
					throw new CryptoException(282, "The public key doesn't match!");
				}
			}
			
			//set the private key as the container passed in
			cert.PrivateKey = rsake;
			
			//Open the store and add this certificate containing the private key to it
			context.certStore.Open(OpenFlags.ReadWrite);
			// The certificate goes into the store with the container key attached.
			context.certStore.Add(cert);
			context.certStore.Close();
		}
		#endregion
		
		#endregion		

		#region privateStatic

		private static byte[] ToBytes(BigNumber value)
		{
			// A null number gives a null array, which leaves the matching RSAParameters field
			// unset.
			return ((value == null)? 
				null : value.ToByteArray());
		}

		#endregion
				
		
		#region Keys and chains
		/// <summary>
		/// Gets the private key of a certificate.
		/// </summary>
		/// <param name="alias"></param>
		public IPrivateKey GetPrivateKey(string alias)
		{
			X509Certificate2 chosen = null;

			// As elsewhere, the last certificate whose friendly name or subject equals the alias
			// is used.
			foreach (X509Certificate2 localCert in context.certStore.Certificates)
			{
				if (alias.Equals(localCert.FriendlyName) ||
					alias.Equals(localCert.Subject))
				{
					chosen = localCert;
				}
			}
			if (chosen != null)
			{
				// The private parameters are exported and rebuilt through the RSA or DSA key
				// factory. Other key types, no match, or a factory result that is not an
				// IPrivateKey all give null.
				if (chosen.PrivateKey is RSA)
				{
					RSAParameters rsaParameters = ((RSA) chosen.PrivateKey).ExportParameters(true);
					KeySpec keySpec = new RsaPrivateCrtKeySpec(new BigNumber(1, rsaParameters.Modulus),
						new BigNumber(1, rsaParameters.Exponent), new BigNumber(1, rsaParameters.D),
						new BigNumber(1, rsaParameters.P), new BigNumber(1, rsaParameters.Q),
						new BigNumber(1, rsaParameters.DP), new BigNumber(1, rsaParameters.DQ),
						new BigNumber(1, rsaParameters.InverseQ));
					KeyFactoryBase factory = KeyFactoryBase.GetInstance("RSA");
					object privateKey = factory.GeneratePrivate(keySpec);
					return privateKey as IPrivateKey;
				}
				if (chosen.PrivateKey is DSA)
				{
					DSAParameters dsaParameters = ((DSA) chosen.PrivateKey).ExportParameters(true);
					KeySpec keySpec = new DsaPrivateKeySpec(new BigNumber(1, dsaParameters.X),
						new BigNumber(1, dsaParameters.P), new BigNumber(1, dsaParameters.Q),
						new BigNumber(1, dsaParameters.G));
					KeyFactoryBase factory = KeyFactoryBase.GetInstance("DSA");
					object privateKey = factory.GeneratePrivate(keySpec);
					return privateKey as IPrivateKey;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the public key of a certificate by subject or public key.
		/// </summary>
		/// <param name="subject"></param>
		/// <param name="pKey"></param>
		public IPublicKey GetPublicKey2(string subject, byte[] pKey)
		{
			X509Certificate2 chosen = null;

			// Uses the same matching order as GetPublicKeyPem, so both methods choose the same
			// certificate for the same input.
			foreach (X509Certificate2 aCert in context.certStore.Certificates)
			{
				if (subject.Equals(aCert.Subject))
				{
					chosen = aCert;
				}
				else if (chosen == null &&
					KeyUtils.MatchesDistinguishedName(subject, aCert.Subject))
				{
					chosen = aCert;
				}
				else if (ByteUtil.AreEqual(pKey,
					aCert.PublicKey.EncodedKeyValue.RawData))
				{
					chosen = aCert;
				}
			}
			if (chosen != null)
			{
				// Only CSP-backed RSA and DSA public keys are converted; other key objects give
				// null.
				if (chosen.PublicKey.Key is RSACryptoServiceProvider)
				{
					RSAParameters rsaParameters = ((RSACryptoServiceProvider) chosen.PublicKey.Key).ExportParameters(false);
					BigNumber modulus = new BigNumber(1, rsaParameters.Modulus);
					BigNumber exponent = new BigNumber(1, rsaParameters.Exponent);
					KeySpec keySpec = new RsaPublicKeySpec(modulus, exponent);
					KeyFactoryBase factory = KeyFactoryBase.GetInstance("RSA");
					object publicKey = factory.GeneratePublic(keySpec);
					return publicKey as IPublicKey;
				}
				if (chosen.PublicKey.Key is DSACryptoServiceProvider)
				{
					DSAParameters dsaParameters = ((DSACryptoServiceProvider) chosen.PublicKey.Key).ExportParameters(false);
					BigNumber y = new BigNumber(1, dsaParameters.Y);
					BigNumber p = new BigNumber(1, dsaParameters.P);
					BigNumber q = new BigNumber(1, dsaParameters.Q);
					BigNumber g = new BigNumber(1, dsaParameters.G);
					KeySpec keySpec = new DsaPublicKeySpec(y, p, q, g);
					KeyFactoryBase factory = KeyFactoryBase.GetInstance("DSA");
					object publicKey = factory.GeneratePublic(keySpec);
					return publicKey as IPublicKey;
				}
			}
			return null;
		}

		public IntPtr GetHandle()
		{
			// Handles are not available here; both accessors always throw.
			throw new CryptoException(702, "Functionality not available");
		}

		public void SetHandle(IntPtr handle)
		{
			throw new CryptoException(702, "Functionality not available");
		}

		public int GetKeySpecification()
		{
			// Always -1.
			return -1;
		}

		/// <summary>
		/// Gets the certificate and the certificates of its issuers.
		/// </summary>
		/// <param name="alias"></param>
		public Certificate[] GetCertificateChain(string alias)
		{
			DataBuffer chain = new DataBuffer();
			X509Certificate2  found = null;

			// The last certificate whose friendly name or subject equals the alias becomes the
			// first chain entry.
			foreach (X509Certificate2 aCert in context.certStore.Certificates)
			{
				if (alias.Equals((aCert).FriendlyName) ||
					alias.Equals((aCert).Subject))
				{
					found = aCert;
				}
			}
			if (found != null)
			{
				byte[] encodedCert = ByteUtil.ToPem(found.RawData, "CERTIFICATE");
				chain.Add(new Certificate(encodedCert));
				// Issuers are appended after the certificate itself, so the array runs from that
				// certificate up to the highest issuer found.
				AddIssuerChain(found, chain);
			}
            
			// With no match, the chain stays empty and an empty array is returned.
			return (Certificate[]) chain.ToArray(typeof(Certificate));
		}

		public Hashtable CreateAttributeTable()
		{
			// A new, empty table is returned on each call.
			return new Hashtable();
		}

		#endregion
	}
}
