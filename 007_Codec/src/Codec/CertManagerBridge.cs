/*
 * Manages certificate stores and keys for a caller. It holds settings such as validity days,
 * buffer size, key details, store path, bytes and data, and a name-based property reader gets or
 * sets them. It lists store names either through a native enumeration callback or by reading
 * registry subkeys. It serializes certificate data through a store object chosen from the mode.
 * Results go to the events sink when the constructor was given one, and some or all of them are
 * also written as lines into a StringWriter. Each render or serialize call creates a new writer
 * and returns its text. The constructor assigns defaults and then calls Reset, which overrides
 * several of them.
 */
namespace Codec {
    using System;
    using System.IO;
    using System.Text;
    using System.Security.Cryptography.X509Certificates;
    using nsoftware.core;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// The members session, mode, label, pendingError and UseNativeApi are used here but not
    /// declared in this class, so they come from the base class.
    /// </summary>
    internal sealed class CertManagerBridge : CertManagerBase {
        /// <summary>
        /// Held in a field so the delegate passed to native enumeration stays referenced while
        /// native code calls back into OnStoreEnumerated.
        /// </summary>
        private NativeInterop.NotifyCallback notifyCallback;
        /// <summary>
        /// Replaced by the session's list whenever SetCursor receives a non-null session; a null
        /// session leaves the previous list in place.
        /// </summary>
        private ItemList itemList;
        private int bufferSize;
        /// <summary>
        /// SetLastStatus accepts only 1 or 2. The constructor assigns 0 directly, and Reset then
        /// sets it to 1.
        /// </summary>
        private int lastStatus;
        private int validityDays;
        private string storePath;
        private string data;
        private string secondaryData;
        private bool optionFlag;
        private byte[] bytes;
        /// <summary>
        /// Null until RenderDocument, RenderMachineText or SerializeCertificate creates a fresh
        /// writer; the Raise methods write into whichever writer is current.
        /// </summary>
        private StringWriter output;
        /// <summary>
        /// Stays null unless the constructor's first argument implements ICertmgrEvents; when null,
        /// results are only written to output.
        /// </summary>
        private nsoftware.core.ICertmgrEvents events;
        private string configValue;
        private XteaAlgorithm.KeyInfo keyInfo;

        /// <summary>
        /// The argument e is only checked as a possible event sink, and p is handed to the base
        /// constructor. Defaults set here for Exponent, lastStatus, bytes, data, secondaryData,
        /// ContainerName, AlgorithmName and storePath are overwritten by the Reset call at the end.
        /// The session created here is also discarded, because Reset calls SetCursor(null).
        /// </summary>
        internal CertManagerBridge(object e, object p) : base(p) {
            keyInfo = new XteaAlgorithm.KeyInfo();
            session = new Session();
            itemList = new ItemList();
            bufferSize = 1024;
            keyInfo.KeySpec = 3;
            lastStatus = 0;
            keyInfo.Exponent = 0;
            mode = 0;
            validityDays = 365;
            keyInfo.ProviderName = ErrorMessages.GetString('þ', 2, 2043365931, 4);
            keyInfo.ContainerName = ErrorMessages.GetString('(', 11, 2043365930, 5);
            storePath = ErrorMessages.GetString('*', 3, 2043365935, 0);
            keyInfo.OptionsName = PacketSerializer.LookupString('Î', 7, 60406971, 7);
            data = ErrorMessages.GetString('\u008B', 4, 2043365935, 0);
            secondaryData = ErrorMessages.GetString('\u0002', 11, 2043365933, 2);
            keyInfo.AlgorithmName = ErrorMessages.GetString('\u008B', 12, 2043365932, 3);
            label = ArrayHelper.GetString(1387974811, 24, 0);
            optionFlag = false;
            bytes = ByteEncoder.FromString(PacketSerializer.LookupString('\u0001', 6, 60406045, 17));
            keyInfo.Usages = new string[] { ErrorMessages.GetString('\u0012', 12, 2043365934, 1) };
            output = null;
            events = null;
            configValue = ErrorMessages.GetString('Î', 6, 2043365931, 4);
            if (e is nsoftware.core.ICertmgrEvents) {
                events = (nsoftware.core.ICertmgrEvents)e;
            }
            // Bound before Reset so the callback exists whenever native enumeration runs.
            notifyCallback = new NativeInterop.NotifyCallback(this.OnStoreEnumerated);
            Reset();
        }

