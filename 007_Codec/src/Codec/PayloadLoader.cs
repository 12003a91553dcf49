/*
 * Loads a password-protected container of certificates and keys, from bytes or from a file, and
 * answers lookups by alias. Execute stores the password, the source and the mode in inherited
 * fields. It then parses the container into certificate entries (pf) and key entries (keyEntries),
 * decrypting encrypted sections with DecryptContent. The key methods decrypt a stored key on
 * demand. They record its algorithm identifier in the shared settings object, so each later branch
 * depends on the most recent decryption. ExecuteEntry writes produced output back to the file, or
 * into memory, depending on the mode Execute recorded.
 */
namespace Codec
{
	internal sealed class PayloadLoader : StringHelper
	{
		/// <summary>
		/// Key entries found while parsing, in container order; FindKey returns the first one whose
		/// primary text matches.
		/// </summary>
		private EntryCollection keyEntries;

		/// <summary>
		/// Holds the algorithm identifier of the last decrypted key; DecryptKey, ResolveStatus and
		/// CreateInstance overwrite it, and DecryptString reads it.
		/// </summary>
		private Settings.SettingsData settings;

		/// <summary>
		/// Starts with a fixed default algorithm identifier and an empty key list, so lookups
		/// before Execute find nothing.
		/// </summary>
		protected internal PayloadLoader()
		{
			settings = new Settings.SettingsData();
			System.IComparable defaultAlgorithm = StringDecoder2.Ⴃ(857408702L, 'W', 1);
			settings.Ⴍ = (defaultAlgorithm as string);
			keyEntries = new EntryCollection();
		}

		/// <summary>
		/// The password is kept in pe and used by every later decryption, including calls that take
		/// their own password argument.
		/// </summary>
		public override void Execute(int mode, byte[] source, string password)
		{
			pe = password;
			pj = StringUtil.ႣႰ(source);
			ph = mode;
			// In mode 2 the source bytes are a file path, not container data; the path bytes stay
			// in pj so ExecuteEntry can write to the same file.
			if (mode == 2)
			{
				PathChecker file = new PathChecker(StringUtil.ႰႭ(source));
				if (!file.ႭႭ())
				{
					// A path that fails the file check ends the load silently, leaving no entries.
					return;
				}
				ByteBuffer content = new ByteBuffer();
				// Reads in 64 KiB chunks; a 150000-byte file takes three reads of 65536, 65536 and
				// 18928 bytes, then a zero-length read ends the loop.
				byte[] chunk = new byte[65536];
				try
				{
					ByteTableG reader = new ByteTableG(file);
					int read;
					while ((read = reader.ႣႠ(chunk)) > 0)
					{
						content.AppendRange(chunk, 0, read);
					}
					reader.ႠႰ();
				}
				catch (System.Exception)
				{
					// Any read failure becomes error 305, with the file name in the message.
					throw new CodecException(305, FileHandle.Ⴗ<string, string, string>(ResourceLookup.Ⴅ(1359359486L, password, null, 1), file.ႭႣ(), DataHelper.Ⴍ(4L, 0, 1907219535), 556, 536));
				}
				source = content.ToArray();
			}
			else if (source.Length == 0)
			{
				// Empty in-memory data is not an error; nothing is parsed.
				return;
			}
			try
			{
				// Parse failures are wrapped in a new CodecException that keeps the original as
				// its inner exception.
				ParseContainer(source);
			}
			catch (CodecException ex)
			{
				throw new CodecException((System.Exception)ex, MessageText.Ⴍ(148882080L, null, 0, 10));
			}
		}

