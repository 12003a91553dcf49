using System;
using System.Text;

namespace Hashing
{
    #region nonpublic
    #endregion nonpublic
    #region public
    /// <summary>
    /// Base class holding the functionality shared by the components: settings that
    /// are read or written by key, recording of pending errors and string comparison helpers.
    /// </summary>
    internal class ChannelBase : IDisposable
    {
        #region public
        /// <summary>
        /// Determines whether logging is enabled for this instance.
        /// </summary>
        public bool Logging = false;
        /// <summary>
        /// The reader that keeps the mode and text settings of this instance.
        /// </summary>
        protected internal ConfigReader Inner = new ConfigReader(false);

        /// <summary>
        /// The first error recorded by <see cref="HandleException"/> that has not been thrown yet.
        /// </summary>
        protected internal AppException PendingError = null;

        /// <summary>
        /// A second pending error, thrown by <see cref="ThrowPending"/> after <see cref="PendingError"/>.
        /// </summary>
        protected internal AppException PendingClose = null;

        /// <summary>
        /// Whether the instance has been disposed.
        /// </summary>
        protected internal bool Disposed = false;

        /// <summary>
        /// The object used to synchronize access to the pending errors.
        /// </summary>
        protected internal object Payload = null;

        /// <summary>
        /// An empty byte array.
        /// </summary>
        public static byte[] EmptyBytes;

        /// <summary>
        /// Set when the runtime type checked at start-up could not be found.
        /// </summary>
        protected static bool Initialized;

        /// <summary>
        /// An empty array of <see cref="char"/>s.
        /// </summary>
        public static char[] EmptyChars;

        /// <summary>
        /// A carriage return byte.
        /// </summary>
        public static byte[] CarriageReturn;

        /// <summary>
        /// A line feed byte.
        /// </summary>
        public static byte[] LineFeed;

        /// <summary>
        /// A carriage return/line feed pair.
        /// </summary>
        public static byte[] CrLf;

        /// <summary>
        /// Two carriage return/line feed pairs.
        /// </summary>
        public static byte[] DoubleCrLf;

        /// <summary>
        /// Set once by the static constructor and not refreshed afterwards.
        /// </summary>
        public static string Prefix;
        public static byte[] PrefixBytes;

        public static string Suffix;
        public static bool Ready;
        public static bool Active;
        internal bool Enabled;

        internal bool Buffered;

        internal bool Secure;

        internal bool Compressed;
        #endregion public

        #region nonpublic
        /// <summary>
        /// Initializes static members of the <see cref="ChannelBase"/> class.
        /// </summary>
        static ChannelBase()
        {
            Initialized = false;

            EmptyBytes = new byte[0];

            EmptyChars = new char[0];
            CarriageReturn = new byte[1];
            LineFeed = new byte[1];
            CrLf = new byte[2];
            DoubleCrLf = new byte[4];
            Ready = true;
            Active = false;
            // Byte 13 is carriage return and byte 10 is line feed in ASCII. DoubleCrLf repeats the
            // CrLf pair.
            CarriageReturn[0] = 13; LineFeed[0] = 10;
            CrLf[0] = 13; CrLf[1] = 10; DoubleCrLf[0] = 13; DoubleCrLf[1] = 10; DoubleCrLf[2] = 13; DoubleCrLf[3] = 10;
            Prefix = ByteStringFactory.DecodeString(null, 7, null, 755722866);
            // Encoded once from Prefix at type initialization. Assigning Prefix later does not
            // update PrefixBytes.
            PrefixBytes = Transcoder.GetBytesEncoded(Prefix);
            
            Suffix = ByteStringFactory.DecodeString(null, 2, null, 755723373);
            // The result is discarded and any failure is swallowed. An exception escaping a static
            // constructor would leave the whole type unusable through TypeInitializationException.
            try
            {
                ChainedPageHandler.GetConfigSection<string>(CbcCipher.DecodeString(6, 'f', 1103844202), 237, 229);
            }
            catch (Exception)
            {
                // Ignore the exception.
			}

            bool runtimeMissing = false;

            runtimeMissing = MixedSegment.AreSameType<Type, Type>(PrivateKeyContainer.GetTypeByName<string>(ErrorMessages.GetText(null, 92631086, 6), 675, '˖'), null, 'ȼ', 'Ȟ');

            // Only a positive check changes the defaults. Otherwise Ready stays true, as set
            // above.
            if (runtimeMissing)
            {
                Initialized = true;

                Ready = false;
            }
        }

        /// <summary>
        /// Creates an instance that synchronizes on <paramref name="payload"/>.
        /// </summary>
        /// <param name="payload">The object used for locking; must not be null.</param>
        protected internal ChannelBase(object payload)
        {
            // Runs first so a null lock object is rejected before anything else. HandleException
            // and ThrowPending lock on Payload, and lock on null throws.
            this.SetPayload(payload);
            // SetStatus is virtual. Called from here, a derived override runs before the derived
            // constructor body has run.
            this.SetStatus(this.GetEncodingMode());
        }