        /// <summary>
        /// A null value clears the session, but itemList keeps the list taken from the previous
        /// session.
        /// </summary>
        internal void SetCursor(Session value) {
            session = value;
            if (value != null) {
                itemList = value.GetOrCreateList();
            }
        }

        internal void SetMode(int value) {
            mode = value;
        }

        internal int GetMode() {
            return mode;
        }

        /// <summary>
        /// The value must not be null, because value.Length is read before any copy.
        /// </summary>
        internal void SetBytes(byte[] value) {
            LoadBytes(value, 0, value.Length);
        }

        /// <summary>
        /// Stores whatever ByteEncoder.Copy returns for the range offset..offset+count.
        /// </summary>
        internal void LoadBytes(byte[] value, int offset, int count) {
            bytes = ByteEncoder.Copy(value, offset, count);
        }

        internal byte[] GetBytes() {
            return bytes;
        }

        internal void SetData(string value) {
            data = value;
        }

        internal string GetData() {
            return data;
        }

        internal int GetValidityDays() {
            return validityDays;
        }

        internal void SetValidityDays(int value) {
            validityDays = value;
        }

        internal int GetBufferSize() {
            return bufferSize;
        }

        internal void SetBufferSize(int value) {
            bufferSize = value;
        }

        internal int GetLastStatus() {
            return lastStatus;
        }

        /// <summary>
        /// Only 1 and 2 are accepted. For example, 0 throws WrappedException 202, even though the
        /// constructor itself assigns 0 directly before Reset.
        /// </summary>
        internal void SetLastStatus(int value) {
            if (value != 2 && value != 1) {
                throw new WrappedException(202, ArgumentErrors.GetMessage(null, 1, 1955131560, '¿'));
            }
            lastStatus = value;
        }

        internal string GetLabel() {
            return label;
        }

        internal void SetLabel(string value) {
            label = value;
        }

        /// <summary>
        /// A null value is replaced by a fallback string, so Normalize never receives null.
        /// </summary>
        internal void SetStorePath(string value) {
            if (value == null) {
                value = ErrorMessages.GetString('®', 14, 2043365934, 1);
            }
            storePath = ByteEncoder.Normalize(8, value);
        }

        /// <summary>
        /// Despite its name, this sets keyInfo.OptionsName, substituting a default string for null.
        /// </summary>
        internal void SetPendingData(string value) {
            keyInfo.OptionsName = value != null ? value : ErrorMessages.GetString('ï', 14, 2043365927, 8);
        }

        internal string GetOptionsName() {
            return keyInfo.OptionsName;
        }