		/// <summary>
		/// Parses the outer structure, then every item of its plain-data payload. Plain items are
		/// parsed as bags directly. Encrypted items are first decrypted with their own algorithm
		/// and parameters. Items of any other kind are ignored.
		/// </summary>
		private void ParseContainer(byte[] data)
		{
			ႠႰႤ container = new ႠႰႤ();
			container.ႭႣ(data);
			BitMasks items = new BitMasks();
			// If the outer content is not a plain-data payload, items stays empty and the loop
			// adds nothing.
			if (container.Ⴈ.Ⴍ.sk is DataDecoder)
			{
				items.ႭႣ(((DataDecoder)container.Ⴈ.Ⴍ.sk).ku);
			}
			for (int i = 0; i < items.ႤႰ(); i++)
			{
				EventSource item = (EventSource)items.ႷႷ(i);
				if (item.Ⴍ.sk is DataDecoder)
				{
					ParseBags(((DataDecoder)item.Ⴍ.sk).ku);
				}
				else if (item.Ⴍ.sk is PacketEncoder)
				{
					// The algorithm name and its parameter block both come from the item itself,
					// so sections of one container may use different ciphers.
					PacketEncoder encrypted = (PacketEncoder)item.Ⴍ.sk;
					string algorithm = encrypted.Reader.si.se.Ⴀ;
					byte[] content = DecryptContent(encrypted.Reader.Ⴗ.ku, algorithm, encrypted.Reader.si.sf as TransformBase);
					ParseBags(content);
				}
			}
		}

		/// <summary>
		/// Splits decrypted or plain bag data into certificate entries, which go to pf, and key
		/// entries, which go to keyEntries. Bags of any other kind are skipped.
		/// </summary>
		private void ParseBags(byte[] data)
		{
			ႠႰႥ bags = new ႠႰႥ();
			bags.ႭႣ(data);
			for (int i = 0; i < bags.ႤႰ(); i++)
			{
				KeyHolder bag = (KeyHolder)bags.ႷႷ(i);
				if (bag.Ⴐ.sk is ChunkCodecSecondary)
				{
					ChunkCodecSecondary certificateBag = (ChunkCodecSecondary)bag.Ⴐ.sk;
					// Certificate bags are kept only when their type identifier equals one fixed
					// value.
					if (!Hash224Algorithm.AreEqual<string, string>(((BlockReader)certificateBag.Primary).Ⴀ, ArrayFactory.Ⴀ(null, 294265990L, 0), 914, 988))
					{
						continue;
					}
					RecordReader certificate = new RecordReader();
					certificate.ႭႣ(((ObjectFormatter)certificateBag.Secondary.sk).ku);
					GroupHelper entry = new GroupHelper();
					// Two attributes are copied onto the certificate entry; VisitEntries later
					// uses the first to test whether a key with that name exists.
					entry.Ⴍ = FindAttribute(((ChainBase)bag.Ⴃ).Ⴃ, ArrayFactory.Ⴀ(null, 294266100L, 8));
					entry.Ⴗ = FindAttribute(((ChainBase)bag.Ⴃ).Ⴃ, ErrorText.Ⴜ(null, 5, 1757172768));
					entry.Ⴓ = certificate;
					ArrayListWriter.AddToList<object, System.Collections.ArrayList>(pf, entry, 922, 'ά');
				}
				else if (bag.Ⴐ.sk is ImpersonationReverter)
				{
					// Key bags keep their still-encrypted contents in State; they are decrypted
					// only when a key method asks for them.
					GridRowCounter key = new GridRowCounter();
					key.PrimaryText = FindAttribute(((ChainBase)bag.Ⴃ).Ⴃ, ArrayFactory.Ⴀ(null, 294266108L, 0));
					key.SecondaryText = FindAttribute(((ChainBase)bag.Ⴃ).Ⴃ, ErrorText.Ⴜ(null, 4, 1757172769));
					key.State = (ImpersonationReverter)bag.Ⴐ.sk;
					ArrayListWriter.AddToList<object, System.Collections.ArrayList>(keyEntries, key, 373, 'Ń');
				}
			}
		}

