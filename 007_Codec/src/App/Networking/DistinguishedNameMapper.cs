/*
 * Collects DER-encoded distinguished names from a certificate store and checks a certificate chain
 * against caller-supplied candidate certificates. Each public entry point creates a
 * CertificateManager and passes this object as its first two arguments. BuildRequest runs chain
 * validation and returns the code that FilterCandidates leaves in the shared error object.
 * GetEncodedNames reads store contents, and AddEncodedName adds each subject's encoding to the
 * table it returns. Set candidates and flags before BuildRequest, because FilterCandidates reads
 * both.
 */
using System;
using System.Collections;

namespace App.Networking
{
	internal sealed class DistinguishedNameMapper : EventSink
	{
		public DistinguishedNameMapper()
		{
			this.error = new WindowUpdateFrame.ErrorInfo();
			this.error.Code = 0;
			this.encodedNames = null;
			this.flags = 0;
			this.candidates = null;
			this.matched = false;
		}

		public int SetFlagsAndBuild(Certificate certificate, string caCertFilePaths, int flags)
		{
			// The flags stay stored, so later plain BuildRequest calls reuse them.
			this.flags = flags;
			return this.BuildRequest(certificate, caCertFilePaths);
		}

		public int BuildRequest(Certificate certificate, string caCertFilePaths)
		{
			// Resetting matched is required; otherwise a match from an earlier run would make
			// FilterCandidates return at once and leave the old code.
			this.matched = false;
			this.error.Code = 0;
			CertificateManager manager = new CertificateManager(this, this, true);
			manager.SetCaCertFilePaths(caCertFilePaths);
			manager.SetCertificate(certificate);
			manager.ValidateChain();
			// The result is whatever FilterCandidates last wrote during ValidateChain, or 0 if
			// nothing wrote it.
			return this.error.Code;
		}

		public void SetCandidates(DataBuffer candidates)
		{
			this.candidates = candidates;
		}

		public DataBuffer GetEncodedNames()
		{
			// The table is built once and cached, so later calls return the same names without
			// reading the store again.
			if (this.encodedNames == null)
			{
				// oidMap must exist before store contents are read, because AddEncodedName encodes
				// through ResolveOid.
				this.InitializeOidMap();
				CertificateManager manager = new CertificateManager(this, this);
				// The table is created before GetStoreContents, since AddEncodedName writes into
				// it without a null check.
				this.encodedNames = new Hashtable();
				manager.IsDetached = true;
				manager.SetCertData(ByteUtil.EncodeUtf8("Root"));
				manager.SetStoreType(1);
				manager.GetStoreContents();
				manager.IsMono();
				manager.SetCertData(ByteUtil.EncodeUtf8("Root"));
				manager.SetStoreType(0);
			}
			DataBuffer result = new DataBuffer();
			// Result order follows Hashtable enumeration, which is unspecified.
			IEnumerator enumerator = NetworkHelpers.GetDictionaryKeyEnumerator(this.encodedNames);
			while (enumerator.MoveNext())
			{
				result.Add(NetworkHelpers.GetDictionaryValue(this.encodedNames, enumerator.Current));
			}
			return result;
		}