        /// <summary>
        /// Each branch matches one property name. When GetFlag is true, the branch returns the
        /// current value, with numbers and booleans formatted through ChunkWriter. Otherwise it
        /// parses a value from the reader, stores it and falls through to the fixed string returned
        /// at the end. Names that match no branch go to the base class.
        /// </summary>
        protected internal override string ParseProperty(FileFilterReader reader) {
            if (reader.MatchesName(ErrorMessages.GetString('\u0013', 5, 2043367194, 1))) {
                if (reader.GetFlag()) {
                    return ChunkWriter.FormatValue<object>((object)GetValidityDays(), '\u0019', '\u000F');
                }
                // Goes through SetValidityDays, which accepts any integer.
                SetValidityDays(reader.ParseCode());
            } else if (reader.MatchesName(ResourceLoader.DecryptString(4, null, 31, 813307119))) {
                if (reader.GetFlag()) {
                    return ChunkWriter.FormatValue<object>((object)GetBufferSize(), 'ʶ', 'ʠ');
                }
                SetBufferSize(reader.ParseCode());
            } else if (reader.MatchesName(StringHelper.Decode(695704467, 1, '\u000F', 4))) {
                if (reader.GetFlag()) {
                    return GetLabel();
                }
                SetLabel(reader.GetPath());
            } else if (reader.MatchesName(StringFactory.Decode(4, 766304921, null))) {
                if (reader.GetFlag()) {
                    return ChunkWriter.FormatValue<object>((object)GetLastStatus(), 'ǟ', 'ǉ');
                }
                // Goes through SetLastStatus, so a parsed value other than 1 or 2 throws.
                SetLastStatus(reader.ParseCode());
            } else if (reader.MatchesName(ChunkWriter.DecodeString(11L, 85629036, 7, 26))) {
                // Read-only: a write to this name changes nothing and still returns the fixed
                // string at the end.
                if (reader.GetFlag() && session != null) {
                    return session.GetName();
                }
            } else if (reader.MatchesName(ResourceLookup.GetString(1476010516, null, 2))) {
                if (reader.GetFlag()) {
                    return ByteEncoder.Join(keyInfo.Usages, ArrayHelper.GetString(1387974861, 27, 5));
                }
                // The joined text is split back into the usages array using the separator string,
                // with the third argument set to true.
                keyInfo.Usages = ByteEncoder.Split(reader.GetPath(), ArrayHelper.GetString(1387974859, 7, 3), true) as string[];
            } else if (reader.MatchesName(HostResolver.DecodeString(typeof(CompactKeyImporter), 1792542439, 3, null))) {
                if (reader.GetFlag()) {
                    return keyInfo.ProviderName;
                }
                keyInfo.ProviderName = reader.GetPath();
            } else if (reader.MatchesName(StringHelper.Decode(695704472, 8, 'þ', 5))) {
                if (reader.GetFlag()) {
                    return ChunkWriter.FormatValue<object>((object)keyInfo.KeySpec, 'ː', 'ˆ');
                }
                keyInfo.KeySpec = reader.ParseCode();
            } else if (reader.MatchesName(ArrayHelper.GetString(1387974703, 23, 3))) {
                if (reader.GetFlag()) {
                    return GetOptionsName();
                }
                SetPendingData(reader.GetPath());
            } else if (reader.MatchesName(PacketSerializer.LookupString('`', 8, 60406028, 3))) {
                if (reader.GetFlag()) {
                    return ChunkWriter.FormatValue<object>((object)optionFlag, 'ǒ', 'Ǆ');
                }
                // The flag comes from HasValidExtension rather than from a parsed value.
                optionFlag = reader.HasValidExtension();
            } else if (reader.MatchesName(ResourceLoader.DecryptString(2, null, 12, 813307033))) {
                if (reader.GetFlag()) {
                    return ChunkWriter.FormatValue<object>((object)StringDecoder.Position, 's', 'e');
                }
                // Position is static on StringDecoder, so this setting is shared by every
                // instance, not held per bridge.
                StringDecoder.Position = reader.ParseCode();
            } else if (reader.MatchesName(ResourceLookup.GetString(1476010540, null, 5))) {
                if (reader.GetFlag()) {
                    return configValue;
                }
                configValue = reader.Formatter();
            } else if (reader.MatchesName(StringFactory.Decode(3, 766304954, null))) {
                if (reader.GetFlag()) {
                    // Without a session, a read returns a fixed fallback string instead of
                    // throwing.
                    return session != null
                        ? ChunkWriter.FormatValue<object>((object)session.NumberCodec(), 'Ϙ', 'ώ')
                        : HostResolver.DecodeString(typeof(ProtocolSession), 1792540775, 0, null);
                }
                // Without a session, a write is ignored. With one, the session is forced ready for
                // the write, and the finally block restores the earlier ready state even if
                // WriteRecord throws.
                if (session != null) {
                    bool wasReady = session.IsReady();
                    try {
                        session.SetReady(true);
                        session.WriteRecord(reader.ParseCode());
                    } finally {
                        session.SetReady(wasReady);
                    }
                }
            } else if (reader.MatchesName(ChunkWriter.DecodeString(5L, 85628990, 4, 21))) {
                if (reader.GetFlag()) {
                    return session != null
                        ? session.BuildKeyword()
                        : ErrorMessages.GetString('I', 11, 2043365929, 6);
                }
                // Same pattern as above: the ready state is temporarily forced to true and then
                // restored for Configure.
                if (session != null) {
                    bool wasReady = session.IsReady();
                    try {
                        session.SetReady(true);
                        session.Configure(reader.GetPath());
                    } finally {
                        session.SetReady(wasReady);
                    }
                }
            } else if (reader.MatchesName(ErrorMessages.GetString('u', 1, 2043367396, 4))) {
                if (reader.GetFlag()) {
                    return session != null
                        ? session.ReadText()
                        : ErrorMessages.GetString('í', 12, 2043365930, 5);
                }
                // Same forced-ready pattern, used here for SetValue.
                if (session != null) {
                    bool wasReady = session.IsReady();
                    try {
                        session.SetReady(true);
                        session.SetValue(reader.GetPath());
                    } finally {
                        session.SetReady(wasReady);
                    }
                }
            } else if (reader.MatchesName(ResourceLoader.DecryptString(8, null, 4, 813307010)) && reader.GetFlag()) {
                return session != null
                    ? session.GetIdentifier()
                    : ErrorMessages.GetString('æ', 11, 2043365931, 4);
            } else {
                return base.ParseProperty(reader);
            }
            return ErrorMessages.GetString('z', 5, 2043365931, 4);
        }