		/// <summary>
		/// Returns the value of the first attribute whose name matches and whose first value has
		/// the expected tag. A matching name with any other tag is passed over. If nothing
		/// qualifies, a fixed default string is returned.
		/// </summary>
		private string FindAttribute(EntryCollection attributes, string name)
		{
			for (int i = 0; i < attributes.ႷႥ(); i++)
			{
				ArrayListWriter attribute = (ArrayListWriter)attributes.ႥႤ(i);
				if (!Hash224Algorithm.AreEqual<string, string>(attribute.Ⴅ.Ⴀ, name, 501, 443))
				{
					continue;
				}
				TransformBase value = (TransformBase)attribute.Ⴄ.ႷႷ(0);
				byte[] data = value.ku;
				// For this name, a value with tag 4 is converted from its bytes by a fixed helper.
				if (Hash224Algorithm.AreEqual<string, string>(name, ArrayFactory.Ⴀ(null, 294266108L, 0), 720, 670) && value.kt == 4)
				{
					return ResourceLookup.Ⴄ<object, object>(StringDecoder2.Ⴃ(857408701L, '´', 2), StringUtil.Ⴄ(data, 0, data.Length), 'ʹ', '̕') as string;
				}
				// For this name, a value with tag 30 is decoded as text with a fixed encoding, and
				// trailing NUL characters are then removed.
				if (Hash224Algorithm.AreEqual<string, string>(name, ErrorText.Ⴜ(null, 6, 1757172771), 355, 301) && value.kt == 30)
				{
					string text = StringUtil.ႥႼ(data, StringDecoder.Decode(typeof(KeyTypes.ႤႤ), 195683333, 9, 1));
					// Trims from the end only: "ab\0\0" becomes "ab", an all-NUL value becomes
					// empty, and an embedded NUL as in "a\0b" stays.
					while (DsaKeyPair.ComputeChecksum<string>(text, 467, 'Ǚ') > 0 && CachedPage.GetCharAt<string>(text, DsaKeyPair.ComputeChecksum<string>(text, 674, 'ʨ') - 1, 414, 494) == '\0')
					{
						text = StringUtil.ႭႨ(text, 0, DsaKeyPair.ComputeChecksum<string>(text, 924, 'Ζ') - 1);
					}
					return text;
				}
			}
			return StringDecoder2.Ⴃ(857408697L, 'w', 6);
		}

		/// <summary>
		/// An entry whose names contain the alias ends the search at once. The other two tests keep
		/// scanning, so a later match replaces an earlier one. The return value is derived from the
		/// chosen entry's certificate, or is null when nothing matched.
		/// </summary>
		public override string DecodeString(string alias, byte[] localKeyId)
		{
			GroupHelper found = null;
			for (int i = 0; i < pf.ႷႥ(); i++)
			{
				GroupHelper item = (GroupHelper)pf.ႥႤ(i);
				if (Hash224Algorithm.AreEqual<string, string>(alias, StringDecoder.Decode(typeof(ButtonBaseHelper), 195683233, 6, 3), 611, 557))
				{
					found = item;
				}
				else if (ListHelper.Ⴗ<string, string>(StringHelper.ႷႣ(item.Ⴓ), alias, '˭', 752) > -1)
				{
					found = item;
					break;
				}
				else if (StringUtil.ႥႥ(localKeyId, ႥႷ(item.Ⴓ)))
				{
					found = item;
				}
			}
			if (found == null)
			{
				return null;
			}
			return StringHelper.ႥႨ(found.Ⴓ);
		}

