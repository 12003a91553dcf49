/*
 * Loads certificates and keys from a byte buffer whose layout is chosen by a numeric format code,
 * then answers lookups against what was loaded. Patch stores the source and format and calls Load.
 * Load takes one of several paths: a regex scan over text blocks, a single certificate parse, an
 * XML walk, or a key-pair match. These paths append SessionState records to Entries and may
 * replace the single Certificate key object. BuildOutput, Wrap, Hash, List, AddChain and Delete
 * then scan Entries in order, or fall back to Certificate, so Load must run before them. Many of
 * the remaining IArchive members only throw CodedException 702.
 */
using System.Runtime;
using Codec;
using System;
using System.Collections;
using System.Security.Cryptography;
namespace Codec
{
	/// <summary>
	/// Implements IArchive over a TextBufferBase. All results come from the mutable fields below,
	/// which later loads add to or overwrite rather than reset.
	/// </summary>
	internal class CertificateParser : Codec.TextBufferBase, Codec.IArchive
	{
		/// <summary>
		/// The single key object. LoadKey, LoadPemKeyPair or the XML path replace it. It stays null
		/// until one of them succeeds, and Find, Wrap, Hash, Combine, Exists and GetCount check it
		/// before, or instead of, Entries.
		/// </summary>
		protected internal SessionBase Certificate = null;
		/// <summary>
		/// Passed to every key constructor and to ParseXmlKeys. Nothing in this class assigns it
		/// after this initializer.
		/// </summary>
		protected internal string Password = CertificateSaveDialog.Decode(15, 1902181548, 1);
		/// <summary>
		/// Overwritten by each Patch call and handed to the decryption helpers as their source
		/// argument. In Load's default case, a null or zero-length Source also changes keyClass for
		/// unlabelled blocks.
		/// </summary>
		protected internal string Source = CertificateSaveDialog.Decode(2, 1902181544, 5);
		/// <summary>
		/// Each element is a SessionState whose chain is a parsed certificate and whose sessionId
		/// is that certificate's issuer string. Load only appends to it, so entries from earlier
		/// Patch calls remain and are searched too.
		/// </summary>
		protected internal TrackedArrayList Entries = new TrackedArrayList();
		/// <summary>
		/// Replaced by the issuer string of whichever entry BuildOutput finds, and copied into the
		/// settings nickname.
		/// </summary>
		protected internal string Identifier = CertificateSaveDialog.Decode(23, 1902181551, 2);
		/// <summary>
		/// Holds the format code from the latest Patch call.
		/// </summary>
		protected internal int TagKind = 0;
		/// <summary>
		/// Set to settings.GetKey() each time BuildOutput returns normally.
		/// </summary>
		protected internal byte[] EncodedValue = TextBufferBase.emptyBytes;
		protected internal byte[] ValueBytes = TextBufferBase.emptyBytes;
		/// <summary>
		/// When non-empty, BuildOutput builds its result from these raw key bytes and ignores any
		/// entry it matched. Load sets it for formats 10 and 13, and for blocks whose keyClass
		/// matches a particular label.
		/// </summary>
		protected internal byte[] RawData = TextBufferBase.emptyBytes;
		/// <summary>
		/// Receives the input text that Load passes to LoadFileBytes for formats 6, 8, 13, 14 and
		/// 16. Flush clears it.
		/// </summary>
		protected internal string LastError = null;

		/// <summary>
		/// Runs once, before the first use of the type, so EnsureInitialized is called ahead of any
		/// parsing.
		/// </summary>
		static CertificateParser()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		/// <summary>
		/// Gives the base class a fresh object. The constructor is protected internal, so only the
		/// assembly or a subclass can create instances.
		/// </summary>
		protected internal CertificateParser() : base(new object())
		{
		}

		/// <summary>
		/// Format and source are stored before Load runs because Load reads Source. Repeated calls
		/// add to Entries and may replace Certificate.
		/// </summary>
		public virtual void Patch(int format, byte[] data, string source)
		{
			Source = source;
			TagKind = format;
			Load(format, data);
		}

		/// <summary>
		/// Clears only LastError. Entries, Certificate and RawData keep their contents.
		/// </summary>
		public virtual void Flush()
		{
			LastError = null;
		}

