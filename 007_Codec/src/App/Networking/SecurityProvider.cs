/*
 * Holds process-wide security and encoding settings as statics, and per-instance buffer, error and
 * charset state that subclasses build on. The static constructor fills the CR/LF byte arrays,
 * touches application configuration and, when running on Mono, sets UsePlatformSecurityApi to
 * whether the OS is Windows. Each instance takes a sync object in its constructor, and SetError
 * and RethrowPendingError lock on it. ReadProperty reads or writes named settings: global ones go
 * to the statics and CryptoProviderBase, and charset ones go to the instance's CharsetCoder.
 * Subclasses override the empty virtual hooks such as DisposeCore, FireError and ApplyOptions.
 */
namespace App.Networking {
using System;
using System.Text;
using System.Security.Cryptography;


using System.Configuration;

internal class SecurityProvider : IDisposable
{

#region [Internal suff]
    
    protected static bool MonoDetected = false;
    
    public static bool IsMono() {return MonoDetected;} // MONO
    
    /// <summary>
    /// True only on Mono running on a non-Windows OS.
    /// </summary>
    public static bool UsesManagedSecurity() {return (MonoDetected && !IsWindowsPlatform());}

    public static bool IsWindowsPlatform() { 
				// The negated AND of inequalities equals an OR of equalities, so any of the three
				// Win32 IDs, or WinCE, counts as Windows.
				return !(Environment.OSVersion.Platform != PlatformID.Win32NT &&
								Environment.OSVersion.Platform != PlatformID.Win32S && 
								Environment.OSVersion.Platform != PlatformID.Win32Windows) ||
								Environment.OSVersion.Platform == PlatformID.WinCE; }

    /// <summary>
    /// Enabling the platform API on Mono outside Windows throws error 702, and the stored value
    /// stays unchanged; disabling it never throws.
    /// </summary>
    public static void SetPlatformSecurityApi(bool k) {
        if (k && IsMono() && !IsWindowsPlatform())
            throw new CryptoException(702, "The 'UsePlatformSecurityAPI' functionality is unavailable in current platform."); // MONO
        UsePlatformSecurityApi = k;
    }

#endregion
    
    public static byte[] EmptyBytes = new byte[0]; // Empty byte array
    public static char[] EmptyChars = new char[0]; // Empty char array

    /// <summary>
    /// These arrays start zeroed and are filled with 13 and 10 by the static constructor.
    /// </summary>
    public static byte[] CarriageReturnByte = new byte[1]; // CR
    public static byte[] LineFeedByte = new byte[1]; //  LF
    public static byte[] CrLfBytes = new byte[2]; // CRLF
    public static byte[] DoubleCrLfBytes = new byte[4]; // CRLFCRLF
    
	public static string NewLine = "\r\n"; // CRLF
	public static byte[] NewLineBytes = ByteUtil.ToBytes(NewLine); // CRLF

	public static String PathSeparator = "\\"; // Dir separator

    static SecurityProvider()
    {
        CarriageReturnByte[0] = 13;      // CR

        LineFeedByte[0] = 10;			  // LF

        CrLfBytes[0] = 13;      // CR
        CrLfBytes[1] = 10;		  // LF
							
        DoubleCrLfBytes[0] = 13;		  // CR
        DoubleCrLfBytes[1] = 10;		  // LF
        DoubleCrLfBytes[2] = 13;		  // CR
        DoubleCrLfBytes[3] = 10;		  // LF

        // The result is discarded and any exception is swallowed, so a configuration failure
        // cannot stop type initialization.
        try
			  	{ System.Configuration.ConfigurationSettings.GetConfig(""); }
        catch (Exception ex) {}

        try
        {
            // On Mono, UsePlatformSecurityApi is true only on Windows; the field initializer below
            // runs before this constructor body, so this assignment takes effect.
            if (Type.GetType("Mono.Runtime") != null) // MONO
            {
                MonoDetected = true;
                UsePlatformSecurityApi = SecurityProvider.IsWindowsPlatform();
            }
        }
        catch (System.TypeLoadException ex) {    }
    } // static


    public static bool UsePlatformSecurityApi = true;

    public static bool UseFipsCompliantApi = false;