		public void FilterCandidates(byte[] certData, string subject, string issuer, string algorithm, int status, int depth)
		{
			// Once a candidate has matched, later calls leave the code unchanged.
			if (this.matched)
			{
				return;
			}
			this.error.Code = status;
			// With bit 16 set and subject equal to issuer, bit 32 is cleared; for example status
			// 33 becomes 1.
			if ((this.flags & 16) == 16 && subject.Equals(issuer))
			{
				this.error.Code &= -33;
			}
			// Bit 1 is cleared when flag bit 1 is set, so status 33 becomes 32.
			if ((this.flags & 1) == 1)
			{
				this.error.Code &= -2;
			}
			if (this.candidates != null && !this.matched)
			{
				for (int i = 0; i < this.candidates.ItemCount(); i++)
				{
					// The cast is outside the try, so an item that isn't a Certificate throws out
					// of the method.
					Certificate candidate = (Certificate)this.candidates.GetAt(i);
					// Any exception while comparing one candidate is swallowed, and the loop moves
					// on to the next.
					try
					{
						if (this.MatchesCertificate(certData, subject, issuer, algorithm, candidate))
						{
							this.matched = true;
							this.error.Code &= -33;
							break;
						}
						// As a fallback, a candidate whose friendly name equals the issuer and
						// whose certificate bytes compare as KeyUtils.SameContent requires also counts as a
						// match.
						if (candidate.GetFriendlyName().Equals(issuer) && KeyUtils.SameContent(new Certificate(certData).GetCertificateBytes(), candidate.GetCertificateBytes()))
						{
							this.matched = true;
							this.error.Code &= -33;
							break;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}

		public void AddEncodedName(byte[] certData, string subject, string issuer, string algorithm, bool isRoot)
		{
			// If a subject is already present, its first encoding is kept.
			if (!this.encodedNames.ContainsKey(subject))
			{
				NetworkHelpers.SetDictionaryValue(this.encodedNames, subject, this.EncodeDistinguishedName(subject));
			}
		}

		public void ReportError(int code, string message)
		{
		}

		public void ReportWarning(string message, int code, string detail, int level)
		{
		}

		public void ReportInfo(string message)
		{
		}

		public void ReportProgress(int code, string message, string detail)
		{
		}

		/// <summary>
		/// Parses "key=value" pairs separated by commas into a SEQUENCE of SETs, each holding one
		/// attribute. Spaces are dropped from keys only. Quotes group a value, so commas inside
		/// quotes stay in it. For example, "CN=Ann, O=\"X,Y\"" gives CN/Ann and O/X,Y. A name that
		/// ends while a key is still being read emits no attribute.
		/// </summary>
		private byte[] EncodeDistinguishedName(string name)
		{
			BerCodec sequence = new BerCodec();
			TextBuilder key = new TextBuilder();
			TextBuilder value = new TextBuilder();
			bool readingKey = true;
			bool inQuotes = false;
			bool complete = false;
			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];
				if (readingKey)
				{
					if (c == '=')
					{
						readingKey = false;
					}
					else if (c != ' ')
					{
						key.Add(c);
					}
				}
				else
				{
					if (inQuotes)
					{
						if (c == '"')
						{
							inQuotes = false;
						}
						else
						{
							value.Add(c);
						}
					}
					else if (c == '"')
					{
						inQuotes = true;
					}
					else if (c == ',')
					{
						readingKey = true;
						complete = true;
					}
					else
					{
						value.Add(c);
					}
					// The last character completes the final pair, since no trailing comma follows
					// it.
					if (i == name.Length - 1)
					{
						complete = true;
					}
					if (complete)
					{
						BerCodec attribute = this.EncodeAttribute(key.Text(), value.Text());
						BerCodec set = this.WrapInSet(attribute);
						sequence.WriteElement(set);
						value.SetLength(0);
						key.SetLength(0);
						complete = false;
					}
				}
			}
			// 48 is the DER SEQUENCE tag, and 49 in WrapInSet is SET.
			sequence.SetTag(48);
			return sequence.GetEncodedBytes();
		}

		private BerCodec WrapInSet(BerCodec element)
		{
			BerCodec set = new BerCodec();
			set.SetTag(49);
			set.WriteElement(element);
			return set;
		}

		private BerCodec EncodeAttribute(string key, string value)
		{
			BerCodec attribute = new BerCodec();
			string oid = this.ResolveOid(key);
			// Tag 6 is OBJECT IDENTIFIER.
			attribute.WriteObjectIdentifierWithTag(oid, 6);
			attribute.WriteTaggedBytes(ByteUtil.Utf8Bytes(value), this.GetStringTag(oid));
			attribute.SetSequenceTag();
			return attribute;
		}

		private string ResolveOid(string key)
		{
			// Keys missing from the map, such as a dotted OID, are used as the OID text unchanged.
			string text = NetworkHelpers.GetDictionaryValue(this.oidMap, key) as string;
			if (text == null)
			{
				text = key;
			}
			return text;
		}

		private int GetStringTag(string oid)
		{
			// Country, serial number and unstructured address use PrintableString (19). The 22
			// group uses IA5String, and all others use UTF8String (12).
			if (oid.Equals("2.5.4.6") || oid.Equals("2.5.4.5") || oid.Equals("1.2.840.113549.1.9.8"))
			{
				return 19;
			}
			if (oid.Equals("1.2.840.113549.1.9.1") || oid.Equals("0.9.2342.19200300.100.1.2.25") || oid.Equals("0.9.2342.19200300.100.1.3") || oid.Equals("1.2.840.113549.1.9.2"))
			{
				return 22;
			}
			return 12;
		}

		private void InitializeOidMap()
		{
			this.oidMap = new Hashtable();
			NetworkHelpers.SetDictionaryValue(this.oidMap, "E", "1.2.840.113549.1.9.1");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "DC", "0.9.2342.19200300.100.1.2.25");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "CN", "2.5.4.3");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "C", "2.5.4.6");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "L", "2.5.4.7");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "S", "2.5.4.8");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "STREET", "2.5.4.9");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "O", "2.5.4.10");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "OU", "2.5.4.11");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "T", "2.5.4.12");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "PostalCode", "2.5.4.17");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "SERIALNUMBER", "2.5.4.5");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "UNSTRUCTUREDNAME", "1.2.840.113549.1.9.2");
			NetworkHelpers.SetDictionaryValue(this.oidMap, "UNSTRUCTUREDADDRESS", "1.2.840.113549.1.9.8");
		}

		private bool MatchesCertificate(byte[] certData, string subject, string issuer, string algorithm, Certificate candidate)
		{
			string friendlyName = candidate.GetFriendlyName() ;
			string identifier = candidate.GetIdentifier() ;
			string publicKeyAlgorithm = candidate.GetPublicKeyAlgorithm() ;
			// Friendly name, identifier and algorithm must all match before the certificate bytes
			// are compared.
			if (subject.Equals(friendlyName) && issuer.Equals(identifier) && algorithm.Equals(publicKeyAlgorithm))
			{
				if (KeyUtils.SameContent(new Certificate(certData).GetCertificateBytes(), candidate.GetCertificateBytes()))
				{
					return true;
				}
			}
			return false;
		}

		private Hashtable encodedNames;

		private Hashtable oidMap;

		private int flags;

		private bool matched;

		private WindowUpdateFrame.ErrorInfo error;

		private DataBuffer candidates;
	}
}