        #endregion nonpublic
        #region public
        #region public virtual methods
        /// <summary>
        /// Frees up any resources being consumed by this instance.
        /// </summary>
        public void Dispose()
        {
            // The argument is true only on the first call, so repeated Dispose calls pass false.
            // Disposed is set in finally, so the instance counts as disposed even if OnDisposing
            // throws.
            try { OnDisposing(!Disposed); }
            finally
            {
                Disposed = true;
                CipherBase.SuppressFinalize<object>(this, 665, 719);
            }
        }

        /// <summary>
        /// Called by <see cref="Dispose()"/>; may be overridden to release resources.
        /// </summary>
        /// <param name="disposing">True when the instance was not disposed before.</param>
        public virtual void OnDisposing(bool disposing) {}

        /// <summary>
        /// Sets the object used to synchronize access to this instance.
        /// </summary>
        /// <param name="payload">
        /// The lock object; must not be null.
        /// </param>
        public void SetPayload(object payload)
        {
            if (payload == null)
            {
                throw new AppException(
                    202,
                    ErrorMessages.GetText(null, 92631102, 1));
            }
            Payload = payload;
        }

        /// <summary>
        /// Returns 1 when the system's default code page is 932, otherwise 0.
        /// </summary>
        /// <returns>The encoding mode.</returns>
        protected internal virtual int GetEncodingMode()
        {
            int mode;
            mode = AlgorithmInitializer.GetCodePage<Encoding>(Transcoder.GetEncoding(), 'ǯ', 494) == 932
                ? 1
                : 0;
            return mode;
        }
        #endregion public virtual methods
        #region public generic methods
        /// <summary>
        /// May be overridden to react to a change of state.
        /// </summary>
        /// <param name="state">The new state.</param>
        public virtual void OnStateChanged(bool state)
        {
        }

        /// <summary>
        /// Always returns False.
        /// </summary>
        /// <returns>False.</returns>
        public virtual bool IsBlocked()
        {
            return false;
        }

        /// <summary>
        /// Stores the status in the settings reader.
        /// </summary>
        public virtual void SetStatus(int status)
        {
            Inner.ApplyMode(status);
        }

        /// <summary>
        /// Returns the status kept by the settings reader.
        /// </summary>
        public virtual int GetStatus()
        {
            return Inner.GetMode();
        }

        /// <summary>
        /// Passes the text to the settings reader.
        /// </summary>
        public virtual void SetText(string text)
        {
            Inner.ParseLine(text);
        }

        /// <summary>
        /// Returns the text kept by the settings reader.
        /// </summary>
        public virtual string GetText()
        {
            return Inner.NewGuidString();
        }

        /// <summary>
        /// Records <paramref name="exception"/> as the pending error unless one is already recorded;
        /// a null argument clears the pending error.
        /// </summary>
        public virtual void HandleException(Exception exception)
        {
            lock (Payload)
            {
                // Passing null clears the pending error. This is the only way to replace a
                // recorded error without throwing it.
                if (exception == null)
                {
                    PendingError = null;
                }
                else if (PendingError == null)
                {
                    // Other exception types are wrapped so they can be stored and rethrown as
                    // AppException.
                    PendingError = exception is AppException ? (AppException)exception : new AppException(exception);
                }
            }
        }

