/*
 * A client type built on ChannelBase that holds named on/off and text settings, a record of worker
 * threads, and a short lock-guarded wait routine. ReadString is the single entry point for these
 * settings by name: it checks the reader against each known key and either returns the current
 * value as text or stores a new one. Most methods that change state lock the inherited Payload
 * object first. Throttle checks its wait value, raises any pending error, may pump messages,
 * sleeps for at most 20 units and then checks again. OnStateChanged sets the validity flag that
 * IsBlocked reports and that Throttle reads.
 */
using System;
using System.Reflection;

namespace Hashing
{
	internal class NetcodeClient : ChannelBase
	{
		/// <summary>
		/// Set to true by the static constructor, and used as the fallback argument when the
		/// constructor's first OnStateChanged call throws.
		/// </summary>
		private static bool defaultState;

		internal static string[] Labels;

		protected internal AddressScopeHelper Handle;

		protected internal int Level;

		protected internal long Elapsed;

		protected internal bool Active2;

		protected internal int Interval;

		protected internal System.Threading.Thread WorkerThread;

		/// <summary>
		/// Receives every thread that SetWorkerThread replaces, including the initial null on the
		/// first change.
		/// </summary>
		private ItemList previousThreads;

		protected internal bool Busy;

		private FileStreamWriter writer;

		private string token;

		private LookupHelpers.StateFlags state;

		internal int Retries;

		internal int Port;

		internal int Sequence;

		internal nsoftware.core.INetcodeEvents Events;

		internal int Offset;

		internal bool Enabled2;

		internal int Priority;

		[System.Security.SecuritySafeCritical]
		static NetcodeClient()
		{
			ControlPropertySetters.HookResourceResolve();
			NetcodeClient.defaultState = true;
			string[] labels = new string[3];
			labels[0] = ErrorMessages.DecodeText(null, 1655472686, 5);
			labels[1] = ErrorMessages.DecodeString(null, 92632884, 2);
			labels[2] = ErrorMessages.DecodeText(null, 1655472674, 2);
			NetcodeClient.Labels = labels;
		}

		internal NetcodeClient(object e) : base(e)
		{
			this.state = new LookupHelpers.StateFlags();
			this.Handle = null;
			this.Level = 0;
			this.Elapsed = 0L;
			this.Active2 = false;
			// 1000 is the default; the matching ReadString key switches this between 1 and 1000
			// only.
			this.Interval = 1000;
			this.WorkerThread = null;
			this.previousThreads = new ItemList();
			this.Busy = false;
			this.state.IsSealed = true;
			this.state.IsValid = false;
			base.Enabled = true;
			this.state.Title = CbcCipher.DecodeString(6, 'k', 1103844202);
			this.writer = null;
			this.token = CbcCipher.DecodeString(8, '<', 1103844196);
			this.state.Description = CbcCipher.DecodeString(6, ';', 1103844202);
			try
			{
				// The first OnStateChanged call passes whether a current sync context exists, and
				// the return skips the fallback. If that call throws any Exception, it is retried
				// with defaultState, and an AppException from the retry is swallowed.
				try
				{
					this.OnStateChanged(MatchCursor.GetCurrentSyncContext(676, 690) != null);
					return;
				}
				catch (Exception)
				{
				}
				this.OnStateChanged(NetcodeClient.defaultState);
			}
			catch (AppException)
			{
			}
		}

		protected internal void SetSecureMode(bool e)
		{
			this.state.IsSealed = e;
		}

		protected internal bool IsSecureMode()
		{
			return this.state.IsSealed;
		}

		protected internal void SetBusy(bool e)
		{
			this.Busy = e;
		}

		protected internal bool IsBusy()
		{
			return this.Busy;
		}

		internal void StartWorker()
		{
			// The current thread is recorded only while the sealed flag (secure mode) is set.
			if (this.state.IsSealed)
			{
				this.SetWorkerThread(SystemHelpers.GetCurrentThread());
			}
		}

		internal void SetWorkerThread(System.Threading.Thread e)
		{
			// The equality check keeps a repeated call with the same thread from adding duplicates
			// to previousThreads.
			if (!object.Equals(this.WorkerThread, e))
			{
				this.previousThreads.AddItem(this.WorkerThread);
				this.WorkerThread = e;
			}
		}

		public string GetToken()
		{
			return this.token;
		}

		public void SetToken(string e)
		{
			this.token = e;
		}

		public string GetHost()
		{
			return this.state.Description;
		}