		/// <summary>
		/// Turns data into certificate entries and/or a key. The format code decides whether data
		/// is read directly or replaced by the result of LoadFileBytes, and which fallback runs
		/// when the block regex finds nothing. After any path, a key with no matching certificate
		/// gets a synthesized entry.
		/// </summary>
		private void Load(int format, byte[] data)
		{
			// The regexes below work on text, so the bytes are converted first. The conversion is
			// repeated if the bytes are replaced.
			string text = ByteCopier.BytesToString(data);
			// For these five codes the incoming bytes are treated as text for LoadFileBytes, and
			// its result replaces both data and text. Codes such as 7 or 9 use data exactly as
			// passed.
			if (format == 6 || format == 8 || format == 13 || format == 14 || format == 16)
			{
				LastError = text;
				data = AsymmetricKeyExporter.LoadFileBytes(text);
				text = ByteCopier.BytesToString(data);
			}
			// An empty buffer ends the load without error and leaves every field as it was.
			if (ByteCopier.IsNullOrEmpty(text))
			{
				return;
			}
			// Taken before any path runs so the final step can tell whether this call added a
			// certificate entry.
			int countBefore = Entries.ElementCount();
			// Each CipherOne match is one block. Group 0 is the whole block, 3 the label, 5 the
			// key type, 7 the key class, 8 the header lines and 9 the body.
			MatchCursor match = AsymmetricKeyExporter.CipherOne.Search(text);
			if (match.IsMatched())
			{
				do
				{
					string block = match.GetGroupValue(0);
					string label = match.GetGroupValue(3);
					string keyType = match.GetGroupValue(5);
					string keyClass = match.GetGroupValue(7);
					string headers = match.GetGroupValue(8);
					string body = match.GetGroupValue(9);
					// A label counts as present only when it is non-null and MeasureLength reports
					// a non-zero length.
					bool hasLabel = label != null && TextFileWriter.MeasureLength<string>(label, 866, 831) != 0;
					// A block carrying this label is parsed as a certificate and stored with its
					// issuer name. continue jumps to the while test, so MoveNext still advances to
					// the next block and no key is loaded from this one.
					if (hasLabel && ByteCopier.EqualsIgnoreCase(label, TripleDesTransform.DecodeString(null, 424075606, 1, typeof(nsoftware.core.IUdpportEvents))))
					{
						SessionState entry = new SessionState();
						entry.chain = ParseCertificate(AsymmetricKeyExporter.NormalizeBytes(ByteCopier.StringToBytes(body)));
						entry.sessionId = GetIssuerName(entry.chain);
						RegexSearcher.AddItem<object, ArrayList>(Entries, entry, '\u0086', 211);
						continue;
					}
					// An unlabelled block gets its type or class from the format code. Codes 6 to
					// 9 reject it outright. Codes 10 and 13 build keyType from a prefix plus
					// keyClass, codes 11 and 12 replace keyClass, and other codes replace keyClass
					// only when Source is null or empty.
					if (!hasLabel)
					{
						switch (format)
						{
						case 6:
						case 7:
						case 8:
						case 9:
							throw new CodedException(271, TripleDesTransform.DecodeString(null, 424075950, 0, typeof(MatchCursor)));
						case 10:
						case 13:
							keyType = CipherEncryptor2.ConcatStrings<string, string>(CertificateTransform.DecodeString(699239237, null, 9, 6), keyClass, 'Ŵ', 'İ');
							break;
						case 11:
						case 12:
							keyClass = LoginInfo.DecodeString(1162233700, 7, 'Ô');
							break;
						default:
							if (Source == null || TextFileWriter.MeasureLength<string>(Source, 103, 58) <= 0)
							{
								keyClass = StringTables.DecodeString(10L, 1978554303, format, 5);
							}
							break;
						}
					}
					// A block whose class matches this label is kept whole in RawData. BuildOutput
					// later hashes it instead of reporting a certificate.
					if (ByteCopier.EqualsIgnoreCase(keyClass, StringTables.DecodeString(5L, 1978554297, format, 3)))
					{
						RawData = ByteCopier.StringToBytes(block);
					}
					// Every key block replaces Certificate, so with several key blocks only the
					// last one loaded survives.
					Certificate = LoadKey(body, Source, headers, keyClass, keyType, Password);
				}
				while (match.MoveNext());
			}
			else if (format == 8 || format == 9)
			{
				// No block matched. For codes 8 and 9 the whole buffer is parsed as one
				// certificate, and a parse failure is rethrown as code 271 wrapping the original
				// exception.
				try
				{
					SessionState entry = new SessionState();
					entry.chain = ParseCertificate(AsymmetricKeyExporter.NormalizeBytes(data));
					entry.sessionId = GetIssuerName(entry.chain);
					RegexSearcher.AddItem<object, ArrayList>(Entries, entry, '˸', 685);
				}
				catch (CodedException ex)
				{
					throw new CodedException(ex, 271, LoginInfo.DecodeString(1162233625, 0, '\u0002'));
				}
			}
			else if (format == 10 || format == 13)
			{
				// Codes 10 and 13 take group 2 of a CipherThree match as the key bytes when it
				// matches; otherwise the buffer is used unchanged. Either way the bytes also go to
				// RawData, so BuildOutput takes its raw-key branch.
				match = AsymmetricKeyExporter.CipherThree.Search(text);
				if (match.IsMatched())
				{
					text = match.GetGroupValue(2);
					data = ByteCopier.StringToBytes(text);
				}
				RawData = data;
				Certificate = LoadKey(data, CertificateSaveDialog.Decode(28, 1902181545, 4), CertificateSaveDialog.Decode(27, 1902181547, 6), StringTables.DecodeString(10L, 1978554296, 1, 2), LoginInfo.DecodeString(1162233607, 7, '='), Password);
			}
			else if (format == 14 || format == 15)
			{
				// Codes 14 and 15 require a CipherFour match, and its groups feed LoadPemKeyPair.
				// Without a match the load fails with 271.
				match = AsymmetricKeyExporter.CipherFour.Search(text);
				if (!match.IsMatched())
				{
					throw new CodedException(271, StringTables.DecodeString(11L, 1978554242, format, 3));
				}
				Certificate = LoadPemKeyPair(match, Source, Password);
			}
			else if (format == 16 || format == 17)
			{
				// Codes 16 and 17 accept the text only if it contains the first marker, or both
				// the second and third markers. Anything else fails with 271 before the XML parser
				// runs.
				bool isXml = CbcCipher.IndexOfString<string, string>(text, ErrorFormatter.Decode(null, 915544543, 5), 393, 384) >= 0
					|| (CbcCipher.IndexOfString<string, string>(text, CertificateTransform.DecodeString(699239288, null, 31, 3), 252, 245) >= 0
						&& CbcCipher.IndexOfString<string, string>(text, ErrorText.Decode(null, 4, 'l', 1841366166), 871, 878) >= 0);
				if (!isXml)
				{
					throw new CodedException(271, ErrorText.Decode(null, 3, '\0', 1841366252));
				}
				// Whitespace is preserved while the parser reads the text. Its Chain is the root
				// handed to ParseXmlKeys, which fills Entries and a local key list.
				CharacterWriter parser = new CharacterWriter(null, new object());
				parser.SetPreserveWhitespace(true);
				parser.WriteText(text);
				TrackedArrayList keys = new TrackedArrayList();
				ParseXmlKeys(parser.Chain, Password, Entries, keys);
				// Entries is counted in total here, not relative to countBefore. Entries left by
				// an earlier Patch therefore prevent this error even when this document yielded
				// nothing.
				if (Entries.ElementCount() <= 0 && keys.ElementCount() <= 0)
				{
					throw new CodedException(271, ErrorText.Decode(null, 5, 'r', 1841366250));
				}
				// Only the first key found in the XML becomes Certificate; any further keys are
				// dropped.
				if (keys.ElementCount() > 0)
				{
					Certificate = (SessionBase)keys.ReadAt(0);
				}
			}
			else
			{
				// Reached by any code without a fallback, and by codes 6 and 7 when no block
				// matched. For example, format 6 with text containing no CipherOne block fails
				// every test above and throws 271 here.
				throw new CodedException(271, TripleDesTransform.DecodeString(null, 424076007, 1, typeof(BlockConverter)));
			}
			// If this call added no certificate but produced a key whose request part is non-null,
			// a certificate is built from that key and appended with isOpen set. Lookups over
			// Entries then have something to return for a bare key.
			if (Entries.ElementCount() == countBefore && Certificate != null && Certificate.GetRequest() != null)
			{
				SessionState entry = new SessionState();
				entry.chain = CreateCertificate(Certificate);
				entry.sessionId = GetIssuerName(entry.chain);
				entry.isOpen = true;
				Entries.Add(entry);
			}
		}

		/// <summary>
		/// Builds a certificate around a loaded key. State 2 selects the DSA parameter builder and
		/// every other state the RSA one, casting the key's request and response parts to the
		/// interfaces those builders take.
		/// </summary>
		private static StreamParser2 CreateCertificate(SessionBase key)
		{
			StreamParser2 certificate = new StreamParser2();
			object parameters;
			if (key.GetState() == 2)
			{
				parameters = AsymmetricKeyExporter.BuildDsaParameters((IActivatable)key.GetRequest(), (IDeactivatable)key.GetResponse());
			}
			else
			{
				parameters = AsymmetricKeyExporter.CreateRsaParameters((IRootNode)key.GetRequest(), (ISuccessorNode)key.GetResponse());
			}
			try
			{
				// The name argument is a prefix joined with ByteCopier.NewSuffix(). The session
				// and extension list are passed as null. A CryptographicException from the build
				// becomes a CodedException.
				certificate.Handler = AsymmetricKeyExporter.BuildCertificateEntry(parameters, CipherEncryptor2.ConcatStrings<string, string>(NativeStrings.DecodeString(4, 818732236, typeof(CertificateParser)), ByteCopier.NewSuffix(), 'ƺ', 'Ǿ'), 1, 365, (Session)null, (TrackedArrayList)null, NativeStrings.DecodeString(2, 818730304, typeof(SyncBlock)));
			}
			catch (CryptographicException ex)
			{
				throw new CodedException(ex);
			}
			return certificate;
		}

		/// <summary>
		/// Feeds the bytes to StreamParser2.Process. Parse errors propagate to the caller, which in
		/// Load's code 8 and 9 path turns CodedException into 271.
		/// </summary>
		private static StreamParser2 ParseCertificate(byte[] data)
		{
			StreamParser2 certificate = new StreamParser2();
			certificate.Process(data);
			return certificate;
		}

