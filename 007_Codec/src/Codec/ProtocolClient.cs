/*
 * Holds the state of a protocol client: connection, pause and polling flags, name, user, location
 * and strictness settings, a worker thread and a start timestamp. Most changes to this state are
 * made under a lock on the inherited Source object. ReadString is a keyed configuration dispatcher
 * that either reports a setting as text or writes it, and it passes unknown keys to the base
 * class. The enabled flag is set by OnReady, which the constructor calls once and which clears the
 * flag whenever a reflection lookup of a static property finds a value. Start and disposal both
 * route through Initialize, which records a 301 ProtocolException, and Pump raises pending errors
 * before and after an optional message pump and wait.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
namespace Codec
{
    #pragma warning disable 1591

    internal class ProtocolClient : ManagedResource
    {
        /// <summary>
        /// Fallback readiness passed to OnReady when the context probe in the constructor throws;
        /// the static constructor sets it to true.
        /// </summary>
        private static bool readyByDefault;
        
        /// <summary>
        /// Three provider name entries, filled in by the static constructor.
        /// </summary>
        internal static string[] ProviderNames;
        protected internal ConfigHolder Config;

        /// <summary>
        /// Zero turns off the start timestamp: UpdateStartTicks then stores 0, and Tick never
        /// refreshes it.
        /// </summary>
        protected internal int BufferSize;

        /// <summary>
        /// Holds 0 when BufferSize is 0 and otherwise the value read by UpdateStartTicks; a nonzero
        /// value lets Tick refresh it while not connected.
        /// </summary>
        protected internal long StartTicks;

        protected internal bool Connected;

        /// <summary>
        /// Either 1000 (the default) or 1; the polling key in ReadString switches between them and
        /// reports true only for 1.
        /// </summary>
        protected internal int PollInterval;

        /// <summary>
        /// Changed through ReplaceWorker, which hands the previous thread to accessMode before
        /// storing a different one.
        /// </summary>
        protected internal Thread WorkerThread;

        private AccessMode accessMode;

        protected internal bool Paused;

        /// <summary>
        /// Written only by OnReady; it gates the message pump in Pump and is the value IsEnabled
        /// reports.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Backing store for the RunLoop flag, the strict flag, the location, the server name and
        /// the user name.
        /// </summary>
        private SessionSettings settings;

        internal int Retries;

        internal int Mode;

        internal bool Verbose;

        internal int Port;

        internal int Generation;

        internal int Attempts;

        internal bool Secure;
        
        internal bool Logging;

        internal ProtocolClient(object e) : base(e)
        {
            // The settings object must exist before the defaults below are written into it.
            this.settings = new SessionSettings();
            this.Config = null;
            this.BufferSize = 0;
            this.StartTicks = 0L;
            this.Connected = false;
            this.PollInterval = 1000;
            this.WorkerThread = null;
            this.accessMode = new AccessMode();
            this.Paused = false;
            this.settings.Ⴀ = true;
            this.enabled = false;
            this.settings.ek = true;
            this.settings.Ⴓ = Resources.Ⴓ(1631142469, null, 1);
            this.settings.Ⴃ = null;
            this.settings.Ⴐ = Resources.Ⴓ(1631142468, null, 0);
            this.settings.Ⴄ = Resources.Ⴓ(1631142468, null, 0);
            try
            {
                try
                {
                    // The probe result decides readiness, and returning here skips the fallback,
                    // which runs only if the probe or OnReady throws.
                    this.OnReady(ChunkReader.CurrentContext(477, 'Ɠ') != null);
                    return;
                }
                catch (Exception)
                {
                }
                // On the fallback path, a ProtocolException is swallowed so that construction
                // still completes.
                this.OnReady(ProtocolClient.readyByDefault);
            }
            catch (ProtocolException)
            {
            }
        }

        protected internal void SetEnabled(bool e)
        {
            this.settings.Ⴀ = e;
        }

        protected internal bool IsEnabled2()
        {
            return this.settings.Ⴀ;
        }

        protected internal void SetPaused(bool e)
        {
            this.Paused = e;
        }

        protected internal bool IsPaused()
        {
            return this.Paused;
        }

        internal void RunLoop()
        {
            // A new worker is created only when the flag set through SetEnabled is true; otherwise
            // the current worker stays.
            if (this.settings.Ⴀ)
            {
                this.ReplaceWorker(SystemHelpers.CreateThread());
            }
        }

        internal void ReplaceWorker(Thread e)
        {
            // Passing the current thread again does not hand it to accessMode, so the call then
            // only repeats the store.
            if (this.WorkerThread != e)
            {
                this.accessMode.ႨႨ(this.WorkerThread);
            }
            this.WorkerThread = e;
        }

        public string GetServerName()
        {
            return this.settings.Ⴐ;
        }

        public void SetName(string e)
        {
            this.settings.Ⴐ = e;
        }

        public string GetUserName()
        {
            return this.settings.Ⴄ;
        }

        public void SetUserName(string e)
        {
            this.settings.Ⴄ = e;
        }

        protected internal override string ReadString(SettingsValidator e)
        {
            // In each branch, when the validator's IsEnabled is true the current value is returned
            // as text; otherwise the value from the validator is written, and control falls
            // through to the shared return at the end.
            if (e.MatchesKey(nsoftware.core.GenCertDlg.Ⴈ(988552736, 3, 1)))
            {
                if (e.IsEnabled())
                {
                    return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142476, null, 8), this.GetConnected(), '¥', 'Õ');
                }
                this.SetConnected(e.Validate());
            }
            else if (e.MatchesKey(Labels2.Ⴍ(null, 806253969, 5, null)))
            {
                if (e.IsEnabled())
                {
                    return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142470, null, 2), this.IsEnabled2(), '&', 'V');
                }
                this.SetEnabled(e.Validate());
            }
            else if (e.MatchesKey(ExceptionFormatter.Ⴃ(1743226009, 4, 5, 15)))
            {
                if (e.IsEnabled())
                {
                    return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142476, null, 8), this.IsPaused(), '̑', '͡');
                }
                this.SetPaused(e.Validate());
            }
            else if (e.MatchesKey(ListHandle.ႭႷ(0, 415821857, 2, typeof(DataSection))))
            {
                if (e.IsEnabled())
                {
                    return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142467, null, 7), this.PollInterval == 1, '˕', 'ʥ');
                }
                // True maps to an interval of 1 and false to 1000, so writing false restores the
                // default 1000.
                this.PollInterval = e.Validate() ? 1 : 1000;
            }
            else if (e.MatchesKey(Resources.Ⴓ(1631144472, null, 3)))
            {
                if (e.IsEnabled())
                {
                    return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142470, null, 2), this.IsEnabled(), 'ϲ', '\u0382');
                }
                // Writing this key reruns OnReady, which repeats the reflection check and may
                // still leave the flag false.
                this.OnReady(e.Validate());
            }
            else if (e.MatchesKey(Codec.Config.Ⴃ(1542653593, null, 1, typeof(PemReader))))
            {
                if (e.IsEnabled())
                {
                    return this.GetLocation();
                }
                this.SetLocation(e.GetLabel());
            }
            else if (e.MatchesKey(ListHandle.ႭႷ(2, 415821838, 1, typeof(DerivationRequest))))
            {
                if (e.IsEnabled())
                {
                    return Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142471, null, 3), this.IsStrict(), '\u008F', 'ÿ');
                }
                this.SetStrict(e.Validate());
            }
            else if (e.MatchesKey(nsoftware.ZenviRio.UIBinder.Ⴓ(1397095548, typeof(ArrayCopier), 2)))
            {
                if (e.IsEnabled())
                {
                    return this.GetServerName();
                }
                this.SetName(e.GetLabel());
            }
            else if (e.MatchesKey(nsoftware.core.GenCertDlg.Ⴈ(988552915, 14, 1)))
            {
                if (e.IsEnabled())
                {
                    return this.GetUserName();
                }
                this.SetUserName(e.GetLabel());
            }
            else
            {
                // The base class handles keys not matched here and produces the whole result.
                return base.ReadString(e);
            }
            // Shared result for every write handled above.
            return Resources.Ⴓ(1631142467, null, 7);
        }

        public virtual void SetConnected(bool e)
        {
            this.Connected = e;
        }

        public virtual bool GetConnected()
        {
            return this.Connected;
        }

        public void SetLocation(string e)
        {
            this.settings.Ⴓ = e;
        }

        public string GetLocation()
        {
            return this.settings.Ⴓ;
        }

        public virtual void SetBufferSize(int e)
        {
            object lockObject;
            // Locks on the inherited Source, and the release call below runs while the lock is
            // still held.
            System.Threading.Monitor.Enter(lockObject = base.Source);
            try
            {
                this.BufferSize = e;
                SystemHelpers.ReleaseObject(base.Source);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public bool IsStrict()
        {
            return this.settings.ek;
        }

        public void SetStrict(bool e)
        {
            this.settings.ek = e;
        }

        internal void Stop()
        {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = base.Source);
            try
            {
                // A paused client restarts its worker, subject to the settings flag, before the
                // timestamp is refreshed.
                if (this.Paused)
                {
                    this.RunLoop();
                }
                this.UpdateStartTicks();
                base.Failure = null;
            }
            finally
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        internal virtual void UpdateStartTicks()
        {
            // For example, BufferSize 0 gives 0, and any other value, including a negative one,
            // takes the current value from ArrayCopier.
            this.StartTicks = ((this.BufferSize == 0) ? 0L : ArrayCopier.ႭႠ());
        }

        public virtual void Start()
        {
            // Start does nothing beyond Initialize.
            this.Initialize();
        }

        internal virtual void Initialize()
        {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = base.Source);
            try
            {
                // Records a ProtocolException with code 301 through SetException, then calls the
                // release routine on Source while still holding its lock.
                this.SetException(new ProtocolException(301, ErrorFactory.Ⴅ(4, 1004557418, typeof(UdpChannel))));
                SystemHelpers.ReleaseObject(base.Source);
            }
            finally
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        private object GetStaticValue()
        {
            // The type name is built from five pieces, two of them taken from this object; the as
            // casts yield null when it is not a Version.
            object version = Texts.Ⴃ(213, 200);
            object[] parts = new object[5];
            parts[0] = nsoftware.core.GenCertDlg.Ⴈ(988552931, 22, 3);
            parts[1] = ChannelBase.Ⴓ<Version>(version as Version, 907, 'θ');
            parts[2] = Codec.Config.Ⴃ(1542652318, null, 2, typeof(Marshalling));
            parts[3] = ႤႥႨ.Ⴐ<Version>(version as Version, 'ɸ', 'ɫ');
            parts[4] = Resources.Ⴓ(1631144491, null, 7);
            string typeName = (string)ErrorFormatter.Ⴍ(parts, 452, 392);
            Type type = SymmetricConfigurator.ResolveType<string>(typeName, 472, 'ǆ') as Type;
            // A missing type or property returns null, which OnReady treats the same as a null
            // property value.
            if (type == null)
            {
                return null;
            }
            PropertyInfo propertyInfo = Marshalling.FindProperty<string, Type>(type, ByteArrayStream.Ⴀ(1654762803, null, 3), 597, 610) as PropertyInfo;
            if (propertyInfo == null)
            {
                return null;
            }
            // A null target reads the property as a static member.
            return propertyInfo.GetValue(null, null);
        }

        private object TryGetStaticValue()
        {
            object result;
            try
            {
                // Any exception from building the name, resolving the type or reading the property
                // becomes null, which lets OnReady keep the flag on.
                result = this.GetStaticValue();
            }
            catch
            {
                result = null;
            }
            return result;
        }

        public override void OnDispose(bool e)
        {
            // Initialize runs only for disposing calls, and only while Disposed is not yet set.
            if (e && !base.Disposed)
            {
                this.Initialize();
            }
        }

        public override void OnReady(bool e)
        {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = base.Source);
            try
            {
                this.enabled = e;
                if (e)
                {
                    // A requested true survives only when the static lookup yields null; a
                    // requested false is stored without doing the lookup.
                    this.enabled = this.TryGetStaticValue() == null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        public override bool IsEnabled()
        {
            return this.enabled;
        }

        public virtual void Tick(int e)
        {
            // Refreshes the timestamp only while disconnected and only if it was set before, so
            // with BufferSize 0 it stays 0.
            if (!this.Connected && this.StartTicks != 0L)
            {
                this.UpdateStartTicks();
            }
        }

        internal virtual void Pump(int e)
        {
            object lockObject;
            System.Threading.Monitor.Enter(lockObject = base.Source);
            try
            {
                // A negative wait is rejected with code 201 before any pending error is raised.
                if (e < 0)
                {
                    throw new ProtocolException(201, nsoftware.ZenviRio.UIBinder.Ⴓ(1397095435, typeof(ArgumentTypes.ႼႤ), 5));
                }
                // Pending errors are raised both before the pump and after the wait, so an error
                // recorded during the wait surfaces in this call.
                this.ThrowPending();
                if (this.enabled)
                {
                    if (ႤႼႷ.Ⴓ('e', 107))
                    {
                        UdpChannel.PumpMessages(631, 583);
                    }
                }
                if (e > 0)
                {
                    // The wait is capped at 20: e=50 passes 20, e=5 passes 5, and e=0 skips the
                    // call.
                    SystemHelpers.ReleaseAt(base.Source, (e > 20) ? 20 : e);
                }
                this.ThrowPending();
            }
            finally
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        static ProtocolClient()
        {
            // Bootstrap runs before the static fields are assigned.
            Bootstrap.Ⴗ();
            ProtocolClient.readyByDefault = true;
            ProtocolClient.ProviderNames = new string[]
            {
                nsoftware.ZenviRio.UIBinder.Ⴓ(1397095443, typeof(ResourceTypeC), 6),
                ErrorFactory.Ⴅ(5, 1004557432, typeof(MatchCursor)),
                nsoftware.ZenviRio.UIBinder.Ⴓ(1397095442, typeof(ႼႼ), 8)
            };
        }
    }
}