		/// <summary>
		/// Picks a key length from the algorithm name, derives a key and IV from the stored
		/// password and the parameter block, and decrypts with the matching cipher. An unrecognised
		/// name keeps keyBits at 0, which asks for a zero-length key.
		/// </summary>
		private byte[] DecryptContent(byte[] data, string algorithm, TransformBase parameters)
		{
			int keyBits = 0;
			if (Hash224Algorithm.AreEqual<string, string>(algorithm, ArrayFactory.Ⴀ(null, 294266066L, 6), 82, 28))
			{
				keyBits = 128;
			}
			else if (Hash224Algorithm.AreEqual<string, string>(algorithm, ErrorText.Ⴜ(null, 1, 1757173665), 267, 325))
			{
				keyBits = 40;
			}
			else if (Hash224Algorithm.AreEqual<string, string>(algorithm, DataHelper.Ⴍ(8L, 4, 1907216803), 889, 823))
			{
				keyBits = 192;
			}
			else if (Hash224Algorithm.AreEqual<string, string>(algorithm, ArrayFactory.Ⴀ(null, 294266042L, 8), 773, 843))
			{
				keyBits = 128;
			}
			else if (Hash224Algorithm.AreEqual<string, string>(algorithm, ArrayFactory.Ⴀ(null, 294266026L, 2), 552, 614))
			{
				keyBits = 128;
			}
			else if (Hash224Algorithm.AreEqual<string, string>(algorithm, ErrorText.Ⴜ(null, 7, 1757172794), 986, 916))
			{
				keyBits = 40;
			}
			// The parameter block supplies the header bytes and the body value that drive key
			// derivation; a fixed string and the stored password are fed in too.
			ChunkCodec pbeParameters = new ChunkCodec();
			pbeParameters.ႭႣ(parameters.ႭႭ());
			ႼႰ keyGenerator = new ႼႰ();
			keyGenerator.ႤႭ(pbeParameters.Header.ku);
			keyGenerator.ႤႨ(DataHelper.Ⴍ(15L, 3, 1907219297));
			keyGenerator.ႤႤ(pe);
			try
			{
				// The key length is keyBits / 8: 128 bits gives 16 bytes and 40 bits gives 5. The
				// IV is always 8 bytes.
				byte[] key = keyGenerator.Ⴀ(pbeParameters.Body.Ⴗ, keyBits / 8);
				byte[] iv = keyGenerator.Ⴅ(pbeParameters.Body.Ⴗ, 8);
				// These two names use a helper that takes only the key; the IV is not used.
				if (Hash224Algorithm.AreEqual<string, string>(algorithm, ArrayFactory.Ⴀ(null, 294266068L, 0), 327, 265) || Hash224Algorithm.AreEqual<string, string>(algorithm, ErrorText.Ⴜ(null, 7, 1757173671), 650, 708))
				{
					return TextBoxBaseHelper.ႥႥ(data, key);
				}
				// These two names create a cipher by a fixed name in CBC mode with PKCS7 padding,
				// so the data length must be a whole number of cipher blocks.
				if (Hash224Algorithm.AreEqual<string, string>(algorithm, DataHelper.Ⴍ(7L, 4, 1907216803), 399, 449) || Hash224Algorithm.AreEqual<string, string>(algorithm, ArrayFactory.Ⴀ(null, 294266037L, 7), 803, 877))
				{
					System.Security.Cryptography.SymmetricAlgorithm cipher = KeyBytes.Ⴗ(DataHelper.Ⴍ(3L, 6, 1907218626)) as System.Security.Cryptography.SymmetricAlgorithm;
					KeyBytes.Ⴐ(cipher, System.Security.Cryptography.PaddingMode.PKCS7);
					KeyBytes.Ⴀ(cipher, System.Security.Cryptography.CipherMode.CBC);
					System.Security.Cryptography.ICryptoTransform decryptor = CodecException.Ⴄ<System.Security.Cryptography.SymmetricAlgorithm>(cipher, key, iv, 630, 563) as System.Security.Cryptography.ICryptoTransform;
					return decryptor.TransformFinalBlock(data, 0, data.Length);
				}
				if (Hash224Algorithm.AreEqual<string, string>(algorithm, ArrayFactory.Ⴀ(null, 294266016L, 8), 645, 715) || Hash224Algorithm.AreEqual<string, string>(algorithm, ErrorText.Ⴜ(null, 3, 1757172798), 678, 744))
				{
					System.Security.Cryptography.SymmetricAlgorithm cipher = KeyBytes.Ⴗ(DataHelper.Ⴍ(7L, 4, 1907218560)) as System.Security.Cryptography.SymmetricAlgorithm;
					KeyBytes.Ⴐ(cipher, System.Security.Cryptography.PaddingMode.PKCS7);
					KeyBytes.Ⴀ(cipher, System.Security.Cryptography.CipherMode.CBC);
					// Unlike the previous branch, the key size is set explicitly from keyBits
					// before the decryptor is created.
					KeyBytes.Ⴈ(cipher, keyBits);
					System.Security.Cryptography.ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
					return decryptor.TransformFinalBlock(data, 0, data.Length);
				}
				// A name that matches no branch returns a fixed value and raises no error.
				return LineTerminators.Ⴐ;
			}
			catch (System.Exception)
			{
				// Every failure, including a wrong password that produces bad padding, is reported
				// as error 271 with no inner exception.
				throw new CodecException(271, DataHelper.Ⴍ(7L, 1, 1907216780));
			}
		}

		/// <summary>
		/// Removing entries is not supported; every call throws error 702.
		/// </summary>
		public override void Discard(string alias)
		{
			throw new CodecException(702, ResourceLookup.Ⴅ(1359356188L, null, null, 2));
		}