        /// <summary>
        /// Throws the pending errors, clearing each one as it is thrown.
        /// </summary>
        protected internal void ThrowPending()
        {
            lock (Payload)
            {
                if (PendingError != null)
                {
                    // The finally clears the field while the exception is already leaving, so the
                    // same error is never thrown twice. Throwing a stored exception object again
                    // replaces its original stack trace.
                    try
                    {
                        throw PendingError;
                    }
                    finally
                    {
                        PendingError = null;
                    }
                }
                // Reached only when no PendingError was thrown above, so one call throws at most
                // one error. PendingClose surfaces on a later call.
                if (PendingClose != null)
                {
                    try
                    {
                        throw PendingClose;
                    }
                    finally
                    {
                        PendingClose = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads or writes the setting that <paramref name="reader"/> names.
        /// </summary>
        /// <param name="reader">The reader holding the key and, for writes, the value.</param>
        /// <returns>The current value when reading; otherwise the default result text.</returns>
        protected internal virtual string ReadString(DataReader reader)
        {
            // In every branch, GetFlag true means a read that returns the current value. Otherwise
            // the value from the reader is stored, and the method falls through to the shared
            // result at the end.
            if (reader.IsMatch(ByteStringFactory.DecodeString(null, 6, null, 755722868)))
            {
                if (reader.GetFlag())
                {
                    return BlobDecoder.ConvertToText<object>(Ready, 471, 504);
                }
                Ready = reader.TryValidate();
            }
            else if (reader.IsMatch(ErrorMessages.GetLabel(null, 1655473030, 2)))
            {
                if (reader.GetFlag())
                {
                    // This key exposes the same flag inverted, so reading it returns the negation
                    // of Ready.
                    return BlobDecoder.ConvertToText<object>(!Ready, 702, 657);
                }
                // A write through this key stores the negated value, so both keys always stay
                // consistent.
                Ready = !reader.TryValidate();
            }
            else if (reader.IsMatch(BlobReaderBase.DecodeString(1284319410, 3, null)))
            {
                if (reader.GetFlag())
                {
                    return BlobDecoder.ConvertToText<object>(Active, 757, 730);
                }
                Active = reader.TryValidate();
                // Active is mirrored into SharedOptions. Both must be updated together or they
                // drift apart.
                SharedOptions.SetActive(Active);
            }
            else if (reader.IsMatch(ByteStringFactory.DecodeString(null, 0, null, 755722788)))
            {
                if (reader.GetFlag())
                {
                    return SharedOptions.GetCurrent().ToText();
                }
                SharedOptions.SetCurrent(reader.GetSecondaryText());
            }
            else if (reader.IsMatch(CbcCipher.DecodeString(8, 'V', 1103845087)) || reader.IsMatch(ByteStringFactory.DecodeString(null, 2, null, 755722755)))
            {
                if (reader.GetFlag())
                {
                    return this.GetText();
                }
                this.SetText(reader.ReadSecondaryText());
            }
            else if (reader.IsMatch(NativeHandle.DecodeString(1883255598, null, 8)))
            {
                if (reader.GetFlag())
                {
                    return BlobDecoder.ConvertToText<object>(this.GetStatus(), 181, 154);
                }
                this.SetStatus(reader.ParseCount());
            }
            else
            {
                // Any key not matched above ends in error code 202 with the key text in the
                // message, so callers must not send keys this class does not handle.
                throw new AppException(202, StringTable.DecodeString(4, null, 730696217) + reader.GetPrimaryText() + ErrorMessages.GetText(null, 92631172, 4));
            }
            // Every successful write returns this same text. Only reads return a value.
            return CbcCipher.DecodeString(2, 'f', 1103844206);
        }
        #endregion public generic methods
        #region public methods
        /// <summary>
        /// Reports the code and message of <paramref name="error"/> through <see cref="OnErrorRaised"/>;
        /// a null argument is reported with code 0 and a default message.
        /// </summary>
        public void ApplyError(AppException error)
        {
            // A null error is still reported, with code 0, so OnErrorRaised always runs once per
            // call.
            if (error == null)
            {
                OnErrorRaised(0, ByteStringFactory.DecodeString(null, 3, null, 755724045));
                return;
            }
            OnErrorRaised(error.GetErrorCode(), error.GetMessageText());
        }

        /// <summary>
        /// May be overridden to handle a reported error.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="message">The error message.</param>
        public virtual void OnErrorRaised(int code, string message) { }

        /// <summary>
        /// Returns an integer that indicates the relative value of <paramref name="strA"/> to <paramref name="strB"/>,
        /// using an ordinal string comparison.
        /// </summary>
        /// <param name="strA">The first string.</param>
        /// <param name="strB">The second string.</param>
        /// <returns>The result of the comparison.</returns>
        public virtual int CompareOrdinal(string strA, string strB)
        {
            return AssemblyNameReader.Compare<string, string>(strA, strB, StringComparison.Ordinal, 296, 372);
        }

        /// <summary>
        /// Returns an integer that indicates the relative value of <paramref name="strA"/> to <paramref name="strB"/>,
        /// comparing the lower-case forms of both strings.
        /// </summary>
        /// <param name="strA">The first string.</param>
        /// <param name="strB">The second string.</param>
        /// <returns>The result of the comparison.</returns>
        public virtual int CompareTrimmed(string strA, string strB)
        {
            // Case is folded on both sides before the ordinal comparison. Strings that differ only
            // in letter case compare as equal.
            return CompareOrdinal(TextBuilder.ToLowerText<string>(strA, 'η', 1002), TextBuilder.ToLowerText<string>(strB, 'ʓ', 718));
        }

        /// <summary>
        /// Returns an integer that indicates the relative value of <paramref name="strA"/> to 
        /// <paramref name="strB"/>, examining no more than <paramref name="intLength"/> characters of each string,
        /// using an ordinal string comparison.
        /// </summary>
        /// <param name="strA">The first string.</param>
        /// <param name="strB">The second string.</param>
        /// <param name="intLength">The maximum number of characters to compare.</param>
        /// <returns>The result of the comparison.</returns>
        public virtual int CompareLimited(string strA, string strB, int intLength)
        {
            // Each length is capped by intLength, so neither substring is longer than intLength.
            // With intLength 3, only the first three characters of each string take part in the
            // comparison.
            int lengthA = BlobReaderBase.Min(ChunkWriter.ComputeKey<string>(strA, '̡', 807), intLength, 154, 173);
            int lengthB = BlobReaderBase.Min(ChunkWriter.ComputeKey<string>(strB, 'Ƴ', 437), intLength, 406, 417);
            return CompareOrdinal(Transcoder.SafeSubstring(strA, 0, lengthA), Transcoder.SafeSubstring(strB, 0, lengthB));
        }
        #endregion public methods
        #endregion public
    }
    #endregion public
}