		public void SetHost(string e)
		{
			this.state.Description = e;
		}

		/// <summary>
		/// For each matched key, GetFlag true means a query and returns the current value.
		/// Otherwise the value is stored from TryValidate or ReadSecondaryText, and control falls
		/// through to the fixed string at the end. Keys that match nothing are passed to
		/// base.ReadString.
		/// </summary>
		protected internal override string ReadString(DataReader e)
		{
			if (e.IsMatch(AlgorithmInitializer.DecodeString(1728601447, typeof(CertificateManager), null, 5)))
			{
				if (e.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(this.IsActive(), 483, 460) as string;
				}
				this.SetActive(e.TryValidate());
			}
			else if (e.IsMatch(CbcCipher.DecodeString(3, '\0', 1103844442)))
			{
				if (e.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(this.IsSecureMode(), 342, 377) as string;
				}
				this.SetSecureMode(e.TryValidate());
			}
			else if (e.IsMatch(StringTable.DecodeString(6, null, 730696654)))
			{
				if (e.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(this.IsBusy(), 105, 70) as string;
				}
				this.SetBusy(e.TryValidate());
			}
			else if (e.IsMatch(ArgumentHelper.DecodeString(null, 7, 1027068057)))
			{
				if (e.GetFlag())
				{
					// This reports true only when Interval is exactly 1. Setting true stores 1 and
					// setting false restores 1000.
					return BlobDecoder.ConvertToText<object>(this.Interval == 1, 879, 832) as string;
				}
				this.Interval = (e.TryValidate() ? 1 : 1000);
			}
			else if (e.IsMatch(BlobReaderBase.DecodeString(1284319315, 3, null)))
			{
				if (e.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(this.IsBlocked(), 471, 504) as string;
				}
				// The stored value can differ from the requested one, because OnStateChanged may
				// clear the flag after the runtime check.
				this.OnStateChanged(e.TryValidate());
			}
			else if (e.IsMatch(ErrorMessages.DecodeString(null, 92632866, 5)))
			{
				if (e.GetFlag())
				{
					return this.GetUserName();
				}
				this.SetUserName(e.ReadSecondaryText());
			}
			else if (e.IsMatch(ExceptionText.DecodeString(typeof(BlockCipherTransform), 10L, 2089788369, 8)))
			{
				if (e.GetFlag())
				{
					return BlobDecoder.ConvertToText<object>(this.IsRunning(), 702, 657) as string;
				}
				this.SetRunning(e.TryValidate());
			}
			else if (e.IsMatch(NativeHandle.DecodeString(1883255413, null, 8)))
			{
				if (e.GetFlag())
				{
					return this.GetToken();
				}
				this.SetToken(e.ReadSecondaryText());
			}
			else if (e.IsMatch(ByteStringFactory.DecodeString(null, 5, null, 755723202)))
			{
				if (e.GetFlag())
				{
					return this.GetHost();
				}
				this.SetHost(e.ReadSecondaryText());
			}
			else
			{
				return base.ReadString(e);
			}
			return CbcCipher.DecodeString(0, '\u0007', 1103844204);
		}

		public virtual void SetActive(bool e)
		{
			this.Active2 = e;
		}

		public virtual bool IsActive()
		{
			return this.Active2;
		}

		public void SetUserName(string e)
		{
			this.state.Title = e;
		}

		public string GetUserName()
		{
			return this.state.Title;
		}

		public virtual void SetLevel(int e)
		{
			bool flag = false;
			try
			{
				// When Level is 0, GetText resets Elapsed to 0 instead of taking a timestamp.
				System.Threading.Monitor.Enter(this.Payload, ref flag);
				this.Level = e;
				SystemHelpers.ReleaseObject(this.Payload);
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(this.Payload);
				}
			}
		}

		public bool IsRunning()
		{
			return this.Enabled;
		}

		public void SetRunning(bool e)
		{
			this.Enabled = e;
		}