        /// <summary>
        /// Called only from the constructor, after all field defaults are set, so these values win.
        /// Exponent changes from 0 to 65537 and lastStatus from 0 to 1.
        /// </summary>
        private void Reset() {
            keyInfo.AlgorithmName = ErrorMessages.GetString('S', 3, 2043365933, 2);
            keyInfo.Exponent = 65537;
            lastStatus = 1;
            // Drops the session created in the constructor; session-backed properties then return
            // fallbacks until SetCursor supplies one.
            this.SetCursor(null);
            mode = 0;
            bytes = ByteEncoder.FromString(PacketSerializer.LookupString('\u0097', 6, 60406045, 15));
            data = ErrorMessages.GetString('p', 12, 2043365930, 5);
            secondaryData = ErrorMessages.GetString('à', 7, 2043365930, 5);
            keyInfo.ContainerName = ErrorMessages.GetString('\n', 12, 2043365929, 6);
            // The store path becomes the text form of a tick count taken from this timestamp,
            // passed through SetStorePath so it is normalized.
            DateTime now = PageCache.ParseTimestamp('œ', 'Ų');
            this.SetStorePath(string.Concat((object)ModuleTracker.GetTicks(ref now, 192, 198)));
        }

        /// <summary>
        /// Lists current-user stores: by reading HKEY_CURRENT_USER subkeys when native calls are
        /// off, otherwise through native enumeration. The flag 65536 here and 131072 in
        /// RenderMachineText are the only difference from the machine-level listing.
        /// </summary>
        internal string RenderDocument() {
            output = new StringWriter();
            if (!UseNativeApi) {
                ListRegistryStores(Registry.CurrentUser);
            } else if (!NativeInterop.EnumSystemStore(65536, IntPtr.Zero, IntPtr.Zero, notifyCallback)) {
                // Any error raised inside the callback is thrown first, so it takes precedence
                // over the generic failure message that uses the last system error text.
                this.ThrowPendingError();
                object message = TextFormatter.FormatText<object, string>(PacketSerializer.LookupString('*', 2, 60406027, 22), ComboAccessor.GetLastErrorText(), 661, 'ˢ');
                throw new WrappedException(279, message as string);
            }
            return Formatter.GetText<object>(output, 500, 399) as string;
        }