		/// <summary>
		/// Walks the XML tree depth-first, collecting certificates into entries and keys into keys.
		/// A node with one of the three recognised attributes is consumed and its children are not
		/// visited. Any other node recurses into each child index from 0 up to GetDepth(). A null
		/// node is skipped.
		/// </summary>
		private static void ParseXmlKeys(TreeNode node, string password, TrackedArrayList entries, TrackedArrayList keys)
		{
			if (node == null)
			{
				return;
			}
			if (node.HasAttribute(ErrorText.Decode(null, 2, 'q', 1841366160)))
			{
				// A certificate node without the expected child is skipped silently. Otherwise the
				// child's text is Base64-decoded, parsed and stored with its issuer name.
				TreeNode certificateNode = (TreeNode)node.FindNode(ErrorFormatter.Decode(null, 915544544, 8));
				if (certificateNode != null)
				{
					SessionState entry = new SessionState();
					entry.chain = ParseCertificate(ByteCopier.DecodeBase64(certificateNode.BuildVersionText()));
					entry.sessionId = GetIssuerName(entry.chain);
					RegexSearcher.AddItem<object, ArrayList>(entries, entry, 'Ǜ', 398);
				}
			}
			else if (node.HasAttribute(CertificateTransform.DecodeString(699239293, null, 5, 6)))
			{
				// RSAParameters starts with every field null. Each child sets at most one field
				// according to its attribute, unrecognised children are ignored, and absent fields
				// reach RsaParametersKey as null.
				RSAParameters rsa = default(RSAParameters);
				for (int i = 0; i < node.GetDepth(); i++)
				{
					TreeNode child = node.GetNodeAt(i);
					if (child.HasAttribute(StringTables.DecodeString(11L, 1978553479, 6, 8)))
					{
						rsa.Modulus = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(LoginInfo.DecodeString(1162233360, 3, 'm')))
					{
						rsa.Exponent = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(ErrorText.Decode(null, 3, '¼', 1841367565)))
					{
						rsa.D = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(TripleDesTransform.DecodeString(null, 424075654, 5, typeof(CertificateParser))))
					{
						rsa.P = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(StringDecoder.DecryptString(password, 5, 1527738866)))
					{
						rsa.Q = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(NativeStrings.DecodeString(8, 818729837, typeof(IEntryInfo))))
					{
						rsa.InverseQ = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
				}
				RegexSearcher.AddItem<object, ArrayList>(keys, new RsaParametersKey(rsa, password), 'l', 57);
			}
			else if (node.HasAttribute(ErrorFormatter.Decode(null, 915544540, 6)))
			{
				// Filled the same way as the RSA case. Fields with no matching child, including P
				// to X when absent, stay at their default.
				DSAParameters dsa = default(DSAParameters);
				for (int i = 0; i < node.GetDepth(); i++)
				{
					TreeNode child = node.GetNodeAt(i);
					if (child.HasAttribute(TripleDesTransform.DecodeString(null, 424075653, 6, typeof(nsoftware.ZenviRio.MornitorService))))
					{
						dsa.P = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(StringDecoder.DecryptString(password, 8, 1527738879)))
					{
						dsa.Q = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(StringDecoder.DecryptString(null, 5, 1527738538)))
					{
						dsa.G = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(CertificateTransform.DecodeString(699238710, null, 22, 4)))
					{
						dsa.Y = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
					else if (child.HasAttribute(EnumHelper.Decode(password, 1536492308, null, 5)))
					{
						dsa.X = ByteCopier.DecodeBase64(child.BuildVersionText());
					}
				}
				RegexSearcher.AddItem<object, ArrayList>(keys, new DsaParametersKey(dsa, password), 'ȟ', 586);
			}
			else
			{
				// Only unrecognised nodes are descended into, so keys nested inside a recognised
				// node are never seen.
				for (int i = 0; i < node.GetDepth(); i++)
				{
					ParseXmlKeys(node.GetNodeAt(i), password, entries, keys);
				}
			}
		}

		/// <summary>
		/// Builds a key pair from one CipherFour match. Group 3 is the cipher name, group 6 the
		/// public part and group 8 the private part. Only the private part is decrypted, using
		/// source and the cipher. The type string read from the public part selects the RSA or DSA
		/// builder, and any other type throws 271.
		/// </summary>
		private static SessionBase LoadPemKeyPair(MatchCursor match, string source, string password)
		{
			string cipher = match.GetGroupValue(3);
			string publicPart = match.GetGroupValue(6);
			string privatePart = match.GetGroupValue(8);
			BlobHeaderReader privateKey = new BlobHeaderReader(AsymmetricKeyExporter.DecryptWithPassword(AsymmetricKeyExporter.NormalizeBytes(ByteCopier.StringToBytes(privatePart)), source, cipher));
			BlobHeaderReader publicKey = new BlobHeaderReader(AsymmetricKeyExporter.NormalizeBytes(ByteCopier.StringToBytes(publicPart)));
			string keyType;
			try
			{
				// A public part whose type cannot be read is reported as 271, with the original
				// exception kept as the cause.
				keyType = publicKey.ReadType();
			}
			catch (CodedException ex)
			{
				throw new CodedException(ex, 271, ErrorFormatter.Decode(null, 915544571, 1));
			}
			if (ByteCopier.EqualsIgnoreCase(keyType, LoginInfo.DecodeString(1162233649, 3, 'W')))
			{
				return new RsaKeyPairBuilder(publicKey, privateKey, password);
			}
			if (ByteCopier.EqualsIgnoreCase(keyType, ErrorFormatter.Decode(source, 915544428, 4)))
			{
				return new DsaKeyPairBuilder(publicKey, privateKey, password);
			}
			throw new CodedException(271, NativeStrings.DecodeString(2, 818732220, typeof(LoginInfo)));
		}

		/// <summary>
		/// Converts the text body to bytes and delegates to the byte overload, so both inputs take
		/// the same path.
		/// </summary>
		private static SessionBase LoadKey(string body, string source, string headers, string keyClass, string keyType, string password)
		{
			return LoadKey(ByteCopier.StringToBytes(body), source, headers, keyClass, keyType, password);
		}

		/// <summary>
		/// Turns one key body into a key object. Optional header lines can supply a cipher and IV.
		/// keyType picks a blob format, a private-key form (encrypted by header or wrapped) or a
		/// public-key form. Any path that produces no object ends with 271.
		/// </summary>
		private static SessionBase LoadKey(byte[] key, string source, string headers, string keyClass, string keyType, string password)
		{
			byte[] iv = null;
			string cipher = null;
			// isPrivate is true only when keyClass is non-null and matches this label
			// case-insensitively; it is consulted only after the two blob key types.
			bool isPrivate = keyClass != null && ByteCopier.EqualsIgnoreCase(keyClass, LoginInfo.DecodeString(1162233702, 5, '\u0092'));
			SessionBase result = null;
			if (headers != null && TextFileWriter.MeasureLength<string>(headers, 700, 737) > 0)
			{
				// Each CipherTwo match is one header, with group 1 as its name and group 2 as its
				// value. Empty values are skipped, and a later matching header overwrites cipher
				// and iv.
				MatchCursor match = AsymmetricKeyExporter.CipherTwo.Search(headers);
				if (match.IsMatched())
				{
					do
					{
						string name = match.GetGroupValue(1);
						string value = match.GetGroupValue(2);
						if (value != null && TextFileWriter.MeasureLength<string>(value, 602, 519) > 0)
						{
							value = XteaDecryptor2.TrimText<string>(value, 'd', 18);
							if (ByteCopier.EqualsIgnoreCase(name, CertificateSaveDialog.Decode(31, 1902178812, 1)))
							{
								// The value is split on the separator and parts[1] is read
								// unconditionally, so the header value must contain the separator.
								// The first part is the cipher name and the second is hex for the
								// IV.
								string[] parts = (string[])ByteCopier.Split(value, ErrorFormatter.Decode(null, 915543952, 2), true);
								cipher = parts[0];
								iv = ByteCopier.FromHex(8, ByteCopier.StringToBytes(parts[1]));
							}
						}
					}
					while (match.MoveNext());
				}
			}
			// Normalised only after the headers are read, so every branch below sees normalised
			// bytes.
			key = AsymmetricKeyExporter.NormalizeBytes(key);
			// For this blob type, the first ReadMagic must return 1064303083 or the load fails
			// with 271 naming keyType. The second ReadMagic only advances the reader before the
			// kind, cipher and body are read.
			if (ByteCopier.EqualsIgnoreCase(keyType, CertificateTransform.DecodeString(699239283, null, 15, 6)))
			{
				BlobHeaderReader reader = new BlobHeaderReader(key);
				if (reader.ReadMagic() != 1064303083)
				{
					throw new CodedException(271, XteaEncryptor3.JoinStrings<string, string, string>(StringTables.DecodeString(9L, 1978554139, 8, 4), keyType, TripleDesTransform.DecodeString(null, 424076064, 2, typeof(WorkerTask)), 'γ', 1005));
				}
				reader.ReadMagic();
				string keyKind = reader.ReadType();
				cipher = reader.ReadType();
				key = reader.ReadBody();
				// Decrypts with the cipher taken from the blob, no IV and the flag true. The kind
				// string is normalised before it is compared, and a kind matching neither label
				// leaves result null.
				key = AsymmetricKeyExporter.DecryptWithKey(key, source, cipher, null, true);
				keyKind = CipherConfigurator.Normalize<string>(keyKind, 233, 231);
				if (CipherConfigurator.Matches<string, string>(keyKind, StringTables.DecodeString(9L, 1978554074, 8, 8), 1011, 'Ϲ'))
				{
					result = new FileKeyReader(key, password);
				}
				else if (CipherConfigurator.Matches<string, string>(keyKind, ErrorFormatter.Decode(keyType, 915544442, 8), 999, 'ϭ'))
				{
					result = new SyncHelper(key, password);
				}
			}
			else if (ByteCopier.EqualsIgnoreCase(keyType, LoginInfo.DecodeString(1162233600, 0, '\u0090')))
			{
				// This blob type starts with a type string. If it cannot be read, 271 wraps the
				// original error, and an unknown kind throws 271 directly.
				BlobHeaderReader reader = new BlobHeaderReader(key);
				string keyKind;
				try
				{
					keyKind = reader.ReadType();
				}
				catch (CodedException ex)
				{
					throw new CodedException(ex, 271, ErrorFormatter.Decode(null, 915544572, 6));
				}
				if (ByteCopier.EqualsIgnoreCase(keyKind, LoginInfo.DecodeString(1162233655, 5, '\f')))
				{
					result = new KeyHasher(reader, password);
				}
				else if (ByteCopier.EqualsIgnoreCase(keyKind, ErrorFormatter.Decode(null, 915544429, 5)))
				{
					result = new BlobKeyLoader(reader, password);
				}
				else
				{
					throw new CodedException(271, NativeStrings.DecodeString(1, 818732223, typeof(HeaderLayout)));
				}
			}
			else if (isPrivate)
			{
				// The wrapped form is chosen only when no header supplied a cipher or IV and
				// keyType is one of two labels. The third label decides whether LoadPkcs8Key
				// decrypts. decode is false because key was already normalised above.
				bool isPkcs8 = cipher == null && iv == null
					&& (ByteCopier.EqualsIgnoreCase(keyType, CertificateTransform.DecodeString(699239188, null, 29, 8))
						|| ByteCopier.EqualsIgnoreCase(keyType, LoginInfo.DecodeString(1162233707, 8, '\u0001')));
				if (isPkcs8)
				{
					result = LoadPkcs8Key(key, false, ByteCopier.EqualsIgnoreCase(keyType, CertificateTransform.DecodeString(699239197, null, 4, 1)), source, password);
				}
				else
				{
					// Otherwise the header's cipher and IV, which may both be null, decrypt the
					// key. Only two keyType labels then produce a loader.
					key = AsymmetricKeyExporter.DecryptWithKey(key, source, cipher, iv, false);
					if (ByteCopier.EqualsIgnoreCase(keyType, LoginInfo.DecodeString(1162233646, 6, 'ò')))
					{
						result = new RsaKeyLoader(key, password);
					}
					else if (ByteCopier.EqualsIgnoreCase(keyType, NativeStrings.DecodeString(1, 818732151, typeof(nsoftware.ZenviRio.Utils.ParentProcessUtilities))))
					{
						result = new DsaKeyLoader(key, password);
					}
				}
			}
			else if (ByteCopier.EqualsIgnoreCase(keyType, LoginInfo.DecodeString(1162234077, 7, '\n')))
			{
				// The next three branches handle public-key types, which need no decryption. The
				// last one sniffs the algorithm from the key data itself.
				result = new KeyStringComparer(key, password);
			}
			else if (ByteCopier.EqualsIgnoreCase(keyType, NativeStrings.DecodeString(1, 818732133, typeof(CertificateParser))))
			{
				result = new DsaPublicKeyLoader(key, password);
			}
			else if (ByteCopier.EqualsIgnoreCase(keyType, StringTables.DecodeString(9L, 1978554290, 12, 8)))
			{
				result = LoadPublicKey(key, password);
			}
			// Catches every branch that recognised the type but built nothing, such as an
			// unmatched blob kind.
			if (result == null)
			{
				throw new CodedException(271, CertificateSaveDialog.Decode(7, 1902178713, 1));
			}
			return result;
		}

		/// <summary>
		/// Reads a wrapped private key, optionally encrypted, and returns an RSA or DSA loader
		/// chosen by the algorithm identifier inside it. A CodedException passes through unchanged.
		/// Any other exception, for example an InvalidCastException from the byte[] casts on
		/// malformed data, becomes 271 with its formatted message appended.
		/// </summary>
		private static SessionBase LoadPkcs8Key(byte[] key, bool decode, bool encrypted, string source, string password)
		{
			SessionBase result;
			try
			{
				if (decode)
				{
					key = AsymmetricKeyExporter.NormalizeBytes(key);
				}
				if (encrypted)
				{
					// The encrypted wrapper is read by sub-reader paths. [0][0] gives the scheme,
					// [0][0][1][0] gives the derivation name, its [1] child gives the salt and
					// iteration count, and [0][0][1][1] gives the cipher name and IV. key becomes
					// ReadBytes(1) of the first sub-reader.
					ByteCursor reader = new ByteCursor(key);
					key = reader.SubReader(0).ReadBytes(1);
					string algorithm = reader.SubReader(0).SubReader(0).ReadString();
					string derivation = reader.SubReader(0).SubReader(0).SubReader(1).SubReader(0).ReadString();
					ByteCursor derivationParameters = reader.SubReader(0).SubReader(0).SubReader(1).SubReader(0).SubReader(1);
					byte[] salt = (byte[])derivationParameters.ReadContent();
					int iterations = derivationParameters.ReadLength();
					ByteCursor cipherParameters = reader.SubReader(0).SubReader(0).SubReader(1).SubReader(1);
					string cipher = cipherParameters.ReadString();
					byte[] iv = (byte[])cipherParameters.ReadContent();
					// Exactly one derivation/scheme pair and one cipher are accepted; any other
					// combination throws 271 before decryption.
					if (!(nsoftware.core.AboutBox.AreEqual<string, string>(derivation, ErrorFormatter.Decode(password, 915544320, 7), ';', 49)
						&& nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, TripleDesTransform.DecodeString(null, 424076155, 1, typeof(CertificateParser)), 'a', 107)))
					{
						throw new CodedException(271, ErrorText.Decode(null, 6, 'L', 1841366056));
					}
					if (!nsoftware.core.AboutBox.AreEqual<string, string>(cipher, TripleDesTransform.DecodeString(null, 424077167, 5, typeof(ParserFactory)), '6', 60))
					{
						throw new CodedException(271, TripleDesTransform.DecodeString(null, 424076128, 2, typeof(CertificateParser)));
					}
					// Decrypts with the password source, salt, iteration count and IV taken from
					// the wrapper. The result replaces key, so the reader below sees plaintext.
					key = AsymmetricKeyExporter.DecryptAesCore(key, source, EnumHelper.Decode(source, 1536492462, null, 1), salt, false, CertificateSaveDialog.Decode(10, 1902181495, 8), iterations, iv);
				}
				ByteCursor privateKey = new ByteCursor(key);
				privateKey.TrimBuffer();
				// After TrimBuffer, the algorithm identifier is read from sub-reader 1. One label
				// gives RsaKeyLoader, another gives DsaKeyLoader, and anything else throws 271
				// naming the identifier.
				string keyAlgorithm = privateKey.SubReader(1).ReadString();
				if (nsoftware.core.AboutBox.AreEqual<string, string>(keyAlgorithm, ErrorFormatter.Decode(null, 915542730, 2), 'ƣ', 425))
				{
					result = new RsaKeyLoader(key, password);
				}
				else if (nsoftware.core.AboutBox.AreEqual<string, string>(keyAlgorithm, StringDecoder.DecryptString(password, 5, 1527739636), 'Ȅ', 526))
				{
					result = new DsaKeyLoader(key, password);
				}
				else
				{
					throw new CodedException(271, CipherEncryptor2.ConcatStrings<string, string>(StringDecoder.DecryptString(null, 5, 1527742304), keyAlgorithm, 'i', '-'));
				}
			}
			catch (CodedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CodedException(271, StringTables.DecodeString(12L, 1978554020, 0, 3) + CodedException.FormatMessage(ex));
			}
			return result;
		}

		/// <summary>
		/// Reads the algorithm identifier from sub-reader 0 of the trimmed key. One label gives
		/// KeyStringComparer and a second gives DsaPublicKeyLoader. Unknown identifiers and
		/// unexpected exceptions both end as 271.
		/// </summary>
		private static SessionBase LoadPublicKey(byte[] key, string password)
		{
			SessionBase result;
			try
			{
				ByteCursor reader = new ByteCursor(key);
				reader.TrimBuffer();
				string algorithm = reader.SubReader(0).ReadString();
				if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, ErrorFormatter.Decode(password, 915542729, 1), 'ƾ', 436))
				{
					result = new KeyStringComparer(key, password);
				}
				else if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, StringDecoder.DecryptString(password, 6, 1527739639), 'ă', 265))
				{
					result = new DsaPublicKeyLoader(key, password);
				}
				else
				{
					throw new CodedException(271, CipherEncryptor2.ConcatStrings<string, string>(StringDecoder.DecryptString(null, 7, 1527742306), algorithm, 'Ǧ', 'Ƣ'));
				}
			}
			catch (CodedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new CodedException(271, string.Concat(TripleDesTransform.DecodeString(null, 424076244, 0, typeof(Helpers.DataBlock64)), CodedException.FormatMessage(ex)));
			}
			return result;
		}

		/// <summary>
		/// Searches by subject and the GetPublicKey string. The name is a fixed string and there is
		/// no thumbprint.
		/// </summary>
		public virtual SettingsStore WriteText(string subject, string publicKey)
		{
			return BuildOutput(subject, publicKey, CertificateSaveDialog.Decode(15, 1902181551, 2), (byte[])null);
		}

		/// <summary>
		/// Searches by name and thumbprint, with fixed strings for subject and public key.
		/// </summary>
		public virtual SettingsStore Write(string name, byte[] thumbprint)
		{
			return BuildOutput(CertificateSaveDialog.Decode(11, 1902181544, 5), CertificateSaveDialog.Decode(24, 1902181541, 8), name, thumbprint);
		}

		/// <summary>
		/// Picks an entry and builds a SettingsStore from it, or from RawData and Certificate. When
		/// both subject and publicKey are non-empty, only an exact match on both counts. Otherwise
		/// a special name takes the first entry, then an exact case-insensitive issuer match stops
		/// the scan. A normalised substring match is kept only if nothing was found yet, and a
		/// thumbprint match overrides and continues. Example: entry 1 matches by substring and
		/// entry 3 by thumbprint, so entry 3 wins.
		/// </summary>
		protected internal virtual SettingsStore BuildOutput(string subject, string publicKey, string name, byte[] thumbprint)
		{
			SessionState found = null;
			for (int i = 0; i < Entries.ElementCount(); i++)
			{
				SessionState entry = (SessionState)Entries.ReadAt(i);
				if (TextFileWriter.MeasureLength<string>(subject, 111, 50) > 0 && TextFileWriter.MeasureLength<string>(publicKey, 708, 665) > 0)
				{
					// Compares the subject string and the hex string from GetPublicKey, each
					// passed through ConvertToString first.
					if (nsoftware.core.AboutBox.AreEqual<string, string>(GetSubject(entry.chain), subject, '_', 85)
						&& nsoftware.core.AboutBox.AreEqual<string, string>(BodyWriter.ConvertToString<string>(GetPublicKey(entry.chain), 933, 930), BodyWriter.ConvertToString<string>(publicKey, 24, 31), 'Ȃ', 520))
					{
						found = entry;
						break;
					}
					continue;
				}
				string entryName = GetIssuerName(entry.chain);
				if (nsoftware.core.AboutBox.AreEqual<string, string>(name, ErrorText.Decode(null, 8, '+', 1841368672), 'ʉ', 643))
				{
					found = entry;
					break;
				}
				if (ByteCopier.EqualsIgnoreCase(entryName, name))
				{
					found = entry;
					break;
				}
				if (found == null && CbcCipher.IndexOfString<string, string>(CipherConfigurator.Normalize<string>(entryName, 585, 583), CipherConfigurator.Normalize<string>(name, 655, 641), 220, 213) > -1)
				{
					found = entry;
				}
				if (ByteCopier.BytesEqual(thumbprint, GetNodeBytes(entry.chain)))
				{
					found = entry;
				}
			}
			SettingsStore settings = new SettingsStore();
			// With raw key bytes present, the result describes those bytes and Certificate, and
			// any entry found above is ignored. Only states 1 and 2 set a token.
			if (RawData != null && RawData.Length > 0)
			{
				settings.SetKey(RawData);
				if (Certificate.GetState() == 1)
				{
					settings.SetToken(EnumHelper.Decode(null, 1536492564, null, 6));
				}
				else if (Certificate.GetState() == 2)
				{
					settings.SetToken(LoginInfo.DecodeString(1162232990, 3, '\u0082'));
				}
				byte[] keyData;
				// If RawData is itself a CipherOne block its payload is unpacked; otherwise it is
				// normalised. Three hash strings with different algorithm labels are then computed
				// over the same bytes.
				MatchCursor match = AsymmetricKeyExporter.CipherOne.Search(ByteCopier.BytesToText(RawData));
				if (match.IsMatched())
				{
					keyData = AsymmetricKeyExporter.UnpackPayload(RawData);
				}
				else
				{
					keyData = AsymmetricKeyExporter.NormalizeBytes(RawData);
				}
				settings.SetAlias(AsymmetricKeyExporter.ComputeHashString(LoginInfo.DecodeString(1162232204, 4, '\u0004'), keyData));
				settings.SetNotes(AsymmetricKeyExporter.ComputeHashString(NativeStrings.DecodeString(7, 818730309, typeof(nsoftware.ZenviRio.QBConnectorServer)), keyData));
				settings.SetSecret(AsymmetricKeyExporter.ComputeHashString(EnumHelper.Decode(null, 1536493317, null, 6), keyData));
				if (Certificate != null)
				{
					settings.SetPort(Certificate.GetCode());
				}
			}
			else if (found != null)
			{
				// With a matched entry, every certificate field is copied into settings.
				// Identifier is updated as a side effect.
				Identifier = GetIssuerName(found.chain);
				byte[] certificateBytes = GetNodeBytes(found.chain);
				settings.SetKey(certificateBytes);
				settings.SetPassword(GetValidFrom(found.chain));
				settings.SetUserName(GetValidTo(found.chain));
				settings.SetState(GetExtensions(found.chain));
				settings.SetPasswordValue(GetSubject(found.chain));
				settings.SetHost(found.sessionId);
				settings.SetToken(GetSignatureAlgorithm(found.chain));
				settings.SetPort(GetKeySize(found.chain));
				settings.SetDomain(GetPublicKey(found.chain));
				settings.SetCacheRoot(GetSignature(found.chain));
				settings.SetNickname(Identifier);
				settings.SetAlias(AsymmetricKeyExporter.ComputeHashString(LoginInfo.DecodeString(1162232203, 3, 'N'), certificateBytes));
				settings.SetNotes(AsymmetricKeyExporter.ComputeHashString(NativeStrings.DecodeString(2, 818730304, typeof(XteaAlgorithm)), certificateBytes));
				settings.SetSecret(AsymmetricKeyExporter.ComputeHashString(EnumHelper.Decode(null, 1536493312, null, 3), certificateBytes));
				settings.SetCachePath(GetPublicKeyAlgorithm(found.chain));
				settings.SetTag(found.sessionName);
				settings.SetEnabled(found.isOpen);
			}
			else if (Certificate == null)
			{
				throw new CodedException(272, EnumHelper.Decode(name, 1536492656, null, 8));
			}
			EncodedValue = settings.GetKey();
			return settings;
		}

		/// <summary>
		/// Not supported here; it always throws 702.
		/// </summary>
		public virtual void Close(string name)
		{
			throw new CodedException(702, ErrorFormatter.Decode(null, 915543555, 0));
		}

		/// <summary>
		/// The thumbprint checks in BuildOutput, Wrap and Hash compare against this full byte
		/// sequence, not a digest of it.
		/// </summary>
		protected internal byte[] GetNodeBytes(StreamParser2 certificate)
		{
			return (byte[])ByteCopier.CopyBytes(certificate.GetBytes());
		}

		/// <summary>
		/// ParseTimestamp receives the tag level and text of NotBefore, and the result is formatted
		/// with a fixed pattern. GetValidTo does the same for NotAfter.
		/// </summary>
		protected internal string GetValidFrom(StreamParser2 certificate)
		{
			DateTime date = AsymmetricKeyExporter.ParseTimestamp(certificate.Handler.Content.Validity.NotBefore.Level, certificate.Handler.Content.Validity.NotBefore.Text);
			return DateTimeValue.FormatDate(date, ErrorText.Decode(null, 0, 'ò', 1841368728));
		}

		protected internal string GetValidTo(StreamParser2 certificate)
		{
			DateTime date = AsymmetricKeyExporter.ParseTimestamp(certificate.Handler.Content.Validity.NotAfter.Level, certificate.Handler.Content.Validity.NotAfter.Text);
			return DateTimeValue.FormatDate(date, ErrorText.Decode(null, 7, '\u0018', 1841368735));
		}

		/// <summary>
		/// Returns an empty list when the extensions block is not Ready. Otherwise it parses the
		/// payload and wraps each child as a MemoryBlock.
		/// </summary>
		protected internal TrackedArrayList GetExtensions(StreamParser2 certificate)
		{
			TrackedArrayList result = new TrackedArrayList();
			if (certificate.Handler.Content.Extensions.Ready)
			{
				PacketFactory extensions = new PacketFactory();
				extensions.Process(certificate.Handler.Content.Extensions.Payload);
				for (int i = 0; i < extensions.ValidateState(); i++)
				{
					DataPacker extension = (DataPacker)extensions.GetChildAt(i);
					// The third argument is true only when Secondary is ready and its first
					// payload byte is non-zero. An extension with no Secondary therefore gets
					// false.
					RegexSearcher.AddItem<object, ArrayList>(result, new MemoryBlock(extension.Primary.Value, extension.Tertiary.Payload, extension.Secondary.GetReady() && extension.Secondary.Payload[0] != 0), '\u009C', 201);
				}
			}
			return result;
		}

		/// <summary>
		/// Joins every attribute of every subject name set into one string. The separator goes
		/// before a pair only once result already has length.
		/// </summary>
		protected internal string GetSubject(StreamParser2 certificate)
		{
			TrackedArrayList names = (TrackedArrayList)certificate.Handler.Content.Subject.Names.Items;
			string result = CertificateSaveDialog.Decode(15, 1902181548, 1);
			for (int i = 0; i < names.ElementCount(); i++)
			{
				TrackedArrayList attributes = (TrackedArrayList)((ReadOnlyWriter)names.ReadAt(i)).Items;
				for (int j = 0; j < attributes.ElementCount(); j++)
				{
					RequestHandler attribute = (RequestHandler)attributes.ReadAt(j);
					string type = ((TextPacket)attribute.Setters).Value;
					string value;
					// Level 30 payloads are decoded with the named text encoding passed to
					// DecodeText; all other levels go through BytesToString.
					if (attribute.Pipeline.Level == 30)
					{
						value = ByteCopier.DecodeText(attribute.Pipeline.Payload, NativeStrings.DecodeString(3, 818729819, typeof(CertificateParser)));
					}
					else
					{
						value = ByteCopier.BytesToString(attribute.Pipeline.Payload);
					}
					// Values containing the separator are wrapped between two strings, so they
					// cannot be confused with pair boundaries.
					if (CbcCipher.IndexOfString<string, string>(value, ErrorFormatter.Decode(null, 915543952, 2), 120, 113) >= 0)
					{
						value = XteaEncryptor3.JoinStrings<string, string, string>(ErrorText.Decode(null, 7, 'ª', 1841366137), value, ErrorText.Decode(null, 1, 'á', 1841366143), 'ˀ', 670);
					}
					// A type with a LookupString entry is shown by that entry; unknown types are
					// kept as they are.
					if (AsymmetricKeyExporter.LookupString(type) != null)
					{
						type = AsymmetricKeyExporter.LookupString(type);
					}
					string separator = TextFileWriter.MeasureLength<string>(result, 521, 596) > 0 ? ErrorFormatter.Decode(null, 915543726, 2) : CertificateSaveDialog.Decode(2, 1902181551, 2);
					result = TextJoiner.Concat(new string[] { result, separator, type, NativeStrings.DecodeString(4, 818730318, typeof(Hash224Algorithm)), value }, 'Ă', 292);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the public key info bytes as a string. The bytes are encoded one of two ways
		/// when the algorithm matches one of two labels, and left unencoded otherwise.
		/// </summary>
		protected internal static string GetIssuer(StreamParser2 certificate)
		{
			byte[] data = certificate.Handler.Content.PublicKeyInfo.GetBytes();
			string algorithm = certificate.Handler.Content.PublicKeyInfo.AlgorithmId.Algorithm.Value;
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, ErrorFormatter.Decode(null, 915542730, 2), 'ʞ', 660))
			{
				data = ByteCopier.Encode(data, NativeStrings.DecodeString(7, 818732109, typeof(ResourceStream)));
			}
			else if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, StringDecoder.DecryptString(null, 7, 1527739638), 'Ŀ', 309))
			{
				data = ByteCopier.Encode(data, TripleDesTransform.DecodeString(null, 424076278, 2, typeof(GridSerializer)));
			}
			return ByteCopier.BytesToString(data);
		}

		/// <summary>
		/// Maps the public key algorithm identifier, not the signature field, to one of two labels,
		/// with a third string for anything else.
		/// </summary>
		protected internal string GetSignatureAlgorithm(StreamParser2 certificate)
		{
			string algorithm = certificate.Handler.Content.PublicKeyInfo.AlgorithmId.Algorithm.Value;
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, ErrorFormatter.Decode(null, 915542734, 6), 'ɚ', 592))
			{
				return EnumHelper.Decode(null, 1536492563, null, 1);
			}
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, StringDecoder.DecryptString(null, 1, 1527739632), 'ù', 243))
			{
				return LoginInfo.DecodeString(1162232986, 7, '[');
			}
			return CertificateSaveDialog.Decode(23, 1902181545, 4);
		}

		/// <summary>
		/// Measures the first component for EncoderStage keys and the payload for ValueConverter
		/// keys; any other key type gives 0.
		/// </summary>
		protected internal int GetKeySize(StreamParser2 certificate)
		{
			object key = certificate.Handler.Content.PublicKeyInfo.KeyData;
			if (key is EncoderStage)
			{
				return RoundKeyBits(((EncoderStage)key).first.Payload);
			}
			if (key is ValueConverter)
			{
				return RoundKeyBits(((ValueConverter)key).Payload);
			}
			return 0;
		}

		/// <summary>
		/// Rounds the bit length up to a multiple of 8. For example, 2047 bits gives (2047+7)/8*8 =
		/// 2048, and 2049 gives 2056.
		/// </summary>
		private int RoundKeyBits(byte[] modulus)
		{
			int bits = new BigNumber(modulus).BitLength();
			return (bits + 7) / 8 * 8;
		}

		/// <summary>
		/// Hex string of the serial number, padded until the loop reaches twice the byte count. The
		/// number of prefixes added is 2×length minus the initial hex length, so a 3-byte serial
		/// giving "abc" gets three prefixes.
		/// </summary>
		protected internal string GetPublicKey(StreamParser2 certificate)
		{
			byte[] serial = certificate.Handler.Content.SerialNumber.Payload;
			string hex = BodyWriter.ConvertToString<string>(new BigNumber(1, serial).ToRadixString(16), 871, 864);
			for (int i = TextFileWriter.MeasureLength<string>(hex, 441, 484); i < serial.Length * 2; i++)
			{
				hex = CipherEncryptor2.ConcatStrings<string, string>(CertificateSaveDialog.Decode(5, 1902180683, 0), hex, '4', 'p');
			}
			return hex;
		}

		/// <summary>
		/// Maps the certificate's signature algorithm identifier to one of four labels. Unknown
		/// identifiers are passed to ResolveValue.
		/// </summary>
		protected internal string GetSignature(StreamParser2 certificate)
		{
			string algorithm = certificate.Handler.SignatureAlgorithm.Algorithm.Value;
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, StringDecoder.DecryptString(null, 6, 1527739159), 'ά', 934))
			{
				return EnumHelper.Decode(null, 1536491900, null, 6);
			}
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, ErrorFormatter.Decode(null, 915542586, 2), 'ĳ', 313))
			{
				return CertificateSaveDialog.Decode(1, 1902180803, 2);
			}
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, CertificateSaveDialog.Decode(6, 1902180435, 1), '\u0093', 153))
			{
				return CertificateTransform.DecodeString(699238232, null, 22, 5);
			}
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, LoginInfo.DecodeString(1162232366, 5, '\u0086'), 'ϥ', 1007))
			{
				return StringDecoder.DecryptString(null, 5, 1527739787);
			}
			return AsymmetricKeyExporter.ResolveValue(algorithm);
		}

		/// <summary>
		/// Built the same way as GetSubject but from the Issuer names. Its output is the sessionId
		/// stored with each entry and the key for every name search.
		/// </summary>
		protected internal static string GetIssuerName(StreamParser2 certificate)
		{
			TrackedArrayList names = (TrackedArrayList)certificate.Handler.Content.Issuer.Names.Items;
			string result = CertificateSaveDialog.Decode(9, 1902181549, 0);
			for (int i = 0; i < names.ElementCount(); i++)
			{
				TrackedArrayList attributes = (TrackedArrayList)((ReadOnlyWriter)names.ReadAt(i)).Items;
				for (int j = 0; j < attributes.ElementCount(); j++)
				{
					RequestHandler attribute = (RequestHandler)attributes.ReadAt(j);
					string type = ((TextPacket)attribute.Setters).Value;
					string value;
					if (attribute.Pipeline.Level == 30)
					{
						value = ByteCopier.DecodeText(attribute.Pipeline.Payload, NativeStrings.DecodeString(6, 818729822, typeof(ListViewOps)));
					}
					else
					{
						value = ByteCopier.BytesToString(attribute.Pipeline.Payload);
					}
					if (CbcCipher.IndexOfString<string, string>(value, ErrorFormatter.Decode(null, 915543957, 7), 562, 571) >= 0)
					{
						value = XteaEncryptor3.JoinStrings<string, string, string>(ErrorText.Decode(null, 5, '/', 1841366139), value, ErrorText.Decode(null, 2, 'ò', 1841366140), '̦', 888);
					}
					if (AsymmetricKeyExporter.LookupString(type) != null)
					{
						type = AsymmetricKeyExporter.LookupString(type);
					}
					string separator = TextFileWriter.MeasureLength<string>(result, 971, 918) > 0 ? ErrorFormatter.Decode(null, 915543723, 7) : CertificateSaveDialog.Decode(14, 1902181546, 7);
					result = TextJoiner.Concat(new string[] { result, separator, type, NativeStrings.DecodeString(6, 818730316, typeof(CertificateParser)), value }, 'ə', 639);
				}
			}
			return result;
		}

		/// <summary>
		/// Maps header version numbers 0, 1 and 2 to three strings, and any other number to a
		/// fourth.
		/// </summary>
		protected internal string GetPublicKeyAlgorithm(StreamParser2 certificate)
		{
			switch (((VersionNode)certificate.Handler.Content.Header.Value).Number)
			{
			case 0:
				return EnumHelper.Decode(null, 1536492646, null, 5);
			case 1:
				return NativeStrings.DecodeString(5, 818730585, typeof(EncoderStage));
			case 2:
				return CertificateSaveDialog.Decode(19, 1902180623, 1);
			default:
				return CertificateSaveDialog.Decode(3, 1902181549, 0);
			}
		}

		/// <summary>
		/// name and format are ignored. An explicit cast is used, so a request part that is not a
		/// Handle throws InvalidCastException.
		/// </summary>
		public virtual Handle Find(string name, string format)
		{
			if (Certificate == null)
			{
				return null;
			}
			return (Handle)Certificate.GetRequest();
		}

		/// <summary>
		/// A loaded key always takes priority over certificates. The scan never breaks: a special
		/// name or an exact issuer match overrides earlier picks, a substring match is used only if
		/// nothing was found yet, and a thumbprint match overrides all. So the last qualifying
		/// entry wins.
		/// </summary>
		public virtual IEntryInfo Wrap(string name, byte[] thumbprint)
		{
			if (Certificate != null)
			{
				return (IEntryInfo)Certificate.GetResponse();
			}
			SessionState found = null;
			for (int i = 0; i < Entries.ElementCount(); i++)
			{
				SessionState entry = (SessionState)Entries.ReadAt(i);
				if (nsoftware.core.AboutBox.AreEqual<string, string>(name, ErrorText.Decode(null, 5, 'Ð', 1841368685), '`', 106))
				{
					found = entry;
				}
				else if (nsoftware.core.AboutBox.AreEqual<string, string>(GetIssuerName(entry.chain), name, 'ó', 249))
				{
					found = entry;
				}
				else if (found == null && CbcCipher.IndexOfString<string, string>(GetIssuerName(entry.chain), name, 128, 137) > -1)
				{
					found = entry;
				}
				if (ByteCopier.BytesEqual(thumbprint, GetNodeBytes(entry.chain)))
				{
					found = entry;
				}
			}
			if (found == null)
			{
				return null;
			}
			return ReadKeyEntry(found.chain);
		}

		/// <summary>
		/// Rebuilds a public key object from a certificate. EncoderStage data becomes a
		/// modulus/exponent pair. ValueConverter data becomes y plus p, q and g parsed from the
		/// algorithm parameters. Each goes through a loader looked up by name. Failures become 280
		/// without the inner exception, and other key types throw 280.
		/// </summary>
		protected internal IEntryInfo ReadKeyEntry(StreamParser2 certificate)
		{
			if (certificate == null)
			{
				return null;
			}
			IByteSource key = null;
			object keyData = certificate.Handler.Content.PublicKeyInfo.KeyData;
			if (keyData is EncoderStage)
			{
				try
				{
					LoaderBase loader = (LoaderBase)LoaderBase.Load(NativeStrings.DecodeString(8, 818730678, typeof(HandleChecker)));
					BigNumber modulus = new BigNumber(1, ((EncoderStage)keyData).first.Payload);
					BigNumber exponent = new BigNumber(1, ((EncoderStage)keyData).second.Payload);
					key = loader.ResolveToken(new ChainedPair(modulus, exponent));
				}
				catch (Exception)
				{
					throw new CodedException(280, ErrorFormatter.Decode(null, 915544797, 0));
				}
			}
			else if (keyData is ValueConverter)
			{
				try
				{
					TripleStage parameters = new TripleStage();
					parameters.Process(certificate.Handler.Content.PublicKeyInfo.AlgorithmId.Parameters.GetBytes());
					BigNumber y = new BigNumber(1, ((ValueConverter)keyData).Payload);
					BigNumber p = new BigNumber(1, parameters.FirstReader.Payload);
					BigNumber q = new BigNumber(1, parameters.SecondReader.Payload);
					BigNumber g = new BigNumber(1, parameters.ThirdReader.Payload);
					ParameterSet dsaKey = new ParameterSet(y, p, q, g);
					LoaderBase loader = (LoaderBase)LoaderBase.Load(CertificateSaveDialog.Decode(8, 1902182065, 0));
					key = loader.ResolveToken(dsaKey as IRequestArgs);
				}
				catch (Exception)
				{
					throw new CodedException(280, ErrorFormatter.Decode(null, 915544789, 8));
				}
			}
			else
			{
				throw new CodedException(280, StringTables.DecodeString(12L, 1978553994, 1, 2));
			}
			// Converted with as, so a token that is not an IEntryInfo yields null rather than
			// throwing.
			return key as IEntryInfo;
		}

		/// <summary>
		/// Uses the same entry search as Wrap, except that a matched entry is preferred over
		/// Certificate here. The default algorithm string applies when neither exists, and the
		/// key's bytes are encoded according to the algorithm label.
		/// </summary>
		public virtual string Hash(string name, byte[] thumbprint)
		{
			SessionState found = null;
			for (int i = 0; i < Entries.ElementCount(); i++)
			{
				SessionState entry = (SessionState)Entries.ReadAt(i);
				if (nsoftware.core.AboutBox.AreEqual<string, string>(name, ErrorText.Decode(null, 5, 'Ø', 1841368685), '̜', 790))
				{
					found = entry;
				}
				else if (nsoftware.core.AboutBox.AreEqual<string, string>(GetIssuerName(entry.chain), name, '˽', 759))
				{
					found = entry;
				}
				else if (found == null && CbcCipher.IndexOfString<string, string>(GetIssuerName(entry.chain), name, 757, 764) > -1)
				{
					found = entry;
				}
				if (ByteCopier.BytesEqual(thumbprint, GetNodeBytes(entry.chain)))
				{
					found = entry;
				}
			}
			byte[] data = TextBufferBase.emptyBytes;
			IEntryInfo key = null;
			string algorithm = CertificateSaveDialog.Decode(1, 1902181549, 0);
			if (found != null && found.chain != null)
			{
				key = ReadKeyEntry(found.chain);
				algorithm = GetSignatureAlgorithm(found.chain);
			}
			else if (Certificate != null)
			{
				key = (IEntryInfo)Certificate.GetResponse();
				if (Certificate.GetState() == 1)
				{
					algorithm = EnumHelper.Decode(null, 1536492567, null, 5);
				}
				else if (Certificate.GetState() == 2)
				{
					algorithm = LoginInfo.DecodeString(1162232986, 7, 'z');
				}
			}
			// With no key the data stays empty, so the result is empty bytes run through the same
			// encoding step.
			if (key != null)
			{
				data = key.ToBytes();
			}
			if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, EnumHelper.Decode(name, 1536492570, null, 8), 'ĳ', 313))
			{
				data = ByteCopier.Encode(data, NativeStrings.DecodeString(6, 818732108, typeof(CertificateParser)));
			}
			else if (nsoftware.core.AboutBox.AreEqual<string, string>(algorithm, LoginInfo.DecodeString(1162232986, 7, 'A'), '\u0099', 147))
			{
				data = ByteCopier.Encode(data, TripleDesTransform.DecodeString(null, 424076279, 3, typeof(SettingsStore)));
			}
			return ByteCopier.BytesToString(data);
		}

		/// <summary>
		/// Returns the request part's bytes encoded according to GetCount. States other than 1 and
		/// 2 are returned unencoded. Any exception, including a failed conversion, yields null.
		/// </summary>
		public virtual string Combine(string name, string format)
		{
			try
			{
				if (Certificate == null)
				{
					return null;
				}
				IByteSource key = Certificate.GetRequest();
				byte[] data = TextBufferBase.emptyBytes;
				Handle handle = key as Handle;
				if (handle != null)
				{
					data = handle.ToBytes();
				}
				switch (GetCount())
				{
				case 1:
					data = ByteCopier.Encode(data, CertificateSaveDialog.Decode(2, 1902178698, 0));
					break;
				case 2:
					data = ByteCopier.Encode(data, EnumHelper.Decode(format, 1536491887, null, 7));
					break;
				}
				return ByteCopier.BytesToString(data);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Ignores name and reports whether a key with a request part is loaded; an exception reads
		/// as false.
		/// </summary>
		public virtual bool Exists(string name)
		{
			try
			{
				return Certificate != null && Certificate.GetRequest() != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the same string whatever name is passed.
		/// </summary>
		public virtual string ReadText(string name)
		{
			return CertificateSaveDialog.Decode(1, 1902181549, 0);
		}

		/// <summary>
		/// Returns the key's state when a key is loaded, which elsewhere selects between two
		/// algorithm families at 1 and 2. It returns 0 when nothing is loaded, and -1 when only
		/// certificates are.
		/// </summary>
		public virtual int GetCount()
		{
			if (Certificate != null)
			{
				return Certificate.GetState();
			}
			if (Entries.ElementCount() <= 0)
			{
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Picks the last entry whose sessionId equals name, or else the first entry, and returns
		/// it encoded followed by its issuers in order. It returns an empty array when Entries is
		/// empty.
		/// </summary>
		public virtual Session[] List(string name)
		{
			TrackedArrayList result = new TrackedArrayList();
			StreamParser2 certificate = null;
			for (int i = 0; i < Entries.ElementCount(); i++)
			{
				SessionState entry = (SessionState)Entries.ReadAt(i);
				if (nsoftware.core.AboutBox.AreEqual<string, string>(entry.sessionId, name, 'Ȼ', 561))
				{
					certificate = entry.chain;
				}
			}
			if (certificate == null && Entries.ElementCount() > 0)
			{
				certificate = ((SessionState)Entries.ReadAt(0)).chain;
			}
			if (certificate != null)
			{
				RegexSearcher.AddItem<object, ArrayList>(result, new Session(ByteCopier.Encode(GetNodeBytes(certificate), TripleDesTransform.DecodeString(null, 424075606, 1, typeof(NativeHandle)))), 'á', 180);
				AddChain(certificate, result);
			}
			return (Session[])result.ToArray(typeof(Session));
		}

		/// <summary>
		/// Follows issuers upward. A certificate whose issuer string equals its subject string ends
		/// the chain. Otherwise the first entry whose subject equals this certificate's issuer and
		/// whose key verifies its signature is appended, and the search recurses from it.
		/// </summary>
		private void AddChain(StreamParser2 certificate, TrackedArrayList chain)
		{
			string name = GetIssuerName(certificate);
			string issuer = GetSubject(certificate);
			if (nsoftware.core.AboutBox.AreEqual<string, string>(name, issuer, 'ϝ', 983))
			{
				return;
			}
			for (int i = 0; i < Entries.ElementCount(); i++)
			{
				SessionState entry = (SessionState)Entries.ReadAt(i);
				if (!nsoftware.core.AboutBox.AreEqual<string, string>(name, GetSubject(entry.chain), 'Ȗ', 540))
				{
					continue;
				}
				Session candidate = new Session(ByteCopier.Encode(GetNodeBytes(entry.chain), TripleDesTransform.DecodeString(null, 424075615, 8, typeof(ControlSizer))));
				try
				{
					// A CryptographicException during verification is swallowed so the next
					// candidate with the same subject can be tried.
					if (AsymmetricKeyExporter.VerifyWithKey(certificate.Handler, candidate))
					{
						RegexSearcher.AddItem<object, ArrayList>(chain, candidate, 'Ť', 305);
						AddChain(entry.chain, chain);
						return;
					}
				}
				catch (CryptographicException)
				{
				}
			}
		}

		/// <summary>
		/// Hands every entry to options.AddCertificate with its encoded bytes, issuer, subject and
		/// serial hex, always passing false.
		/// </summary>
		public virtual void Delete(ArchiveOptions options)
		{
			for (int i = 0; i < Entries.ElementCount(); i++)
			{
				StreamParser2 certificate = ((SessionState)Entries.ReadAt(i)).chain;
				options.AddCertificate(ByteCopier.Encode(GetNodeBytes(certificate), TripleDesTransform.DecodeString(null, 424075604, 3, typeof(TrackedArrayList))), GetIssuerName(certificate), GetSubject(certificate), GetPublicKey(certificate), false);
			}
		}

		/// <summary>
		/// This and the remaining archive operations are not supported by this class and always
		/// throw CodedException 702.
		/// </summary>
		public virtual void Import(string name, int flags, int mode, Session session, SettingsStore settings, TrackedArrayList items, string format, int size, string password)
		{
			throw new CodedException(702, NativeStrings.DecodeString(4, 818732095, typeof(Helpers)));
		}

		public virtual void Copy(string source, string target)
		{
			throw new CodedException(702, NativeStrings.DecodeString(3, 818732088, typeof(SyslogReceiver)));
		}

		public virtual void Store(string name, string value, string format, int flags)
		{
			throw new CodedException(702, NativeStrings.DecodeString(0, 818732091, typeof(ByteQuad)));
		}

		public virtual void Save(byte[] data, string name, string format, int flags)
		{
			throw new CodedException(702, NativeStrings.DecodeString(1, 818732090, typeof(nsoftware.ZenviRio.Utils)));
		}

		public virtual void Export(string name, int flags, int mode, Session session, SettingsStore settings, TrackedArrayList items, string format, int size, string password)
		{
			throw new CodedException(702, NativeStrings.DecodeString(3, 818732088, typeof(CertificateParser)));
		}

		public virtual string ReadChunk(byte[] buffer, long offset, int count, string format)
		{
			throw new CodedException(702, NativeStrings.DecodeString(8, 818732083, typeof(Hash384Algorithm)));
		}

		public virtual IntPtr GetHandle()
		{
			throw new CodedException(702, NativeStrings.DecodeString(2, 818732089, typeof(Sha256Managed)));
		}

		public virtual void Release(IntPtr handle)
		{
			throw new CodedException(702, NativeStrings.DecodeString(0, 818732091, typeof(ByteCopier)));
		}
	}
}
