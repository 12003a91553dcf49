/*
 * Holds a cache's settings and exposes them through a named-setting dispatcher that can either
 * read or write each one. The settings are a lock flag, active and enabled switches, a timeout, a
 * timestamp driven by capacity, and three strings kept in a state struct. The constructor seeds
 * defaults, then sets the flag from a probe and falls back to a static default when the probe
 * throws. SetEnabled keeps the flag true only when a reflection lookup of a static property yields
 * null. Several methods lock on the inherited source object and also clear, capture or rethrow a
 * pending exception.
 */
namespace Ciphers {
    internal class PageCache : ProtocolBase {
        private static bool defaultEnabled;
        internal static string[] SourceNames;
        protected internal Bootstrapper Request;
        protected internal int Capacity;
        protected internal long Timestamp;
        protected internal bool Locked;
        protected internal int Timeout;
        protected internal System.Threading.Thread Worker;
        protected internal bool Enabled;
        private bool active;
        private bool flag;
        private CacheStorage storage;
        private CacheStore.CacheState state;
        /// <summary>
        /// Timeout starts at 1000. When the probe succeeds, the inner try returns at once. When it
        /// throws, the flag is set from defaultEnabled, which the static constructor sets to true.
        /// A CacheException raised by either call is swallowed, so construction still completes.
        /// </summary>
        internal PageCache(object owner) : base(owner) {
            Request = null;
            Capacity = 0;
            Timestamp = 0L;
            Locked = false;
            Timeout = 1000;
            Worker = null;
            state.Ⴀ = new CacheList();
            Enabled = false;
            active = true;
            flag = false;
            state.Ⴍ = true;
            state.Ⴄ = MessageFormatter.Ⴓ(5, 'é', 400652097, 5);
            storage = null;
            state.Ⴈ = MessageFormatter.Ⴓ(9, '^', 400652099, 7);
            state.Ⴓ = MessageFormatter.Ⴓ(2, 'Þ', 400652102, 2);
            try {
                try {
                    // A non-null probe result only asks for enabling; SetEnabled makes the final
                    // decision about the flag.
                    this.SetEnabled(DigestSource.Ⴓ(214, 159) != null);
                    return;
                } catch (System.Exception) {
                }
                this.SetEnabled(defaultEnabled);
            } catch (CacheException) {
            }
        }
        protected internal void SetActive(bool value) {
            active = value;
        }
        protected internal bool IsActive() {
            return active;
        }
        protected internal void SetEnabled2(bool value) {
            Enabled = value;
        }
        protected internal bool IsEnabled() {
            return Enabled;
        }
        /// <summary>
        /// Does nothing while inactive, so SetActive(false) stops any further worker changes.
        /// </summary>
        internal void EnsureWorker() {
            if (active) {
                this.SetWorker(ႥႤႭ.ႤႠ());
            }
        }
        internal void SetWorker(System.Threading.Thread thread) {
            // Compares references. The previous Worker, which may be null, is passed to the list
            // in state before the field is overwritten, and assigning the same thread again does
            // nothing.
            if ((object)Worker != (object)thread) {
                state.Ⴀ.ႤႤ(Worker);
                Worker = thread;
            }
        }
        public string GetTitle() {
            return state.Ⴈ;
        }
        public void SetStringValue(string value) {
            state.Ⴈ = value;
        }
        public string GetNote() {
            return state.Ⴓ;
        }
        public void SetNote(string value) {
            state.Ⴓ = value;
        }
        /// <summary>
        /// Each branch matches a setting name. When e asks for a read, the branch returns the
        /// current value; otherwise it parses a bool or a string from e and stores it. Every write
        /// then returns the same closing string, and names that match no branch go to the base
        /// class.
        /// </summary>
        protected internal override string ReadSettings(MessageFormatter e) {
            if (e.ႳႠ(ResourceLookup.Ⴗ(23, 4, typeof(IRecordSource), 54519110))) {
                if (e.ႨႷ()) {
                    return ႠႥႠ.Ⴃ<object>((object)this.IsLocked(), 'ʥ', 669);
                }
                SetLocked(e.ႨႰ());
            } else if (e.ႳႠ(ErrorMessages.Ⴐ(14, 3, 434740005))) {
                if (e.ႨႷ()) {
                    return ႠႥႠ.Ⴃ<object>((object)IsActive(), 'y', 65);
                }
                SetActive(e.ႨႰ());
            } else if (e.ႳႠ(KeyContextHolder.Ⴄ(297990148, 0, null))) {
                if (e.ႨႷ()) {
                    return ႠႥႠ.Ⴃ<object>((object)IsEnabled(), 'Ϋ', 915);
                }
                SetEnabled2(e.ႨႰ());
            } else if (e.ႳႠ(BufferReader.DecodeKeyedString(null, 1881471332, null, 3))) {
                if (e.ႨႷ()) {
                    return ႠႥႠ.Ⴃ<object>((object)(Timeout == 1), 'ʹ', 844);
                }
                // The timeout is stored as one of two values: true gives 1 and false gives 1000. A
                // read reports true only when Timeout is exactly 1, so any other value reads back
                // as false.
                Timeout = e.ႨႰ() ? 1 : 1000;
            } else if (e.ႳႠ(MessageFormatter.Ⴓ(10, '\t', 400650681, 5))) {
                if (e.ႨႷ()) {
                    return ႠႥႠ.Ⴃ<object>((object)this.ReadFlag(), '˗', 751);
                }
                // Writing true here may still store false, because SetEnabled drops the flag when
                // the runtime property is found. A read shows the stored flag, not the value that
                // was requested.
                this.SetEnabled(e.ႨႰ());
            } else if (e.ႳႠ(ControlHelper.Ⴐ(0, 3, null, 1474339696))) {
                if (e.ႨႷ()) {
                    return GetPath();
                }
                SetPath(e.ႨႳ());
            } else if (e.ႳႠ(ResourceStrings.Ⴄ(1595532757, null, 6))) {
                if (e.ႨႷ()) {
                    return ႠႥႠ.Ⴃ<object>((object)IsDirty(), '˵', 717);
                }
                this.SetDirty(e.ႨႰ());
            } else if (e.ႳႠ(AesCipher.DecodeString(null, 864264170, 4))) {
                if (e.ႨႷ()) {
                    return GetTitle();
                }
                SetStringValue(e.ႨႳ());
            } else if (e.ႳႠ(BufferReader.DecodeTableString(1935162553, 1, null))) {
                if (e.ႨႷ()) {
                    return this.GetNote();
                }
                SetNote(e.ႨႳ());
            } else {
                return base.ReadSettings(e);
            }
            return MessageFormatter.Ⴓ(8, '<', 400652101, 1);
        }
        public virtual void SetLocked(bool value) {
            Locked = value;
        }
        public virtual bool IsLocked() {
            return Locked;
        }
        public void SetPath(string value) {
            state.Ⴄ = value;
        }
        public string GetPath() {
            return state.Ⴄ;
        }
        /// <summary>
        /// The new capacity is stored under the source lock before the call on source, so that call
        /// sees the updated value.
        /// </summary>
        public virtual void SetCapacity(int value) {
            lock (source) {
                Capacity = value;
                ႥႤႭ.ႠႰ(source);
            }
        }
        public bool IsDirty() {
            return state.Ⴍ;
        }
        public void SetDirty(bool value) {
            state.Ⴍ = value;
        }
        /// <summary>
        /// A worker is ensured only when Enabled is set. Any pending exception is cleared after the
        /// timestamp is refreshed.
        /// </summary>
        internal void Process() {
            lock (source) {
                if (Enabled) {
                    EnsureWorker();
                }
                this.RefreshTimestamp();
                pendingException = null;
            }
        }
        /// <summary>
        /// A capacity of zero gives a timestamp of 0, which Tick treats as unset. For example, with
        /// Capacity 0, Process leaves Timestamp at 0 and later Tick calls skip the refresh.
        /// </summary>
        internal virtual void RefreshTimestamp() {
            Timestamp = Capacity == 0 ? 0L : ႠႤႭ.ႠႨ();
        }
        /// <summary>
        /// Instead of rethrowing, this captures a new CacheException with code 301 through Reload.
        /// </summary>
        public virtual void RethrowPending() {
            this.Reload();
        }
        internal virtual void Reload() {
            lock (source) {
                CaptureException(new CacheException(301, ResourceLookup.Ⴗ(31, 3, typeof(nsoftware.core.ISelfDescriptor), 54519123)));
                ႥႤႭ.ႠႰ(source);
            }
        }
        /// <summary>
        /// Builds a type name from five parts, two of them formatted from the version. It then
        /// resolves that type and reads a static property through reflection, returning null when
        /// the property is missing or the type check fails.
        /// </summary>
        private object LoadRuntimeProperty() {
            System.Version version = ႠႠ.Ⴓ(141, 231);
            object[] parts = new object[5];
            parts[0] = ResourceLookup.Ⴗ(20, 0, typeof(DecryptingTransform), 54519137);
            parts[1] = ControlHelper.Ⴜ<System.Version>(version, '̤', '\u0344');
            parts[2] = ResourceStrings.Ⴄ(1595534434, null, 4);
            parts[3] = ႰႭ.Ⴜ<System.Version>(version, 233, '¾');
            parts[4] = ErrorMessages.Ⴐ(8, 2, 434740022);
            string typeName = ႭႳ.Ⴗ(parts, 622, 605);
            System.Type type = ControlTextSetter.Ⴅ<string>(typeName, 'Ş', 300);
            if (ႠႣႨ.Ⴗ<System.Type, System.Type>(type, null, 13, 58)) {
                System.Reflection.PropertyInfo property = ႰႠႰ.Ⴐ<string, System.Type>(type, ResourceStrings.Ⴄ(1595532796, null, 6), 'ˤ', 746);
                if (property != null) {
                    return property.GetValue(null, null);
                }
            }
            return null;
        }
        /// <summary>
        /// Any exception becomes null, which SetEnabled reads as a reason to keep the flag true.
        /// </summary>
        private object TryLoadRuntimeProperty() {
            try {
                return this.LoadRuntimeProperty();
            } catch {
                return null;
            }
        }
        /// <summary>
        /// Captures the exception only when disposing and not already closing.
        /// </summary>
        public override void ReleaseResources(bool disposing) {
            if (disposing && !isClosing) {
                this.Reload();
            }
        }
        /// <summary>
        /// For example, a request for true with a lookup that returns null keeps the flag true. A
        /// request for true where the property is found stores false, and a request for false
        /// stores false without any lookup.
        /// </summary>
        public override void SetEnabled(bool value) {
            lock (source) {
                flag = value;
                if (value) {
                    flag = this.TryLoadRuntimeProperty() == null;
                }
            }
        }
        public override bool ReadFlag() {
            return flag;
        }
        /// <summary>
        /// Refreshes only when not locked and a timestamp is already set; the argument does not
        /// affect the result.
        /// </summary>
        public virtual void Tick(int value) {
            if (!Locked && Timestamp != 0L) {
                this.RefreshTimestamp();
            }
        }
        /// <summary>
        /// A negative wait throws CacheException 201. Pending exceptions are rethrown both before
        /// and after the wait. The wait is capped at 20 ms: 50 becomes 20, 7 stays 7, and 0 skips
        /// the wait.
        /// </summary>
        internal virtual void Throttle(int milliseconds) {
            lock (source) {
                if (milliseconds < 0) {
                    throw new CacheException(201, ResourceStrings.Ⴄ(1595532787, null, 3));
                }
                base.RethrowPending();
                if (flag && ByteBuffer.Ⴜ(104, 5)) {
                    ႠႣႰ.Ⴃ(339, 316);
                }
                if (milliseconds > 0) {
                    ႥႤႭ.Ⴃ(source, milliseconds > 20 ? 20 : milliseconds);
                }
                base.RethrowPending();
            }
        }
        [System.Security.SecuritySafeCritical]
        static PageCache() {
            ModuleInit.Ⴗ();
            defaultEnabled = true;
            string[] names = new string[3];
            names[0] = EnvironmentText.ႰႣ(1064110428, 5, null);
            names[1] = ControlHelper.Ⴐ(11, 6, null, 1474339460);
            names[2] = EnvironmentText.ႰႣ(1064110414, 8, null);
            SourceNames = names;
        }
    }
}