        /// <summary>
        /// Mirrors RenderDocument for machine-level stores: the registry path uses LocalMachine,
        /// and the native path uses flag 131072. Failures throw the same code, 279.
        /// </summary>
        internal string RenderMachineText() {
            output = new StringWriter();
            if (!UseNativeApi) {
                ListRegistryStores(Registry.LocalMachine);
            } else if (!NativeInterop.EnumSystemStore(131072, IntPtr.Zero, IntPtr.Zero, notifyCallback)) {
                this.ThrowPendingError();
                object message = TextFormatter.FormatText<object, string>(PacketSerializer.LookupString('°', 8, 60406017, 5), ComboAccessor.GetLastErrorText(), 361, 'Ğ');
                throw new WrappedException(279, message as string);
            }
            return Formatter.GetText<object>(output, 802, 857) as string;
        }

        /// <summary>
        /// A missing stores key returns without writing, so the render returns empty text.
        /// Otherwise each subkey name is decoded and raised as a store, in the order the registry
        /// returns them.
        /// </summary>
        private void ListRegistryStores(RegistryKey root) {
            RegistryKey storesKey = (RegistryKey)(object)ReflectionHelper.OpenSubKey<RegistryKey, string>(root, StringFactory.Decode(1, 766304975, null), 553, 624);
            if (storesKey == null) {
                return;
            }
            string[] storeNames = (string[])(object)HandlerBase.GetSubKeyNames<RegistryKey>(storesKey, 619, 'Ȕ');
            for (int i = 0; i < storeNames.Length; i++) {
                this.RaiseStoreList(ByteEncoder.DecodeName(storeNames[i]) as string);
            }
        }

        /// <summary>
        /// The store receives this bridge through Attach so it can call the Raise methods, which
        /// write into the writer created just before. Flush runs in finally even if Attach throws.
        /// </summary>
        internal string SerializeCertificate() {
            output = new StringWriter();
            IPackageStore store = CreateStore();
            try {
                store.Attach(this);
            } finally {
                store.Flush();
            }
            return Formatter.GetText<object>(output, 680, 723) as string;
        }

        /// <summary>
        /// The order of the checks matters. Modes 11 and 12 win even with native calls on. Next,
        /// native use overrides the remaining modes. Then 0–1, 6 and above, and 2–3 are tested. For
        /// example, mode 7 with native off gives SecureChannel, while mode 4, 5 or any negative
        /// value throws WrappedException 271.
        /// </summary>
        private IPackageStore CreateStore() {
            object store;
            if (mode == 11 || mode == 12) {
                store = new MimeMessageParser();
            } else if (UseNativeApi) {
                store = new ChainCertificateWriter();
            } else if (mode == 0 || mode == 1) {
                store = new CertificateManager();
            } else if (mode >= 6) {
                store = new SecureChannel();
            } else if (mode == 3 || mode == 2) {
                store = new SecureStore();
            } else {
                throw new WrappedException(271, ErrorMessages.GetString('l', 7, 2043367378, 4));
            }
            IPackageStore packageStore = store as IPackageStore;
            // Every chosen store is given the current mode, bytes and data before being returned.
            packageStore.Patch(mode, bytes, data);
            return packageStore;
        }

        /// <summary>
        /// Each native store name is converted from a Unicode pointer and raised. Returning false
        /// once pendingError is set stops the enumeration, and RenderDocument then throws that
        /// pending error.
        /// </summary>
        private bool OnStoreEnumerated(IntPtr storeName, uint flags, IntPtr storeInfo, IntPtr reserved, IntPtr argument) {
            this.RaiseStoreList(FileSection.ReadUnicodeString(storeName, 'î', 200));
            return pendingError == null;
        }

        /// <summary>
        /// With an event sink, only the event fires. Without one, subject, issuer, serial number
        /// and both trust values are written as a line; the encoded bytes are never written.
        /// </summary>
        internal void RaiseCertChain(byte[] encoded, string subject, string issuer, string serialNumber, int trustStatus, int trustInfo) {
            if (events != null) {
                events.FireCertChain(encoded, subject, issuer, serialNumber, trustStatus, trustInfo);
                return;
            }
            string format = HostResolver.DecodeString(typeof(ListenerBase), 1792542340, 8, null);
            object[] args = new object[5];
            args[0] = subject;
            args[1] = issuer;
            args[2] = serialNumber;
            args[3] = trustStatus;
            args[4] = trustInfo;
            nsoftware.core.AboutBox.WriteLine<TextWriter, string>(output, format, args, 'ŷ', 286);
        }