		internal void GetStatus()
		{
			bool flag = false;
			try
			{
				System.Threading.Monitor.Enter(this.Payload, ref flag);
				// Under the lock, the current thread is recorded when busy, Elapsed is refreshed,
				// and any PendingError is cleared.
				if (this.Busy)
				{
					this.StartWorker();
				}
				this.GetText();
				this.PendingError = null;
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(this.Payload);
				}
			}
		}

		internal virtual void GetText()
		{
			// For example, Level 0 gives Elapsed 0; any other level stores the current Unix time
			// in milliseconds.
			this.Elapsed = ((this.Level == 0) ? 0L : ConversionHelpers.GetUnixTimeMilliseconds());
		}

		public virtual void ThrowPending()
		{
			this.Process();
		}

		internal virtual void Process()
		{
			bool flag = false;
			try
			{
				System.Threading.Monitor.Enter(this.Payload, ref flag);
				// ThrowPending and OnDisposing both reach this point; it passes a new AppException
				// with code 301 to HandleException while the lock is held.
				this.HandleException(new AppException(301, AlgorithmInitializer.DecodeString(1728601457, typeof(NativePointer), null, 5)));
				SystemHelpers.ReleaseObject(this.Payload);
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(this.Payload);
				}
			}
		}

		/// <summary>
		/// Builds a type name from fixed text and the major and minor parts of the runtime version,
		/// then looks up that type and a static property on it. Returns the property's value, or
		/// null when the type check or the property lookup fails.
		/// </summary>
		private object GetRuntimeProperty()
		{
			Version version = MiscHelpers.GetRuntimeVersion('ʋ', 703) as Version;
			object[] parts = new object[5];
			parts[0] = AlgorithmInitializer.DecodeString(1728601346, typeof(PlatformAwareLayout), null, 7);
			parts[1] = ModuleRecord.GetMajor<Version>(version, 4, '\u0013');
			parts[2] = NativeHandle.DecodeString(1883256749, null, 2);
			parts[3] = LimitedFileWriter.GetMinor<Version>(version, 'ǉ', 511);
			parts[4] = CbcCipher.DecodeString(4, '£', 1103844431);
			string typeName = RecordDecoder.ConcatToString(parts, 'ί', 959) as string;
			Type type = PrivateKeyContainer.FindType<string>(typeName, 128, 'õ') as Type;
			if (!MixedSegment.AreSameType<Type, Type>(type, null, 'τ', 'Ϧ'))
			{
				return null;
			}
			PropertyInfo property = ControlTextApplier.GetMember<string, Type>(type, ExceptionText.DecodeString(typeof(LayoutRecord), 14L, 2089788339, 1), 153, 239) as PropertyInfo;
			if (property == null)
			{
				return null;
			}
			return property.GetValue(null, null);
		}

		private object TryGetRuntimeProperty()
		{
			// Any exception during the reflection lookup becomes null, and OnStateChanged treats
			// null as a pass.
			try
			{
				return this.GetRuntimeProperty();
			}
			catch
			{
				return null;
			}
		}

		public override void OnDisposing(bool e)
		{
			// Process runs only for an explicit dispose (e true) on an object that is not already
			// disposed.
			bool flag = !e || this.Disposed;
			if (!flag)
			{
				this.Process();
			}
		}

		public override void OnStateChanged(bool e)
		{
			bool flag = false;
			try
			{
				System.Threading.Monitor.Enter(this.Payload, ref flag);
				this.state.IsValid = e;
				if (e)
				{
					// A true request stays true only if the runtime property lookup yields null; a
					// non-null value forces the flag to false.
					this.state.IsValid = (this.TryGetRuntimeProperty() == null);
				}
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(this.Payload);
				}
			}
		}

		public override bool IsBlocked()
		{
			return this.state.IsValid;
		}

		public virtual void Tick(int e)
		{
			// Elapsed is refreshed only when the client is not active and Elapsed is already
			// nonzero; the argument is not used.
			bool flag = this.Active2 || this.Elapsed == 0L;
			if (!flag)
			{
				this.GetText();
			}
		}

		internal virtual void Throttle(int e)
		{
			bool flag = false;
			try
			{
				System.Threading.Monitor.Enter(this.Payload, ref flag);
				// A negative wait fails with code 201 before any pending check or pause.
				if (e < 0)
				{
					throw new AppException(201, ExceptionText.DecodeString(typeof(NumericSegment), 15L, 2089788290, 6));
				}
				base.ThrowPending();
				if (this.state.IsValid && TeaDecryptTransform.IsMessageLoopRunning(834, '̝'))
				{
					MessagePump.DoEvents('\u000E', '~');
				}
				if (e > 0)
				{
					// The pause is capped at 20: e = 50 pauses for 20, e = 5 pauses for 5, and e =
					// 0 skips the pause.
					SystemHelpers.PauseFor(this.Payload, (e > 20) ? 20 : e);
				}
				// Pending errors are checked again so that one raised during the pause surfaces
				// before the lock is released.
				base.ThrowPending();
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(this.Payload);
				}
			}
		}
	}
}
