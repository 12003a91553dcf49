/*
 * Loads private keys and certificates from a byte buffer, or from a file whose path the buffer
 * holds, and then answers lookups against what was loaded. LoadStore chooses a parser from the
 * store type and from what the text matches: marked text blocks, a layout split into public and
 * private parts, an XML tree of key parameters, or a single raw certificate. Each key parser ends
 * in CreateKey, DecodePkcs8, DecodeDer or CreateKeyFromMatch, which pick the key class from a type
 * name or an object identifier. Certificates collect in entries and the last parsed key is held in
 * key, and every later lookup reads these two fields. Load must run before CreateWriterFor,
 * FindKeyEntry, ExtractText or GetAttributes. The write and handle members always throw.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace Hashing {

    /// <summary>
    /// Holds one loaded store: zero or more certificates plus at most one key, filled by Load and
    /// read by the lookup methods.
    /// </summary>
    internal class KeyBlobCodec : ChannelBase, IClientSession {
        internal nint nativeHandle;

        /// <summary>
        /// Last key produced by LoadStore. When a store holds several key blocks, each one replaces
        /// the previous key, so only the last survives. It stays null when the store held only
        /// certificates.
        /// </summary>
        protected internal BindingBase key = null;

        protected internal string algorithmName = CbcCipher.DecodeString(3, '\0', 1103844207);

        /// <summary>
        /// Holds the password handed to Load. LoadStore and the key parsers read it to decrypt key
        /// material, and to decide the processing type of blocks that carry no label.
        /// </summary>
        protected internal string label = CbcCipher.DecodeString(6, 'Ë', 1103844202);

        /// <summary>
        /// KeyNode entries, one per certificate found. Some parsers add through AddOrLocate, which
        /// takes the place of a plain Add. LoadStore adds one more entry itself when a key arrives
        /// without any certificate.
        /// </summary>
        protected internal ItemList entries = new ItemList();

        /// <summary>
        /// Rewritten by CreateWriterFor with the name built from the selected certificate, so it
        /// reflects the most recent selection.
        /// </summary>
        protected internal string subjectName = CbcCipher.DecodeString(3, '\u0095', 1103844207);

        /// <summary>
        /// Store type passed to Load. It is kept here only, and LoadStore gets the type as a
        /// parameter instead.
        /// </summary>
        protected internal int keyKind = 0;

        /// <summary>
        /// Payload of the last ProfileStore built by CreateWriterFor: the certificate bytes when
        /// one was selected, otherwise rawBlob.
        /// </summary>
        protected internal byte[] publicBlob = ChannelBase.EmptyBytes;

        protected internal byte[] privateBlob = ChannelBase.EmptyBytes;

        /// <summary>
        /// Key bytes as they appeared in the input. CreateWriterFor hashes them when no certificate
        /// is selected.
        /// </summary>
        protected internal byte[] rawBlob = ChannelBase.EmptyBytes;

        /// <summary>
        /// Set only for the store types that treat the buffer as a file path. It holds that path
        /// text until Reset clears it.
        /// </summary>
        protected internal string cachedText = null;

        protected internal KeyBlobCodec() : base(new object()) {
        }

        /// <summary>
        /// The password is stored before LoadStore runs because the parsers read label. Neither
        /// entries nor key is cleared first, so a second Load adds certificates to the same list
        /// and replaces the key only when the new store contains one.
        /// </summary>
        public virtual void Load(int storeType, byte[] store, string password) {
            label = password;
            keyKind = storeType;
            LoadStore(storeType, store);
        }

        public virtual void Reset() {
            cachedText = null;
        }

        /// <summary>
        /// Turns the buffer into text. For types 6, 8, 13, 14 and 16 it replaces that text with the
        /// contents of the file it names. Block matches are tried first and the store type picks
        /// the fallback parser. At the end a certificate is made up from the key when none was
        /// found.
        /// </summary>
        private void LoadStore(int storeType, byte[] data) {
            string text = Transcoder.BytesToString(data);
            // These five types treat the buffer as a path. Their partner types (7, 9, 15, 17, and
            // 10 for 13) take the content directly. Type 13 is path based and is also handled like
            // 10 later on.
            if (storeType == 6 || storeType == 8 || storeType == 13 || storeType == 14 || storeType == 16) {
                cachedText = text;
                data = CryptoHelper.ReadBytesFromPath(text);
                text = Transcoder.BytesToString(data);
            }
            // Empty input leaves the store unchanged instead of throwing, even for types whose
            // fallback would reject it.
            if (Transcoder.IsEmpty(text)) {
                return;
            }
            // Count taken before parsing. The final check compares against it so that a
            // certificate is synthesized only when this load added none.
            int certificateCount = entries.CountItems();
            // Groups read below: 0 is the whole block, 3 its label, 5 the key type, 7 the
            // processing type, 8 the header lines and 9 the encoded body.
            MatchCursor match = (MatchCursor)(object)CryptoHelper.KeyEncoder.Match(text);
            if (match.HasMatch()) {
                do {
                    string block = match.GetGroupValue(0);
                    string blockLabel = match.GetGroupValue(3);
                    string keyType = match.GetGroupValue(5);
                    string procType = match.GetGroupValue(7);
                    string headers = match.GetGroupValue(8);
                    string body = match.GetGroupValue(9);
                    // A block with a non-empty label that equals the fixed decoded label is parsed
                    // as a certificate. Its padding is stripped first, and then the name read from
                    // it is kept as Subject.
                    if (blockLabel != null && ChunkWriter.ComputeKey<string>(blockLabel, '>', 56) != 0
                        && Transcoder.EqualsIgnoreCase(blockLabel, ErrorMessages.GetText(null, 1655472851, 0))) {
                        KeyNode entry = new KeyNode();
                        entry.Certificate = ParseCertificate(CryptoHelper.StripPadding(Transcoder.GetBytesEncoded(body)));
                        entry.Subject = ReadKeyUsage(entry.Certificate);
                        LookupHelpers.AddOrLocate<ArrayList, object>(entries, entry, 'Ș', 'Ȼ');
                        // In a do/while, continue still evaluates MoveNext, so the loop moves on
                        // to the next block and does not fall into the key handling below.
                        continue;
                    }
                    // Blocks with no label cannot be certificates. Types 6 to 9 reject them
                    // outright, and for types 10 and 13 the key type is rebuilt by joining a
                    // decoded prefix with the processing-type group.
                    if (blockLabel == null || ChunkWriter.ComputeKey<string>(blockLabel, '>', 56) == 0) {
                        switch (storeType) {
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                                throw new AppException(271, StringTable.DecodeString(8, null, 730695423));
                            case 10:
                            case 13:
                                keyType = NodeListBase.JoinValues<string, string>(ErrorMessages.GetString(null, 92632190, 0), procType, 884, 832);
                                break;
                        }
                        // An unlabeled block gets one processing type when no password was
                        // supplied and a different one when a password is present. CreateKey
                        // compares that value to decide whether the block is encrypted.
                        if (label == null || ChunkWriter.ComputeKey<string>(label, 'ʵ', 691) <= 0) {
                            procType = AlgorithmInitializer.DecodeString(1728601774, typeof(CalendarSegment), null, 8);
                        } else {
                            procType = BlobReaderBase.DecodeString(1284318452, 5, null);
                        }
                    }
                    // rawBlob is kept for every block except one processing type. Because it is
                    // only ever assigned, a value set by an earlier block stays in place.
                    if (!Transcoder.EqualsIgnoreCase(procType, AlgorithmInitializer.DecodeString(1728601766, typeof(ByteBuffer), null, 0))) {
                        rawBlob = Transcoder.GetBytesEncoded(block);
                    }
                    // Each matched block that is not a certificate goes through CreateKey. If the
                    // store holds several such blocks, the last one decides key.
                    key = CreateKeyFromText(body, label, headers, procType, keyType, algorithmName);
                } while (match.MoveNext());
            } else if (storeType == 8 || storeType == 9) {
                try {
                    KeyNode entry = new KeyNode();
                    entry.Certificate = ParseCertificate(CryptoHelper.StripPadding(data));
                    entry.Subject = ReadKeyUsage(entry.Certificate);
                    LookupHelpers.AddOrLocate<ArrayList, object>(entries, entry, 'Ɩ', 'Ƶ');
                } catch (AppException error) {
                    // Certificate parse failures are wrapped so that callers always receive code
                    // 271, with the original error kept as the inner cause.
                    throw new AppException(error, 271, ByteStringFactory.Decode(null, 4, null, 755721957));
                }
            } else if (storeType == 10 || storeType == 13) {
                match = (MatchCursor)(object)CryptoHelper.TertiaryKey.Match(text);
                if (match.HasMatch()) {
                    data = Transcoder.GetBytesEncoded(match.GetGroupValue(2));
                }
                rawBlob = data;
                key = CreateKey(data, CbcCipher.DecodeString(7, '\u0084', 1103844203), CbcCipher.DecodeString(2, '\u008B', 1103844206), AlgorithmInitializer.DecodeString(1728601763, typeof(CipherEncryptor), null, 5), ErrorMessages.GetText(null, 1655472150, 4), algorithmName);
            } else if (storeType == 14 || storeType == 15) {
                match = (MatchCursor)(object)CryptoHelper.QuaternaryKey.Match(text);
                if (!match.HasMatch()) {
                    throw new AppException(271, ArgumentHelper.GetString(null, 7, 1027069026));
                }
                key = CreateKeyFromMatch(match, label, algorithmName);
            } else if (storeType == 16 || storeType == 17) {
                // Types 16 and 17 are parsed as an XML tree only if the text contains at least one
                // of three decoded markers. If all three are missing it fails before the parser
                // runs.
                if (BlockCipherTransform.IndexOfText<string, string>(text, BlobReaderBase.DecodeString(1284318457, 6, null), 'ÿ', 'Ü') < 0
                    && BlockCipherTransform.IndexOfText<string, string>(text, NativeHandle.DecodeString(1883258409, null, 5), 'Ø', 'û') < 0
                    && BlockCipherTransform.IndexOfText<string, string>(text, ErrorMessages.GetString(null, 92632142, 8), 'ò', 'Ñ') < 0) {
                    throw new AppException(271, BlobReaderBase.DecodeString(1284318411, 2, null));
                }
                TokenReader reader = new TokenReader(null, new object());
                reader.SetSkipMode(true);
                reader.SetBaseUri(text);
                ItemList keys = new ItemList();
                // The walk adds certificates straight into entries and keys into a local list. Of
                // those keys, only the first becomes key.
                ParseXmlNode(reader.Head, algorithmName, entries, keys);
                // Fails when the tree yielded nothing at all. Because entries may already hold
                // certificates from an earlier Load, this check can pass even when this document
                // added none.
                if (entries.CountItems() <= 0 && keys.CountItems() <= 0) {
                    throw new AppException(271, BlobReaderBase.DecodeString(1284318412, 5, null));
                }
                if (keys.CountItems() > 0) {
                    key = (BindingBase)keys.FetchItem(0);
                }
            } else {
                // All other types, and types 6 and 7 without matching blocks, are rejected with
                // 271.
                throw new AppException(271, ArgumentHelper.GetString(null, 2, 1027068966));
            }
            // If this load added no certificate but produced a key with a non-null section, a
            // certificate is built from that key so the lookups have an entry to select. It is
            // flagged HasPrivateKey, which CreateWriterFor passes on as SetEnabled.
            if (entries.CountItems() == certificateCount && key != null && key.AsSection() != null) {
                KeyNode entry = new KeyNode();
                entry.Certificate = CreateCertificateFromKey(key);
                Transcoder.DecodeToString(ToByteArray(entry.Certificate));
                entry.Subject = ReadKeyUsage(entry.Certificate);
                entry.HasPrivateKey = true;
                entries.Add((object)entry);
            }
        }

        /// <summary>
        /// Builds a certificate object around a signed structure made from the key. Flag value 2
        /// selects BuildDsaKey and any other value selects ConvertRsaKey. The name passed in is a
        /// decoded prefix joined with a fresh GUID string, so each call produces a different name.
        /// </summary>
        private static ChainedPageHandler CreateCertificateFromKey(BindingBase binding) {
            ChainedPageHandler certificate = new ChainedPageHandler();
            object keyObject;
            if (binding.GetFlags() == 2) {
                keyObject = CryptoHelper.BuildDsaKey((IWritableHandle)(object)binding.AsSection(), (IReadableHandle)(object)binding.AsItem());
            } else {
                keyObject = CryptoHelper.ConvertRsaKey((IDuplexStream)(object)binding.AsSection(), (IBufferedStream)(object)binding.AsItem());
            }
            try {
                certificate.Primary = CryptoHelper.BuildSignedMessage(keyObject, NodeListBase.JoinValues<string, string>(AlgorithmInitializer.DecodeString(1728598339, typeof(ResetDecoder), null, 4), Transcoder.NewGuidString(), 552, 540), 1, 365, (CryptoRecord)null, (ItemList)null, AlgorithmInitializer.DecodeString(1728600079, typeof(NativeBindings.QueryFn), null, 1));
            } catch (CryptographicException error) {
                throw new AppException((Exception)error);
            }
            return certificate;
        }

        /// <summary>
        /// Feeds the raw bytes into a new certificate object through Consume. Callers strip any
        /// padding or encoding before this point.
        /// </summary>
        private static ChainedPageHandler ParseCertificate(byte[] data) {
            ChainedPageHandler certificate = new ChainedPageHandler();
            certificate.Consume(data);
            return certificate;
        }

        /// <summary>
        /// Walks the XML tree depth first. A certificate node contributes a KeyNode to
        /// certificates, and an RSA or DSA node contributes one key to keys. Any other node is
        /// descended into, with GetPosition used as its child count. A null node ends that branch.
        /// </summary>
        private static void ParseXmlNode(DocumentNode node, string algorithmName, ItemList certificates, ItemList keys) {
            if (node == null) {
                return;
            }
            if (node.MatchesToken(ErrorMessages.GetString(null, 92632133, 3))) {
                // A certificate node without the expected data child is skipped silently and adds
                // nothing.
                DocumentNode data = node.FindSibling(ByteStringFactory.Decode(null, 8, null, 755721912)) as DocumentNode;
                if (data != null) {
                    KeyNode entry = new KeyNode();
                    entry.Certificate = ParseCertificate(Transcoder.GetBytesFromString(data.GetText()));
                    entry.Subject = ReadKeyUsage(entry.Certificate);
                    LookupHelpers.AddOrLocate<ArrayList, object>(certificates, entry, 'ƌ', 'Ư');
                }
            } else if (node.MatchesToken(NativeHandle.DecodeString(1883258414, null, 2))) {
                // Only Modulus, Exponent, D, P, Q and InverseQ are filled from child elements. Any
                // other field keeps its default, and so does any of these six whose element is
                // absent.
                RSAParameters parameters = default(RSAParameters);
                for (int index = 0; index < node.GetPosition(); index++) {
                    DocumentNode child = node.GetNthSibling(index);
                    if (child.MatchesToken(ErrorMessages.GetString(null, 92632660, 2))) {
                        parameters.Modulus = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(StringTable.DecodeString(5, algorithmName, 730695755))) {
                        parameters.Exponent = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(BlobReaderBase.DecodeString(1284319997, 5, algorithmName))) {
                        parameters.D = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(ArgumentHelper.GetString(null, 3, 1027069518))) {
                        parameters.P = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(NativeHandle.DecodeString(1883255021, null, 0))) {
                        parameters.Q = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(AlgorithmInitializer.DecodeString(1728601257, typeof(TypeLabel), null, 7))) {
                        parameters.InverseQ = Transcoder.GetBytesFromString(child.GetText());
                    }
                }
                // The key is built with the filled parameters and the algorithm name. Child
                // elements with unrecognised names are ignored.
                LookupHelpers.AddOrLocate<ArrayList, object>(keys, new ArgumentHelper(parameters, algorithmName), 'ŭ', 'Ŏ');
            } else if (node.MatchesToken(BlobReaderBase.DecodeString(1284318458, 5, null))) {
                // The same matching is done for the DSA parameters P, Q, G, Y and X.
                DSAParameters parameters = default(DSAParameters);
                for (int index = 0; index < node.GetPosition(); index++) {
                    DocumentNode child = node.GetNthSibling(index);
                    if (child.MatchesToken(ArgumentHelper.GetString(null, 1, 1027069516))) {
                        parameters.P = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(NativeHandle.DecodeString(1883255013, null, 8))) {
                        parameters.Q = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(NativeHandle.DecodeString(1883255533, null, 0))) {
                        parameters.G = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(ExceptionText.Lookup(typeof(ResourceKeys.EntryNames), 10L, 2089787996, 6))) {
                        parameters.Y = Transcoder.GetBytesFromString(child.GetText());
                    } else if (child.MatchesToken(ErrorMessages.GetText(null, 1655472499, 0))) {
                        parameters.X = Transcoder.GetBytesFromString(child.GetText());
                    }
                }
                LookupHelpers.AddOrLocate<ArrayList, object>(keys, new DsaKeyReader(parameters, algorithmName), '\u0379', '͚');
            } else {
                for (int index = 0; index < node.GetPosition(); index++) {
                    ParseXmlNode(node.GetNthSibling(index), algorithmName, certificates, keys);
                }
            }
        }

        /// <summary>
        /// Groups 6 and 8 hold the encoded public and private parts, and group 3 is described in
        /// the comment below. The first string read from the public part decides which of two key
        /// classes is built. Any other value is rejected with 271.
        /// </summary>
        private static BindingBase CreateKeyFromMatch(MatchCursor match, string password, string algorithmName) {
            object result;
            string comment = match.GetGroupValue(3);
            string publicText = match.GetGroupValue(6);
            string privateText = match.GetGroupValue(8);
            // Group 3 is passed with the password to DecryptAes for the private part, and the
            // public part is only stripped.
            ByteBuffer3 privatePart = new ByteBuffer3(CryptoHelper.DecryptAes(CryptoHelper.StripPadding(Transcoder.GetBytesEncoded(privateText)), password, comment));
            ByteBuffer3 publicPart = new ByteBuffer3(CryptoHelper.StripPadding(Transcoder.GetBytesEncoded(publicText)));
            string keyType = CbcCipher.DecodeString(4, 'ï', 1103844200);
            try {
                keyType = publicPart.ReadString();
            } catch (AppException error) {
                throw new AppException((Exception)error, 271, ByteStringFactory.Decode(null, 1, null, 755721891));
            }
            if (Transcoder.EqualsIgnoreCase(keyType, StringTable.DecodeString(8, password, 730695239))) {
                result = new DateRecord(publicPart, privatePart, algorithmName);
            } else if (Transcoder.EqualsIgnoreCase(keyType, ByteStringFactory.Decode(null, 3, null, 755721779))) {
                result = new EncodedBlobReader(publicPart, privatePart, algorithmName);
            } else {
                throw new AppException(271, AlgorithmInitializer.DecodeString(1728598365, typeof(ValueCodec), null, 8));
            }
            return result as BindingBase;
        }

        /// <summary>
        /// Encodes the block body text to bytes and passes every other argument through to
        /// CreateKey unchanged.
        /// </summary>
        private static BindingBase CreateKeyFromText(string text, string password, string headers, string procType, string keyType, string algorithmName) {
            return CreateKey(Transcoder.GetBytesEncoded(text), password, headers, procType, keyType, algorithmName);
        }

        /// <summary>
        /// Builds a key from encoded bytes. Optional header lines supply a cipher name and an IV.
        /// The key type then picks one of three layouts: a container with a fixed magic value, a
        /// type-prefixed buffer, or DER data that may need decrypting first. Any path that ends
        /// with no key object throws 271.
        /// </summary>
        private static BindingBase CreateKey(byte[] data, string password, string headers, string procType, string keyType, string algorithmName) {
            byte[] iv = null;
            string cipherName = null;
            // The block counts as encrypted only when procType matches a decoded value. That
            // decoded value depends on the headers text.
            bool encrypted = procType != null && Transcoder.EqualsIgnoreCase(procType, BlobReaderBase.DecodeString(1284318454, 7, headers));
            object result = null;
            // Header lines are read only when the header text is non-empty. Each matching header
            // line is split by SecondaryKey into a name (group 1) and a value (group 2).
            if (headers != null && ChunkWriter.ComputeKey<string>(headers, 'ȍ', 523) > 0) {
                MatchCursor header = (MatchCursor)(object)CryptoHelper.SecondaryKey.Match(headers);
                if (header.HasMatch()) {
                    do {
                        string name = header.GetGroupValue(1);
                        string value = header.GetGroupValue(2);
                        if (value != null && ChunkWriter.ComputeKey<string>(value, 'Ɋ', 588) > 0) {
                            value = RasNative.NormalizeEntryName<string>(value, '˚', 719);
                            if (Transcoder.EqualsIgnoreCase(name, ByteStringFactory.Decode(null, 3, null, 755721769))) {
                                // The value of the matching header is split into two parts. The
                                // first part becomes the cipher name, and the second is encoded
                                // and transformed into the IV bytes. When several headers match,
                                // the last one wins.
                                string[] parts = Transcoder.SplitLines(value, ErrorMessages.GetString(null, 92633082, 3), true);
                                cipherName = parts[0];
                                iv = Transcoder.Transform(8, Transcoder.GetBytesEncoded(parts[1]));
                            }
                        }
                    } while (header.MoveNext());
                }
            }
            // Padding is stripped once here. That is why DecodePkcs8 is later called with
            // stripPadding false.
            data = CryptoHelper.StripPadding(data);
            if (Transcoder.EqualsIgnoreCase(keyType, CbcCipher.DecodeString(5, '¡', 1103845752))) {
                ByteBuffer3 reader = new ByteBuffer3(data);
                // The container must start with the 32-bit value 1064303083, or loading fails. The
                // error message names the key type that was given.
                if (reader.ReadInt32() != 1064303083) {
                    throw new AppException(271, ParserBase.Concatenate<string, string, string>(AlgorithmInitializer.DecodeString(1728598299, typeof(MultiplierBase), null, 6), keyType, ErrorMessages.GetString(null, 92632141, 4), 657, '˽'));
                }
                // The second integer is read only to move past it. Then come the type name, the
                // cipher name and the encrypted block, and the block is decrypted with the
                // password and the cipher named inside the container.
                reader.ReadInt32();
                string typeName = reader.ReadString();
                string blockCipher = reader.ReadString();
                data = reader.ReadBlock();
                data = CryptoHelper.Decrypt(data, password, blockCipher, (byte[])null, true);
                // The type name is lowercased before the prefix checks. If neither prefix matches,
                // result stays null and the final check throws 271.
                typeName = TextBuilder.ToLowerText<string>(typeName, 'Ĉ', 341);
                if (StreamWrapper.StartsWithText<string, string>(typeName, AlgorithmInitializer.DecodeString(1728598487, typeof(CipherSuite), null, 7), 972, 'ά')) {
                    result = new ServiceStatusBlob(data, algorithmName);
                } else if (StreamWrapper.StartsWithText<string, string>(typeName, ArgumentHelper.GetString(null, 7, 1027068959), 91, ';')) {
                    result = new SimpleBlobReader(data, algorithmName);
                }
            } else if (Transcoder.EqualsIgnoreCase(keyType, ErrorMessages.GetText(null, 1655472147, 1))) {
                ByteBuffer3 reader = new ByteBuffer3(data);
                string typeName = CbcCipher.DecodeString(6, 'i', 1103844202);
                try {
                    typeName = reader.ReadString();
                } catch (AppException error) {
                    throw new AppException((Exception)error, 271, ByteStringFactory.Decode(null, 0, null, 755721890));
                }
                // The first string in the buffer picks the key class, and the reader is handed on
                // already positioned after that string.
                if (Transcoder.EqualsIgnoreCase(typeName, StringTable.DecodeString(2, null, 730695245))) {
                    result = new ModuleRecord(reader, algorithmName);
                } else if (Transcoder.EqualsIgnoreCase(typeName, ByteStringFactory.Decode(null, 2, null, 755721778))) {
                    result = new CharBlobReader(reader, algorithmName);
                } else {
                    throw new AppException(271, AlgorithmInitializer.DecodeString(1728598353, typeof(TypeMarker), null, 4));
                }
            } else {
                bool decrypt;
                // Decryption is forced when the block is marked encrypted and a header gave a
                // cipher or an IV. Otherwise Decrypt runs for every key type except two decoded
                // names, and those two go to DecodePkcs8 instead.
                if (encrypted && (cipherName != null || iv != null)) {
                    decrypt = true;
                } else {
                    decrypt = !Transcoder.EqualsIgnoreCase(keyType, CbcCipher.DecodeString(1, 'Ç', 1103845735))
                        && !Transcoder.EqualsIgnoreCase(keyType, BlobReaderBase.DecodeString(1284318448, 1, algorithmName));
                }
                if (decrypt) {
                    // After decryption, five key type names choose a class. One of them goes
                    // through DecodeDer to pick by object identifier. An unlisted type leaves
                    // result null and the final check throws.
                    data = CryptoHelper.Decrypt(data, password, cipherName, iv, false);
                    if (Transcoder.EqualsIgnoreCase(keyType, ByteStringFactory.Decode(null, 8, null, 755721749))) {
                        result = new BlobDecoder(data, algorithmName);
                    } else if (Transcoder.EqualsIgnoreCase(keyType, ExceptionText.Lookup(typeof(StateData), 7L, 2089787550, 0))) {
                        result = new KeyBlobReader(data, algorithmName);
                    } else if (Transcoder.EqualsIgnoreCase(keyType, ByteStringFactory.Decode(null, 7, null, 755721748))) {
                        result = new CellStyleBinder(data, algorithmName);
                    } else if (Transcoder.EqualsIgnoreCase(keyType, ExceptionText.Lookup(typeof(ChainedPageHandler), 9L, 2089787498, 6))) {
                        result = new ResourceBlobReader(data, algorithmName);
                    } else if (Transcoder.EqualsIgnoreCase(keyType, AlgorithmInitializer.DecodeString(1728601774, typeof(NativeBindings.FlushFn), null, 8))) {
                        result = DecodeDer(data, algorithmName);
                    }
                } else {
                    // For the two excluded key types, one of them also sets DecodePkcs8's
                    // encrypted flag, so the password is used only for that type.
                    result = DecodePkcs8(data, false, Transcoder.EqualsIgnoreCase(keyType, CbcCipher.DecodeString(3, 'ó', 1103845733)), password, algorithmName);
                }
            }
            if ((BindingBase)result == null) {
                throw new AppException(271, NativeHandle.DecodeString(1883258398, null, 0));
            }
            return result as BindingBase;
        }

        /// <summary>
        /// Decodes a private key structure, first unwrapping an encrypted envelope when that flag
        /// is set, and chooses between two key classes by the algorithm identifier in child 1.
        /// AppException passes through unchanged, and any other failure becomes 271 with the
        /// original message appended.
        /// </summary>
        private static BindingBase DecodePkcs8(byte[] data, bool stripPadding, bool encrypted, string password, string algorithmName) {
            object result = null;
            try {
                if (stripPadding) {
                    data = CryptoHelper.StripPadding(data);
                }
                if (encrypted) {
                    DerCodec envelope = new DerCodec(data);
                    // In the envelope, child 0's element at index 1 holds the ciphertext. The
                    // scheme, KDF and cipher parameters sit in nested children of child 0, and the
                    // paths below walk to each of them.
                    data = envelope.SliceChild(0).ReadBytes(1);
                    string schemeOid = envelope.SliceChild(0).SliceChild(0).ReadOidString();
                    string kdfOid = envelope.SliceChild(0).SliceChild(0).SliceChild(1).SliceChild(0).ReadOidString();
                    DerCodec kdfParameters = envelope.SliceChild(0).SliceChild(0).SliceChild(1).SliceChild(0).SliceChild(1);
                    byte[] salt = kdfParameters.ReadValue() as byte[];
                    // The KDF parameters supply the salt and then the iteration count. Both go to
                    // DecryptAesCore together with the cipher's IV.
                    int iterations = kdfParameters.ReadLength();
                    DerCodec cipherParameters = envelope.SliceChild(0).SliceChild(0).SliceChild(1).SliceChild(1);
                    string cipherOid = cipherParameters.ReadOidString();
                    object iv = cipherParameters.ReadValue();
                    // Both the scheme and the KDF identifiers must equal fixed values, and so must
                    // the cipher identifier checked next. Any other combination is rejected before
                    // decryption is tried.
                    if (!MessageDecoder.ValuesEqual<string, string>(kdfOid, ByteStringFactory.Decode(null, 0, null, 755721728), 793, 887)
                        || !MessageDecoder.ValuesEqual<string, string>(schemeOid, ArgumentHelper.GetString(null, 0, 1027069173), 821, 859)) {
                        throw new AppException(271, AlgorithmInitializer.DecodeString(1728598497, typeof(PrivateKeyContainer), null, 4));
                    }
                    if (!MessageDecoder.ValuesEqual<string, string>(cipherOid, ArgumentHelper.GetString(null, 5, 1027069811), 492, 386)) {
                        throw new AppException(271, ExceptionText.Lookup(typeof(ErrorTable), 12L, 2089787510, 7));
                    }
                    data = CryptoHelper.DecryptAesCore(data, password, NativeHandle.DecodeString(1883254830, null, 7), salt, false, StringTable.DecodeString(6, null, 730697223), iterations, (byte[])iv);
                }
                // TrimBuffer runs before the identifier is read. The untrimmed data array is what
                // gets passed to the key constructor.
                DerCodec info = new DerCodec(data);
                info.TrimBuffer();
                string algorithmOid = info.SliceChild(1).ReadOidString();
                if (MessageDecoder.ValuesEqual<string, string>(algorithmOid, ByteStringFactory.Decode(null, 0, null, 755724131), 252, 146)) {
                    result = new BlobDecoder(data, algorithmName);
                } else if (MessageDecoder.ValuesEqual<string, string>(algorithmOid, NativeHandle.DecodeString(1883256167, null, 6), 783, 865)) {
                    result = new KeyBlobReader(data, algorithmName);
                } else {
                    throw new AppException(271, NodeListBase.JoinValues<string, string>(ArgumentHelper.GetString(null, 2, 1027069135), algorithmOid, 69, 113));
                }
            } catch (AppException error) {
                throw error;
            } catch (Exception error) {
                throw new AppException(271, CbcCipher.DecodeString(0, 'l', 1103845778) + AppException.ExtractMessage(error));
            }
            return result as BindingBase;
        }

        /// <summary>
        /// Like the unencrypted part of DecodePkcs8, except that the identifier is read from child
        /// 0 and it chooses between two other key classes. Errors are mapped in the same way.
        /// </summary>
        private static BindingBase DecodeDer(byte[] data, string algorithmName) {
            object result = null;
            try {
                DerCodec info = new DerCodec(data);
                info.TrimBuffer();
                string algorithmOid = info.SliceChild(0).ReadOidString();
                if (MessageDecoder.ValuesEqual<string, string>(algorithmOid, ByteStringFactory.Decode(null, 2, null, 755724129), 375, 281)) {
                    result = new CellStyleBinder(data, algorithmName);
                } else if (MessageDecoder.ValuesEqual<string, string>(algorithmOid, NativeHandle.DecodeString(1883256164, null, 5), 780, 866)) {
                    result = new ResourceBlobReader(data, algorithmName);
                } else {
                    throw new AppException(271, NodeListBase.JoinValues<string, string>(ArgumentHelper.GetString(null, 3, 1027069134), algorithmOid, 793, 813));
                }
            } catch (AppException error) {
                throw error;
            } catch (Exception error) {
                throw new AppException(271, ArgumentHelper.GetString(null, 2, 1027069062) + AppException.ExtractMessage(error));
            }
            return result as BindingBase;
        }

        /// <summary>
        /// Looks up by issuer and serial number. A fixed decoded subject and no encoded bytes fill
        /// the remaining arguments.
        /// </summary>
        public virtual ProfileStore CreateWriter(string issuer, string serialNumber) {
            return this.CreateWriterFor(issuer, serialNumber, CbcCipher.DecodeString(8, '>', 1103844196), (byte[])null);
        }

        /// <summary>
        /// Looks up by subject and encoded certificate bytes. Fixed decoded values stand in for
        /// issuer and serial, and CreateWriterFor's issuer-and-serial branch runs only when both of
        /// those values are non-empty.
        /// </summary>
        public virtual ProfileStore CreateWriterFromBytes(string subject, byte[] encoded) {
            return this.CreateWriterFor(CbcCipher.DecodeString(6, '°', 1103844202), CbcCipher.DecodeString(1, '2', 1103844205), subject, encoded);
        }

        /// <summary>
        /// Picks a certificate from entries and fills a ProfileStore with key data, certificate
        /// data, or both. Key hashes are written first and certificate values overwrite them. It
        /// fails with 272 only when there is neither a selected certificate nor a key.
        /// </summary>
        protected internal virtual ProfileStore CreateWriterFor(string issuer, string serialNumber, string subject, byte[] encoded) {
            KeyNode selected = null;
            for (int index = 0; index < entries.CountItems(); index++) {
                KeyNode node = (KeyNode)entries.FetchItem(index);
                // When both issuer and serial are non-empty, only they decide the match: the
                // issuer name and the normalized serial must both be equal. The last matching
                // entry wins, and continue skips the subject and byte checks for every entry.
                if (ChunkWriter.ComputeKey<string>(issuer, '͵', 883) > 0 && ChunkWriter.ComputeKey<string>(serialNumber, 'ɉ', 591) > 0) {
                    string nodeIssuer = ReadSubjectName(node.Certificate);
                    string nodeSerial = this.ReadSerialText(node.Certificate);
                    if (MessageDecoder.ValuesEqual<string, string>(nodeIssuer, issuer, 943, 961)
                        && MessageDecoder.ValuesEqual<string, string>(EncodingProvider.NormalizeText<string>(nodeSerial, 150, 'Ý'), EncodingProvider.NormalizeText<string>(serialNumber, 850, '̙'), 624, 542)) {
                        selected = node;
                    }
                    continue;
                }
                string nodeSubject = ReadKeyUsage(node.Certificate);
                // A subject equal to a fixed decoded value selects every entry in turn, so the
                // last entry wins. An exact case-insensitive subject match selects that entry and
                // stops the loop at once.
                if (MessageDecoder.ValuesEqual<string, string>(subject, ByteStringFactory.Decode(null, 3, null, 755723311), 169, 199)) {
                    selected = node;
                } else if (Transcoder.EqualsIgnoreCase(nodeSubject, subject)) {
                    selected = node;
                    break;
                } else if (selected == null
                    && BlockCipherTransform.IndexOfText<string, string>(TextBuilder.ToLowerText<string>(nodeSubject, 'ķ', 362), TextBuilder.ToLowerText<string>(subject, 'Ǯ', 435), 'U', 'v') > -1) {
                    selected = node;
                }
                // A byte-for-byte match with the encoded certificate overrides the earlier choice.
                // It does not stop the loop, though, so a later exact subject match can still take
                // over.
                if (Transcoder.BytesEqual(encoded, ToByteArray(node.Certificate))) {
                    selected = node;
                }
            }
            ProfileStore store = new ProfileStore();
            // Key-only data is recorded first: the original key bytes, a region chosen by key flag
            // 1 or 2, and three hashes of the key bytes. Any of these is overwritten if a
            // certificate was selected.
            if (rawBlob != null && rawBlob.Length > 0) {
                store.SetPayload(rawBlob);
                if (key.GetFlags() == 1) {
                    store.SetRegion(ErrorMessages.GetText(null, 1655473129, 2));
                } else if (key.GetFlags() == 2) {
                    store.SetRegion(StringTable.DecodeString(1, subject, 730696656));
                }
                byte[] keyBytes = ChannelBase.EmptyBytes;
                // Key bytes are unwrapped when the raw blob still has the text block form, and
                // only padding-stripped otherwise. The hashes are therefore computed over the
                // decoded key.
                MatchCursor match = (MatchCursor)(object)CryptoHelper.KeyEncoder.Match(Transcoder.DecodeUnicode(rawBlob));
                if (match.HasMatch()) {
                    keyBytes = CryptoHelper.UnwrapBytes(rawBlob);
                } else {
                    keyBytes = CryptoHelper.StripPadding(rawBlob);
                }
                store.SetTag(CryptoHelper.HashToString(ExceptionText.Lookup(typeof(FileTime), 10L, 2089791349, 1), keyBytes));
                store.SetSuffix(CryptoHelper.HashToString(AlgorithmInitializer.DecodeString(1728600079, typeof(ByteStringFactory), null, 1), keyBytes));
                store.SetAlias(CryptoHelper.HashToString(ErrorMessages.GetText(null, 1655473597, 1), keyBytes));
            }
            if (key != null) {
                store.SetRevision(key.GetCode());
            }
            // A selected certificate supplies the payload, validity dates, extensions, names, key
            // size, serial, signature algorithm, hashes and the HasPrivateKey flag. Its values
            // replace the key-derived ones set above.
            if (selected != null) {
                subjectName = ReadKeyUsage(selected.Certificate);
                byte[] certificateBytes = ToByteArray(selected.Certificate);
                store.SetPayload(certificateBytes);
                store.SetEndpoint(GetValidFromText(selected.Certificate));
                store.SetTitle(GetValidToText(selected.Certificate));
                store.SetItems(ReadEntries(selected.Certificate));
                store.SetLabel(ReadSubjectName(selected.Certificate));
                store.SetCaption(selected.Subject);
                store.SetRegion(ReadIssuerName(selected.Certificate));
                store.SetRevision(ReadVersion(selected.Certificate));
                store.SetOwner(this.ReadSerialText(selected.Certificate));
                store.SetNote(this.ReadSignatureAlgorithm(selected.Certificate));
                store.SetCode(subjectName);
                store.SetTag(CryptoHelper.HashToString(ExceptionText.Lookup(typeof(EncodedBlobReader), 9L, 2089791348, 0), certificateBytes));
                store.SetSuffix(CryptoHelper.HashToString(AlgorithmInitializer.DecodeString(1728600070, typeof(BufferDecoder), null, 8), certificateBytes));
                store.SetAlias(CryptoHelper.HashToString(ErrorMessages.GetText(null, 1655473594, 6), certificateBytes));
                store.SetDescription(this.ReadPublicKeyText(selected.Certificate));
                store.SetKey(selected.Alias);
                store.SetEnabled(selected.HasPrivateKey);
            } else if (key == null) {
                throw new AppException(272, ErrorMessages.GetString(null, 92631731, 4));
            }
            // Whatever payload ended up in the store is remembered as publicBlob: certificate
            // bytes if a certificate was selected, otherwise rawBlob.
            publicBlob = store.GetPayload();
            return store;
        }

        public virtual void ThrowUnsupported(string value) {
            throw new AppException(702, ByteStringFactory.Decode(null, 2, null, 755722841));
        }

        /// <summary>
        /// Returns a duplicate of the certificate bytes so that callers never hold the
        /// certificate's own array.
        /// </summary>
        protected internal byte[] ToByteArray(ChainedPageHandler certificate) {
            return Transcoder.Duplicate(certificate.GetBytes()) as byte[];
        }

        /// <summary>
        /// Reads the certificate's start-of-validity time, parses it using its limit and value, and
        /// formats it with a fixed decoded pattern.
        /// </summary>
        protected internal string GetValidFromText(ChainedPageHandler certificate) {
            DateTime date = CryptoHelper.ParseDate(certificate.Primary.Content.Writer.NotBefore.limit, certificate.Primary.Content.Writer.NotBefore.Value);
            return DateFormatter.FormatDate(date, BlobReaderBase.DecodeString(1284320982, 4, null)) as string;
        }

        protected internal string GetValidToText(ChainedPageHandler certificate) {
            DateTime date = CryptoHelper.ParseDate(certificate.Primary.Content.Writer.NotAfter.limit, certificate.Primary.Content.Writer.NotAfter.Value);
            return DateFormatter.FormatDate(date, BlobReaderBase.DecodeString(1284320978, 0, null)) as string;
        }

        /// <summary>
        /// Builds one BinaryPayloadRecord per certificate extension from its identifier, its value,
        /// and a flag. The flag is true only when the parser part holds a value whose first byte is
        /// non-zero. When the extensions part is absent, an empty serializer gives an empty list.
        /// </summary>
        protected internal ItemList ReadEntries(ChainedPageHandler certificate) {
            ItemList list = new ItemList();
            GroupSerializer extensions;
            if (certificate.Primary.Content.Control.Final) {
                extensions = new GroupSerializer();
                extensions.Consume(certificate.Primary.Content.Control.buffer);
            } else {
                extensions = new GroupSerializer();
            }
            for (int index = 0; index < extensions.GetFinal(); index++) {
                RecordWriter2 extension = (RecordWriter2)(object)extensions.GetChild(index);
                LookupHelpers.AddOrLocate<ArrayList, object>(list, new BinaryPayloadRecord(extension.reader.Text, extension.scanner.buffer, extension.parser.GetFinal() && extension.parser.buffer[0] != 0), 'ǳ', 'ǐ');
            }
            return list;
        }

        /// <summary>
        /// Builds a name string from the Flusher name sequence. Callers treat this name as the
        /// issuer: CreateWriterFor compares it with the issuer argument, and BuildChain with a
        /// candidate's subject.
        /// </summary>
        protected internal string ReadSubjectName(ChainedPageHandler certificate) {
            ItemList names = (ItemList)certificate.Primary.Content.Flusher.Sequence.Items;
            string result = CbcCipher.DecodeString(5, '*', 1103844201);
            for (int index = 0; index < names.CountItems(); index++) {
                DispatchStage relativeName = (DispatchStage)names.FetchItem(index);
                ItemList attributes = (ItemList)relativeName.Items;
                for (int position = 0; position < attributes.CountItems(); position++) {
                    ResourceStage attribute = (ResourceStage)attributes.FetchItem(position);
                    string type = ((TextSegment)attribute.ConfigHost).Text;
                    string value = CbcCipher.DecodeString(6, 'N', 1103844202);
                    // Attribute values whose limit is 30 are decoded with a specific decoded
                    // encoding, and all other values with the default conversion.
                    if (attribute.Worker.limit == 30) {
                        value = Transcoder.DecodeWithEncoding(attribute.Worker.buffer, ErrorMessages.GetText(null, 1655472448, 4));
                    } else {
                        value = Transcoder.BytesToString(attribute.Worker.buffer);
                    }
                    // Values that contain a decoded character sequence are wrapped in a decoded
                    // prefix and suffix. Type identifiers known to CryptoHelper.Lookup are swapped
                    // for the result it returns.
                    if (BlockCipherTransform.IndexOfText<string, string>(value, ErrorMessages.GetString(null, 92633073, 8), '̀', '̣') >= 0) {
                        value = ParserBase.Concatenate<string, string, string>(BlobReaderBase.DecodeString(1284318348, 4, null), value, BlobReaderBase.DecodeString(1284318344, 0, null), 568, 'ɔ');
                    }
                    if (CryptoHelper.Lookup(type) != null) {
                        type = CryptoHelper.Lookup(type);
                    }
                    string[] parts = new string[5];
                    parts[0] = result;
                    // The separator is added only after the first attribute, so for example two
                    // attributes give first, separator, type, joiner, value.
                    parts[1] = ChunkWriter.ComputeKey<string>(result, 'ο', 953) > 0 ? BlobReaderBase.DecodeString(1284319599, 3, null) : CbcCipher.DecodeString(1, 'Æ', 1103844205);
                    parts[2] = type;
                    parts[3] = ByteStringFactory.Decode(null, 7, null, 755723855);
                    parts[4] = value;
                    result = StreamDecoder3.JoinStrings(parts, 70, 43);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the public key bytes as text. For two algorithm identifiers the bytes are first
        /// passed through Transcoder.Decrypt with a decoded name.
        /// </summary>
        protected internal static string ReadAlgorithmName(ChainedPageHandler certificate) {
            byte[] data = certificate.Primary.Content.Reader.GetBytes();
            string algorithm = certificate.Primary.Content.Reader.Parser.Algorithm.Text;
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, ByteStringFactory.Decode(null, 5, null, 755724134), 347, 309)) {
                data = Transcoder.Decrypt(data, AlgorithmInitializer.DecodeString(1728598454, typeof(ResourceKeys.DigestNames), null, 3));
            } else if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883256161, null, 0), 448, 430)) {
                data = Transcoder.Decrypt(data, ArgumentHelper.GetString(null, 5, 1027070817));
            }
            return Transcoder.BytesToString(data);
        }

        /// <summary>
        /// Despite its name, it maps the public key algorithm identifier to one of three decoded
        /// labels. ExtractText uses that label to choose how to transform the exported key.
        /// </summary>
        protected internal string ReadIssuerName(ChainedPageHandler certificate) {
            string algorithm = certificate.Primary.Content.Reader.Parser.Algorithm.Text;
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, ByteStringFactory.Decode(null, 3, null, 755724128), 553, 583)) {
                return ErrorMessages.GetText(null, 1655473135, 4);
            }
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883256161, null, 0), 954, 980)) {
                return StringTable.DecodeString(3, null, 730696658);
            }
            return CbcCipher.DecodeString(4, ']', 1103844200);
        }

        /// <summary>
        /// Returns the key size in bits: from the modulus for one key kind and from the public
        /// value for the other, or 0 for any other key.
        /// </summary>
        protected internal int ReadVersion(ChainedPageHandler certificate) {
            object publicKey = certificate.Primary.Content.Reader.Inner;
            if (publicKey is HeaderReader) {
                return this.RoundKeyBits(((HeaderReader)publicKey).Header.buffer);
            }
            if (publicKey is CalendarSegment) {
                return this.RoundKeyBits(((CalendarSegment)publicKey).buffer);
            }
            return 0;
        }

        /// <summary>
        /// Rounds the bit length up to a whole number of bytes. A 2047-bit value gives (2047 + 7) /
        /// 8 * 8 = 2048, and a 1024-bit value stays 1024.
        /// </summary>
        private int RoundKeyBits(byte[] value) {
            int bits = new BigNumber(value).BitLength();
            return (bits + 7) / 8 * 8;
        }

        /// <summary>
        /// Formats the serial as hexadecimal from its unsigned value. A decoded prefix is prepended
        /// on each pass of the loop until its counter reaches twice the byte count; for a 3-byte
        /// serial the bound is 6, so a count of 3 from ComputeKey adds the prefix three times.
        /// </summary>
        protected internal string ReadSerialText(ChainedPageHandler certificate) {
            byte[] serial = certificate.Primary.Content.Counter.buffer;
            string text = EncodingProvider.NormalizeText<string>(new BigNumber(1, serial).ToText(16), 821, ';');
            for (int length = ChunkWriter.ComputeKey<string>(text, '\u0004', 2); length < serial.Length * 2; length++) {
                text = NodeListBase.JoinValues<string, string>(CbcCipher.DecodeString(8, 'e', 1103843618), text, 246, 194);
            }
            return text;
        }

        /// <summary>
        /// Four signature algorithm identifiers map to fixed decoded names, and any other
        /// identifier is resolved by CryptoHelper.Resolve.
        /// </summary>
        protected internal string ReadSignatureAlgorithm(ChainedPageHandler certificate) {
            string algorithm = certificate.Primary.SignatureAlgorithm.Algorithm.Text;
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, NativeHandle.DecodeString(1883254951, null, 5), 761, 663)) {
                return ErrorMessages.GetText(null, 1655472325, 0);
            }
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, ByteStringFactory.Decode(null, 4, null, 755722992), 455, 425)) {
                return CbcCipher.DecodeString(4, '6', 1103843747);
            }
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, CbcCipher.DecodeString(6, 'n', 1103844485), 790, 888)) {
                return ExceptionText.Lookup(typeof(SignatureNames), 8L, 2089788262, 2);
            }
            if (MessageDecoder.ValuesEqual<string, string>(algorithm, StringTable.DecodeString(2, null, 730697137), 252, 146)) {
                return NativeHandle.DecodeString(1883255918, null, 4);
            }
            return CryptoHelper.Resolve(algorithm);
        }

        /// <summary>
        /// Builds the name string from the Tracker name sequence in the same way as
        /// ReadSubjectName. Callers use it as the certificate's subject for selection, for the
        /// KeyNode Subject, and for chain building.
        /// </summary>
        protected internal static string ReadKeyUsage(ChainedPageHandler certificate) {
            ItemList names = (ItemList)certificate.Primary.Content.Tracker.Sequence.Items;
            string result = CbcCipher.DecodeString(7, 'Þ', 1103844203);
            for (int index = 0; index < names.CountItems(); index++) {
                DispatchStage relativeName = (DispatchStage)names.FetchItem(index);
                ItemList attributes = (ItemList)relativeName.Items;
                for (int position = 0; position < attributes.CountItems(); position++) {
                    ResourceStage attribute = (ResourceStage)attributes.FetchItem(position);
                    string type = ((TextSegment)attribute.ConfigHost).Text;
                    string value = CbcCipher.DecodeString(2, 'ó', 1103844206);
                    if (attribute.Worker.limit == 30) {
                        value = Transcoder.DecodeWithEncoding(attribute.Worker.buffer, ErrorMessages.GetText(null, 1655472449, 5));
                    } else {
                        value = Transcoder.BytesToString(attribute.Worker.buffer);
                    }
                    if (BlockCipherTransform.IndexOfText<string, string>(value, ErrorMessages.GetString(null, 92633073, 8), '¶', '\u0095') >= 0) {
                        value = ParserBase.Concatenate<string, string, string>(BlobReaderBase.DecodeString(1284318345, 1, null), value, BlobReaderBase.DecodeString(1284318351, 7, null), 574, 'ɒ');
                    }
                    if (CryptoHelper.Lookup(type) != null) {
                        type = CryptoHelper.Lookup(type);
                    }
                    string[] parts = new string[5];
                    parts[0] = result;
                    parts[1] = ChunkWriter.ComputeKey<string>(result, 'Ƀ', 581) > 0 ? BlobReaderBase.DecodeString(1284319597, 1, null) : CbcCipher.DecodeString(2, '\u000B', 1103844206);
                    parts[2] = type;
                    parts[3] = ByteStringFactory.Decode(null, 4, null, 755723852);
                    parts[4] = value;
                    result = StreamDecoder3.JoinStrings(parts, 934, 971);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the certificate's Version value of 0, 1 or 2 to a decoded label, with a fourth
        /// label for any other value.
        /// </summary>
        protected internal string ReadPublicKeyText(ChainedPageHandler certificate) {
            switch (((CertificateContext)(object)certificate.Primary.Content.Buffer.current).Version) {
                case 0:
                    return NativeHandle.DecodeString(1883255955, null, 6);
                case 1:
                    return ByteStringFactory.Decode(null, 0, null, 755723341);
                case 2:
                    return BlobReaderBase.DecodeString(1284321220, 0, null);
                default:
                    return CbcCipher.DecodeString(6, 'o', 1103844202);
            }
        }

        /// <summary>
        /// Ignores both arguments: it returns the loaded key's section as an IKeySet, or null when
        /// no key exists or the section is not one.
        /// </summary>
        public virtual IKeySet FindKey(string subject, string format) {
            if (key == null) {
                return null;
            }
            return key.AsSection() as IKeySet;
        }

        /// <summary>
        /// A loaded key takes precedence and is returned without looking at the arguments. Without
        /// a key it selects a certificate by the same rules as CreateWriterFor's subject branch,
        /// and then builds a public key from it.
        /// </summary>
        public virtual IKeyPair FindKeyEntry(string subject, byte[] encoded) {
            if (key != null) {
                return key.AsItem() as IKeyPair;
            }
            KeyNode selected = null;
            for (int index = 0; index < entries.CountItems(); index++) {
                KeyNode node = (KeyNode)entries.FetchItem(index);
                if (MessageDecoder.ValuesEqual<string, string>(subject, ByteStringFactory.Decode(null, 5, null, 755723305), 422, 456)) {
                    selected = node;
                } else if (MessageDecoder.ValuesEqual<string, string>(ReadKeyUsage(node.Certificate), subject, 31, 113)) {
                    selected = node;
                    break;
                } else if (selected == null && BlockCipherTransform.IndexOfText<string, string>(ReadKeyUsage(node.Certificate), subject, 'ǲ', 'Ǒ') > -1) {
                    selected = node;
                }
                if (Transcoder.BytesEqual(encoded, ToByteArray(node.Certificate))) {
                    selected = node;
                }
            }
            return this.ReadKeyItem(selected == null ? null : selected.Certificate);
        }

        /// <summary>
        /// Imports the certificate's public key through a provider, from modulus and exponent for
        /// one kind or from the domain parameters and public value for the other. A failure, or any
        /// other key kind, throws 280, and a null certificate gives null.
        /// </summary>
        protected internal IKeyPair ReadKeyItem(ChainedPageHandler certificate) {
            if (certificate == null) {
                return null;
            }
            IBufferHolder imported = null;
            object publicKey = certificate.Primary.Content.Reader.Inner;
            if (publicKey is HeaderReader) {
                try {
                    object provider = ProviderBase.Create(AlgorithmInitializer.DecodeString(1728600307, typeof(PasswordMasker), null, 0));
                    BigNumber modulus = new BigNumber(1, ((HeaderReader)publicKey).Header.buffer);
                    BigNumber exponent = new BigNumber(1, ((HeaderReader)publicKey).Payload.buffer);
                    imported = (provider as ProviderBase).ImportKey(new ConnectionPair(modulus, exponent));
                } catch (Exception) {
                    throw new AppException(280, ByteStringFactory.Decode(null, 7, null, 755722223));
                }
            } else if (publicKey is CalendarSegment) {
                try {
                    StreamDecoder2 parameters = new StreamDecoder2();
                    parameters.Consume(certificate.Primary.Content.Reader.Parser.Parameters.GetBytes());
                    BigNumber y = new BigNumber(1, ((CalendarSegment)publicKey).buffer);
                    BigNumber p = new BigNumber(1, parameters.Header.buffer);
                    BigNumber q = new BigNumber(1, parameters.Body.buffer);
                    BigNumber g = new BigNumber(1, parameters.Footer.buffer);
                    CertificateHelper2 dsaKey = new CertificateHelper2(y, p, q, g);
                    object provider = ProviderBase.Create(CbcCipher.DecodeString(8, 'Ý', 1103843620));
                    imported = (provider as ProviderBase).ImportKey((IInput)dsaKey);
                } catch (Exception) {
                    throw new AppException(280, ByteStringFactory.Decode(null, 7, null, 755722223));
                }
            } else {
                throw new AppException(280, ErrorMessages.GetString(null, 92632147, 0));
            }
            return imported as IKeyPair;
        }

        /// <summary>
        /// Selects a certificate by the same rules as FindKeyEntry, falling back to the loaded key
        /// when none is selected. It then exports the key bytes, transforms them when the label is
        /// one of two values, and returns the result as text.
        /// </summary>
        public virtual string ExtractText(string subject, byte[] encoded) {
            KeyNode selected = null;
            for (int index = 0; index < entries.CountItems(); index++) {
                KeyNode node = (KeyNode)entries.FetchItem(index);
                if (MessageDecoder.ValuesEqual<string, string>(subject, ByteStringFactory.Decode(null, 5, null, 755723305), 427, 453)) {
                    selected = node;
                } else if (MessageDecoder.ValuesEqual<string, string>(ReadKeyUsage(node.Certificate), subject, 381, 275)) {
                    selected = node;
                    break;
                } else if (selected == null && BlockCipherTransform.IndexOfText<string, string>(ReadKeyUsage(node.Certificate), subject, 'ϒ', 'ϱ') > -1) {
                    selected = node;
                }
                if (Transcoder.BytesEqual(encoded, ToByteArray(node.Certificate))) {
                    selected = node;
                }
            }
            byte[] data = ChannelBase.EmptyBytes;
            IBufferHolder keyPair = null;
            string kind = CbcCipher.DecodeString(8, '\u0013', 1103844196);
            if (selected != null && selected.Certificate != null) {
                keyPair = this.ReadKeyItem(selected.Certificate);
                kind = ReadIssuerName(selected.Certificate);
            } else if (key != null) {
                keyPair = key.AsItem();
                // With no certificate, the label comes from the key's flag value (1 or 2). For any
                // other flag the label keeps its decoded default.
                if (key.GetFlags() == 1) {
                    kind = ErrorMessages.GetText(null, 1655473123, 8);
                } else if (key.GetFlags() == 2) {
                    kind = StringTable.DecodeString(5, null, 730696660);
                }
            }
            if (keyPair != null) {
                data = keyPair.ExportBytes();
            }
            if (MessageDecoder.ValuesEqual<string, string>(kind, ErrorMessages.GetText(null, 1655473132, 7), 477, 435)) {
                data = Transcoder.Decrypt(data, AlgorithmInitializer.DecodeString(1728598452, typeof(DigestAlgorithms), null, 1));
            } else if (MessageDecoder.ValuesEqual<string, string>(kind, StringTable.DecodeString(7, null, 730696662), 143, 225)) {
                data = Transcoder.Decrypt(data, ArgumentHelper.GetString(null, 2, 1027070822));
            }
            return Transcoder.BytesToString(data);
        }

        /// <summary>
        /// Exports the key section's bytes and transforms them according to GetState, which is the
        /// key's flag value 1 or 2 here. Any exception makes it return null instead of throwing.
        /// </summary>
        public virtual string ReadName(string subject, string format) {
            string result;
            try {
                if (key == null) {
                    return null;
                }
                object section = key.AsSection();
                byte[] data = ChannelBase.EmptyBytes;
                if (section as IKeySet != null) {
                    data = ((IKeySet)section).ExportBytes();
                }
                switch (GetState()) {
                    case 1:
                        data = Transcoder.Decrypt(data, AlgorithmInitializer.DecodeString(1728598084, typeof(ChunkWriter), null, 0));
                        break;
                    case 2:
                        data = Transcoder.Decrypt(data, ArgumentHelper.GetString(null, 5, 1027070834));
                        break;
                }
                result = Transcoder.BytesToString(data);
            } catch (Exception) {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// True only when a key exists and its section is not null. The subject is ignored, and an
        /// exception is treated as false.
        /// </summary>
        public virtual bool HasKey(string subject) {
            bool result;
            try {
                if (key != null) {
                    result = key.AsSection() != null;
                } else {
                    result = false;
                }
            } catch (Exception) {
                result = false;
            }
            return result;
        }

        public virtual string GetFormatLabel(string subject) {
            return CbcCipher.DecodeString(2, '\u001D', 1103844206);
        }

        /// <summary>
        /// Reports the key's flag value when a key is loaded. Otherwise it returns 0 for an empty
        /// store and -1 for a store holding only certificates.
        /// </summary>
        public virtual int GetState() {
            if (key != null) {
                return key.GetFlags();
            }
            if (entries.CountItems() <= 0) {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Picks the last entry whose Subject equals the argument, or the first entry when none
        /// matches. It returns that certificate followed by its issuers in order, and an empty
        /// array when entries is empty.
        /// </summary>
        public virtual CryptoRecord[] GetAttributes(string subject) {
            ItemList records = new ItemList();
            ChainedPageHandler certificate = null;
            for (int index = 0; index < entries.CountItems(); index++) {
                KeyNode node = (KeyNode)entries.FetchItem(index);
                if (MessageDecoder.ValuesEqual<string, string>(node.Subject, subject, 96, 14)) {
                    certificate = node.Certificate;
                }
            }
            if (certificate == null && entries.CountItems() > 0) {
                certificate = ((KeyNode)entries.FetchItem(0)).Certificate;
            }
            if (certificate != null) {
                LookupHelpers.AddOrLocate<ArrayList, object>(records, new CryptoRecord(Transcoder.Decrypt(ToByteArray(certificate), ErrorMessages.GetText(null, 1655472850, 1))), 'Μ', 'ο');
                BuildChain(certificate, records);
            }
            return (CryptoRecord[])records.ToArray(typeof(CryptoRecord));
        }

        /// <summary>
        /// Stops at a certificate whose subject and issuer names are equal. Otherwise it appends
        /// the first entry named as the issuer whose signature check succeeds and then recurses
        /// from that entry. A CryptographicException makes that candidate count as a mismatch.
        /// </summary>
        private void BuildChain(ChainedPageHandler certificate, ItemList chain) {
            string subject = ReadKeyUsage(certificate);
            string issuer = ReadSubjectName(certificate);
            if (MessageDecoder.ValuesEqual<string, string>(subject, issuer, 417, 463)) {
                return;
            }
            for (int index = 0; index < entries.CountItems(); index++) {
                KeyNode node = (KeyNode)entries.FetchItem(index);
                string candidate = ReadKeyUsage(node.Certificate);
                if (!MessageDecoder.ValuesEqual<string, string>(issuer, candidate, 418, 460)) {
                    continue;
                }
                CryptoRecord record = new CryptoRecord(Transcoder.Decrypt(ToByteArray(node.Certificate), ErrorMessages.GetText(null, 1655472854, 5)));
                try {
                    if (CryptoHelper.VerifySignature(certificate.Primary, record)) {
                        LookupHelpers.AddOrLocate<ArrayList, object>(chain, record, 'Ď', 'ĭ');
                        BuildChain(node.Certificate, chain);
                        return;
                    }
                } catch (CryptographicException) {
                }
            }
        }

        /// <summary>
        /// Passes every entry to the manager with its transformed bytes, subject, issuer and
        /// serial, and the final flag set to false.
        /// </summary>
        public virtual void WriteEntries(CertificateManager manager) {
            for (int index = 0; index < entries.CountItems(); index++) {
                ChainedPageHandler certificate = ((KeyNode)entries.FetchItem(index)).Certificate;
                manager.RaiseCertList(Transcoder.Decrypt(ToByteArray(certificate), ErrorMessages.GetText(null, 1655472852, 7)), ReadKeyUsage(certificate), ReadSubjectName(certificate), this.ReadSerialText(certificate), false);
            }
        }

        /// <summary>
        /// This and the following write, read and handle members always throw 702, so this codec
        /// can only be read from.
        /// </summary>
        public virtual void WriteRecord(string name, int offset, int count, CryptoRecord record, ProfileStore store, ItemList items, string text, int flags, string format) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598110, typeof(ChunkReader), null, 8));
        }

        public virtual void WriteHeader(string name, string value) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598103, typeof(NetcodeClient), null, 1));
        }

        public virtual void WriteFooter(string name, string value, string format, int flags) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598096, typeof(ChunkWriter), null, 6));
        }

        public virtual void WritePadding(byte[] data, string name, string format, int flags) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598101, typeof(ResourceKeys.WriterNames), null, 3));
        }

        public virtual void WriteBody(string name, int offset, int count, CryptoRecord record, ProfileStore store, ItemList items, string text, int flags, string format) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598098, typeof(PrivateKeyContainer), null, 4));
        }

        public virtual string ReadBlock(byte[] data, long position, int count, string format) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598110, typeof(CipherBase), null, 8));
        }

        public virtual nint GetHandle() {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598101, typeof(HashingEncoder), null, 3));
        }

        public virtual void SetHandle(nint handle) {
            throw new AppException(702, AlgorithmInitializer.DecodeString(1728598102, typeof(HandleNames), null, 0));
        }

        /// <summary>
        /// The static constructor hooks resource resolution once, before the type is first used.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        static KeyBlobCodec() {
            ControlPropertySetters.HookResourceResolve();
        }
    }
}