        /// <summary>
        /// Same either-or behavior as RaiseCertChain, with four values written and the encoded
        /// bytes omitted.
        /// </summary>
        internal void RaiseCertList(byte[] encoded, string subject, string issuer, string serialNumber, bool hasPrivateKey) {
            if (events != null) {
                events.FireCertList(encoded, subject, issuer, serialNumber, hasPrivateKey);
                return;
            }
            string format = StringHelper.Decode(695702636, 10, 'a', 2);
            object[] args = new object[4];
            args[0] = subject;
            args[1] = issuer;
            args[2] = serialNumber;
            args[3] = hasPrivateKey;
            nsoftware.core.AboutBox.WriteLine<TextWriter, string>(output, format, args, 'ü', 149);
        }

        /// <summary>
        /// Unlike the certificate methods, this writes a line even after firing the event, and the
        /// decoded format string depends on keyType.
        /// </summary>
        internal void RaiseKeyList(string keyContainer, int keyType, string algId, int keyLen) {
            if (events != null) {
                events.FireKeyList(keyContainer, keyType, algId, keyLen);
            }
            string format = StringHelper.Decode(695702635, keyType, 'Ý', 5);
            object[] args = new object[4];
            args[0] = keyContainer;
            args[1] = keyType;
            args[2] = algId;
            args[3] = keyLen;
            nsoftware.core.AboutBox.WriteLine<TextWriter, string>(output, format, args, '\u000B', 98);
        }

        /// <summary>
        /// Only forwards to the sink; nothing is written to output, so errors are not recorded
        /// without a sink.
        /// </summary>
        public override void RaiseError(int errorCode, string description) {
            if (events != null) {
                events.FireError(errorCode, description);
            }
        }

        /// <summary>
        /// Fires the event when there is a sink and always writes the name as a line, so render
        /// methods return store names either way.
        /// </summary>
        internal void RaiseStoreList(string certStore) {
            if (events != null) {
                events.FireStoreList(certStore);
            }
            BodyDecoder.WriteLine<string, TextWriter>(output, certStore, 'Ȭ', 553);
        }

        [System.Security.SecuritySafeCritical]
        static CertManagerBridge() {
            ResourceDecoder.RegisterResourceResolver();
        }

        [System.Security.SecuritySafeCritical]
        internal static string BuildConcatenatedString<T0, T1, T2>(T2 first, T1 second, T0 third, short key, int seed) where T0 : class where T1 : class where T2 : class {
            if (((seed ^ key) - 50) != 0) {
                return null;
            }
            return string.Concat((string)(object)first, (string)(object)second, (string)(object)third);
        }

        [System.Security.SecuritySafeCritical]
        internal static void SetNumericMaximum<T0>(T0 control, decimal value, int seed, char key) where T0 : NumericUpDown {
            if (((key ^ seed) - 3) == 0) {
                control.Maximum = value;
            }
        }

        [System.Security.SecuritySafeCritical]
        internal static X509ExtensionCollection GetExtensions<T0>(T0 certificate, short key, int seed) where T0 : X509Certificate2 {
            if (((seed ^ key) - 56) != 0) {
                return null;
            }
            return certificate.Extensions;
        }

        [System.Security.SecuritySafeCritical]
        internal static void ClearTextBox<T0>(T0 textBox, short key, int seed) where T0 : TextBoxBase {
            if (((seed ^ key) - 56) == 0) {
                textBox.Clear();
            }
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        internal struct CertificateFields {
            internal string CertificateName;
            internal string StoreName;
            internal string Thumbprint;
            internal string ChainName;
            internal string SubjectName;
            internal string IssuerName;
            internal string KeyName;
            internal System.Collections.Generic.List<string> ExtensionNames;
            internal System.Collections.Generic.List<string> StoreNames;
        }
    }
}