		/// <summary>
		/// Linear search by exact primary text; duplicate aliases resolve to the earliest key
		/// parsed.
		/// </summary>
		private GridRowCounter FindKey(string alias)
		{
			for (int i = 0; i < keyEntries.ႷႥ(); i++)
			{
				GridRowCounter entry = (GridRowCounter)keyEntries.ႥႤ(i);
				if (Hash224Algorithm.AreEqual<string, string>(entry.PrimaryText, alias, 423, 489))
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// The password argument is not used; decryption relies on the password stored by Execute.
		/// </summary>
		public override string DecryptString(string alias, string password)
		{
			GridRowCounter entry = FindKey(alias);
			if (entry == null)
			{
				throw new CodecException(289, Hasher.Ⴈ(447556679L, 5, 0));
			}
			try
			{
				// DecryptKey must run first, because it sets settings.Ⴍ, which the following
				// checks read.
				byte[] keyData = DecryptKey(entry.State);
				if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 8, 1757175681), 637, 563))
				{
					return StringUtil.ႰႭ(StringUtil.Ⴜ(keyData, DataHelper.Ⴍ(11L, 3, 1907216448)));
				}
				if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 2, 1757175714), 120, 54))
				{
					return StringUtil.ႰႭ(StringUtil.Ⴜ(keyData, Hasher.Ⴈ(447554486L, 6, 15)));
				}
				// Key algorithms other than the two handled here give a fixed string rather than
				// an error.
				return StringDecoder2.Ⴃ(857408703L, 'Õ', 0);
			}
			catch (System.Exception)
			{
				// Any failure after the alias is found, including decryption errors, surfaces as
				// error 289.
				throw new CodecException(289, Hasher.Ⴈ(447556673L, 3, 1));
			}
		}

		/// <summary>
		/// Decrypts a key entry, parses the result, and records its algorithm identifier in
		/// settings. For one identifier it re-encodes the key in a fresh structure with version 0.
		/// For another it returns a copy of the decrypted bytes. Otherwise it returns null.
		/// </summary>
		private byte[] DecryptKey(ImpersonationReverter key)
		{
			byte[] decrypted = null;
			if (key != null)
			{
				decrypted = DecryptContent(key.Ⴈ.ku, key.Ⴅ.se.Ⴀ, key.Ⴅ.sf as TransformBase);
			}
			SocketProtocolHandler keyInfo = new SocketProtocolHandler();
			keyInfo.ႭႣ(decrypted);
			settings.Ⴍ = keyInfo.Secondary.se.Ⴀ;
			if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 4, 1757175693), 336, 286))
			{
				// Only the key bytes and the algorithm identifier are carried into the rebuilt
				// structure; the other fields of the parsed one are not.
				byte[] keyData = StringUtil.ႣႰ(keyInfo.Tertiary.ku);
				keyInfo = new SocketProtocolHandler();
				((ValueConverter)keyInfo.Primary).Ⴗ = 0;
				keyInfo.Secondary.se.Ⴀ = settings.Ⴍ;
				keyInfo.Tertiary.ku = keyData;
				return StringUtil.ႣႰ(keyInfo.ႭႭ());
			}
			if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 7, 1757175719), 830, 880))
			{
				return StringUtil.ႣႰ(decrypted);
			}
			return null;
		}

		/// <summary>
		/// True when at least one key entry's primary text equals the alias; certificates are not
		/// searched.
		/// </summary>
		public override bool Contains(string alias)
		{
			return FindKey(alias) != null;
		}

		public override string GetEntryValue(string alias)
		{
			GridRowCounter entry = FindKey(alias);
			if (entry == null)
			{
				// An unknown alias gives a fixed string, not null.
				return StringDecoder2.Ⴃ(857408703L, '¤', 0);
			}
			return entry.SecondaryText;
		}

		/// <summary>
		/// Returns -1 with no keys, 1 or 2 for the two recognised algorithm identifiers, and 0 for
		/// any other. Only the first key entry is decrypted, so later keys do not affect the
		/// result.
		/// </summary>
		public override int ResolveStatus()
		{
			if (keyEntries.ႷႥ() <= 0)
			{
				return -1;
			}
			ImpersonationReverter key = ((GridRowCounter)keyEntries.ႥႤ(0)).State;
			byte[] decrypted = DecryptContent(key.Ⴈ.ku, key.Ⴅ.se.Ⴀ, key.Ⴅ.sf as TransformBase);
			SocketProtocolHandler keyInfo = new SocketProtocolHandler();
			keyInfo.ႭႣ(decrypted);
			settings.Ⴍ = keyInfo.Secondary.se.Ⴀ;
			if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 6, 1757175695), 138, 196))
			{
				return 1;
			}
			if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 5, 1757175717), 188, 242))
			{
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Builds a usable key object for the alias from its decrypted contents. Missing aliases
		/// and every failure inside the try are reported as error 289. The password argument is
		/// ignored here as well.
		/// </summary>
		public override Context CreateInstance(string alias, string password)
		{
			GridRowCounter entry = FindKey(alias);
			if (entry == null)
			{
				throw new CodecException(289, Hasher.Ⴈ(447556678L, 4, 14));
			}
			IByteProvider result;
			try
			{
				byte[] decrypted = null;
				if (entry.State != null)
				{
					decrypted = DecryptContent(entry.State.Ⴈ.ku, entry.State.Ⴅ.se.Ⴀ, entry.State.Ⴅ.sf as TransformBase);
				}
				SocketProtocolHandler keyInfo = new SocketProtocolHandler();
				keyInfo.ႭႣ(decrypted);
				settings.Ⴍ = keyInfo.Secondary.se.Ⴀ;
				if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 3, 1757175690), 982, 920))
				{
					StateSerializer rsaKey = new StateSerializer();
					rsaKey.ႭႣ(keyInfo.Tertiary.ku);
					// All eight stored big-number fields are passed in their stored order, each
					// with sign argument 1.
					object keySpec = new ICompositeSource(new BigNumber(1, rsaKey.BodyWriter.ku), new BigNumber(1, rsaKey.NameWriter.ku), new BigNumber(1, rsaKey.SizeWriter.ku), new BigNumber(1, rsaKey.StatusWriter.ku), new BigNumber(1, rsaKey.IdWriter.ku), new BigNumber(1, rsaKey.ExitCodeWriter.ku), new BigNumber(1, rsaKey.TimeWriter.ku), new BigNumber(1, rsaKey.ModuleWriter.ku));
					Loader loader = Loader.Create(DataHelper.Ⴍ(4L, 2, 1907219149)) as Loader;
					result = loader.Parse(keySpec as ComponentBase);
				}
				else if (Hash224Algorithm.AreEqual<string, string>(settings.Ⴍ, ErrorText.Ⴜ(null, 3, 1757175715), 954, 1012))
				{
					PipelineStage dsaParameters = new PipelineStage();
					dsaParameters.ႭႣ(keyInfo.Secondary.sf.ႭႭ());
					ObjectCloner privateValue = new ObjectCloner();
					privateValue.ႭႣ(keyInfo.Tertiary.ku);
					// The private value comes from the key data; the three group values come from
					// the parameter block stored beside the algorithm identifier.
					object keySpec = new ControlBinding(new BigNumber(1, privateValue.ku), new BigNumber(1, dsaParameters.FirstStep.ku), new BigNumber(1, dsaParameters.SecondStep.ku), new BigNumber(1, dsaParameters.ThirdStep.ku));
					Loader loader = Loader.Create(StringDecoder2.Ⴃ(857409168L, '\u0013', 6)) as Loader;
					result = loader.Parse(keySpec as ComponentBase);
				}
				else
				{
					// Other algorithm identifiers give a null result rather than an exception.
					result = null;
				}
			}
			catch (System.Exception)
			{
				throw new CodecException(289, Hasher.Ⴈ(447556677L, 7, 1));
			}
			return (Context)(object)result;
		}

		/// <summary>
		/// Passes each certificate entry to the store, in parse order. It also passes a flag saying
		/// whether a key entry is named by the entry's first copied attribute.
		/// </summary>
		public override void VisitEntries(CertificateStore store)
		{
			for (int i = 0; i < pf.ႷႥ(); i++)
			{
				RecordReader certificate = ((GroupHelper)pf.ႥႤ(i)).Ⴓ;
				store.Ⴐ(StringUtil.Ⴜ(ႥႷ(certificate), StringDecoder2.Ⴃ(857408135L, '°', 7)), StringHelper.ႷႣ(certificate), ႥႤ(certificate), ႷႥ(certificate), Contains(((GroupHelper)pf.ႥႤ(i)).Ⴍ));
			}
		}

		/// <summary>
		/// Uses the same selection rules as DecodeString, then converts the chosen certificate to a
		/// Handle; the result is null when nothing matches.
		/// </summary>
		public override Handle GetObject(string alias, byte[] localKeyId)
		{
			GroupHelper found = null;
			for (int i = 0; i < pf.ႷႥ(); i++)
			{
				GroupHelper item = (GroupHelper)pf.ႥႤ(i);
				if (Hash224Algorithm.AreEqual<string, string>(alias, StringDecoder.Decode(typeof(DataHelper), 195683234, 29, 0), 178, 252))
				{
					found = item;
				}
				else if (ListHelper.Ⴗ<string, string>(StringHelper.ႷႣ(item.Ⴓ), alias, 'ō', 336) > -1)
				{
					found = item;
					break;
				}
				else if (StringUtil.ႥႥ(localKeyId, ႥႷ(item.Ⴓ)))
				{
					found = item;
				}
			}
			if (found == null)
			{
				return null;
			}
			return ႷႳ(found.Ⴓ) as Handle;
		}

		/// <summary>
		/// Encodes the entry with the password stored by Execute. In file mode the output
		/// overwrites the file Execute read; otherwise it replaces the in-memory copy in pj.
		/// </summary>
		public override void ExecuteEntry(string alias, int format, int flags, DataRecord record, IBlob blob, EntryCollection entries, string label, int count, string option)
		{
			try
			{
				byte[] output = CryptoHelper.Ⴍ(alias, format, pe, flags, record, blob, entries, count, option);
				if (ph == 2)
				{
					FileHandle file = new FileHandle(StringUtil.ႰႭ(pj));
					file.ႣႷ(output);
					file.ႠႰ();
				}
				else
				{
					pj = StringUtil.ႣႰ(output);
				}
			}
			catch (System.Exception exception)
			{
				// Any failure, whether in encoding or in file writing, becomes error 291, built
				// from the original exception.
				throw new CodecException(291, CodecException.ႷႭ(exception));
			}
		}

		/// <summary>
		/// Runs the shared static initialisation before this class is first used.
		/// </summary>
		static PayloadLoader()
		{
			StaticInitializer.Ⴃ();
		}

		/// <summary>
		/// Returns the handle as an int only when key XOR seed equals 101; for example, key 'a'
		/// (97) with seed 4 gives 101. Any other pair returns 6.
		/// </summary>
		internal static int CalculateChecksum(ref System.IntPtr handle, short seed, char key)
		{
			if ((key ^ seed) - 101 == 0)
			{
				return handle.ToInt32();
			}
			return 6;
		}

		/// <summary>
		/// Returns the smaller of the two values only when key XOR seed equals 126; otherwise
		/// second is returned unchanged.
		/// </summary>
		internal static long CalculateLimit(long first, long second, char key, int seed)
		{
			if ((key ^ seed) - 126 == 0)
			{
				return System.Math.Min(first, second);
			}
			return second;
		}

		/// <summary>
		/// Returns the executing assembly only when the two characters XOR to 70, otherwise null.
		/// </summary>
		internal static System.Reflection.Assembly ResolveAssembly(char first, char second)
		{
			if ((second ^ first) - 70 == 0)
			{
				return System.Reflection.Assembly.GetExecutingAssembly();
			}
			return null;
		}

		/// <summary>
		/// Exports the certificate in the requested format only when the two shorts XOR to 103,
		/// otherwise null.
		/// </summary>
		internal static byte[] ExportCertificate<T0>(T0 certificate, System.Security.Cryptography.X509Certificates.X509ContentType contentType, short first, short second) where T0 : System.Security.Cryptography.X509Certificates.X509Certificate
		{
			if ((first ^ second) - 103 == 0)
			{
				return certificate.Export(contentType);
			}
			return null;
		}

		/// <summary>
		/// Changes the grid's edit mode only when the two values XOR to 83; otherwise the grid is
		/// left as it was.
		/// </summary>
		internal static void SetEditMode<T0>(T0 grid, System.Windows.Forms.DataGridViewEditMode editMode, short first, int second) where T0 : System.Windows.Forms.DataGridView
		{
			if ((second ^ first) - 83 == 0)
			{
				grid.EditMode = editMode;
			}
		}

		internal sealed class BufferInfo
		{
			internal int Offset;

			internal int Length;

			internal bool IsEnabled;
		}
	}
}