    public bool IsReady;
    protected internal CharsetCoder Config;
    protected internal CryptoException LastError;
    protected internal CryptoException PendingError;
    protected internal bool IsDisposed;
    protected internal object SyncRoot;
    protected internal int Flags;
    internal bool IsBufferReady;
    internal int BufferIndex;
    internal long BytesRemaining;
    internal bool IsEndOfData;
    internal byte[] ReadBuffer;
    internal DataBuffer InputBuffer;
    internal DataBuffer OutputBuffer;
    internal int BufferLength;
    internal int ChunkSize;
    internal string EncodingName;
    internal byte[] WriteBuffer;
    internal byte[] TempBuffer;
    internal string ContentType;
    internal string ProviderName;
    internal string KeyName;
    internal int KeyLength;
    internal DataBuffer ChainBuffer;
    internal bool IsLocked;
    internal ErrorRecord Failure;
    internal string ConfigKey;
    internal string ConfigValue;
    internal bool IsEnabled;
    internal int RetryCount;
    internal bool IsFinalized;
    internal bool IsVerified;

    /// <summary>
    /// Sets or clears only bit 0 and keeps the other bits: Flags 6 becomes 7 with true, and 7
    /// becomes 6 with false.
    /// </summary>
    public void SetFlag(bool k) {Flags = (k ? (Flags | 1) : (Flags & ~1));}
    public void SetFlags(int k) {Flags = k;}
    /// <summary>
    /// True when any flag is set or when the managed (non-platform) API is selected.
    /// </summary>
    public bool HasFlags() {
        return (Flags != 0 || !UsePlatformSecurityApi); 
    }

    protected internal SecurityProvider(object k) {
        IsReady = false;
        Config = new CharsetCoder(false);
        LastError = null;
        PendingError = null;
        IsDisposed = false;
        SyncRoot = null;
        Flags = 0;
        // These are virtual calls made from the base constructor, so subclass overrides run before
        // the subclass constructor body. The sync root must be set first because SetError locks on
        // it.
        this.SetSyncRoot(k);
        this.SetConfigFlags(GetMultibyteFlag());
    }


    /// <summary>
    /// Exceptions from Dispose are dropped because a finalizer must not throw.
    /// </summary>
    ~SecurityProvider() {try {Dispose();} catch {} }//exception suppressed

	public void Dispose()
	{
        // DisposeCore gets true only on the first call. IsDisposed is set and finalization is
        // suppressed even if DisposeCore throws.
        try {DisposeCore(! IsDisposed);}
        finally {IsDisposed = true; GC.SuppressFinalize(this);}
	}


	public virtual void DisposeCore(bool k) {}


	public object GetSyncRoot() {return SyncRoot;}
	
	public virtual void SetSyncRoot(object k)
	{
        if (k == null)
        {
            throw new CryptoException(202, "Synchronization object cannot be null.");
        }
        SyncRoot = k;
    }

    protected internal virtual int GetMultibyteFlag() 
    {
        int k;
        // Code page 932 gives multibyte mode 1; any other default encoding gives 0.
        if (ByteUtil.GetDefaultEncoding().CodePage == 932) 
        {
            k = 1; 
        }
        else
        {
            k = 0;
        }

        return k;
    }

    
    public virtual void ApplyOptions(bool k) {} 
    
    public virtual bool CanRetry() {return false;}

    
    public virtual void SetConfigFlags(int k) {Config.SetMode(k);}
    public virtual int GetConfigFlags() {return Config.GetMode();}

    public virtual void SetConfigString(string k) {Config.ParseLabel(k);}
    public virtual string GetConfigString() {return Config.BuildLabel() ;}


    /// <summary>
    /// Null clears the error. Otherwise only the first error is kept until it is cleared, and a
    /// non-CryptoException is wrapped.
    /// </summary>
    public virtual void SetError(Exception k) {lock (SyncRoot) {
			  if (k == null) LastError = null;
       	else if (LastError == null) LastError = k is CryptoException ? (CryptoException)k : new CryptoException(k);
    }}

    protected internal CryptoException GetLastError() {
        return LastError;
    }

