/*
 * Runs the client half of an SSH-2 session over SshTransport: connecting and disconnecting, key
 * exchange by classic or group Diffie-Hellman, ECDH or curve25519, host key checks, user
 * authentication and automatic reconnection. Connect calls SetConnected(true), whose
 * ResetSessionState hands over to the base transport and then runs RequestAuthentication, which
 * loops over the methods the server offers until a success message arrives. Inbound packets pass
 * through HandlePacket into a ConnectionState machine in HandleKexPacket. Options arrive through
 * ApplyConfigOption and land in fields or in the shared settings value, which also holds the
 * reconnect counters. Events go to handlers implementing SessionEvents or IRecordSink, and Pageant
 * is reached through shared memory.
 */
using System;
using System.Collections;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace App.Networking {
  internal class SshClient : SshTransport {

    private string userName;
    /// <summary>
    /// Host key accepted on the first key exchange of a session; later exchanges must offer an
    /// equal public key. ResetDefaults and ResetSessionState clear it, so a new session goes
    /// through the acceptance checks again.
    /// </summary>
    private Certificate serverHostKey;
    /// <summary>
    /// Authentication mode read through GetPublicKeyAlgorithms: 6 switches RequestAuthentication to
    /// its custom prompt loop and 5 is required for gssapi-with-mic. ResetDefaults sets it to 2.
    /// </summary>
    private int authMode;
    /// <summary>
    /// When true, each method RequestAuthentication tries is marked in its attempted array so the
    /// loop will not pick it again; when false a method can be chosen again if its other conditions
    /// still hold.
    /// </summary>
    private bool doNotRepeatAuthMethods;
    /// <summary>
    /// Upper bound on reconnect attempts; zero or less means no limit, which AttemptConnect reports
    /// as -1 remaining.
    /// </summary>
    private int maxRetryCount;
    /// <summary>
    /// Hash name for host key fingerprints, SHA256 from the constructor on; ResetDefaults leaves it
    /// alone, so it survives ResetConnection.
    /// </summary>
    private string fingerprintHashAlgorithm;
    /// <summary>
    /// True while ScheduleReconnect is running an attempt; it blocks re-entry and makes
    /// CheckChannelTimeouts skip its reconnect handling meanwhile.
    /// </summary>
    private bool reconnecting;
    /// <summary>
    /// Pageant use: 0 never looks for the agent window, 2 makes Pageant the public key source and
    /// rethrows its failures, and 1 tries it when GetHostKeyKind() is 0 and moves on if it fails.
    /// </summary>
    private int pageantAuthMode;
    /// <summary>
    /// Lets a failed method fall back to keyboard-interactive, or to a prompted password, before
    /// RequestAuthentication gives up.
    /// </summary>
    private bool fallbackKeyboardAuth;
    /// <summary>
    /// When true, SetConnected(false) waits for the server to drop the connection instead of
    /// dropping it locally.
    /// </summary>
    private bool waitForServerDisconnect;
    /// <summary>
    /// Set for the duration of SetConnected(false)'s close sequence and cleared in its finally
    /// block.
    /// </summary>
    protected internal bool loggingOff;
    /// <summary>
    /// Receives prompts, host key decisions and log messages; set from the owner or
    /// SetEventHandlers when the object implements IRecordSink.
    /// </summary>
    private IRecordSink recordSink = null;
    /// <summary>
    /// Receives connection, error and channel events; set from the owner or SetEventHandlers when
    /// the object implements SessionEvents.
    /// </summary>
    private SessionEvents sessionEvents = null;
    internal int pendingBytes;
    /// <summary>
    /// Shared option and state bag: source is a trusted host certificate, flagY accepts any host
    /// key, textQ lists trusted fingerprints, textN holds CA keys, textV a signed client
    /// certificate, textK the password prompt pattern, flagJ sends the none method first, flagU
    /// tolerates a rejected signature, flagG waits for channels to close, flagW tries all methods,
    /// count is the auto-reconnect mode, height counts failed attempts, position is the tick of the
    /// next allowed attempt, and flagM arms reconnection.
    /// </summary>
    private Rc2Cipher.ParseState settings;
    /// <summary>
    /// Password used by password authentication, by keyboard prompts that match textK, and as
    /// explicit GSS-API credentials; GetCipherAlgorithms returns it.
    /// </summary>
    private string userPassword;
    /// <summary>
    /// Kerberos realm; when empty and Kerberos is negotiated, a default realm may be looked up
    /// during GSS-API authentication.
    /// </summary>
    private string kerberosRealm;
    /// <summary>
    /// Passed to each Kerberos Authenticate call as its delegation flag.
    /// </summary>
    private bool kerberosDelegation;
    /// <summary>
    /// Comma-separated signature algorithm names, in order of preference, that
    /// GetClientSigningAlgorithm walks.
    /// </summary>
    private string publicKeySignatureAlgorithms;
    /// <summary>
    /// Seconds between reconnect attempts; ScheduleReconnect multiplies it by 1000 to get
    /// milliseconds.
    /// </summary>
    private int retryInterval;

    /// <summary>
    /// Win32 entry points used only by AuthenticateWithPageant to create an anonymous shared memory
    /// block, map it for writing and reading, and release it.
    /// </summary>
    [DllImport("Kernel32", EntryPoint = "CreateFileMapping")]
    private static extern IntPtr CreateFileMapping(IntPtr file, uint securityAttributes, uint protection, uint maximumSizeHigh, uint maximumSizeLow, string name);

    [DllImport("Kernel32", EntryPoint = "MapViewOfFile")]
    private static extern IntPtr MapViewOfFile(IntPtr mapping, uint desiredAccess, uint offsetHigh, uint offsetLow, uint bytesToMap);

    [DllImport("Kernel32", EntryPoint = "UnmapViewOfFile")]
    private static extern int UnmapViewOfFile(IntPtr address);

    [DllImport("Kernel32", EntryPoint = "CloseHandle")]
    private static extern int CloseHandle(IntPtr handle);

    /// <summary>
    /// FindWindow locates the Pageant window by class and title; SendMessage delivers the copy-data
    /// structure naming the shared block and returns only after the window has handled it, which is
    /// why the reply can be read right after.
    /// </summary>
    [DllImport("user32", EntryPoint = "FindWindow")]
    private static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr window, int message, IntPtr wParam, ref PageantCopyData data);

    /// <summary>
    /// ResetDefaults does not touch the fingerprint hash or the channel-close wait, so the values
    /// set here last until options change them. The owner becomes the session handler, the record
    /// handler, or both, depending on which interfaces it implements.
    /// </summary>
    public SshClient(object owner, object state) : base(owner, null, state) {
      fingerprintHashAlgorithm = "SHA256";
      settings.flagG = true;
      if (owner as SessionEvents != null) {
        sessionEvents = (SessionEvents)owner;
      }
      if (owner as IRecordSink != null) {
        recordSink = (IRecordSink)owner;
      }
      ResetDefaults();
    }

    /// <summary>
    /// Restores per-connection options to their defaults; called by the constructor and by
    /// ResetConnection. It leaves the fingerprint hash, Pageant mode, FallbackKeyboardAuth,
    /// WaitForServerDisconnect, WaitForChannelClose and TryAllAvailableAuthMethods as they were.
    /// </summary>
    void ResetDefaults() {
      settings.source = null;
      settings.flagY = false;
      settings.textQ = "";
      settings.textN = "";
      settings.textV = "";
      userName = "";
      userPassword = "";
      serverHostKey = null;
      settings.textK = "";
      authMode = 2;
      // With flagJ true the first authentication request names the none method; a failure reply to
      // it supplies the method list the loop reads.
      settings.flagJ = true;
      doNotRepeatAuthMethods = true;
      kerberosRealm = null;
      kerberosDelegation = true;
      settings.flagU = false;
      base.GssMechanismMask = 0;
      // Auto-reconnect off, no failed attempts counted, and with position 0 the next attempt is
      // allowed at once.
      settings.count = 0;
      maxRetryCount = 0;
      retryInterval = 5;
      settings.position = 0;
      settings.height = 0;
      settings.flagM = false;
      reconnecting = false;
      // Default order for client signature algorithms; an empty value lets
      // GetClientSigningAlgorithm pick by key kind alone.
      publicKeySignatureAlgorithms = "ssh-rsa,ssh-dss,ecdsa-sha2-nistp256,ecdsa-sha2-nistp384,ecdsa-sha2-nistp521,ssh-ed25519";
      // Client identification string, set through the same setter the ClientSSHVersion option
      // writes.
      this.SetRemoteVersion("SSH-2.0-IPWorks SSH Client 2020");
      // Preferred group size sent in the group exchange request, between the fixed 1024 minimum
      // and 8192 maximum.
      GexPreferredBits = 1024;
    }

    /// <summary>
    /// Replaces only the handler kinds the object implements; an object implementing neither leaves
    /// both as they were but is still passed to the base class.
    /// </summary>
    public override void SetEventHandlers(object handler) {
      if (handler as SessionEvents != null) {
        sessionEvents = (SessionEvents)handler;
      }
      if (handler as IRecordSink != null) {
        recordSink = (IRecordSink)handler;
      }
      base.SetEventHandlers(handler);
    }

    /// <summary>
    /// Drops both handlers, so events, prompts and host key decisions are not forwarded until
    /// SetEventHandlers is called again.
    /// </summary>
    public override void ClearEventHandlers() {
      sessionEvents = null;
      recordSink = null;
      base.ClearEventHandlers();
    }

    /// <summary>
    /// ChannelsEnabled becomes true only at the end of a successful RequestAuthentication and false
    /// in FireDisconnected.
    /// </summary>
    public bool IsAuthenticated() {
      return ChannelsEnabled;
    }

    /// <summary>
    /// Returns the auto-reconnect mode stored by SetAutoReconnect or the AutoReconnect option;
    /// CheckChannelTimeouts needs it above 0, and Connect arms reconnection when it is 2.
    /// </summary>
    public int GetPrivateKey() {
      return settings.count;
    }

    public int GetMaxRetryCount() {
      return maxRetryCount;
    }

    public int GetRetryInterval() {
      return retryInterval;
    }

    public bool GetAcceptAnyServerCert() {
      return settings.flagY;
    }

    public string GetUserName() {
      return userName;
    }

    /// <summary>
    /// Returns the password stored by SetPassword.
    /// </summary>
    public string GetCipherAlgorithms() {
      return userPassword;
    }

    /// <summary>
    /// Returns authMode, the value RequestAuthentication compares with 5 and 6.
    /// </summary>
    public int GetPublicKeyAlgorithms() {
      return authMode;
    }

    public int GetGssMechanismMask() {
      return base.GssMechanismMask;
    }

    /// <summary>
    /// Returns the CA key text stored by SetServerCAKeys, which the host key check compares against
    /// a certificate's signing key.
    /// </summary>
    public string GetMacAlgorithms() {
      return settings.textN;
    }

    public void SetAutoReconnect(int value) {
      settings.count = value;
    }

    public void SetMaxRetryCount(int value) {
      maxRetryCount = value;
    }

    public void SetRetryInterval(int value) {
      retryInterval = value;
    }

    public void SetAcceptAnyServerCert(bool value) {
      settings.flagY = value;
    }

    public void SetUserName(string value) {
      userName = value;
    }

    public void SetPassword(string value) {
      userPassword = value;
    }

    public void SetGssMechanismMask(int value) {
      base.GssMechanismMask = value;
    }

    public void SetServerCAKeys(string caKeys) {
      settings.textN = caKeys;
      string[] algorithms = GetPublicKeyList();
      DataBuffer list = new DataBuffer();
      if (!ByteUtil.IsEmptyText(caKeys)) list.Add("ssh-rsa-cert-v01@openssh.com");
      for (int i = 0; i < algorithms.Length; i += 1) {
        string algorithm = algorithms[i];
        // Drops every case-insensitive copy of the certificate name, so it appears at most once in
        // the result.
        if (!ByteUtil.SameIgnoringCase(algorithm, "ssh-rsa-cert-v01@openssh.com")) list.Add(algorithms[i]);
      }
      // Copies the growable list into a plain array for SetPublicKeyList.
      algorithms = new string[list.ItemCount()];
      for (int i = 0; i < list.ItemCount(); i += 1) {
        algorithms[i] = (string)list.GetAt(i);
      }
      SetPublicKeyList(algorithms);
    }

    public void SetFingerprintHashAlgorithm(string value) {
      fingerprintHashAlgorithm = value;
    }

    /// <summary>
    /// Returns the fingerprint hash name, used by HandleKeyExchangeReply for the fingerprint first
    /// matched against the trusted list.
    /// </summary>
    public string GetCompressionAlgorithms() {
      return fingerprintHashAlgorithm;
    }

    /// <summary>
    /// Base state is reset before this class's defaults are restored.
    /// </summary>
    public override void ResetConnection() {
      base.ResetConnection();
      ResetDefaults();
    }

    /// <summary>
    /// Empty hook called by AttemptConnect after a reconnect succeeds.
    /// </summary>
    protected internal virtual void OnConnected() {
    }

    /// <summary>
    /// Empty hook called by AttemptConnect when a reconnect fails, with the attempt number and
    /// remaining count it computed.
    /// </summary>
    protected internal virtual void OnAutoReconnectError(int code, string description, int attempt, int remaining) {
    }

    /// <summary>
    /// Makes one reconnect attempt and returns at once if already connected. Success clears the
    /// failure count and calls OnConnected; a failure while still disconnected is reported and then
    /// rethrown so ScheduleReconnect can count it.
    /// </summary>
    protected internal virtual void AttemptConnect() {
      if (IsConnected()) return;
      bool[] cancel = new bool[1];
      int remaining;
      // Remaining attempts after this one, or -1 when there is no limit. With MaxRetryCount 5 and
      // two earlier failures in height, this is attempt 3 and remaining is 5 - 2 - 1 = 2.
      remaining = this.GetMaxRetryCount() <= 0 ? -1 : this.GetMaxRetryCount() - settings.height - 1;
      // The ProbeConnection hook receives the host description, GetPendingCount as the port and
      // the attempt numbers, and can set cancel[0] to skip the attempt.
      this.ProbeConnection(base.GetDescription(), this.GetPendingCount(), settings.height + 1, remaining, this.GetMaxRetryCount(), GetRetryInterval(), 0, 0, cancel);
      if (cancel[0]) {
        // A cancelled attempt disarms reconnection, so CheckChannelTimeouts stops scheduling more.
        settings.flagM = false;
      } else {
        lock (SyncRoot) {
          try {
            this.SetConnected(true);
            if (IsConnected()) {
              settings.height = 0;
              this.OnConnected();
            }
          } catch (Exception error) {
            // Errors are only reported while still disconnected; either way the exception is
            // rethrown wrapped.
            if (!IsConnected())
            {
              this.FireError(CryptoException.ErrorCodeOf(error), CryptoException.DescribeException(error));
              this.OnAutoReconnectError(CryptoException.ErrorCodeOf(error), CryptoException.DescribeException(error), settings.height + 1, remaining);
            }
            throw new CryptoException(error);
          }
        }
      }
    }

    /// <summary>
    /// Runs at most one reconnect attempt per call, under the caller's lock, when no attempt is
    /// already running, the limit is not reached and the retry time has come. Failures are absorbed
    /// here: height rises, and the next attempt is allowed retryInterval seconds later.
    /// </summary>
    protected internal virtual void ScheduleReconnect() {
      if (reconnecting) return;
      // With MaxRetryCount 3, attempts run while height is 0, 1 or 2; zero or less means
      // unlimited.
      if (this.GetMaxRetryCount() <= 0 || settings.height < this.GetMaxRetryCount()) {
        // settings.position is the earliest tick for the next attempt; 0 after ResetDefaults
        // allows an immediate try.
        if (ArrayUtil.TickMilliseconds() >= settings.position) {
          try {
            reconnecting = true;
            this.AttemptConnect();
            settings.height = 0;
          } catch (Exception error) {
            settings.height++;
            if (error as CryptoException != null) {
              // Error code 301 stops reconnection entirely and clears the failure count.
              if (((CryptoException)error).GetErrorCode() == 301) {
                settings.flagM = false;
                settings.height = 0;
              }
            }
          } finally {
            // Once an armed session reaches the limit, reconnection is disarmed and, if the
            // connection is still down, error 1037 is raised.
            if ((settings.flagM && this.GetMaxRetryCount() > 0) && settings.height >= this.GetMaxRetryCount())
            {
              settings.flagM = false;
              if (!IsConnected()) {
                FireError(1037, "Reconnection attempts stopped. MaxRetryCount reached.");
              }
            }
            // Sets the next allowed attempt time after every attempt, successful or not; with
            // retryInterval 5 that is 5000 ms from now.
            settings.position = ArrayUtil.TickMilliseconds() + (retryInterval * 1000);
            reconnecting = false;
          }
        }
      }
    }

    /// <summary>
    /// Runs the base timeout check and then decides what to do with its failure. When reconnection
    /// is armed, no attempt is running and auto-reconnect is on, the failure is reported, state is
    /// reset and ScheduleReconnect runs; otherwise any failure is rethrown wrapped.
    /// </summary>
    internal override void CheckChannelTimeouts(int timeout) {
      Exception failure = null;
      try {
        base.CheckChannelTimeouts(timeout);
      } catch (Exception error) {
        failure = error;
      }
      // Reads as: not reconnecting, flagM armed, and auto-reconnect mode above 0.
      // ScheduleReconnect is called here even without a failure; AttemptConnect then returns at
      // once while still connected.
      if (!(reconnecting || !settings.flagM) && this.GetPrivateKey() > 0) {
        if (failure != null) {
          FireError(CryptoException.ErrorCodeOf(failure), CryptoException.DescribeException(failure));
          this.ResetState();
        }
        lock (SyncRoot) {
          this.ScheduleReconnect();
        }
      } else {
        if (failure != null) {
          throw new CryptoException(failure);
        }
      }
    }

    /// <summary>
    /// Reads or writes one named option and returns its value as text. For each known name, when
    /// HasNoValue() is false the current value is returned; otherwise the property's value is
    /// applied and an empty string is returned. Unknown names go to the base class.
    /// </summary>
    protected internal override string ApplyConfigOption(ConfigProperty property) {
      string[] parts;
      if (property.NameEquals("UseNone")) {
        if (!property.HasNoValue()) return "" + settings.flagJ;
        settings.flagJ = property.ValueAsBool();
      } else if (property.NameEquals("AcceptAnyServerCert") || property.NameEquals("SSHAcceptAnyServerHostKey")) {
        if (!property.HasNoValue()) return "" + GetAcceptAnyServerCert();
        SetAcceptAnyServerCert(property.ValueAsBool());
      } else if (property.NameEquals("SSHAcceptServerHostKeyFingerPrint")) {
        if (!property.HasNoValue()) return settings.textQ;
        settings.textQ = property.Value();
      } else if (property.NameEquals("SSHAcceptServerCAKey")) {
        if (!property.HasNoValue()) return GetMacAlgorithms();
        SetServerCAKeys(property.Value());
      } else if (property.NameEquals("DoNotRepeatAuthMethods")) {
        if (!property.HasNoValue()) return "" + doNotRepeatAuthMethods;
        doNotRepeatAuthMethods = property.ValueAsBool();
      } else if (property.NameEquals("ClientSSHVersion") || property.NameEquals("ClientSSHVersionString")) {
        if (!property.HasNoValue()) return GetLocalVersion();
        SetRemoteVersion(property.Value());
      } else if ((property.NameEquals("ServerSSHVersion") || property.NameEquals("ServerSSHVersionString")) && !property.HasNoValue()) {
        return this.ReadKexString();
      } else if (property.NameEquals("KerberosRealm")) {
        if (!property.HasNoValue()) return kerberosRealm;
        kerberosRealm = property.ValueText();
      } else if (property.NameEquals("KerberosDelegation")) {
        if (!property.HasNoValue()) return "" + kerberosDelegation;
        kerberosDelegation = property.ValueAsBool();
      } else if (property.NameEquals("GSSAPIMechanisms")) {
        if (!property.HasNoValue()) return "" + this.GetGssMechanismMask();
        SetGssMechanismMask(property.ValueAsInt());
      } else if (property.NameEquals("KerberosCacheCredentials")) {
        if (!property.HasNoValue()) return "" + KerberosSession.IsCacheCredentialsEnabled();
        KerberosSession.SetCacheCredentialsEnabled(property.ValueAsBool());
      } else if (property.NameEquals("KerberosCacheExpiration")) {
        if (!property.HasNoValue()) return "" + KerberosSession.GetCredentialExpiration();
        KerberosSession.SetCredentialExpiration(property.ValueAsInt());
      } else if (property.NameEquals("KerberosReleaseCachedCredentials")) {
        KerberosSession.ReleaseCachedCredentials();
      } else if (property.NameEquals("PreferredDHGroupBits")) {
        if (!property.HasNoValue()) return "" + GexPreferredBits;
        // The requested size is normalized by SshAlgorithmLists before being stored.
        GexPreferredBits = SshAlgorithmLists.NormalizeDhGroupSize(property.ValueAsInt());
      } else if (property.NameEquals("AllowRejectedSignature")) {
        if (!property.HasNoValue()) return "" + settings.flagU;
        settings.flagU = property.ValueAsBool();
      } else if (property.NameEquals("UpdateTerminalSize") && !property.HasNoValue()) {
        parts = ByteUtil.SplitOn(property.Value(), ",");
        if (parts.Length == 4) {
          SendWindowChange(GetChannel(parts[0]), (int)ByteUtil.ParseLong(parts[1]), (int)ByteUtil.ParseLong(parts[2]), this.CompareIgnoreCase(parts[3], "true") == 0);
        }
      } else if (property.NameEquals("SignedSSHCert")) {
        if (!property.HasNoValue()) return "" + settings.textV;
        settings.textV = property.Value();
      } else if (property.NameEquals("SSHPubKeyAuthSigAlgorithms")) {
        if (!property.HasNoValue()) return "" + publicKeySignatureAlgorithms;
        publicKeySignatureAlgorithms = property.ValueText();
      } else if (property.NameEquals("PasswordPrompt")) {
        if (!property.HasNoValue()) return settings.textK;
        settings.textK = property.Value();
      } else if (property.NameEquals("AutoReconnect")) {
        if (!property.HasNoValue()) return "" + settings.count;
        settings.count = property.ValueAsInt();
      } else if (property.NameEquals("MaxRetryCount")) {
        if (!property.HasNoValue()) return "" + maxRetryCount;
        maxRetryCount = property.ValueAsInt();
      } else if (property.NameEquals("RetryInterval")) {
        if (!property.HasNoValue()) return "" + retryInterval;
        retryInterval = property.ValueAsInt();
      } else if (property.NameEquals("SSHFingerprintHashAlgorithm")) {
        if (!property.HasNoValue()) return this.GetCompressionAlgorithms();
        SetFingerprintHashAlgorithm(property.Value());
      } else if (property.NameEquals("EnablePageantAuth")) {
        if (!property.HasNoValue()) return "" + pageantAuthMode;
        pageantAuthMode = property.ValueAsInt();
      } else if (property.NameEquals("FallbackKeyboardAuth")) {
        if (!property.HasNoValue()) return "" + fallbackKeyboardAuth;
        fallbackKeyboardAuth = property.ValueAsBool();
      } else if (property.NameEquals("WaitForServerDisconnect")) {
        if (!property.HasNoValue()) return "" + waitForServerDisconnect;
        waitForServerDisconnect = property.ValueAsBool();
      } else if (property.NameEquals("WaitForChannelClose")) {
        if (!property.HasNoValue()) return "" + settings.flagG;
        settings.flagG = property.ValueAsBool();
      } else if (property.NameEquals("TryAllAvailableAuthMethods")) {
        if (!property.HasNoValue()) return "" + settings.flagW;
        settings.flagW = property.ValueAsBool();
      } else {
        return base.ApplyConfigOption(property);
      }
      return "";
    }

    /// <summary>
    /// Stores the host, passes the port to SetBufferSize and connects, all under SyncRoot.
    /// </summary>
    public virtual void Connect(string host, int port) {
      lock (SyncRoot) {
        try {
          this.SetRemoteHost(host);
          this.SetBufferSize(port);
          this.SetConnected(true);
        } finally {
          // Runs even when connecting throws: in auto-reconnect mode 2 reconnection is armed
          // regardless, so a failed first connect can still be retried from CheckChannelTimeouts.
          if (this.GetPrivateKey() == 2) settings.flagM = true;
          this.RestoreMasterThread();
        }
      }
    }

    /// <summary>
    /// Opens or closes the session under SyncRoot. Opening fails with 104 when already connected;
    /// closing does nothing when already closed.
    /// </summary>
    public override void SetConnected(bool connected) {
      lock (SyncRoot) {
        if (connected) {
          if (IsConnected()) throw new CryptoException(104, "Already connected. If you want to reconnect, close the current connection first.");
          try {
            // Sets up the whole session, including authentication, and arms reconnection only
            // after that has finished.
            this.ResetSessionState();
            settings.flagM = true;
          } catch (Exception error) {
            // On failure the base connection is dropped; a CryptoException is rewrapped through
            // the single-argument constructor, and anything else becomes error 1036.
            base.SetConnected(false);
            if (error as CryptoException != null) throw new CryptoException(error);
            throw new CryptoException(error, 1036, "SSH connection failed: " + CryptoException.DescribeException(error));
          }
        } else {
          if (IsConnected()) {
            // Disarming first keeps this deliberate close from being handled as a lost connection
            // by CheckChannelTimeouts.
            settings.flagM = false;
            loggingOff = true;
            try {
              Hashtable channels = GetChannels();
              // Sends a close for every channel; a failure on one channel is ignored so the rest
              // still get their close.
              for (IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(channels); keys.MoveNext();) {
                string key = (string)keys.Current;
                try {
                  ((SshChannel)NetworkHelpers.GetDictionaryValue(channels, key)).SendChannelClose();
                } catch (Exception) {
                }
              }
              // Tells the server the client is leaving, with code 11 and the text logoff.
              this.SendDisconnect(11, "logoff");
              try {
                // With WaitForChannelClose on, processes incoming traffic until the channel table
                // is empty or the connection drops.
                if (settings.flagG) {
                  while (IsConnected() && NetworkHelpers.GetDictionaryCount(channels) > 0) {
                    this.WaitRemaining();
                  }
                }
              } finally {
                // Runs even if waiting throws, so the channel table is always emptied before the
                // connection is dropped or awaited.
                channels.Clear();
                // With WaitForServerDisconnect the loop waits for the server to close; otherwise
                // the client drops the connection itself.
                if (waitForServerDisconnect) {
                  while (IsConnected()) {
                    this.WaitRemaining();
                  }
                } else {
                  base.SetConnected(false);
                }
              }
            } finally {
              loggingOff = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Prepares a fresh session: clears transport state and the remembered host key so the next
    /// exchange goes through full acceptance, sets CRLF line endings and single-line mode, calls
    /// the base ChangeConnection and ResetSessionState, then authenticates for ssh-connection.
    /// </summary>
    protected internal override void ResetSessionState() {
      ResetState();
      serverHostKey = null;
      this.SetEol(SecurityProvider.CrLfBytes);
      this.SetSingleLineMode(true);
      base.ChangeConnection(true, true);
      base.ResetSessionState();
      // Authentication runs inside session setup, so SetConnected(true) returns only once the user
      // is authenticated or setup has thrown.
      RequestAuthentication("ssh-connection");
      RestoreMasterThread();
    }

    public virtual void Disconnect() {
      this.SetConnected(false);
    }

    /// <summary>
    /// Sets 22 as the remote port during session initialization.
    /// </summary>
    protected internal override void InitializeSession() {
      SetRemotePort(22);
    }

    /// <summary>
    /// Uses the shared FindCommonAlgorithm rule to choose from the local and remote lists.
    /// </summary>
    protected internal override string MergeNameLists(string[] local, string[] remote) {
      return SshTransport.FindCommonAlgorithm(local, remote);
    }

    /// <summary>
    /// Stores the client's Diffie-Hellman value, which ReadKexInit and HandleGroupParameters send
    /// to the server.
    /// </summary>
    public override void SetSharedSecret(BigNumber value) {
      LocalKexValue = value;
    }

    /// <summary>
    /// Stores the server's Diffie-Hellman value from its reply; ResetKexState raises it to the
    /// private exponent.
    /// </summary>
    public override void SetServerSecret(BigNumber value) {
      RemoteKexValue = value;
    }

    /// <summary>
    /// Stores the client's ECDH or curve25519 public key, set by SendEcdhInit.
    /// </summary>
    public override void SetSharedSecretBytes(byte[] value) {
      ExtraKexValueB = value;
    }

    /// <summary>
    /// Stores the server's ECDH or curve25519 public key from its reply; ResetKexState combines it
    /// with the local key.
    /// </summary>
    public override void SetServerSecretBytes(byte[] value) {
      ExtraKexValueA = value;
    }

    /// <summary>
    /// Computes SharedSecret from the values the exchange collected. For ECDH and curve25519 the
    /// server's public key is combined with LocalEcKey; for classic and group Diffie-Hellman it is
    /// the server value raised to the private exponent modulo the group prime.
    /// </summary>
    public override void ResetKexState() {
      if (SshAlgorithmLists.IsEcdhOrCurve25519(this.NegotiatedKex)) {
        byte[] secret = null;
        CurveKeyPair remoteKey = new CurveKeyPair();
        // The server's key is built on the same curve as the local key.
        remoteKey.CurveId = LocalEcKey.CurveId;
        if (this.NegotiatedKex.Equals("curve25519-sha256") || this.NegotiatedKex.Equals("curve25519-sha256@libssh.org")) {
          // curve25519 keys are raw bytes and are used as they are; NIST curve points are loaded
          // through Sign instead.
          remoteKey.PublicKey = ExtraKexValueA;
          try {
            secret = CryptoHelpers.ComputeSharedSecret(LocalEcKey, remoteKey);
          } catch (Exception error) {
            // Failures are reported as error 1038 rather than thrown.
            FireError(1038, CryptoException.DescribeException(error));
          }
        } else {
          remoteKey.Sign(ExtraKexValueA);
          try {
            secret = CryptoHelpers.ComputeSharedSecret(LocalEcKey, remoteKey);
          } catch (Exception error) {
            FireError(1038, CryptoException.DescribeException(error));
          }
        }
        // Read as an unsigned big-endian number because sign 1 is passed.
        SharedSecret = new BigNumber(1, secret);
      } else {
        // For small numbers: server value 8, exponent 6 and modulus 23 give 8^6 = 262144, which
        // leaves 13 modulo 23.
        SharedSecret = RemoteKexValue.ModPow(DhPrivateExponent, DhModulus);
      }
    }

    /// <summary>
    /// Identification lines are kept as they are; ReadKexString returns the remote one for the
    /// ServerSSHVersion option.
    /// </summary>
    public override void SendLocalVersion(string value) {
      LocalIdentification = value;
    }

    public override void ReceiveRemoteVersion(string value) {
      RemoteIdentification = value;
    }

    public override string ReadKexString() {
      return RemoteIdentification;
    }

    /// <summary>
    /// The client's and server's key exchange init payloads are kept as whole byte arrays.
    /// </summary>
    public override void SendKexInitPayload(byte[] payload) {
      this.LocalKexInit = payload;
    }

    public override void ReceiveKexInit(byte[] payload) {
      RemoteKexInit = payload;
    }

    /// <summary>
    /// After the base class has parsed the server's init and picked the algorithm, sends the
    /// client's first key exchange message: a group size request for group exchange, an ECDH init
    /// for ECDH and curve25519, or for classic Diffie-Hellman a freshly generated public value as
    /// message 30.
    /// </summary>
    protected internal override void ReadKexInit(PacketBuffer packet) {
      base.ReadKexInit(packet);
      if (SshAlgorithmLists.IsGroupExchange(this.NegotiatedKex)) {
        SendDhGroupRequest();
      } else if (SshAlgorithmLists.IsEcdhOrCurve25519(this.NegotiatedKex)) {
        SendEcdhInit();
      } else {
        this.GenerateDhKey();
        this.LogInfo("Sending Diffie-Hellman key exchange initialization request.");
        packet = SshTransport.CreatePacket(30);
        packet.WriteLengthPrefixed(GetLocalKexValue().ToBigEndianBytes());
        this.SendPacketEx(packet, true);
      }
    }

    /// <summary>
    /// Asks for a group between 1024 and 8192 bits, preferring GexPreferredBits; the server's
    /// message 31 reaches HandleGroupParameters through HandleKexPacket while ConnectionState is 1.
    /// </summary>
    protected internal void SendDhGroupRequest() {
      this.LogInfo("Sending Diffie-Hellman Group key exchange initialization request.");
      PacketBuffer packet = SshTransport.CreatePacket(34);
      packet.WriteInt32(1024);
      packet.WriteInt32(GexPreferredBits);
      packet.WriteInt32(8192);
      this.SendPacketEx(packet, true);
    }

    /// <summary>
    /// Generates an ephemeral key for the negotiated curve, picks the exchange hash that goes with
    /// it, keeps the local public key through SetSharedSecretBytes and sends it as message 30.
    /// Cryptographic failures become error 1038.
    /// </summary>
    protected internal void SendEcdhInit() {
      this.LogInfo("Sending ECDH key exchange initialization request.");
      try {
        PacketBuffer packet = SshTransport.CreatePacket(30);
        AsymmetricAlgorithm ecdh = CryptoHelpers.CreateAsymmetricAlgorithm("ecdh");
        // Curve selectors 0, 1, 2 and 5 go with nistp256, nistp384, nistp521 and curve25519, each
        // with its hash; any other kex name leaves both the curve and KexHash unset here.
        if (this.NegotiatedKex.Equals("ecdh-sha2-nistp256")) {
          CryptoHelpers.SetCurveSize(ecdh, 0);
          KexHash = CryptoHelpers.CreateHashAlgorithm("SHA256");
        } else if (this.NegotiatedKex.Equals("ecdh-sha2-nistp384")) {
          CryptoHelpers.SetCurveSize(ecdh, 1);
          KexHash = CryptoHelpers.CreateHashAlgorithm("SHA384");
        } else if (this.NegotiatedKex.Equals("ecdh-sha2-nistp521")) {
          CryptoHelpers.SetCurveSize(ecdh, 2);
          KexHash = CryptoHelpers.CreateHashAlgorithm("SHA512");
        } else if (this.NegotiatedKex.Equals("curve25519-sha256") || this.NegotiatedKex.Equals("curve25519-sha256@libssh.org")) {
          CryptoHelpers.SetCurveSize(ecdh, 5);
          KexHash = CryptoHelpers.CreateHashAlgorithm("SHA256");
        }
        LocalEcKey = (CurveKeyPair)CryptoHelpers.ExportKeyParameters(ecdh, true);
        byte[] localPublic;
        // curve25519 sends the raw public key; NIST curves send the bytes from
        // GetSignatureBytes(false).
        if (this.NegotiatedKex.Equals("curve25519-sha256") || this.NegotiatedKex.Equals("curve25519-sha256@libssh.org")) {
          localPublic = LocalEcKey.PublicKey;
        } else {
          localPublic = LocalEcKey.GetSignatureBytes(false);
        }
        this.SetSharedSecretBytes(localPublic);
        packet.WriteLengthPrefixed(localPublic);
        this.SendPacketEx(packet, true);
      } catch (CryptographicException error) {
        throw new CryptoException(1038, CryptoException.DescribeException(error));
      }
    }

    /// <summary>
    /// Handles the server's group: reads prime and generator as unsigned numbers, chooses SHA256
    /// for KexGroupExchangeSha256 and SHA1 otherwise, creates a random private value sized to the
    /// prime, and sends the client's public value as message 32.
    /// </summary>
    protected internal void HandleGroupParameters(PacketBuffer packet) {
      DhModulus = new BigNumber(1, packet.ReadLengthPrefixedBytes());
      DhGenerator = new BigNumber(1, packet.ReadLengthPrefixedBytes());
      int bits = DhModulus.BitSize();
      try {
        if (this.NegotiatedKex.Equals(SshAlgorithmLists.KexGroupExchangeSha256)) {
          KexHash = CryptoHelpers.CreateHashAlgorithm("SHA256");
        } else {
          KexHash = CryptoHelpers.CreateHashAlgorithm("SHA1");
        }
      } catch (CryptographicException error) {
        throw new CryptoException(1034, "Cannot set diffie-hellman group: " + CryptoException.DescribeException(error));
      }
      // The private value has bits / 8 random bytes, so a 2048-bit prime gives 256 bytes.
      this.SendDhPublic(new BigNumber(CryptoHelpers.GenerateRandomBytes(bits / 8)));
      this.LogInfo("Sending Diffie-Hellman group exchange init message. Server selected safe prime with order of " + bits + " bits.");
      packet = SshTransport.CreatePacket(32);
      packet.WriteLengthPrefixed(LocalKexValue.ToBigEndianBytes());
      this.SendPacketEx(packet, true);
    }

    /// <summary>
    /// Handles the server's key exchange reply: decodes and vets the host key, stores the server's
    /// ephemeral value, computes the exchange hash and checks the server's signature over it, then
    /// derives keys and, unless SendLocalKeysAfterRemote is set, switches outbound keys at once.
    /// </summary>
    protected internal void HandleKeyExchangeReply(PacketBuffer packet) {
      this.LogInfo("Verifying server's Diffie-Hellman key exchange response.");
      byte[] hostKeyBlob = packet.ReadLengthPrefixedBytes();
      SetHostKeyBlob(hostKeyBlob);
      byte[] caKey = SecurityProvider.EmptyBytes;
      bool caSigned = false;
      string friendlyName = "";
      string identifier = "";
      Certificate hostKey = null;
      // An OpenSSH RSA certificate is unpacked by ParseSignedHostKey into a plain RSA key, its CA
      // key and a validity result; an X.509 host key supplies a friendly name and identifier for
      // the event; anything else is used as a bare key.
      if (ByteUtil.SameIgnoringCase(this.NegotiatedHostKeyAlgorithm, "ssh-rsa-cert-v01@openssh.com")) {
        Hashtable parsed = ParseSignedHostKey(hostKeyBlob);
        hostKey = new Certificate(10, (byte[])NetworkHelpers.GetDictionaryValue(parsed, "HostKey"), "", "");
        caKey = (byte[])NetworkHelpers.GetDictionaryValue(parsed, "CAKey");
        caSigned = ByteUtil.SameIgnoringCase("true", (string)NetworkHelpers.GetDictionaryValue(parsed, "Result"));
      } else if (SshTransport.IsX509Algorithm(this.NegotiatedHostKeyAlgorithm)) {
        hostKey = new Certificate(hostKeyBlob);
        friendlyName = hostKey.GetFriendlyName();
        identifier = hostKey.GetIdentifier();
      } else {
        hostKey = new Certificate(10, hostKeyBlob, "", "");
      }
      // First exchange of the session decides acceptance; later exchanges take the else branch and
      // only confirm the key is unchanged.
      if (serverHostKey == null) {
        serverHostKey = hostKey;
        // A one-element array so the event handler can change the decision in place; it starts
        // from AcceptAnyServerCert.
        bool[] accept = {settings.flagY};
        // When settings.source is set, the decision becomes whether its public key equals the
        // offered one, replacing the AcceptAnyServerCert value.
        if (settings.source != null) {
          object trustedKey = settings.source.GetPublicKey();
          object offeredKey = serverHostKey.GetPublicKey();
          if (trustedKey is IPublicKey && (IPublicKey)offeredKey != null) {
            accept[0] = ((IPublicKey)trustedKey).Equals((IPublicKey)offeredKey);
          }
        }
        string fingerprint = serverHostKey.GetFingerprint(this.GetCompressionAlgorithms());
        // Fingerprints are first compared in the configured hash, and only if none matches are the
        // other two of SHA256, SHA1 and MD5 tried. With SHA256 configured and an MD5 fingerprint
        // listed, the SHA256 and SHA1 passes fail and the MD5 pass accepts.
        if (settings.textQ != null && settings.textQ.Length > 0) {
          string[] trusted = (string[])ByteUtil.SplitParts(settings.textQ, ",", true, false);
          if (trusted != null && trusted.Length > 0) {
            for (int i = 0; !accept[0] && i < trusted.Length; i++) {
              accept[0] = accept[0] || ByteUtil.SameIgnoringCase(fingerprint, trusted[i]);
            }
            if (!accept[0]) {
              string[] hashAlgorithms = {"SHA256", "SHA1", "MD5"};
              for (int i = 0; i < hashAlgorithms.Length; i++) {
                // Skips the hash already tried above.
                if (ByteUtil.SameIgnoringCase(hashAlgorithms[i], this.GetCompressionAlgorithms())) continue;
                string alternate = serverHostKey.GetFingerprint(hashAlgorithms[i]);
                for (int j = 0; !accept[0] && j < trusted.Length; j++) {
                  accept[0] = accept[0] || ByteUtil.SameIgnoringCase(alternate, trusted[j]);
                }
                if (accept[0]) break;
              }
            }
          }
        }
        // A certificate that verified is also accepted when its CA key equals the key decoded from
        // the SSHAcceptServerCAKey text.
        if (!accept[0] && caSigned && caKey.Length > 0 && !ByteUtil.IsEmptyText(settings.textN)) {
          if (ByteUtil.SameBytes(caKey, ParseCertificateBlob(settings.textN, null))) accept[0] = true;
        }
        string validationError = "";
        // For X.509 host keys the chain check alone decides: status 0 accepts and anything else,
        // including an exception mapped to uint.MaxValue, rejects, overriding the earlier checks.
        if (SshTransport.IsX509Algorithm(this.NegotiatedHostKeyAlgorithm)) {
          string[] chainInfo = new string[1];
          string[] errors = new string[1];
          uint status = 0;
          try {
            status = KeyUtils.VerifyHostKeyChain(serverHostKey, new DataBuffer(), "", "", 0, "", "", chainInfo, errors);
          } catch (Exception) {
            status = uint.MaxValue;
          }
          accept[0] = status == 0;
          if (!ByteUtil.IsEmptyText(errors[0])) validationError = errors[0];
        }
        // The handler sees the fingerprint and validation error and may change accept[0]; with no
        // record sink the computed decision stands.
        FireSSHServerAuthentication(hostKeyBlob, fingerprint, this.NegotiatedHostKeyAlgorithm, friendlyName, identifier, validationError, accept);
        if (!accept[0]) {
          throw new CryptoException(1030, "Server's host key has been rejected by user.");
        }
      } else {
        this.LogInfo("Verifying that server's host key matches original.");
        object offeredKey = hostKey.GetPublicKey();
        object originalKey = serverHostKey.GetPublicKey();
        bool matches = false;
        // Renegotiation fails with 1030 unless both keys are IPublicKey and compare equal.
        if ((IPublicKey)offeredKey != null && originalKey as IPublicKey != null) {
          matches = ((IPublicKey)offeredKey).Equals((IPublicKey)originalKey);
        }
        if (!matches) {
          throw new CryptoException(1030, "Server's host key was different during key renegotiation.");
        }
        this.LogInfo("Verified server's host key matched original.");
      }
      // The server's ephemeral value follows the host key: raw bytes for ECDH and curve25519, an
      // unsigned number for Diffie-Hellman.
      if (SshAlgorithmLists.IsEcdhOrCurve25519(this.NegotiatedKex)) {
        SetServerSecretBytes(packet.ReadLengthPrefixedBytes());
      } else {
        SetServerSecret(new BigNumber(1, packet.ReadLengthPrefixedBytes()));
      }
      byte[] signature = packet.ReadLengthPrefixedBytes();
      this.ComputeExchangeHash();
      // For the RSA certificate algorithm the signature is checked as ssh-rsa; other algorithms
      // are used as negotiated.
      string signatureAlgorithm = this.NegotiatedHostKeyAlgorithm.Equals("ssh-rsa-cert-v01@openssh.com") ? "ssh-rsa" : this.NegotiatedHostKeyAlgorithm;
      if (!this.VerifySignature(serverHostKey, signatureAlgorithm, signature, this.GetExchangeHash())) {
        throw new CryptoException(1031, "Cannot verify server host key.");
      }
      this.LogInfo("Diffie-Hellman key exchange complete. Calculating key sets.");
      this.DeriveKeys();
      // When SendLocalKeysAfterRemote is set the outbound switch is left for later; otherwise it
      // happens now.
      if (!SendLocalKeysAfterRemote) {
        this.ApplyOutboundKeys();
      }
    }

    /// <summary>
    /// Sends message 21 before installing the client-to-server cipher, MAC and compression, so that
    /// message leaves ahead of the switch.
    /// </summary>
    protected internal override void ApplyOutboundKeys() {
      LogInfo("Sending new key packet to server. Setting client keys.");
      SendPacketEx(SshTransport.CreatePacket(21), true);
      this.SetupOutboundCrypto(base.ClientCipherAlgorithm, ClientIv, ClientEncryptionKey, ClientMacAlgorithm, ClientIntegrityKey, ClientCompressionAlgorithm);
    }

    /// <summary>
    /// Installs the server-to-client cipher, MAC and compression once the server's message 21 has
    /// arrived.
    /// </summary>
    protected internal override void ApplyInboundKeys() {
      LogInfo("Received new key packet from server. Setting server keys.");
      this.SetupInboundCrypto(ServerCipherAlgorithm, ServerIv, ServerEncryptionKey, ServerMacAlgorithm, ServerIntegrityKey, ServerCompressionAlgorithm);
    }

    /// <summary>
    /// Picks the signature algorithm for the loaded client key by walking the configured names in
    /// order and returning the first that fits GetHostKeyKind (1 ssh-rsa, 2 ssh-dss, 3 ECDSA, 4
    /// Ed448 or Ed25519). With ssh-ed25519,ssh-rsa configured and kind 1, the first name fails and
    /// the second returns ssh-rsa. Nothing fitting raises 1032.
    /// </summary>
    string GetClientSigningAlgorithm() {
      string list = ",";
      if (publicKeySignatureAlgorithms != null) {
        list = publicKeySignatureAlgorithms + list;
      }
      string[] algorithms = (string[])ByteUtil.SplitParts(list, ",", true, true);
      for (int i = 0; i < algorithms.Length; i += 1) {
        string algorithm = algorithms[i].Trim();
        // With an empty configured list every entry matches by name, so the key kind alone
        // decides.
        if ((ByteUtil.IsEmptyText(publicKeySignatureAlgorithms) || ByteUtil.SameIgnoringCase(algorithm, "ssh-rsa")) && this.GetHostKeyKind() == 1) {
          return "ssh-rsa";
        } else if ((ByteUtil.IsEmptyText(publicKeySignatureAlgorithms) || ByteUtil.SameIgnoringCase(algorithm, "ssh-dss")) && this.GetHostKeyKind() == 2) {
          return "ssh-dss";
        } else if ((ByteUtil.IsEmptyText(publicKeySignatureAlgorithms) || ByteUtil.SameIgnoringCase(algorithm, "ecdsa-sha2-nistp256") || ByteUtil.SameIgnoringCase(algorithm, "ecdsa-sha2-nistp384") || ByteUtil.SameIgnoringCase(algorithm, "ecdsa-sha2-nistp521")) && this.GetHostKeyKind() == 3) {
          // The ECDSA name depends on the curve, so it is read from the leading string of the
          // encoded public key.
          byte[] encodedKey = this.EncodeHostKey(base.GetPrivateKey());
          PacketBuffer reader = new PacketBuffer(encodedKey);
          return reader.ReadString();
        } else if ((ByteUtil.IsEmptyText(publicKeySignatureAlgorithms) || ByteUtil.SameIgnoringCase(algorithm, "ssh-ed448")) && this.GetHostKeyKind() == 4) {
          return "ssh-ed448";
        } else if ((ByteUtil.IsEmptyText(publicKeySignatureAlgorithms) || ByteUtil.SameIgnoringCase(algorithm, "ssh-ed25519")) && this.GetHostKeyKind() == 4) {
          return "ssh-ed25519";
        } else if (ByteUtil.SameIgnoringCase(algorithm, "x509v3-sign-rsa") && this.GetHostKeyKind() == 1 && !base.GetPrivateKey().HasCertificate()) {
          return "x509v3-sign-rsa";
        } else if (ByteUtil.SameIgnoringCase(algorithm, "x509v3-sign-dss") && this.GetHostKeyKind() == 2 && !base.GetPrivateKey().HasCertificate()) {
          return "x509v3-sign-dss";
        }
      }
      if (ByteUtil.IsEmptyText(publicKeySignatureAlgorithms)) {
        throw new CryptoException(1032, "Cannot find a valid client signing algorithm.");
      } else {
        throw new CryptoException(1032, "The client signing algorithm is not available: " + publicKeySignatureAlgorithms);
      }
    }

    /// <summary>
    /// Authenticates the user for the given service after requesting ssh-userauth. It sends an
    /// initial request, then loops while the last reply is not 52, each round choosing one method
    /// from the server's list and recording it in attempted; a 51 reply without partial success
    /// either triggers a fallback or ends with error 1032. On success, delayed compression is
    /// enabled if negotiated and ChannelsEnabled is set.
    /// </summary>
    protected internal void RequestAuthentication(string service) {
      this.RequestService("ssh-userauth");
      this.LogInfo("Authenticating user for service \"" + service + "\".");
      PacketBuffer request = SshTransport.CreatePacket(50);
      request.WriteEncodedString(userName, "UTF-8");
      request.WriteEncodedString(service, "US-ASCII");
      // UseNone sends the none method; otherwise an empty method name and a false flag are
      // written.
      if (settings.flagJ) {
        request.WriteEncodedString("none", "US-ASCII");
      } else {
        request.WriteAsciiString("");
        request.WriteBool(false);
      }
      this.LogInfo("Requesting user's authentication mechanism list from SSH host.");
      // Reply 52 means no further authentication is needed; otherwise the reply carries the
      // comma-separated list of methods the server will accept.
      PacketBuffer response = this.SendAndExpect(request, new byte[] { 52, 51 });
      string availableMethods = "";
      if (SshTransport.GetPacketType(response) != 52) {
        availableMethods = response.ReadString();
      }
      // Indexes 2 to 5 mark password, public key, keyboard-interactive and GSS-API as tried; index
      // 0 marks the initial request.
      bool[] attempted = new bool[7];
      attempted[0] = true;
      // The Pageant window is looked up once, and only when Pageant use is enabled.
      IntPtr pageantWindow = pageantAuthMode != 0 ? FindWindow("Pageant", "Pageant") : IntPtr.Zero;
      // Set once a password fallback is granted; the next password attempt then asks the user
      // instead of reusing the stored password.
      bool promptForPassword = false;
      while (SshTransport.GetPacketType(response) != 52) {
        string[] methods = ByteUtil.SplitOn(availableMethods, ",");
        string methodName = "Anonymous";
        request = SshTransport.CreatePacket(50);
        request.WriteEncodedString(userName, "UTF-8");
        request.WriteEncodedString(service, "US-ASCII");
        // Mode 6 hands each raw reply to NotifyAuthPrompts as text and sends back whatever
        // prompts[0] then holds, until the server answers 52 or 51.
        if (GetPublicKeyAlgorithms() == 6) {
          this.LogInfo("Attempting custom authentication.");
          while (true) {
            string[] prompts = new string[1];
            prompts[0] = BytesToString(response.ToArray());
            NotifyAuthPrompts(prompts);
            request = new PacketBuffer();
            request.WriteInt32(0);
            request.WriteUInt8(0);
            request.WriteBytes(StringToBytes(prompts[0]));
            response = this.SendAndExpect(request, SecurityProvider.EmptyBytes);
            if (SshTransport.GetPacketType(response) == 52 || SshTransport.GetPacketType(response) == 51) {
              break;
            }
          }
        } else if (ByteUtil.ContainsItem(methods, "publickey") && (GetHostKeyKind() != 0 || pageantAuthMode == 2 || pageantWindow != IntPtr.Zero) && !attempted[3]) {
          methodName = "Public key";
          this.LogInfo("Attempting public key authentication.");
          // Pageant is used when it is mandatory, or when GetHostKeyKind() is 0 and its window was
          // found; since the window is only searched for with a non-zero mode, this path never
          // runs with mode 0.
          if ((pageantAuthMode == 2) || (GetHostKeyKind() == 0 && pageantWindow != IntPtr.Zero)) {
            this.LogInfo("PageantAuth is enabled, attempting Pageant authentication.");
            try {
              // Updates response with the server's last answer while offering the agent's keys.
              this.AuthenticateWithPageant(service, ref response);
              this.LogInfo("Pageant authentication succeeded.");
            } catch (Exception pageantError) {
              this.LogInfo("Pageant authentication falied: " + pageantError.Message);
              if (pageantAuthMode == 2) {
                throw pageantError;
              }
              // In mode 1 a Pageant failure marks public key as tried and restarts the loop with
              // the current reply, so other methods get their turn.
              if (pageantAuthMode == 1) {
                attempted[3] = true;
                continue;
              }
            }
          } else {
            byte[] publicKeyBlob = SecurityProvider.EmptyBytes;
            string algorithm = "";
            int keyType = 0;
            string hashAlgorithm = "";
            SignatureContext signer = null;
            // A private key for which IsCustomStore is true is signed through a SignatureContext;
            // the key type and curve id decide the algorithm name, and the public blob comes from
            // EncodeHostKey.
            if (base.GetPrivateKey() != null && base.GetPrivateKey().IsCustomStore()) {
              try {
                signer = new SignatureContext(null, this.SyncRoot);
                signer.L(base.GetPrivateKey());
                keyType = base.GetPrivateKey().GetKeyType();
                if (keyType == 1) {
                  algorithm = "ssh-rsa";
                } else if (keyType == 2) {
                  algorithm = "ssh-dss";
                } else if (keyType == 3) {
                  int curve = ((CurveKeyPair)KeyUtils.GetEcTokenKey(base.GetPrivateKey())).CurveId;
                  if (curve == 0) {
                    hashAlgorithm = "SHA256";
                    algorithm = "ecdsa-sha2-nistp256";
                  } else if (curve == 1) {
                    hashAlgorithm = "SHA384";
                    algorithm = "ecdsa-sha2-nistp384";
                  } else if (curve == 2) {
                    hashAlgorithm = "SHA512";
                    algorithm = "ecdsa-sha2-nistp521";
                  }
                } else if (keyType == 4) {
                  int curve = ((CurveKeyPair)KeyUtils.GetEdTokenKey(base.GetPrivateKey())).CurveId;
                  if (curve == 3) {
                    algorithm = "ssh-ed25519";
                  } else if (curve == 4) {
                    algorithm = "ssh-ed448";
                  }
                }
                publicKeyBlob = this.EncodeHostKey(base.GetPrivateKey());
              } catch (Exception) {
                // On any failure the signing context is released and dropped, so the branch below
                // falls back to the ordinary key path.
                if (signer.X()) signer.b();
                signer.P();
                signer = null;
              }
            }
            // Without a store signer, a configured SignedSSHCert supplies the blob and its
            // algorithm name; otherwise the configured signature list and the loaded key do.
            if (signer == null) {
              if (!ByteUtil.IsEmptyText(settings.textV)) {
                string[] certificateAlgorithm = new string[1];
                publicKeyBlob = this.ParseCertificateBlob(settings.textV, certificateAlgorithm);
                algorithm = certificateAlgorithm[0];
                if (publicKeyBlob.Length == 0) this.LogInfo("Failed to parse 'SignedSSHCert': \"" + settings.textV + "\".");
              } else {
                algorithm = GetClientSigningAlgorithm();
                publicKeyBlob = this.GetHostKeyBlob(algorithm);
              }
            }
            // The first request carries no signature and only asks whether the server would accept
            // this key; a 60 reply means it would.
            request.WriteEncodedString("publickey", "US-ASCII");
            request.WriteBool(false);
            request.WriteAsciiString(algorithm);
            request.WriteLengthPrefixed(publicKeyBlob);
            response = this.SendAndExpect(request, new byte[] {60, 51, 52});
            if (SshTransport.GetPacketType(response) == 60) {
              request = SshTransport.CreatePacket(50);
              request.WriteEncodedString(userName, "UTF-8");
              request.WriteEncodedString(service, "US-ASCII");
              request.WriteEncodedString("publickey", "US-ASCII");
              request.WriteBool(true);
              request.WriteAsciiString(algorithm);
              request.WriteLengthPrefixed(publicKeyBlob);
              // The signed data is the session id as a length-prefixed string followed by the
              // request content copied from offset 5.
              PacketBuffer signedData = new PacketBuffer();
              signedData.WriteLengthPrefixed(GetSessionId());
              signedData.WriteBytes(request.CopyFrom(5));
              if (signer != null) {
                try {
                  // RSA keys are given the data itself, while ECDSA keys get its digest in the
                  // curve's hash.
                  if (keyType == 1) {
                    signer.S(6);
                    signer.r(signedData.ToArray());
                  } else if (keyType == 3) {
                    HashAlgorithm hash = CryptoHelpers.CreateHashAlgorithm(hashAlgorithm);
                    byte[] digest = hash.ComputeHash(signedData.ToArray());
                    signer.S(4161);
                    signer.r(digest);
                  }
                  signer.I();
                  byte[] signature = (byte[])signer.Y();
                  // The store returns an ECDSA signature as two equal halves; each becomes a
                  // length-prefixed integer, with a zero byte added when its top bit is set. A
                  // 64-byte signature splits into two 32-byte values.
                  if (keyType == 3) {
                    PacketBuffer encoded = new PacketBuffer();
                    int half = signature.Length / 2;
                    encoded.WriteLengthPrefixed(CryptoHelpers.PrependZeroIfHighBit(ByteUtil.CopyRange(signature, 0, half)));
                    encoded.WriteLengthPrefixed(CryptoHelpers.PrependZeroIfHighBit(ByteUtil.CopyRange(signature, half, half)));
                    signature = encoded.ToArray();
                  }
                  // Outer length of the signature blob: two 4-byte length prefixes plus both
                  // contents, so ssh-rsa with a 256-byte signature gives 7 + 256 + 8 = 271.
                  request.WriteInt32(algorithm.Length + signature.Length + 8);
                  request.WriteAsciiString(algorithm);
                  request.WriteLengthPrefixed(signature);
                } finally {
                  // The signing context is released whether signing succeeded or not.
                  if (signer.X()) signer.b();
                  signer.P();
                  signer = null;
                }
              } else this.SignData(request, signedData.ToArray(), algorithm);
              response = this.SendAndExpect(request, new byte[] {52, 51});
              // With AllowRejectedSignature on, a 51 reply whose last byte is 0 is replaced by an
              // empty 52 packet, ending the loop as if authenticated.
              if (SshTransport.GetPacketType(response) == 51 && settings.flagU && response.GetByte(response.GetLength() - 1) == 0) {
                response = SshTransport.CreatePacket(52);
              }
            }
          }
          // Marked after the whole branch, so with DoNotRepeatAuthMethods off a public key attempt
          // can come round again.
          if (doNotRepeatAuthMethods) {
            attempted[3] = true;
          }
        } else if (SecurityProvider.UsePlatformSecurityApi && ByteUtil.ContainsItem(methods, "gssapi-with-mic") && GetPublicKeyAlgorithms() == 5 && !attempted[5]) {
          methodName = "GSS-API with MIC";
          this.LogInfo("Attempting GSS-API with MIC authentication.");
          request.WriteEncodedString("gssapi-with-mic", "US-ASCII");
          KerberosSession kerberos = new KerberosSession();
          try {
            // Offers every mechanism the mask selects, each as a DER-encoded object identifier
            // with a length prefix.
            string[] mechanisms = SshAlgorithmLists.GetGssMechanisms(this.GetGssMechanismMask());
            request.WriteInt32(mechanisms.Length);
            for (int i = 0; i < mechanisms.Length; i += 1) {
              BerCodec oid = new BerCodec();
              oid.WriteObjectIdentifier(mechanisms[i]);
              request.WriteLengthPrefixed(oid.GetEncodedBytes());
            }
            response = this.SendAndExpect(request, new byte[] {60, 51});
            // A 60 reply names the mechanism the server picked; 51 skips to the failure handling
            // after the branches.
            if (SshTransport.GetPacketType(response) == 60) {
              string realm = kerberosRealm;
              kerberos.SetProtocol(SshAlgorithmLists.GssMechanismToName(response.ReadLengthPrefixedBytes()));
              bool isKerberos = kerberos.IsKerberos();
              bool hasPassword = this.GetCipherAlgorithms() != null && this.GetCipherAlgorithms().Length > 0;
              // A default realm is looked up only for Kerberos when none is configured, unless a
              // service principal is set and no password is given.
              if (isKerberos && (realm == null || realm.Length == 0) && !(this.GetServicePrincipal() != null && this.GetServicePrincipal().Length != 0 && !hasPassword)) {
                this.LogInfo("Looking up default Kerberos Realm.");
                realm = kerberos.GetDefaultRealm(null);
              }
              if (realm != null && realm.Length != 0) {
                this.LogInfo("Using Kerberos Realm '" + realm + "'.");
              }
              if (hasPassword) {
                // With a password, explicit credentials are used; for Kerberos the user name gets
                // @realm appended, so user with realm R becomes user@R.
                kerberos.SetCredentials(this.GetUserName() + (isKerberos ? "@" + realm : ""), null, this.GetCipherAlgorithms());
              }
              string servicePrincipal = this.GetServicePrincipal();
              if (isKerberos && (servicePrincipal == null || servicePrincipal.Length == 0)) {
                // Without a configured service principal, Kerberos uses host/ plus the host
                // description plus @realm.
                servicePrincipal = "host/" + base.GetDescription() + "@" + realm;
              }
              if (isKerberos) {
                this.LogInfo("Acquiring client Kerberos credentials with service principal '" + servicePrincipal + "'.");
              }
              // The integrity data holds the session id, the byte 50, user, service and method
              // name; it is signed after the token exchange.
              PacketBuffer micData = new PacketBuffer();
              micData.WriteLengthPrefixed(GetSessionId());
              micData.WriteByte(50);
              micData.WriteEncodedString(userName, "UTF-8");
              micData.WriteEncodedString(service, "US-ASCII");
              micData.WriteAsciiString("gssapi-with-mic");
              kerberos.AcquireCredentials(servicePrincipal, false);
              byte[] serverToken = null;
              byte[] clientToken = null;
              bool continueNeeded = true;
              // Token loop: each call may produce a client token; while more is needed it goes out
              // as message 61 and the server's 61 reply feeds the next call. Any other reply ends
              // the loop early.
              while (continueNeeded) {
                this.LogInfo("Calling InitializeSecurityContext." + (serverToken != null ? " Server Token has " + serverToken.Length + " bytes." : ""));
                continueNeeded = kerberos.Authenticate(servicePrincipal, kerberosDelegation, false, serverToken, out clientToken);
                if (continueNeeded) {
                  request = SshTransport.CreatePacket(61);
                  request.WriteLengthPrefixed(clientToken);
                  response = this.SendAndExpect(request, new byte[] {61, 51});
                  if (SshTransport.GetPacketType(response) != 61) {
                    this.LogInfo("GSSAPI-WITH-MIC authentication failed - invalid server response");
                    break;
                  }
                  serverToken = response.ReadLengthPrefixedBytes();
                }
              }
              // A final non-empty token is sent without waiting for an answer.
              if (clientToken != null && clientToken.Length > 0) {
                request = SshTransport.CreatePacket(61);
                request.WriteLengthPrefixed(clientToken);
                this.SendPacket(request);
              }
              this.LogInfo("Authenticating with username '" + kerberos.GetUserName() + "'.");
              this.LogInfo("Signing GSSAPI MIC packet.");
              // The signed integrity data goes out as message 66; the reply may be 52, 51 or 64.
              byte[] mic = kerberos.Sign(micData.ToArray());
              request = SshTransport.CreatePacket(66);
              request.WriteLengthPrefixed(mic);
              response = this.SendAndExpect(request, new byte[] {52, 51, 64});
            }
          } finally {
            // Kerberos resources are released even when a step throws.
            kerberos.ReleaseKerberos();
          }
          if (doNotRepeatAuthMethods) {
            attempted[5] = true;
          }
        } else if (ByteUtil.ContainsItem(methods, "password") && userPassword != null && userPassword.Length > 0 && !attempted[2]) {
          methodName = "Password";
          this.LogInfo("Attempting password authentication.");
          // On a fallback round the user is asked again and the answer, or an empty string for
          // null, replaces the stored password.
          if (promptForPassword) {
            string[] password = new string[1];
            password[0] = "";
            PromptUser("", "Please enter the password.", "Password: ", password, true);
            userPassword = password[0] == null ? "" : password[0];
          }
          request.WriteEncodedString("password", "US-ASCII");
          request.WriteBool(false);
          request.WriteEncodedString(userPassword, "UTF-8");
          response = this.SendAndExpect(request, new byte[] {52, 51, 60});
          // A 60 reply here asks for a new password; the old and new ones are sent together, and
          // the new one is stored unless the server answers 51.
          if (SshTransport.GetPacketType(response) == 60) {
            this.LogInfo("SSHHost has requested that the user change their password.");
            string[] newPassword = new string[1];
            newPassword[0] = "";
            PromptUser("", "Please enter a new password.", "New password: ", newPassword, true);
            if (newPassword[0] == null) {
              newPassword[0] = "";
            }
            this.LogInfo("Requesting new user password.");
            request = SshTransport.CreatePacket(50);
            request.WriteEncodedString(userName, "UTF-8");
            request.WriteEncodedString(service, "US-ASCII");
            request.WriteEncodedString("password", "US-ASCII");
            request.WriteBool(true);
            request.WriteEncodedString(userPassword, "UTF-8");
            request.WriteEncodedString(newPassword[0], "UTF-8");
            response = this.SendAndExpect(request, new byte[] {52, 51});
            if (SshTransport.GetPacketType(response) != 51) {
              userPassword = newPassword[0];
            }
          }
          if (doNotRepeatAuthMethods) {
            attempted[2] = true;
          }
        } else if (ByteUtil.ContainsItem(methods, "keyboard-interactive") && !attempted[4]) {
          methodName = "Keyboard-Interactive";
          this.LogInfo("Attempting keyboard-interactive authentication.");
          request.WriteEncodedString("keyboard-interactive", "US-ASCII");
          request.WriteAsciiString("");
          request.WriteAsciiString("");
          response = this.SendAndExpect(request, new byte[] {52, 60, 51});
          // Each 60 reply carries a name, an instruction, an ignored language string and a prompt
          // count; all answers go back in one 61 message.
          while (SshTransport.GetPacketType(response) == 60) {
            string name = response.ReadString();
            string instruction = response.ReadString();
            response.ReadString();
            int promptCount = response.ReadInt32();
            string[] answer = new string[1];
            answer[0] = "";
            request = SshTransport.CreatePacket(61);
            request.WriteInt32(promptCount);
            // With zero prompts the handler is still called once with an empty prompt, and a
            // message with no answers is sent.
            if (promptCount == 0) {
              this.PromptUser(name, instruction, "", answer, false);
            } else {
              for (int i = 0; i < promptCount; i += 1) {
                string prompt = response.ReadString();
                bool echo = response.ReadBool();
                // A prompt matching the PasswordPrompt pattern is pre-filled with the stored
                // password before the handler sees it; without a record sink that pre-filled
                // answer, or an empty string, is sent.
                if (WildcardMatcher.IsMatch(prompt.ToLower().Trim(), settings.textK.ToLower())) {
                  answer[0] = userPassword;
                }
                this.PromptUser(name, instruction, prompt, answer, echo);
                if (answer[0] == null) {
                  answer[0] = "";
                }
                request.WriteAsciiString(answer[0]);
                answer[0] = "";
              }
            }
            response = this.SendAndExpect(request, new byte[] {52, 60, 51});
          }
          if (doNotRepeatAuthMethods) {
            attempted[4] = true;
          }
        } else {
          // No remaining method fits, so authentication ends with the server's list in the
          // message.
          throw new CryptoException(1032, "Cannot authenticate with provided credentials. The following authentication methods are available for this user: " + availableMethods + ".");
        }
        // A 51 reply refreshes the method list; the fallback tests below still use the list this
        // round started with.
        if (SshTransport.GetPacketType(response) == 51) {
          availableMethods = response.ReadString();
          bool partialSuccess = response.ReadBool();
          // With partial success the loop logs success for the method and continues with the new
          // list.
          if (!partialSuccess) {
            // Fallback allowed once: with FallbackKeyboardAuth or TryAllAvailableAuthMethods, a
            // password already tried may be used again, this time prompting the user.
            if ((fallbackKeyboardAuth || settings.flagW) && ByteUtil.ContainsItem(methods, "password") && attempted[2] && !promptForPassword) {
              attempted[2] = false;
              promptForPassword = true;
              continue;
            }
            // FallbackKeyboardAuth moves on to keyboard-interactive when the server offers it and
            // it is untried.
            if (fallbackKeyboardAuth && ByteUtil.ContainsItem(methods, "keyboard-interactive") && !attempted[4]) {
              this.LogInfo(methodName + " authentication failed. Attemping keyboard-interactive authentication.");
              continue;
            }
            // TryAllAvailableAuthMethods continues while any offered method is still usable under
            // the same rules that select it above.
            if (settings.flagW && ((ByteUtil.ContainsItem(methods, "password") && !attempted[2] && userPassword != null && userPassword.Length > 0)
              || (ByteUtil.ContainsItem(methods, "publickey") && !attempted[3] && (this.GetHostKeyKind() != 0 || pageantAuthMode == 2 || pageantWindow != IntPtr.Zero))
              || (ByteUtil.ContainsItem(methods, "gssapi-with-mic") && !attempted[5] && SecurityProvider.UsePlatformSecurityApi && GetPublicKeyAlgorithms() == 5)
              || (ByteUtil.ContainsItem(methods, "keyboard-interactive") && !attempted[4]))) {
              this.LogInfo(methodName + " authentication failed.");
              continue;
            }
            throw new CryptoException(1032, methodName + " authentication failed. The following authentication methods are available for this user: " + availableMethods + ".");
          }
        }
        this.LogInfo(methodName + " authentication succeeded.");
      }
      // Delayed compression starts only after authentication succeeds.
      if (ServerCompressionAlgorithm.Equals("zlib@openssh.com")) EnableCompression();
      this.LogInfo("Successfully authenticated user for service \"" + service + "\".");
      ChannelsEnabled = true;
    }

    /// <summary>
    /// Sends a window-change request on the channel without asking for a reply. Sizes go either in
    /// the character fields or the pixel fields with the other pair zero: inPixels with 800 by 600
    /// writes 0, 0, 800, 600.
    /// </summary>
    protected internal void SendWindowChange(SshChannel channel, int width, int height, bool inPixels) {
      int channelId = channel.GetRequestCount();
      this.LogInfo("Attempting to update terminal size for channel [" + channelId + "].");
      PacketBuffer request = SshTransport.CreatePacket(98);
      request.WriteInt32(channel.GetLabel());
      request.WriteAsciiString("window-change");
      request.WriteBool(false);
      request.WriteInt32(inPixels ? 0 : width);
      request.WriteInt32(inPixels ? 0 : height);
      request.WriteInt32(inPixels ? width : 0);
      request.WriteInt32(inPixels ? height : 0);
      this.SendPacket(request);
      this.LogInfo("Successfully update terminal size for channel [" + channelId + "].");
    }

    /// <summary>
    /// While ConnectionState is 4, a 53 banner is logged and a 64 message, two numbers and text, is
    /// raised as error 1032; other packets go to the base class. In other states packets go to
    /// HandleKexPacket.
    /// </summary>
    protected internal override bool HandlePacket(PacketBuffer packet) {
      if (ConnectionState == 4) {
        switch (SshTransport.GetPacketType(packet)) {
          case 53:
            LogInfo("Userauth banner: " + packet.ReadEncodedString("UTF-8"));
            break;
          case 64:
            string message = "(" + packet.ReadInt32() + "." + packet.ReadInt32() + ") " + packet.ReadEncodedString("UTF-8");
            FireError(1032, message);
            break;
          default:
            return base.HandlePacket(packet);
        }
        return true;
      } else {
        return HandleKexPacket(packet);
      }
    }

    /// <summary>
    /// Parses a one-line key of the form algorithm, base64 data, comment: exactly three
    /// space-separated parts, or empty bytes. For a line ssh-rsa K c, algorithm[0] becomes ssh-rsa
    /// and K is returned base64-decoded; decoding errors also yield empty bytes.
    /// </summary>
    protected internal byte[] ParseCertificateBlob(string text, string[] algorithm) {
      try {
        if (ByteUtil.IsEmptyText(text)) {
          return SecurityProvider.EmptyBytes;
        }
        string[] parts = (string[])ByteUtil.SplitParts(text, " ", true, false);
        if (parts.Length != 3) {
          return SecurityProvider.EmptyBytes;
        }
        if (algorithm != null && algorithm.Length > 0) algorithm[0] = parts[0];
        return ByteUtil.DecodeBase64Text(parts[1]);
      } catch (Exception) {
        return SecurityProvider.EmptyBytes;
      }
    }

    /// <summary>
    /// Authenticates through the Pageant agent in two rounds, each over its own 8192-byte shared
    /// memory block: first it lists the agent's keys and offers each to the server until one draws
    /// a 60 reply, then it has the agent sign the request data and sends the signature. Returns on
    /// a 52 reply and throws otherwise; response is updated along the way.
    /// </summary>
    private void AuthenticateWithPageant(string service, ref PacketBuffer response) {
      string keyAlgorithm = "";
      byte[] keyBlob = null;
      byte[] encodedKey = null;
      IntPtr mapping = IntPtr.Zero;
      IntPtr readView = IntPtr.Zero;
      IntPtr pageantWindow = FindWindow("Pageant", "Pageant");
      if (pageantWindow == IntPtr.Zero) {
        throw new CryptoException("Pageant is not running");
      }
      try {
        string mapName = System.IO.Path.GetRandomFileName();
        // Handle -1 asks for memory backed by the paging file, 8192 bytes, under a random name
        // Pageant can open.
        mapping = CreateFileMapping(new IntPtr(-1), 0, 4, 0, 8192, mapName);
        if (mapping == IntPtr.Zero) {
          throw new CryptoException("Failed to CreateFileMapping.");
        }
        IntPtr writeView = IntPtr.Zero;
        try {
          writeView = MapViewOfFile(mapping, 2, 0, 0, 8192);
          if (writeView == IntPtr.Zero) {
            throw new CryptoException("Failed to MapViewOfFile for hWrite.");
          }
          // The request starts with a big-endian length of 8188, the block size minus the 4-byte
          // length field, then request byte 11.
          Marshal.WriteInt32(writeView, 0, IPAddress.NetworkToHostOrder(8188));
          Marshal.WriteByte(writeView, 4, 11);
        } finally {
          if (writeView != IntPtr.Zero) {
            UnmapViewOfFile(writeView);
            writeView = IntPtr.Zero;
          }
        }
        PageantCopyData copyData = new PageantCopyData();
        // The copy-data identifier depends on the pointer size.
        if (IntPtr.Size == 4) {
          copyData.T = new IntPtr(-2142351174);
        } else {
          copyData.T = new IntPtr(2152616122L);
        }
        // The length counts the terminating null of the ANSI name.
        copyData.h = mapName.Length + 1;
        try {
          copyData.n = Marshal.StringToCoTaskMemAnsi(mapName);
          // SendMessage returns after Pageant has handled the request, so its answer is already in
          // the block; the name string is freed right after.
          SendMessage(pageantWindow, 74, IntPtr.Zero, ref copyData);
        } finally {
          if (copyData.n != IntPtr.Zero) {
            Marshal.FreeCoTaskMem(copyData.n);
            copyData.n = IntPtr.Zero;
          }
        }
        readView = MapViewOfFile(mapping, 4, 0, 0, 8192);
        if (readView == IntPtr.Zero) {
          throw new CryptoException("Failed to MapViewOfFile for hRead.");
        }
        // A reply byte other than 12 at offset 4 means the agent did not answer.
        if (Marshal.ReadByte(readView, 4) != 12) {
          throw new CryptoException("No response from Pageant. Verify this application and Pageant are running under the same user account.");
        }
        // Key count at offset 5, big-endian; entries start at offset 9, each a length-prefixed key
        // blob then a length-prefixed comment. A 279-byte blob and a 10-byte comment move the
        // offset from 9 to 9 + 4 + 279 + 4 + 10 = 306.
        int keyCount = IPAddress.HostToNetworkOrder(Marshal.ReadInt32(readView, 5));
        if (keyCount == 0) {
          throw new CryptoException("No keys are available from Pageant.");
        }
        int offset = 9;
        for (int key = 0; key < keyCount; key++) {
          int blobLength = IPAddress.HostToNetworkOrder(Marshal.ReadInt32(readView, offset));
          offset += 4;
          keyBlob = new byte[blobLength];
          for (int i = 0; i < blobLength; i++) {
            keyBlob[i] = Marshal.ReadByte(readView, offset + i);
          }
          offset += blobLength;
          int commentLength = IPAddress.HostToNetworkOrder(Marshal.ReadInt32(readView, offset));
          offset += 4;
          byte[] comment = new byte[commentLength];
          for (int i = 0; i < commentLength; i += 1) {
            comment[i] = Marshal.ReadByte(readView, offset + i);
          }
          offset += commentLength;
          PacketBuffer query = new PacketBuffer(keyBlob);
          // The key's algorithm name is the first string inside its blob.
          keyAlgorithm = query.ReadString();
          Certificate agentKey = new Certificate(99, keyBlob, "", "");
          encodedKey = EncodeHostKey(agentKey);
          query = SshTransport.CreatePacket(50);
          query.WriteEncodedString(userName, "UTF-8");
          query.WriteEncodedString(service, "US-ASCII");
          query.WriteEncodedString("publickey", "US-ASCII");
          query.WriteBool(false);
          query.WriteAsciiString(keyAlgorithm);
          query.WriteLengthPrefixed(encodedKey);
          response = this.SendAndExpect(query, new byte[] {60, 51, 52});
          // Stops at the first key the server would accept; keyBlob, keyAlgorithm and encodedKey
          // then describe that key.
          if (SshTransport.GetPacketType(response) == 60) break;
        }
      } finally {
        // Views and mapping are released before the signing round opens new ones.
        if (readView != IntPtr.Zero) {
          UnmapViewOfFile(readView);
          readView = IntPtr.Zero;
        }
        if (mapping != IntPtr.Zero) {
          CloseHandle(mapping);
          mapping = IntPtr.Zero;
        }
      }
      // If no key was accepted, response is not 60 and the method ends by throwing that the key is
      // missing.
      if (response != null && SshTransport.GetPacketType(response) == 60) {
        PacketBuffer request = SshTransport.CreatePacket(50);
        request.WriteEncodedString(userName, "UTF-8");
        request.WriteEncodedString(service, "US-ASCII");
        request.WriteEncodedString("publickey", "US-ASCII");
        request.WriteBool(true);
        request.WriteAsciiString(keyAlgorithm);
        request.WriteLengthPrefixed(encodedKey);
        PacketBuffer signedData = new PacketBuffer();
        signedData.WriteLengthPrefixed(GetSessionId());
        // Same signed data as the local key path: session id, then the request content from offset
        // 5.
        signedData.WriteBytes(request.CopyFrom(5));
        byte[] dataToSign = signedData.ToArray();
        try {
          string mapName = System.IO.Path.GetRandomFileName();
          mapping = CreateFileMapping(new IntPtr(-1), 0, 4, 0, 8192, mapName);
          if (mapping == IntPtr.Zero) {
            throw new CryptoException("Failed to CreateFileMapping.");
          }
          IntPtr writeView = IntPtr.Zero;
          try {
            writeView = MapViewOfFile(mapping, 2, 0, 0, 8192);
            if (writeView == IntPtr.Zero) {
              throw new CryptoException("Failed to MapViewOfFile for hWrite.");
            }
            Marshal.WriteInt32(writeView, 0, IPAddress.NetworkToHostOrder(8188));
            // Sign request layout: byte 13 at offset 4, key blob length at 5, blob from 9, data
            // length at 9 + blob length, data from 13 + blob length; a 279-byte blob puts the data
            // length at 288 and the data from 292.
            Marshal.WriteByte(writeView, 4, 13);
            Marshal.WriteInt32(writeView, 5, IPAddress.NetworkToHostOrder(keyBlob.Length));
            for (int i = 0; i < keyBlob.Length; i++) {
              Marshal.WriteByte(writeView, 9 + i, keyBlob[i]);
            }
            Marshal.WriteInt32(writeView, 9 + keyBlob.Length, IPAddress.NetworkToHostOrder(dataToSign.Length));
            for (int i = 0; i < dataToSign.Length; i++) {
              Marshal.WriteByte(writeView, 13 + keyBlob.Length + i, dataToSign[i]);
            }
          } finally {
            if (writeView != IntPtr.Zero) {
              UnmapViewOfFile(writeView);
              writeView = IntPtr.Zero;
            }
          }
          PageantCopyData copyData = new PageantCopyData();
          if (IntPtr.Size == 4) {
            copyData.T = new IntPtr(-2142351174);
          } else {
            copyData.T = new IntPtr(2152616122L);
          }
          copyData.h = mapName.Length + 1;
          try {
            copyData.n = Marshal.StringToCoTaskMemAnsi(mapName);
            SendMessage(pageantWindow, 74, IntPtr.Zero, ref copyData);
          } finally {
            if (copyData.n != IntPtr.Zero) {
              Marshal.FreeCoTaskMem(copyData.n);
              copyData.n = IntPtr.Zero;
            }
          }
          readView = MapViewOfFile(mapping, 4, 0, 0, 8192);
          if (readView == IntPtr.Zero) {
            throw new CryptoException("Failed to MapViewOfFile for hRead.");
          }
          // The answer must carry 14 at offset 4; the signature length sits at 5 and its bytes
          // from 9.
          if (Marshal.ReadByte(readView, 4) != 14) {
            throw new CryptoException("No response from Pageant. Verify this application and Pageant are running under the same user account.");
          }
          int signatureLength = IPAddress.HostToNetworkOrder(Marshal.ReadInt32(readView, 5));
          byte[] signature = new byte[signatureLength];
          for (int i = 0; i < signatureLength; i++) {
            signature[i] = Marshal.ReadByte(readView, 9 + i);
          }
          // The agent's signature is appended as it is to the signed request.
          request.WriteLengthPrefixed(signature);
          response = this.SendAndExpect(request, new byte[] {52, 51});
          if (SshTransport.GetPacketType(response) == 52) {
            return;
          }
          throw new CryptoException("Sign get response SSH_MSG_USERAUTH_FAILURE.");
        } finally {
          if (readView != IntPtr.Zero) {
            UnmapViewOfFile(readView);
            readView = IntPtr.Zero;
          }
          if (mapping != IntPtr.Zero) {
            CloseHandle(mapping);
            mapping = IntPtr.Zero;
          }
        }
      }
      throw new CryptoException("Pageant does not contain the required key.");
    }

    /// <summary>
    /// Formats a Unix time in seconds as yyyy-MM-dd HH:mm:ss at offset +00:00; seconds are cast to
    /// int before being added.
    /// </summary>
    private string FormatUnixTime(long seconds) {
      DateTimeUtil time = new DateTimeUtil("19700101000000+00:00").AddSeconds((int)seconds);
      return time.Format("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Unpacks an OpenSSH RSA host certificate into a table with HostKey, CAKey and Result. It
    /// starts from the whole blob, no CA key and True; when parsing gets through, HostKey becomes a
    /// plain ssh-rsa blob and CAKey the signing key. Result turns False if the time is outside the
    /// validity window, the CA signature fails or parsing throws.
    /// </summary>
    protected internal Hashtable ParseSignedHostKey(byte[] blob) {
      Hashtable result = new Hashtable();
      NetworkHelpers.SetDictionaryValue(result, "HostKey", blob);
      NetworkHelpers.SetDictionaryValue(result, "CAKey", SecurityProvider.EmptyBytes);
      NetworkHelpers.SetDictionaryValue(result, "Result", "True");
      try {
        PacketBuffer reader = new PacketBuffer(blob);
        // Read in order: type string, a field, exponent, modulus, eight bytes, an int, a string, a
        // field, two 64-bit validity times, three skipped fields, then the CA key.
        reader.ReadString();
        reader.ReadLengthPrefixedBytes();
        byte[] exponent = reader.ReadLengthPrefixedBytes();
        byte[] modulus = reader.ReadLengthPrefixedBytes();
        reader.ReadBytes(8);
        reader.ReadInt32();
        reader.ReadString();
        reader.ReadLengthPrefixedBytes();
        long validAfter = reader.ReadInt64();
        long validBefore = reader.ReadInt64();
        reader.ReadLengthPrefixedBytes();
        reader.ReadLengthPrefixedBytes();
        reader.ReadLengthPrefixedBytes();
        byte[] caKey = reader.ReadLengthPrefixedBytes();
        PacketBuffer caReader = new PacketBuffer(caKey);
        caReader.ReadString();
        byte[] caExponent = caReader.ReadLengthPrefixedBytes();
        byte[] caModulus = caReader.ReadLengthPrefixedBytes();
        long now = ByteUtil.UnixSeconds();
        // Compared as unsigned so that a valid-before of all one bits, -1 as a long, counts as the
        // largest time and never expires.
        if ((ulong)now < (ulong)validAfter || (ulong)now > (ulong)validBefore) {
          string[] message = {"The server host key is expired.(valid after: ", FormatUnixTime(validAfter), "  valid before: ", FormatUnixTime(validBefore), ")."};
          LogInfo(string.Concat(message));
          NetworkHelpers.SetDictionaryValue(result, "Result", "False");
        } else {
          // Everything up to the end of the CA key is the signed part; the reader rewinds to copy
          // it and then reads the signature that follows.
          int signedLength = reader.GetPosition();
          reader.Rewind();
          byte[] signedData = reader.ReadBytes(signedLength);
          byte[] signatureBlob = reader.ReadLengthPrefixedBytes();
          caReader = new PacketBuffer(signatureBlob);
          string signatureType = caReader.ReadString();
          byte[] signature = caReader.ReadLengthPrefixedBytes();
          RSAParameters caParameters = new RSAParameters { Exponent = caExponent, Modulus = caModulus };
          // rsa-sha2-512 and rsa-sha2-256 pick SHA512 and SHA256; any other name falls back to
          // SHA1.
          string signatureHash = signatureType == "rsa-sha2-512" ? "SHA512" : (signatureType == "rsa-sha2-256" ? "SHA256" : "SHA1");
          if (!CryptoHelpers.VerifyMessage(caParameters, signature, signedData, signatureHash)) {
            LogInfo("Failed to verify signed host key.");
            NetworkHelpers.SetDictionaryValue(result, "Result", "False");
          }
        }
        // Rebuilt even when validation failed, so the key stays usable; HandleKeyExchangeReply
        // reads Result only for CA acceptance.
        PacketBuffer hostKey = new PacketBuffer();
        hostKey.WriteAsciiString("ssh-rsa");
        hostKey.WriteLengthPrefixed(exponent);
        hostKey.WriteLengthPrefixed(modulus);
        NetworkHelpers.SetDictionaryValue(result, "HostKey", hostKey.ToArray());
        NetworkHelpers.SetDictionaryValue(result, "CAKey", caKey);
      } catch (Exception error) {
        // A parse failure keeps the original blob and the empty CA key.
        LogInfo("Failed to parse signed host key: " + CryptoException.DescribeException(error));
        NetworkHelpers.SetDictionaryValue(result, "Result", "False");
      }
      return result;
    }

    /// <summary>
    /// Enforces key exchange message order: group exchange expects 31 in state 1 and then 33 in
    /// state 2, other exchanges expect 31 in state 1; each step advances ConnectionState, and
    /// out-of-order messages raise 13003.
    /// </summary>
    private bool HandleKexPacket(PacketBuffer packet) {
      if (SshAlgorithmLists.IsGroupExchange(this.NegotiatedKex)) {
        switch (SshTransport.GetPacketType(packet)) {
          case 31:
            if (ConnectionState != 1) {
              throw new CryptoException(13003, "Received unexpected message SSH_MSG_KEX_DH_GEX_GROUP from server.");
            }
            this.HandleGroupParameters(packet);
            ConnectionState = 2;
            break;
          case 33:
            if (ConnectionState != 2) {
              throw new CryptoException(13003, "Received unexpected message SSH_MSG_KEX_DH_GEX_REPLY from server.");
            }
            this.HandleKeyExchangeReply(packet);
            ConnectionState = 3;
            break;
          default:
            return base.HandlePacket(packet);
        }
      } else {
        switch (SshTransport.GetPacketType(packet)) {
          case 31:
            if (ConnectionState != 1) {
              throw new CryptoException(13003, "Received unexpected message SSH_MSG_KEXDH_REPLY from server.");
            }
            this.HandleKeyExchangeReply(packet);
            ConnectionState = 3;
            break;
          default:
            return base.HandlePacket(packet);
        }
      }
      return true;
    }

    /// <summary>The Kerberos service principal; none is set, so "host/&lt;server&gt;@realm" is used.</summary>
    protected internal virtual string GetServicePrincipal() {
      return "";
    }

    /// <summary>
    /// Empty hook called before each reconnect attempt; setting cancel[0] to true skips the
    /// attempt.
    /// </summary>
    protected internal virtual void ProbeConnection(string host, int port, int attempt, int remaining, int maxRetries, int interval, int reserved1, int reserved2, bool[] cancel) {
    }

    /// <summary>
    /// The base class handles the disconnect first, then code and description go to the session
    /// handler.
    /// </summary>
    public override void HandleDisconnect(int code, string description) {
      base.HandleDisconnect(code, description);
      if (sessionEvents != null) {
        sessionEvents.v(code, description);
      }
    }

    /// <summary>
    /// Passes target, count and data to the session handler; extra is not forwarded.
    /// </summary>
    public virtual void OnSent(string target, int count, string data, string extra) {
      if (sessionEvents != null) {
        sessionEvents.M(target, count, data);
      }
    }

    /// <summary>
    /// After the base notification and the handler, marks the session unauthenticated and removes
    /// every entry from the channel table.
    /// </summary>
    public override void FireDisconnected(int code, string description) {
      base.FireDisconnected(code, description);
      if (sessionEvents != null) {
        sessionEvents.M(code, description);
      }
      ChannelsEnabled = false;
      Hashtable channels = GetChannels();
      IEnumerator keys = NetworkHelpers.GetDictionaryKeyEnumerator(channels);
      while (keys.MoveNext()) {
        string key = (string)keys.Current;
        channels.Remove(key);
      }
    }

    /// <summary>
    /// Forwards to the session handler only and does not call the base version, so with no session
    /// handler the error is not reported anywhere.
    /// </summary>
    public override void FireError(int code, string description) {
      if (sessionEvents != null) {
        sessionEvents.t(code, description);
      }
    }

    /// <summary>
    /// Channel notifications pass the channel's request count or type to the session handler when
    /// one is set.
    /// </summary>
    protected internal override void OnChannelOpened(SshChannel channel) {
      if (sessionEvents != null) {
        sessionEvents.w("" + channel.GetRequestCount());
      }
    }

    protected internal override void OnChannelClosed(SshChannel channel) {
      if (sessionEvents != null) {
        sessionEvents.M("" + channel.GetRequestCount());
      }
    }

    protected internal override void OnChannelEof(SshChannel channel) {
      if (sessionEvents != null) {
        sessionEvents.i("" + channel.GetRequestCount());
      }
    }

    /// <summary>
    /// Reads the next length-prefixed field from the packet before passing it on, which moves the
    /// packet's read position.
    /// </summary>
    protected internal override void OnChannelRequest(SshChannel channel, PacketBuffer packet) {
      if (sessionEvents != null) {
        sessionEvents.f(channel.GetChannelType(), packet.ReadLengthPrefixedBytes());
      }
    }

    /// <summary>
    /// accept is passed through so the handler can make the decision.
    /// </summary>
    protected internal override void OnChannelRequestReceived(SshChannel channel, string requestType, PacketBuffer packet, bool[] accept) {
      if (sessionEvents != null) {
        sessionEvents.w(channel.GetChannelType(), requestType, packet.ToArray(), accept);
      }
    }

    protected internal override void OnChannelRequest(SshChannel channel, string requestType, PacketBuffer packet) {
      if (sessionEvents != null) {
        sessionEvents.w(channel.GetChannelType(), requestType, packet.ToArray());
      }
    }

    protected internal override void OnChannelCloseRequested(SshChannel channel) {
      if (sessionEvents != null) {
        sessionEvents.c(channel.GetChannelType());
      }
    }

    /// <summary>
    /// Lets the record sink rewrite prompts[0], which the custom authentication loop then sends
    /// back.
    /// </summary>
    protected internal virtual void NotifyAuthPrompts(string[] prompts) {
      if (recordSink != null) {
        recordSink.ReportErrors(prompts);
      }
    }

    /// <summary>
    /// The handler may change accept[0]; without a record sink the computed decision is kept.
    /// </summary>
    protected internal virtual void FireSSHServerAuthentication(byte[] hostKey, string fingerprint, string keyAlgorithm, string certSubject, string certIssuer, string status, bool[] accept) {
      if (recordSink != null) {
        recordSink.SaveAttachment(hostKey, fingerprint, keyAlgorithm, certSubject, certIssuer, status, accept);
      }
    }

    protected internal override void OnDebugMessage(string message) {
      if (recordSink != null) {
        recordSink.LogMessage(message);
      }
    }

    public override void OnAuthFailure(int code, string description, string detail) {
      if (recordSink != null) {
        recordSink.LogEvent(code, description, detail);
      }
    }

    /// <summary>
    /// The record sink fills response[0]; without one the caller's pre-filled value stays.
    /// </summary>
    protected internal virtual void PromptUser(string name, string instruction, string prompt, string[] response, bool echo) {
      if (recordSink != null) {
        recordSink.SendRequest(name, instruction, prompt, response, echo);
      }
    }

    /// <summary>
    /// Forwards channel open requests; accept is shared so the handler can decide.
    /// </summary>
    protected internal override void OnChannelOpenRequest(string channelType, string origin, byte[] data, bool[] accept) {
      if (sessionEvents != null) {
        sessionEvents.M(channelType, origin, data, accept);
      }
    }
  }
}
