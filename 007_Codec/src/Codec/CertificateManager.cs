/*
 * Manages certificate store settings and produces text listings of certificate stores and store
 * entries. Settings live in a shared ManagerState object plus a few private fields; ReadString
 * reads or writes them by key, and the other setters guard a few values. Each List method first
 * replaces state.Output with a new StringWriter, then enumerates stores or entries. Stores come
 * from the registry or from a native callback; entries come from an IFileStorage chosen by
 * StoreType. The On* callbacks raise events when an ICertmgrEvents sink was supplied. They also
 * write lines to Output, so a List method must set Output before any callback runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Net.Sockets;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using nsoftware.ZenviRio;

namespace Codec
{
	/// <summary>
	///Used to manage X509Certificates and private keys.
	///</summary>
	sealed class CertificateManager : ManagedResource {

		/// <summary>
		/// Created once in the constructor and bound to OnSystemStore; both store-listing methods
		/// pass this same delegate instance to Platform.ApplyOptions.
		/// </summary>
		private Platform.CertificateCallback storeCallback;
		/// <summary>
		/// Starts at 1024 and is changed only through SetBufferSize or ReadString, neither of which
		/// checks the range.
		/// </summary>
		private int bufferSize;
        /// <summary>
        /// The constructor sets this to 0, but the constructor then calls Reset, so the starting
        /// value is 65537.
        /// </summary>
        private int publicExponent;
        private string optionText;
        private string resetText;
        /// <summary>
        /// CreateStorage passes these bytes, together with StoreType and StoreName, to the chosen
        /// storage's Rename call.
        /// </summary>
        private byte[] rawData;
        private string labelText;
        /// <summary>
        /// Holds most of the settings plus the Events sink and the Output writer that the listing
        /// callbacks write to.
        /// </summary>
        private ManagerStateHolder.ManagerState state;

    	/// <summary>
    	/// The events argument is kept only if it implements ICertmgrEvents; otherwise Events stays
    	/// null and the chain and list callbacks write to Output instead. Reset runs last and
    	/// overrides several defaults set here, for example EntryCount goes from 0 to 1 and
    	/// Certificate becomes null.
    	/// </summary>
    	internal CertificateManager(object events, object owner): base(owner) {
			state = new ManagerStateHolder.ManagerState();
            state.Certificate = new SecureRecord();
            state.Records = new RecordList();
            bufferSize = 1024;
            state.Option = 3;
            state.EntryCount = 0;
            publicExponent = 0;
            state.StoreType = 0;
            state.ValidityDays = 365;
            optionText = Resources.Lookup(1631142466, null, 6);
            state.Description = Resources.Lookup(1631142465, null, 5) as string;
            state.StorePath = (string)Resources.Lookup(1631142470, null, 2);
            state.Thumbprint = (string)nsoftware.core.GenCertDlg.Lookup(988551788, 22, 2);
            state.StoreName = (string)Resources.Lookup(1631142467, null, 7);
            state.Result = (string)Resources.Lookup(1631142469, null, 1);
            resetText = Resources.Lookup(1631142471, null, 3);
            state.Issuer = (string)nsoftware.ZenviRio.UIBinder.Lookup(1397095731, typeof(QosNative.QosVersion), 6);
            state.Enabled = false;
            rawData = CodecHelper.StringToBytes(Resources.Lookup(1631143373, null, 2));
            state.Items = new string[] {Resources.Lookup(1631142465, null, 5)};
            state.Output = null;
            state.Events = null;
            labelText = Resources.Lookup(1631142465, null, 5);
            if (events is nsoftware.core.ICertmgrEvents) {
            	state.Events = (nsoftware.core.ICertmgrEvents)events as nsoftware.core.ICertmgrEvents;
            }
            storeCallback = new Platform.CertificateCallback(OnSystemStore);
            // Reset calls SetCertificate(null), which leaves Records unchanged, so the RecordList
            // created above survives construction.
            Reset();
	    }

	    /// <summary>
	    /// Records is replaced only for a non-null certificate; passing null clears Certificate but
	    /// keeps the previous record list.
	    /// </summary>
	    internal void SetCertificate(SecureRecord certificate) {
		    state.Certificate = certificate as SecureRecord;
	    if (certificate != null) {
				state.Records = (RecordList)certificate.GetCollection();
		    }
	    }

        /// <summary>
        /// Despite its name, this sets StoreType, which GetMode returns and which CreateStorage
        /// uses to choose the storage class.
        /// </summary>
        internal void SetCount(int storeType) {
            state.StoreType = storeType;
        }
        internal int GetMode() {
            return state.StoreType;
        }
        /// <summary>
        /// Copies the whole array through SetRawDataRange; a null array throws
        /// NullReferenceException when Length is read.
        /// </summary>
        internal void SetRawData(byte[] data) {
            SetRawDataRange(data, 0, data.Length);
        }
        internal void SetRawDataRange(byte[] data, int offset, int length) {
            rawData = CodecHelper.SliceChecked(data, offset, length);
        }
        internal byte[] FieldHelper() {
		    return rawData as byte[];
	    }

	    /// <summary>
	    /// SetName and GetSubject both work on StoreName, which CreateStorage passes to the
	    /// storage.
	    /// </summary>
	    internal void SetName(string name) {
            state.StoreName = name as string;
        }
	    internal string GetSubject() {
		    return (string)state.StoreName;
	    }

	    internal int GetValidityDays() {
		    return state.ValidityDays;
        }
	    internal void SetValidityDays(int days) {
            state.ValidityDays = days;
        }

        internal int GetBufferSize() {
		    return bufferSize;
        }
        internal void SetBufferSize(int size) {
            bufferSize = size;
        }
        internal int GetEntryCount() {
		    return state.EntryCount;
        }

        /// <summary>
        /// Only 1 or 2 are accepted; a value such as 0 or 3 throws ProtocolException 202 and leaves
        /// EntryCount unchanged.
        /// </summary>
        internal void SetEntryCount(int count) {
            if (count != 1 && count != 2) {
                throw new ProtocolException(202, Labels2.Lookup(null, 806253705, 7, null));
            }

            state.EntryCount = count;
        }
        internal string GetIssuer() {
            return state.Issuer as string;
        }
        internal void SetIssuer(string issuer) {
            state.Issuer = issuer;
        }
        /// <summary>
        /// A null path is replaced by a looked-up default before decoding, so StorePath always
        /// holds the decoded result of a non-null input.
        /// </summary>
        internal void SetStorePath( string path ) {
            if (path == null) {
                path = Resources.Lookup(1631142466, (string)path, 6);
            }

            state.StorePath = CodecHelper.DecodeStringAt(8, path);
        }
        /// <summary>
        /// A null thumbprint is replaced by a looked-up default rather than stored as null.
        /// </summary>
        internal void SetThumbprint(string thumbprint) {
            state.Thumbprint = (string)(thumbprint != null ? thumbprint : Resources.Lookup(1631142465, null, 5));
        }
        internal string GetThumbprint() {
            return state.Thumbprint as string;
        }

	    /// <summary>
	    /// Each branch matches one setting key. When IsEnabled is true it returns the current value
	    /// as text; otherwise it applies the setting's value and falls through to the shared return
	    /// at the end. Unmatched keys go to the base class. For the last two keys, the match also
	    /// requires IsEnabled, so a disabled setting with those keys reaches base.ReadString
	    /// instead.
	    /// </summary>
	    protected internal override string ReadString(SettingsValidator setting) {
            if (setting.MatchesKey(ListHandle.Lookup(6, 415822185, 8, typeof(Sentinel)))) {
                if (setting.IsEnabled()) {
                    return Formatter.Format<object, object>(Resources.Lookup(1631142464, null, 4), (object)GetValidityDays(), 'Ù', '©');
                }
                // ParseCount's result is stored without any range check.
                this.SetValidityDays(setting.ParseCount());
            } else if (setting.MatchesKey(nsoftware.ZenviRio.UIBinder.Lookup(1397095910, typeof(CallbackRegistry.FlushCallback), 0))) {
                if (setting.IsEnabled()) {
                    return Formatter.Format<object, object>(Resources.Lookup(1631142465, null, 5), (object)GetBufferSize(), '̖', 'ͦ');
                }
                this.SetBufferSize(setting.ParseCount());
            } else if (setting.MatchesKey(ByteArrayStream.Lookup(1654763043, null, 7))) {
                if (setting.IsEnabled()) {
                    return GetIssuer();
                }
                this.SetIssuer(setting.GetValue());
            } else if (setting.MatchesKey(Labels2.Lookup(null, 806253728, 1, null))) {
                if (setting.IsEnabled()) {
                    return Formatter.Format<object, object>(Resources.Lookup(1631142467, null, 7), (object)GetEntryCount(), 'Ǧ', 'Ɩ');
                }
                // Goes through SetEntryCount, so any count other than 1 or 2 throws here.
                this.SetEntryCount(setting.ParseCount());
            } else if (setting.MatchesKey(ExceptionFormatter.Lookup(1743225909, 2, 8, 15))) {
                // With no certificate, or when the setting is not enabled, nothing is read or
                // written and the shared result at the end is returned.
                if (setting.IsEnabled() && state.Certificate != null) {
                    return state.Certificate.GetText();
                }
            } else if (setting.MatchesKey(nsoftware.ZenviRio.UIBinder.Lookup(1397095925, typeof(Placeholder), 3))) {
                if (setting.IsEnabled()) {
                    return CodecHelper.JoinStrings(state.Items, Resources.Lookup(1631143368, null, 2));
                }
                // The value is split into a new Items array that replaces the old list entirely.
                state.Items = (string[])CodecHelper.SplitOrdered(setting.GetValue(), Resources.Lookup(1631143374, null, 4), true);
            } else if (setting.MatchesKey(FormatTable.Lookup(typeof(UdpChannel), 732811263, 5, '\r'))) {
                if (setting.IsEnabled()) {
                    return optionText;
                }
                optionText = setting.GetValue();
            } else if (setting.MatchesKey(Config.Lookup(1542653703, null, 6, typeof(KeyedHashVariant7)))) {
                if (setting.IsEnabled()) {
                    return Formatter.Format<object, object>(Resources.Lookup(1631142467, null, 7), (object)state.Option, 'Ϣ', 'Β');
                }
                state.Option = setting.ParseCount();
            } else if (setting.MatchesKey(Labels2.Lookup(null, 806253784, 7, null))) {
                if (setting.IsEnabled()) {
                    return GetThumbprint();
                }
                this.SetThumbprint(setting.GetValue());
            } else if (setting.MatchesKey(Config.Lookup(1542653717, null, 3, typeof(MatchInspector)))) {
                if (setting.IsEnabled()) {
                    return Formatter.Format<object, object>(Resources.Lookup(1631142468, null, 0), (object)state.Enabled, 'ư', 'ǀ');
                }
                state.Enabled = setting.Validate();
            } else if (setting.MatchesKey(Labels2.Lookup(null, 806253766, 0, null))) {
                if (setting.IsEnabled()) {
                    return Formatter.Format<object, object>(Resources.Lookup(1631142467, null, 7), (object)CipherHelper.Revision, 'ș', 'ɩ');
                }
                // Revision is accessed through the type, so this write is not limited to this
                // manager instance.
                CipherHelper.Revision = setting.ParseCount();
            } else if (setting.MatchesKey(ErrorFactory.Lookup(4, 1004557713, typeof(Placeholder)))) {
                if (setting.IsEnabled()) {
                    return labelText;
                }
                // Takes GetLabel rather than GetValue as the new label text.
                labelText = setting.GetLabel();
            } else if (setting.MatchesKey(FormatTable.Lookup(typeof(CallbackRegistry.AcceptCallback), 732811107, 1, '\u0096'))) {
                if (setting.IsEnabled()) {
                    if (state.Certificate != null) {
                        return Formatter.Format<object, object>(Resources.Lookup(1631142476, null, 8), (object)state.Certificate.ReadLength(), 'Ă', 'Ų');
                    }
                    return Resources.Lookup(1631142137, null, 7);
                }
                // Writes are silently ignored when no certificate is set.
                if (state.Certificate != null) {
                    // The certificate's ready flag is saved, forced to true for the write, and
                    // restored in finally, so it returns to its old value even if WriteLength
                    // throws.
                    bool ready = state.Certificate.IsReady2();
                    try {
                        state.Certificate.SetReady(true);
                        state.Certificate.WriteLength(setting.ParseCount());
                    } finally {
                        state.Certificate.SetReady(ready);
                    }
                }
            } else if (setting.MatchesKey(Resources.Lookup(1631143016, null, 3))) {
                if (setting.IsEnabled()) {
                    if (state.Certificate != null) {
                        return state.Certificate.GetFlagsText();
                    }
                    return Resources.Lookup(1631142470, null, 2);
                }
                if (state.Certificate != null) {
                    // Same save, force and restore pattern as above, so a failing ParseText still
                    // restores the ready flag.
                    bool ready = state.Certificate.IsReady2();
                    try {
                        state.Certificate.SetReady(true);
                        state.Certificate.ParseText(setting.GetValue());
                    } finally {
                        state.Certificate.SetReady(ready);
                    }
                }
            } else if (setting.MatchesKey(ErrorFactory.Lookup(4, 1004557754, typeof(CertificateInfo)))) {
                if (setting.IsEnabled()) {
                    if (state.Certificate != null) {
                        return state.Certificate.GetName();
                    }
                    return Resources.Lookup(1631142465, null, 5);
                }
                if (state.Certificate != null) {
                    // Same save, force and restore pattern as above, applied around WriteText.
                    bool ready = state.Certificate.IsReady2();
                    try {
                        state.Certificate.SetReady(true);
                        state.Certificate.WriteText(setting.GetValue());
                    } finally {
                        state.Certificate.SetReady(ready);
                    }
                }
            } else if (setting.MatchesKey(ExceptionFormatter.Lookup(1743225999, 10, 7, 4)) && setting.IsEnabled()) {
                if (state.Certificate != null) {
                    return state.Certificate.GetOwner();
                }
                return Resources.Lookup(1631142464, null, 4);
            } else if (setting.MatchesKey(FormatTable.Lookup(typeof(HashNameSource), 732811125, 4, 'è')) && setting.IsEnabled()) {
                // The boolean is appended as text; it is false whenever no certificate is set.
                return string.Concat((object)Resources.Lookup(1631142464, null, 4), (object)(state.Certificate != null && state.Certificate.IsEmpty()));
            } else {
                return base.ReadString(setting);
            }
            // Shared result returned after every write branch, and after a read branch that had
            // nothing to return.
            return Resources.Lookup(1631142471, null, 3);
		}

        /// <summary>
        /// Restores defaults; it is called at the end of the constructor.
        /// </summary>
        private void Reset() {
            resetText = Resources.Lookup(1631142471, null, 3);
            publicExponent = 65537;
            state.EntryCount = 1;
            // Clears Certificate only; Records keeps whatever list it already held.
            this.SetCertificate(null);
            state.StoreType = 0;
            rawData = CodecHelper.StringToBytes(Resources.Lookup(1631143375, null, 0));
            state.StoreName = Resources.Lookup(1631142465, null, 5) as string;
            state.Result = Resources.Lookup(1631142464, null, 4) as string;
            state.Description = Resources.Lookup(1631142468, null, 0) as string;
            string prefix = Resources.Lookup(1631142467, null, 7);
            DateTime date = StringDecoder.GetDate(147, 134);
            // The path goes through SetStorePath, so the prefix plus date text is decoded before
            // it is stored.
            this.SetStorePath(prefix + EncodedText.ToDateText(ref date, 'σ', 982));
        }
        /// <summary>
        /// A fresh writer discards any earlier listing. In non-Strict mode the current-user
        /// registry is read. In Strict mode the native enumeration runs with flag 65536 (131072 in
        /// ListMachineStores) and storeCallback. Either way, each store name reaches OnStoreList,
        /// which writes it to Output.
        /// </summary>
        internal string ListUserStores() {
            state.Output = new System.IO.StringWriter();
            if (!ManagedResource.Strict) {
                ListRegistryStores(Microsoft.Win32.Registry.CurrentUser);
            } else if (!Platform.ApplyOptions(65536, IntPtr.Zero, IntPtr.Zero, storeCallback)) {
            // Pending failures are raised first; only if none is raised does ProtocolException 279
            // carry the native error text.
            ThrowPending();
            throw new ProtocolException(279, MessageFormat.Format<object, string>(FormatTable.Lookup(typeof(Anchor), 732811038, 3, '\u0016'), NativeHelpers.GetStringResult(), 608, 'Ȗ'));
            }

             // Returns everything the callbacks wrote; this is empty if no store was reported.
             return ValueFormatter.ToText<object>(state.Output, 'â', 168) as string;
        }

        internal string ListMachineStores() {
            state.Output = new System.IO.StringWriter();
            if (!ManagedResource.Strict) {
                ListRegistryStores(Microsoft.Win32.Registry.LocalMachine);
            } else if (!Platform.ApplyOptions(131072, IntPtr.Zero, IntPtr.Zero, storeCallback)) {
            ThrowPending();
            throw new ProtocolException(279, MessageFormat.Format<object, string>(FormatTable.Lookup(typeof(PageBackend), 732811038, 3, '\u009A'), NativeHelpers.GetStringResult(), 434, 'Ǆ'));

            }

             return ValueFormatter.ToText<object>(state.Output, '\u0083', 201) as string;
        }

        /// <summary>
        /// If the subkey is missing, the method returns without output and the caller returns empty
        /// text. Otherwise each subkey name passes through ExtractSuffix before it is reported.
        /// </summary>
        private void ListRegistryStores(Microsoft.Win32.RegistryKey root) {
            Microsoft.Win32.RegistryKey storesKey = RegistryReader.OpenSubKey<Microsoft.Win32.RegistryKey, string>(root, Labels2.Lookup(null, 806253946, 0, null), 'ɲ', 609) as Microsoft.Win32.RegistryKey;

            if (storesKey == null) {
                return;
            }


            string[] names = StringMatcher.GetSubKeyNames<Microsoft.Win32.RegistryKey>(storesKey as Microsoft.Win32.RegistryKey, 38, 49) as string[];
            for (int i = 0; i < names.Length; i++) {
            OnStoreList(CodecHelper.ExtractSuffix(names[i]) as string);
            }
        }

        /// <summary>
        /// The storage is handed this manager, and Flush runs in finally even when Unregister
        /// throws; the exception still propagates after the flush.
        /// </summary>
        internal string ListStoreEntries() {
            state.Output = new StringWriter();
            IFileStorage storage = CreateStorage();
	        try {
			        storage.Unregister(this);
	        } finally {
			        storage.Flush();
	        }

		    return ValueFormatter.ToText<object>(state.Output, 'J', 0) as string;
        }

	    /// <summary>
	    /// The order of checks matters. StoreType 11 or 12 picks PemReader even in Strict mode, and
	    /// in Strict mode every other type picks ListHandle. In non-Strict mode: 0 or 1 gives
	    /// RecordModel, 6 and above gives CertificateGenerator (7 for example), 2 or 3 gives
	    /// SecureSession, and 4, 5 or a negative value throws ProtocolException 271.
	    /// </summary>
	    private IFileStorage CreateStorage() {
            object storage = null;
            if (state.StoreType == 11 || state.StoreType == 12) {
                storage = new PemReader();
            }
            else if (ManagedResource.Strict) {
                storage = new ListHandle();
            }
			else if (state.StoreType == 0 || state.StoreType == 1) {
				storage = new RecordModel();
            }
			else if (state.StoreType >= 6) {
				storage = new CertificateGenerator();
            }
			else if (state.StoreType == 3 || state.StoreType == 2) {
				storage = new SecureSession();
            }
			else {
                throw new ProtocolException(271, Resources.Lookup(1631144638, null, 5));
            }
			((IFileStorage)storage).Rename(state.StoreType, rawData, state.StoreName);
            return storage as IFileStorage;
        }

        /// <summary>
        /// Converts the native name pointer to text and reports it. It returns true only while the
        /// base Failure is still null.
        /// </summary>
        private bool OnSystemStore(nint storeName, uint flags, nint storeInfo, nint reserved, nint arg) {
            OnStoreList(HashNameSource.ReadText(storeName, 1014, 'ϱ'));
            return Failure == null;
        }
        /// <summary>
        /// Output is used only when no event sink exists, so chain entries go to exactly one
        /// destination.
        /// </summary>
        internal void OnCertChain(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, int trustStatus, int trustInfo) {
            if (state.Events != null) {
                state.Events.FireCertChain(certEncoded, certSubject, certIssuer, certSerialNumber, trustStatus, trustInfo);
            } else {
                state.Output.WriteLine(ExceptionFormatter.Lookup(1743226022, 11, 7, trustInfo), certSubject, certIssuer, certSerialNumber, trustStatus, trustInfo);
            }
        }
        /// <summary>
        /// As with chain entries, a certificate entry goes either to the event sink or to Output,
        /// never to both.
        /// </summary>
        internal void OnCertList(byte[] certEncoded, string certSubject, string certIssuer, string certSerialNumber, bool hasPrivateKey) {
            if (state.Events != null) {
                state.Events.FireCertList(certEncoded, certSubject, certIssuer, certSerialNumber, hasPrivateKey);
            } else {
                state.Output.WriteLine(Labels2.Lookup(null, 806255249, 3, certIssuer), certSubject, certIssuer, certSerialNumber, hasPrivateKey);
            }
        }
        /// <summary>
        /// Unlike the chain and certificate callbacks, the line is written to Output even after the
        /// event fires. This needs Output set by a List method, because the constructor leaves it
        /// null.
        /// </summary>
        internal void OnKeyList(string keyContainer, int keyType, string algId, int keyLength) {
            if (state.Events != null) {
                state.Events.FireKeyList(keyContainer, keyType, algId, keyLength);
            }
            state.Output.WriteLine(Labels2.Lookup(null, 806255258, 8, keyContainer), keyContainer, keyType, algId, keyLength);
        }
        /// <summary>
        /// Errors are only forwarded to the event sink; nothing is written to Output.
        /// </summary>
        public override void Record(int errorCode, string description) {
            if (state.Events != null) {
                state.Events.FireError(errorCode, description);
            }
        }

        /// <summary>
        /// The name is written to Output whether or not an event sink exists, so listings return
        /// text in both cases.
        /// </summary>
        internal void OnStoreList(string certStore) {
            if (state.Events != null) {
                state.Events.FireStoreList(certStore);
            }
            state.Output.WriteLine(certStore);
        }
	}
}