    /// <summary>
    /// LastError is thrown first, and leaving by that throw means PendingError is thrown only on a
    /// later call once LastError is null. Each error is cleared in a finally block as it is thrown.
    /// </summary>
    protected internal void RethrowPendingError() {
        lock (SyncRoot) {
            if (LastError != null) {
                try {throw LastError;}
                finally {LastError = null;}
            }

            if (PendingError != null) {
                try {throw PendingError;}
                finally {PendingError = null;}
            }
        }
    }

#region [Config props]

    /// <summary>
    /// A get returns the value as text, such as "True" from "" + bool. A set applies the value and
    /// returns "". An unknown name throws 202, and so does setting MajorVersion, because that
    /// branch matches only gets.
    /// </summary>
    protected internal virtual string ReadProperty(ConfigProperty k) {
       if (k.NameIs("UsePlatformSecurityAPI")) {
            if (k.IsGet())
                return "" + UsePlatformSecurityApi;
            SetPlatformSecurityApi(k.GetBoolean());
        }
        else if (k.NameIs("UseInternalSecurityAPI") || k.NameIs("UseManagedSecurityAPI")) {
            if (k.IsGet())
                return "" + !UsePlatformSecurityApi;
            // The Internal/Managed names are the inverse of the platform flag, so setting them
            // true turns the platform API off.
            SetPlatformSecurityApi(! k.GetBoolean());
        }
        else if (k.NameIs("UseFIPSCompliantAPI")) {
            if (k.IsGet())
                return "" + UseFipsCompliantApi;
            // These are statics, so the change applies to every instance and to
            // CryptoProviderBase.
            UseFipsCompliantApi = k.GetBoolean();
            CryptoProviderBase.SetFipsMode(UseFipsCompliantApi);
        }
        else if (k.NameIs("CryptoProvider")) {
            if (k.IsGet())
                return CryptoProviderBase.GetProvider().ProviderName();
            CryptoProviderBase.SetProvider(k.GetValue());
        }
				else if (k.NameIs("charset") || k.NameIs("encoding")) {
            if (k.IsGet())
                return GetConfigString();
            this.SetConfigString(k.GetString());
        }
				else if (k.NameIs("charsetmode")) {
            if (k.IsGet())
                return "" + this.GetConfigFlags();
            this.SetConfigFlags(k.GetInt32());
        }
        else if (k.NameIs("MajorVersion") && k.IsGet()) {
            return "20";
        }
			else
                throw new CryptoException(202, "Unknown config property name \"" + k.GetName() + "\".");
        return "";
    }

    public string GetProperty2(string k) {
        return ReadProperty(new ConfigProperty(k));
    }

#endregion
    
       
#region [Error]

    /// <summary>
    /// A null exception is reported as code 0 with the text "OK".
    /// </summary>
    public virtual void ReportError(CryptoException k) {
        if (k != null)
            FireError(k.GetErrorCode(), k.GetMessageText());
        else
            FireError(0, "OK");
    }

	public virtual void FireError(int k, string r) {}

#endregion

#region [String comparison]

    public virtual int CompareOrdinal(string k, string r) {
        return String.Compare(k, r, StringComparison.Ordinal);
    }

    public virtual int CompareIgnoreCase(string k, string r) {
        // Both strings are lowercased with ToLower and then compared ordinally.
        return this.CompareOrdinal(k.ToLower(), r.ToLower());
    }

    public virtual int CompareIgnoreCasePrefix(string k, string r, int z) {
        // Only the first z characters are compared, and shorter strings are compared whole:
        // "ABCdef" and "abcxyz" with z 3 both become "abc", giving 0.
        int k_len = Math.Min(k.Length, z), r_len = Math.Min(r.Length, z);
        return this.CompareOrdinal(ByteUtil.Substring(k.ToLower(), 0, k_len), ByteUtil.Substring(r.ToLower(), 0, r_len));
    }

    public virtual int ComparePrefixOrdinal(string k, string r, int z) {
        // Same truncation as CompareIgnoreCasePrefix, but the comparison is case-sensitive.
        int k_len = Math.Min(k.Length, z), r_len = Math.Min(r.Length, z);
        return this.CompareOrdinal(ByteUtil.Substring(k, 0, k_len), ByteUtil.Substring(r, 0, r_len));
    }

#endregion

}

}
