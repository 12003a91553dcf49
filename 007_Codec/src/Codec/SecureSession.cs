/*
 * Loads a password-protected container of certificates and private keys from a byte array or from
 * a base64-encoded file, and answers lookups against it by alias. Rename stores the password,
 * source bytes and kind, then LoadContainer walks the outer structure and hands each bag list to
 * LoadBags. Certificate bags go into the inherited Items list, and key bags go into keyEntries
 * still encrypted. Key bags are decrypted only on demand by ResolvePath, GetCount and Open through
 * DecryptContent, and each of these overwrites keyAlgorithm with the algorithm of the key it just
 * decrypted. ConfigureTransfer writes a new envelope back to the same kind of target.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class SecureSession : CertificateGenerator
	{
		/// <summary>
		/// Holds the algorithm text of the most recently decrypted key. ResolvePath reads it right
		/// after ExportKeyData, so that call order has to stay.
		/// </summary>
		private string keyAlgorithm = Resources.GetString(1631142470, null, 2);

		/// <summary>
		/// Holds one TextResources per key bag, with the bag still encrypted in Owner. FindEntry
		/// searches it by PrimaryText.
		/// </summary>
		private RecordList keyEntries = new RecordList();

		static SecureSession()
		{
			Bootstrap.Initialize();
		}

		protected internal SecureSession()
		{
		}

		/// <summary>
		/// SubjectName, Buffer and Kind are set before any parsing, so they keep the new values
		/// even when loading returns early or throws. For kind 2, the bytes are a file path rather
		/// than container data.
		/// </summary>
		public override void Rename(int kind, byte[] data, string password)
		{
			SubjectName = password;
			Buffer = CodecHelper.CopyOrEmpty(data);
			Kind = kind;
			if (kind == 2)
			{
				FileReference file = new FileReference(CodecHelper.BytesToString(data));
				// If the file is missing, the method returns without error and nothing is loaded.
				if (!file.Exists())
				{
					return;
				}
				BufferWriter writer = new BufferWriter();
				// The file is read in 64 KiB chunks and appended to writer until ReadBuffer
				// returns 0.
				byte[] chunk = new byte[65536];
				int read = 0;
				try
				{
					Base64Decoder stream = new Base64Decoder(file);
					while ((read = stream.ReadBuffer(chunk)) > 0)
					{
						writer.Append(chunk, 0, read);
					}
					stream.Flush();
				}
				catch (Exception)
				{
					// Any failure while opening or decoding the file is reported as
					// ProtocolException 305, and the original exception is discarded.
					throw new ProtocolException(305, MessageFormatter.Format<string, string, string>(Config.GetString(1542654004, null, 8, typeof(nsoftware.core.INetcodeEvents)), file.GetName(), nsoftware.core.GenCertDlg.GetString(988553175, 16, 3), 239, '\u00FF'));
				}
				data = writer.ToArray();
			}
			else if (data.Length == 0)
			{
				// For inline data, an empty array loads nothing and raises no error.
				return;
			}
			try
			{
				LoadContainer(data);
			}
			catch (ProtocolException error)
			{
				// Parse errors from the container are rewrapped with the original as the inner
				// exception.
				throw new ProtocolException((Exception)error, Labels2.GetString(null, 806255482, 7, password));
			}
		}

		/// <summary>
		/// When the outer content is not a ChunkReader, items stays empty and nothing is loaded.
		/// Each item is either a plain chunk, parsed as bags directly, or a CertificateInfo whose
		/// payload must first be decrypted with its own algorithm and parameters. Items of any
		/// other type are skipped.
		/// </summary>
		private void LoadContainer(byte[] data)
		{
			BlockTransform container = new BlockTransform();
			container.Parse(data);
			ListSerializer items = new ListSerializer();
			if (container.Writer.Window.Content is ChunkReader)
			{
				items.Parse(((ChunkReader)container.Writer.Window.Content).Buffer);
			}
			for (int i = 0; i < items.GetChildCount(); i++)
			{
				PacketReader item = (PacketReader)items.GetChild(i);
				if (item.Window.Content is ChunkReader)
				{
					LoadBags(((ChunkReader)item.Window.Content).Buffer);
				}
				else if (item.Window.Content is CertificateInfo)
				{
					CertificateInfo info = (CertificateInfo)item.Window.Content;
					string algorithm = info.Header.Algorithm.Reader.Text;
					object parameters = ((DocumentLoader)info.Header.Algorithm).Writer;
					byte[] decrypted = DecryptContent(info.Header.Data.Buffer, algorithm, parameters as ChunkDecoder);
					LoadBags(decrypted);
				}
			}
		}

		/// <summary>
		/// Appends certificate bags to Items and key bags to keyEntries, reading two attributes for
		/// each. Bags of other types are skipped. Certificate bags are also skipped unless their
		/// type text matches the expected identifier.
		/// </summary>
		private void LoadBags(byte[] data)
		{
			ControlSerializer bags = new ControlSerializer();
			bags.Parse(data);
			for (int i = 0; i < bags.GetChildCount(); i++)
			{
				PacketCodec bag = (PacketCodec)bags.GetChild(i);
				if (bag.Serializer.Content is ComparisonDecoder)
				{
					ComparisonDecoder certificateBag = (ComparisonDecoder)bag.Serializer.Content;
					if (StringComparer.Matches(certificateBag.Cursor.Text, Labels2.GetString(null, 806255201, 7, null), 117, 121))
					{
						IntLookup certificate = new IntLookup();
						certificate.Parse(((MatchInspector)certificateBag.Limiter.Content).Buffer);
						PemSection section = new PemSection();
						section.Subject = GetAttribute(bag.BitReader.Attributes, Labels2.GetString(null, 806255128, 7, null));
						section.Issuer = GetAttribute(bag.BitReader.Attributes, ExceptionFormatter.GetString(1743226842, 10, 8, 5));
						section.Payload = certificate;
						// The PemSection's Subject attribute is what Unregister later passes to
						// Exists to find a matching key entry.
						CollectionHelper.Add<ArrayList, object>(Items, section, 965, 914);
					}
				}
				else if (bag.Serializer.Content is DialogHelper)
				{
					TextResources entry = new TextResources();
					entry.PrimaryText = GetAttribute(bag.BitReader.Attributes, Labels2.GetString(null, 806255132, 3, null));
					entry.SecondaryText = GetAttribute(bag.BitReader.Attributes, ExceptionFormatter.GetString(1743226834, 15, 0, 12));
					// The bag is kept encrypted here, so a wrong password surfaces only when a key
					// is used, not at load time.
					entry.Owner = (DialogHelper)bag.Serializer.Content;
					CollectionHelper.Add<ArrayList, object>(keyEntries, entry, 772, 851);
				}
			}
		}

		/// <summary>
		/// Returns the value of the first attribute whose identifier matches oid and whose value
		/// has one of two expected forms. An attribute that matches but has the wrong form is
		/// skipped, and the loop moves on. When nothing fits, a default resource string is
		/// returned.
		/// </summary>
		private string GetAttribute(RecordList attributes, string oid)
		{
			for (int i = 0; i < attributes.Size(); i++)
			{
				ExtendedCryptoPacketCodec attribute = (ExtendedCryptoPacketCodec)attributes.ItemAt(i);
				if (!StringComparer.Matches(attribute.PrimaryDecoder.Text, oid, 317, 305))
				{
					continue;
				}
				object value = attribute.SecondaryDecoder.GetChild(0);
				byte[] raw = (value as ChunkDecoder).Buffer;
				if (StringComparer.Matches(oid, Labels2.GetString(null, 806255131, 4, oid), 929, 941) && ((ChunkDecoder)value).Mark == 4)
				{
					// For this identifier with value tag 4, the result joins a resource prefix
					// with the integer read from the raw bytes.
					return Formatter.Combine<object, object>(Resources.GetString(1631142468, oid, 0), CodecHelper.ReadInt32(raw, 0, raw.Length), '\u0324', '\u0354') as string;
				}
				if (StringComparer.Matches(oid, ExceptionFormatter.GetString(1743226839, 12, 5, 13), 133, 137) && ((ChunkDecoder)value).Mark == 30)
				{
					string text = CodecHelper.DecodeOrThrow(raw, nsoftware.core.GenCertDlg.GetString(988552574, 28, 8));
					// Trailing '\0' characters are stripped one at a time, so "abc\0\0" becomes
					// "abc". The length check stops the loop on an empty string.
					while (SignedDataReader.ComputeHash<string>(text, 768, 873) > 0 && CharMatcher.CharAt<string>(text, SignedDataReader.ComputeHash<string>(text, 668, 757) - 1, 476, 489) == '\0')
					{
						text = CodecHelper.SubstringRange(text, 0, SignedDataReader.ComputeHash<string>(text, 389, 492) - 1);
					}
					return text;
				}
			}
			return Resources.GetString(1631142476, null, 8);
		}

		/// <summary>
		/// Scans every certificate without breaking, so the last match wins. When alias equals the
		/// resource string checked first, every entry matches and the last certificate is chosen.
		/// Otherwise a certificate matches if its algorithm name contains alias or its key bytes
		/// equal keyData.
		/// </summary>
		public override string ComputeDigest(string alias, byte[] keyData)
		{
			PemSection match = null;
			for (int i = 0; i < Items.Size(); i++)
			{
				PemSection entry = (PemSection)Items.ItemAt(i);
				if (StringComparer.Matches(alias, ByteArrayStream.GetString(1654762197, alias, 0), 491, 487))
				{
					match = entry;
					continue;
				}
				if (ComparisonHelper.IndexOf<string, string>(CertificateGenerator.GetAlgorithmName(entry.Payload), alias, '\u03D5', '\u039E') > -1)
				{
					match = entry;
				}
				if (CodecHelper.BytesEqual(keyData, this.GetKeyBytes(entry.Payload)))
				{
					match = entry;
				}
			}
			return CertificateGenerator.GetSerialNumber(match.Payload) as string;
		}

		/// <summary>
		/// Maps the algorithm identifier to a key length in bits. An unrecognised identifier leaves
		/// keyBits at 0, which derives an empty key and falls through to the empty result.
		/// </summary>
		private byte[] DecryptContent(byte[] data, string algorithm, ChunkDecoder parameters)
		{
			int keyBits = 0;
			if (StringComparer.Matches(algorithm, Labels2.GetString(null, 806255165, 1, algorithm), 891, 887))
			{
				keyBits = 128;
			}
			else if (StringComparer.Matches(algorithm, ExceptionFormatter.GetString(1743226771, 12, 5, 6), 97, 109))
			{
				keyBits = 40;
			}
			else if (StringComparer.Matches(algorithm, Config.GetString(1542653444, null, 6, typeof(HashNameSource)), 845, 833))
			{
				keyBits = 192;
			}
			else if (StringComparer.Matches(algorithm, Labels2.GetString(null, 806255140, 2, algorithm), 63, 51))
			{
				keyBits = 128;
			}
			else if (StringComparer.Matches(algorithm, Labels2.GetString(null, 806255172, 4, null), 334, 322))
			{
				keyBits = 128;
			}
			else if (StringComparer.Matches(algorithm, ExceptionFormatter.GetString(1743226818, 2, 8, 8), 976, 988))
			{
				keyBits = 40;
			}

			EncodingWriter pbeParameters = new EncodingWriter();
			pbeParameters.Parse(parameters.GetBytes());
			// The key and IV are derived from the stored password (SubjectName), the salt in the
			// parameters, and the iteration value in the trailer.
			Bootstrap derivation = new Bootstrap();
			derivation.SetSalt(pbeParameters.Header.Buffer);
			derivation.SetHashAlgorithm(nsoftware.core.GenCertDlg.GetString(988551784, 30, 6));
			derivation.SetPassword(SubjectName);
			try
			{
				// The key length is keyBits / 8, so 128 bits gives 16 bytes, 40 gives 5 and 192
				// gives 24. The IV is always 8 bytes.
				byte[] key = derivation.DeriveKey(pbeParameters.Trailer.DecodedValue, keyBits / 8);
				byte[] iv = derivation.DeriveIv(pbeParameters.Trailer.DecodedValue, 8);
				if (StringComparer.Matches(algorithm, Labels2.GetString(null, 806255160, 4, null), 1022, 1010)
					|| StringComparer.Matches(algorithm, ExceptionFormatter.GetString(1743226782, 11, 8, 14), 138, 134))
				{
					// This branch takes only the key; the derived IV is not used.
					return UnsupportedCrypto.Decrypt(data, key);
				}
				if (StringComparer.Matches(algorithm, Config.GetString(1542653442, null, 0, typeof(CipherMarker)), 649, 645)
					|| StringComparer.Matches(algorithm, Labels2.GetString(null, 806255138, 4, algorithm), 497, 509))
				{
					SymmetricAlgorithm cipher = (SymmetricAlgorithm)SymmetricFactory.Create(nsoftware.core.GenCertDlg.GetString(988551964, 17, 2));
					SymmetricFactory.SetPadding(cipher, PaddingMode.PKCS7);
					SymmetricFactory.SetMode(cipher, CipherMode.CBC);
					ICryptoTransform transform = ErrorFactory.CreateDecryptor<SymmetricAlgorithm>(cipher, key, iv, 697, 670) as ICryptoTransform;
					// TransformFinalBlock checks the PKCS7 padding. A padding error, or any other
					// failure in this block, is turned into ProtocolException 271.
					return transform.TransformFinalBlock(data, 0, data.Length);
				}
				if (StringComparer.Matches(algorithm, Labels2.GetString(null, 806255168, 0, null), 14, 2)
					|| StringComparer.Matches(algorithm, ExceptionFormatter.GetString(1743226830, 9, 4, 13), 521, 517))
				{
					SymmetricAlgorithm cipher = (SymmetricAlgorithm)SymmetricFactory.Create(nsoftware.ZenviRio.UIBinder.GetString(1397095357, typeof(ConnectionEntry), 0));
					SymmetricFactory.SetPadding(cipher, PaddingMode.PKCS7);
					SymmetricFactory.SetMode(cipher, CipherMode.CBC);
					// Unlike the branch above, this cipher is given the key size explicitly, so
					// the 40-bit and 128-bit identifiers share the same code path.
					SymmetricFactory.SetKeySize(cipher, keyBits);
					ICryptoTransform transform = cipher.CreateDecryptor(key, iv);
					return transform.TransformFinalBlock(data, 0, data.Length);
				}
				return ManagedResource.EmptyBytes;
			}
			catch (Exception)
			{
				throw new ProtocolException(271, Config.GetString(1542654445, null, 5, typeof(ItemReader)));
			}
		}

		public override void Delete(string alias)
		{
			// Removing entries is not supported; every call throws ProtocolException 702.
			throw new ProtocolException(702, Config.GetString(1542654177, null, 8, typeof(DeleteMarker)));
		}

		/// <summary>
		/// Returns the first key entry whose PrimaryText matches alias, or null.
		/// </summary>
		private TextResources FindEntry(string alias)
		{
			for (int i = 0; i < keyEntries.Size(); i++)
			{
				TextResources entry = (TextResources)keyEntries.ItemAt(i);
				if (StringComparer.Matches(entry.PrimaryText, alias, 409, 405))
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// An unknown alias throws before decryption. After that, the output wrapping is chosen
		/// from keyAlgorithm, which ExportKeyData has just set. Any failure inside is reported as
		/// ProtocolException 289.
		/// </summary>
		public override string ResolvePath(string alias, string format)
		{
			TextResources entry = FindEntry(alias);
			if (entry == null)
			{
				throw new ProtocolException(289, Config.GetString(1542653977, null, 8, typeof(LookupMarker)));
			}
			try
			{
				byte[] keyData = ExportKeyData(entry.Owner);
				if (StringComparer.Matches(keyAlgorithm, Config.GetString(1542652056, null, 5, typeof(ResourceTypeB)), 926, 914))
				{
					return CodecHelper.BytesToString(CodecHelper.WrapBytes(keyData, nsoftware.core.GenCertDlg.GetString(988552287, 31, 4)));
				}
				if (StringComparer.Matches(keyAlgorithm, ByteArrayStream.GetString(1654762061, format, 3), 390, 394))
				{
					return CodecHelper.BytesToString(CodecHelper.WrapBytes(keyData, FormatTable.GetString(typeof(DataTypeEleven), 732810368, 4, '\'')));
				}
				return Resources.GetString(1631142476, format, 8);
			}
			catch (Exception)
			{
				throw new ProtocolException(289, Config.GetString(1542653971, null, 2, typeof(ErrorSource)));
			}
		}

		/// <summary>
		/// Decrypts the key bag and records its algorithm in keyAlgorithm. For the first algorithm,
		/// a fresh frame is built with version 0, the algorithm and only the private key bytes, so
		/// any other fields of the decrypted frame are dropped. For the second, the decrypted bytes
		/// are returned unchanged. Any other algorithm gives null.
		/// </summary>
		private byte[] ExportKeyData(DialogHelper bag)
		{
			if (bag == null)
			{
				return null;
			}
			string algorithm = bag.Algorithm.Reader.Text;
			object parameters = bag.Algorithm.Writer;
			byte[] decrypted = DecryptContent(bag.Content.Buffer, algorithm, (ChunkDecoder)parameters);
			FrameDecoder frame = new FrameDecoder();
			frame.Parse(decrypted);
			keyAlgorithm = frame.Buffer.Reader.Text;
			if (StringComparer.Matches(keyAlgorithm, Config.GetString(1542652062, null, 3, typeof(AlgorithmMarker)), 690, 702))
			{
				byte[] privateKey = CodecHelper.CopyOrEmpty(frame.Checksum.Buffer);
				frame = new FrameDecoder();
				((IntegerSegment)frame.Writer).DecodedValue = 0;
				frame.Buffer.Reader.Text = keyAlgorithm;
				frame.Checksum.Buffer = privateKey;
				return CodecHelper.CopyOrEmpty(frame.GetBytes());
			}
			if (StringComparer.Matches(keyAlgorithm, ByteArrayStream.GetString(1654762063, null, 1), 366, 354))
			{
				return CodecHelper.CopyOrEmpty(decrypted);
			}
			return null;
		}

		public override bool Exists(string alias)
		{
			return FindEntry(alias) != null;
		}

		/// <summary>
		/// Returns the entry's SecondaryText, or a default resource string when alias has no key
		/// entry.
		/// </summary>
		public override string ReadText(string alias)
		{
			TextResources entry = FindEntry(alias);
			string text;
			if (entry == null)
			{
				text = Resources.GetString(1631142476, alias, 8);
			}
			else
			{
				text = entry.SecondaryText;
			}
			return text;
		}

		/// <summary>
		/// Looks only at the first key entry and decrypts it on every call. The result is 1 or 2
		/// depending on its algorithm, and -1 when there are no key entries or the algorithm is not
		/// recognised. The call also updates keyAlgorithm.
		/// </summary>
		public override int GetCount()
		{
			if (keyEntries.Size() <= 0)
			{
				return -1;
			}
			DialogHelper bag = ((TextResources)keyEntries.ItemAt(0)).Owner;
			string algorithm = bag.Algorithm.Reader.Text;
			object parameters = bag.Algorithm.Writer;
			byte[] decrypted = DecryptContent(bag.Content.Buffer, algorithm, (ChunkDecoder)parameters);
			FrameDecoder frame = new FrameDecoder();
			frame.Parse(decrypted);
			keyAlgorithm = frame.Buffer.Reader.Text;
			if (StringComparer.Matches(keyAlgorithm, Config.GetString(1542652057, null, 4, typeof(CountMarker)), 477, 465))
			{
				return 1;
			}
			if (StringComparer.Matches(keyAlgorithm, ByteArrayStream.GetString(1654762063, null, 1), 17, 29))
			{
				return 2;
			}
			return -1;
		}

		/// <summary>
		/// Decryption uses the password stored by Rename in SubjectName. Any failure after the
		/// lookup is reported as ProtocolException 289.
		/// </summary>
		public override RecordParent Open(string alias, string password)
		{
			TextResources entry = FindEntry(alias);
			if (entry == null)
			{
				throw new ProtocolException(289, Config.GetString(1542653971, null, 2, typeof(OpenMarker)));
			}
			try
			{
				byte[] keyData = null;
				if (entry.Owner != null)
				{
					string algorithm = entry.Owner.Algorithm.Reader.Text;
					object parameters = entry.Owner.Algorithm.Writer;
					keyData = DecryptContent(entry.Owner.Content.Buffer, algorithm, (ChunkDecoder)parameters);
				}
				FrameDecoder frame = new FrameDecoder();
				frame.Parse(keyData);
				keyAlgorithm = frame.Buffer.Reader.Text;
				if (StringComparer.Matches(keyAlgorithm, Config.GetString(1542652057, null, 4, typeof(KeyTypeMarker)), 240, 252))
				{
					FieldBinding key = new FieldBinding();
					key.Parse(frame.Checksum.Buffer);
					// The eight key components are passed in the order they appear in the parsed
					// key, each wrapped as a DataSection.
					KeyParameters rsaParameters = new ErrorFactory(
						new DataSection(1, key.Component1.Buffer),
						new DataSection(1, key.Component2.Buffer),
						new DataSection(1, key.Component3.Buffer),
						new DataSection(1, key.Component4.Buffer),
						new DataSection(1, key.Component5.Buffer),
						new DataSection(1, key.Component6.Buffer),
						new DataSection(1, key.Component7.Buffer),
						new DataSection(1, key.Component8.Buffer));
					ExceptionFormatter provider = ExceptionFormatter.Create(nsoftware.core.GenCertDlg.GetString(988551886, 28, 6));
					return (RecordParent)provider.ImportParameters(rsaParameters);
				}
				if (StringComparer.Matches(keyAlgorithm, ByteArrayStream.GetString(1654762058, null, 4), 1023, 1011))
				{
					// The three domain values come from the algorithm identifier's parameters,
					// while the private value comes from the key payload.
					ChainedEncoder domain = new ChainedEncoder();
					domain.Parse(((DocumentLoader)frame.Buffer).Writer.GetBytes());
					CultureEncodingHelper privateValue = new CultureEncodingHelper();
					privateValue.Parse(frame.Checksum.Buffer);
					KeyParameters dsaParameters = new WrapRequest(
						new DataSection(1, ((ChunkDecoder)privateValue).Buffer),
						new DataSection(1, domain.First.Buffer),
						new DataSection(1, domain.Second.Buffer),
						new DataSection(1, domain.Tail.Buffer));
					ExceptionFormatter provider = ExceptionFormatter.Create(Resources.GetString(1631142115, null, 7));
					return (RecordParent)provider.ImportParameters(dsaParameters);
				}
				// An unrecognised key algorithm yields null rather than an exception.
				return null;
			}
			catch (Exception)
			{
				throw new ProtocolException(289, Config.GetString(1542653977, null, 8, typeof(BlockTransform)));
			}
		}

		/// <summary>
		/// Passes every loaded certificate to manager along with its wrapped key bytes, names and
		/// signature algorithm. The last argument says whether a key entry exists whose alias
		/// equals the certificate's Subject attribute.
		/// </summary>
		public override void Unregister(CertificateManager manager)
		{
			for (int i = 0; i < Items.Size(); i++)
			{
				IntLookup certificate = ((PemSection)Items.ItemAt(i)).Payload;
				manager.AddCertificate(CodecHelper.WrapBytes(this.GetKeyBytes(certificate), nsoftware.core.GenCertDlg.GetString(988552522, 4, 5)), CertificateGenerator.GetAlgorithmName(certificate), this.GetSubjectName(certificate), this.GetSignatureAlgorithm(certificate), this.Exists(((PemSection)Items.ItemAt(i)).Subject));
			}
		}

		/// <summary>
		/// Chooses the certificate with the same last-match-wins rules as ComputeDigest. It returns
		/// that certificate's private key, or null when none matches.
		/// </summary>
		public override RecordChild Seal(string alias, byte[] keyData)
		{
			PemSection match = null;
			for (int i = 0; i < Items.Size(); i++)
			{
				PemSection entry = (PemSection)Items.ItemAt(i);
				if (StringComparer.Matches(alias, ByteArrayStream.GetString(1654762193, null, 4), 485, 489))
				{
					match = entry;
					continue;
				}
				if (ComparisonHelper.IndexOf<string, string>(CertificateGenerator.GetAlgorithmName(entry.Payload), alias, '\u038F', '\u03C4') > -1)
				{
					match = entry;
				}
				if (CodecHelper.BytesEqual(keyData, this.GetKeyBytes(entry.Payload)))
				{
					match = entry;
				}
			}
			ItemBase key = null;
			if (match != null)
			{
				key = this.GetPrivateKey(match.Payload);
			}
			return (RecordChild)(object)key;
		}

		public override void ConfigureTransfer(string name, int mode, int size, SecureRecord record, CredentialRecord credential, RecordList entries, string label, int flags, string extra)
		{
			try
			{
				// The envelope is built with the password stored by Rename.
				object envelope = CipherHelper.BuildEnvelope(name, mode, SubjectName, size, record, credential, entries, flags, extra);
				if (Kind == 2)
				{
					// For kind 2, Buffer holds the target file path, and the envelope is written
					// there. Otherwise the envelope replaces Buffer in memory.
					MemoryStreamSource stream = new MemoryStreamSource(CodecHelper.BytesToString(Buffer));
					stream.Write(envelope as byte[]);
					stream.Flush();
				}
				else
				{
					Buffer = CodecHelper.CopyOrEmpty((byte[])envelope);
				}
			}
			catch (Exception error)
			{
				throw new ProtocolException(291, ProtocolException.FormatMessage(error));
			}
		}

		/// <summary>
		/// Sets TabIndex only when check XOR key equals 34. For example, key 'A' (65) with check 99
		/// gives 34, so the value is applied.
		/// </summary>
		internal static void SetTabIndex<T0>(T0 control, int tabIndex, char key, int check) where T0 : System.Windows.Forms.Control
		{
			if (((check ^ key) - 34) == 0)
			{
				control.TabIndex = tabIndex;
			}
		}

		/// <summary>
		/// Sets TextAlign only when key XOR check equals 126. For example, 'a' (97) XOR 31 gives
		/// 126.
		/// </summary>
		internal static void SetTextAlign<T0>(T0 control, System.Windows.Forms.HorizontalAlignment alignment, char key, char check) where T0 : System.Windows.Forms.UpDownBase
		{
			if (((key ^ check) - 126) == 0)
			{
				control.TextAlign = alignment;
			}
		}

		/// <summary>
		/// Returns the processes with the given name when check XOR key equals 34, and null
		/// otherwise.
		/// </summary>
		internal static Process[] FindProcesses<T0>(T0 name, char key, int check) where T0 : class
		{
			if (((check ^ key) - 34) == 0)
			{
				return Process.GetProcessesByName((string)(object)name);
			}
			return null;
		}
	}
}
