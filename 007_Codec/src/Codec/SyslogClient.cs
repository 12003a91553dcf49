/*
 * Provides a single process-wide logger built around a SyslogReceiver on the loopback address. The
 * private constructor fills the shared state, creates the receiver, loads configuration and binds
 * the configured local port. LogMessage formats a timestamped, level-named line and passes it to
 * Dispatch. Dispatch filters by the configured maximum level, raises packetIn and appends the line
 * to a file chosen by the naming mode. The receiver calls back through the ISyslogEvents methods,
 * and facility codes 24, 25 and 27 pick how each incoming message is handled.
 */
using System;
using System.Runtime.CompilerServices;

using nsoftware.core;

namespace Codec{
internal sealed class SyslogClient : nsoftware.core.ISyslogEvents, System.IDisposable
{ 
  #region SyslogClient Members
  /// <summary>
  /// Lock object created in the constructor and handed to the receiver.
  /// </summary>
  private object syncRoot = null; 
  private static SyslogClient instance = null; 
  private System.EventHandler<SyslogClient.PacketInEventArgs> packetIn; 
  /// <summary>
  /// Holds the receiver (Owner) and the configuration: naming mode (Count), file-logging switch
  /// (IsActive), highest level passed on (Index), log directory (Label), port (Capacity) and level
  /// names (Names).
  /// </summary>
  private Multiplier.State state = new Multiplier.State();

  [SpecialName]
  public static SyslogClient GetInstance()
  {
    // Lazily creates the instance on the first call; later calls return that same object.
    if (instance == null)
      instance = new SyslogClient();
    return instance;
  }

  public void OpenConnection()
  {
    // Errors from activating the receiver are logged, not rethrown, so callers keep running
    // without a bound port.
    try
    {
      state.Owner.SetActive3(true);
    }
    catch (Exception e)
    {
      string text = CertificateTransform.DecodeString(699239449, null, 20, 4);
      ErrorLogger.LogError(text, e);
    }
  }
  public void EnsureConnected()
  {
    // Despite its name, this only deactivates the receiver when it is active; it never activates
    // it.
    if (state.Owner.IsActive())
    {
      state.Owner.SetActive3(false);
    }
  }
  /// <summary>
  /// Rereads all logging settings. When skipRebind is false and the receiver's UpdateElapsed value
  /// differs from the configured LogPort, it deactivates the receiver, sets the new local port and
  /// reactivates it.
  /// </summary>
  public void LoadConfiguration(bool skipRebind)
  {
    state.Count = ((int)nsoftware.ZenviRio.Configs.Instance.GetData(StringDecoder.DecryptString(null, 4, 1527740963)));
    state.IsActive = (bool)nsoftware.ZenviRio.Configs.Instance.GetData(LoginInfo.DecodeString(1162234703, 8, '/'));
    state.Index = ((int)nsoftware.ZenviRio.Configs.Instance.GetData(StringDecoder.DecryptString(null, 6, 1527740982)));
    state.Label = (string)nsoftware.ZenviRio.Configs.Instance.GetData(LoginInfo.DecodeString(1162234686, 7, 'º')) as string;
    state.Capacity = nsoftware.ZenviRio.Configs.Instance.LogPort;
    if(!skipRebind)
    {
      if (state.Owner.UpdateElapsed() != state.Capacity)
      {
        if (state.Owner.IsActive())
        {
          state.Owner.SetActive3(false);
        }
        state.Owner.SetLocalPort(state.Capacity);
        OpenConnection();
      }
    }
  }
  public void ResetSession()
  {
    // Unbinds locally and targets the configured port, then sends a facility-25 message, the code
    // FirePacketIn treats as a change notice.
    state.Owner.SetLocalPort(0);
    state.Owner.SetRemotePort(state.Capacity);
    state.Owner.SendMessage(25, 0, StringTables.DecodeString(15L, 1978554944, 7, 8));
    state.Owner.SetActive3(false);	
  }
	[SpecialName]
  public Int32 MaxPacketSize()
  {
    // Returns the highest level Dispatch lets through, not a byte size.
    return state.Index;
  }
  public void LogMessage(System.Int32 level, System.String message)
  {
    // Appends a line separator only when the message does not already end with one, so each entry
    // ends in exactly one.
    if (!nsoftware.core.AboutBox.EndsWithText<string, string>(XteaDecryptor2.TrimText<string>(message, '*', 92), CipherDecryptor.GetLineSeparator(519, 577), 'ƛ', 400))
      message = CipherEncryptor2.ConcatStrings<string, string>(message, CipherDecryptor.GetLineSeparator(953, 1023), '̒', '͖');
    System.DateTime now = CertificateWorker.GetCurrentTime('ψ', 1004);
    string time = DateTimeFormatter.Format<string>(ref now, CertificateTransform.DecodeString(699239479, null, 19, 5), 984, 'Ζ') as string;
    string levelName; 
    // Levels outside 0 to Names.Length-1 (0 to 5 for the six names set in the constructor) fall
    // back to a fixed name instead of throwing.
    if (level < state.Names.Length && level >= 0)
      levelName = state.Names[level];
    else
      levelName = StringPool.DecodeString(22, 1902181545, 4);
    string line = string.Format(StringDecoder.DecryptString(message, 5, 1527741330), time, levelName, message);
    Dispatch(level, line);
  }
  private void Dispatch(System.Int32 level, System.String message)
  {
    // Lower numbers pass. With Index 3, levels 0 to 3 are raised and written, and level 4 is
    // dropped.
    if (level <= state.Index)
    {
      if (packetIn != null)
        packetIn(this, new SyslogClient.PacketInEventArgs(level, message));
      WriteToFile(level, message);
    }
  }
  private void WriteToFile(System.Int32 level, System.String message)
  {
    // Files are written only when a directory is configured and file logging is on.
    if (!Encoder.IsEmpty<string>(state.Label, 24, '\u0006') && state.IsActive)
    {
      if (!ItemProcessor.DirectoryExists<string>(state.Label, 164, '³'))
      {
        try
        {
          SessionHandler.EnsureDirectory<string>(state.Label, '\u009F', '\u0096');
        }
        catch (System.Exception ex)
        {
          string text = Encoder.FormatText<object, string>(ErrorText.DecodeString(null, 7, 'Y', 1841366630), state.Label, 752, 'ˮ') as string;
          ErrorLogger.LogOnce(text, ex);
        }
      }
      // Existence is checked again because creating the directory may have failed above.
      if (ItemProcessor.DirectoryExists<string>(state.Label, 991, 'ψ'))
      {
        string path = BuildFileName(state.Count);
        // An empty name from BuildFileName skips the write.
        if (!Encoder.IsEmpty<string>(path, 199, 'Ù'))
        {
          path = StringHelpers.CombinePaths<string, string>(state.Label, path, 'ï', 'ê');
          // Each call opens in Append mode and closes the file again. FileShare.Read lets other
          // readers open the log meanwhile.
          using (System.IO.FileStream stream = StringTables.OpenFile<string>(path, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read, 240, 230))
          {
            byte[] bytes = ChannelHandler.ResolveCharset('ƺ', 'Ƣ').GetBytes(message);
            stream.Write(bytes, 0, bytes.Length);
          }
        }
      }
    }
  }

  /// <summary>
  /// Mode 0 gives a daily name and mode 1 a weekly one. Mode 2 uses a DateTime.Now format, and any
  /// other mode keeps the default from the first line.
  /// </summary>
  private string BuildFileName(System.Int32 mode)
  {
    System.String name = StringPool.DecodeString(25, 1902181548, 1);
    if (mode == 0)
    {
      System.DateTime today = CertificateWorker.GetCurrentTime('Ç', 227);
      name = CipherEncryptor2.ConcatStrings<string, string>(DateTimeFormatter.Format<string>(ref today, ErrorText.DecodeString(null, 3, 'W', 1841366597), 42, 'd'), ErrorText.DecodeString(null, 4, '\u0006', 1841366609), 'ξ', 'Ϻ');
    }
    else if (mode == 1)
    {
      System.DateTime now = CertificateWorker.GetCurrentTime('Ŝ', 376);
      // Weeks start Monday and week 1 contains January 1, and the result is shifted to count from
      // zero. A raw week of 5 gives 4, which takes the short-week prefix because it is below 10.
      int week = WrappedStream.GetCalendarWeekOfYear<System.Globalization.Calendar>(RasNativeMethods.GetCalendar<System.Globalization.CultureInfo>(BatchProcessor.GetCulture(116, 56), 934, 'Ϗ'), now, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Monday, 982, 963) - 1;
      object[] parts = new object[4];
      parts[0] = DateTimeFormatter.Format<string>(ref now, LoginInfo.DecodeString(1162234950, 2, '°'), 489, 'Ƨ');
      parts[1] = week < 10 ? StringPool.DecodeString(31, 1902180682, 1) : StringPool.DecodeString(18, 1902181544, 5);
      parts[2] = week;
      parts[3] = ErrorText.DecodeString(null, 2, '¶', 1841366615);
      name = nsoftware.ZenviRio.EditUser.Concat(parts, 'ĺ', 'Ŵ');
    }
    else if (mode == 2)
      name = System.DateTime.Now.ToString(TripleDesTransform.DecodeString(null, 424078864, 6, typeof(FormatAnchor))) + ErrorText.DecodeString(null, 4, '\u0093', 1841366609);
    return name;
  }
  /// <summary>
  /// Synchronized locks the instance, so concurrent subscriptions cannot lose a handler.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  [SpecialName]
  public void AddPacketInHandler(System.EventHandler<SyslogClient.PacketInEventArgs> handler)
  {
    packetIn = ArrayListCursor.CombineDelegates<System.Delegate, System.Delegate>(packetIn, handler, 'Ą', 'Ħ') as System.EventHandler<SyslogClient.PacketInEventArgs>;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  [SpecialName]
  public void RemoveCompletedHandler(System.EventHandler handler)
  {
    // This removes the handler from the completed event.
    state.Changed = System.Delegate.Remove(state.Changed, handler) as EventHandler;
  }

  public void FireError(int errorCode, string description)
  {
    // errorCode is not part of the message; only description follows the fixed prefix.
    throw new System.Exception(CipherEncryptor2.ConcatStrings<string, string>(ErrorText.DecodeString(null, 4, '@', 1841366958), description, 'ş', 'ě'));
  }

  public void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
  {
    // Facility 24 goes straight to subscribers, skipping the level filter and the file write.
    if (facilityCode == 24)
    {
      if (packetIn != null)
        packetIn(this, new SyslogClient.PacketInEventArgs(severityCode, message));
    }
    else if (facilityCode == 25)
    {
      // Facility 25 raises Changed only when the message matches the expected text.
      if (CipherConfigurator.MatchesText<string, string>(message, StringTables.DecodeString(15L, 1978554957, 8, 5), 1023, 'ϴ') && state.Changed != null)
        TextBoxStateReader.InvokeHandler<object, System.EventArgs, System.EventHandler>(state.Changed, this, System.EventArgs.Empty, 388, 'Ƃ');
    }
    else if (facilityCode == 27)
    {
      // Facility 27 is filtered and written like local messages. Other facility codes are ignored.
      Dispatch(severityCode, message);
    }
  }

  public void Dispose()
  {
    if (state.Owner != null)
    {
      if (state.Owner.IsActive())
        state.Owner.SetActive3(false);
      state.Owner.Dispose();
      // Clearing Owner makes a second Dispose do nothing.
      state.Owner = null;
    }
  }
  #endregion

  #region SyslogClient Nested Classes
  internal sealed class PacketInEventArgs : System.EventArgs
  {
    private System.Int32 severity = 0;
    private ChannelHandler.NameHolder text;

    /// <summary>
    /// The field first gets a default text, then the message overwrites it.
    /// </summary>
    public PacketInEventArgs(System.Int32 code, System.String message)
    {
      (text.Name) = (StringPool.DecodeString(17, 1902181541, 8));
      severity = code;
      (text.Name) = (message);
    }
	
	[SpecialName]
    public System.String Message()
    {
      System.Object value = (text.Name);
      return (System.String) value as System.String;
    }

    static PacketInEventArgs()
    {
      nsoftware.ZenviRio.EditUser.EnsureInitialized();
    }
  }
  #endregion

  #region SyslogClient Constructor

  private SyslogClient()
  {
	  state.Owner = null;
	  syncRoot = null;
	  state.Count = 0;
	  state.IsActive = false;
	  state.Index = 0;
	  state.Label = ((System.IComparable) StringPool.DecodeString(14, 1902181551, 2)) as string;
	  state.Capacity = 0;
	  // Six names, indexed by level in LogMessage.
	  state.Names = ((object) (new string[] { StringPool.DecodeString(26, 1902181541, 8), NativeStrings.DecodeString(6, 818732929, typeof(XteaCompatAlgorithm)), CertificateTransform.DecodeString(699239521, null, 22, 8), NativeStrings.DecodeString(3, 818732921, typeof(RasHeaderInfo)), CertificateTransform.DecodeString(699239524, null, 12, 3), NativeStrings.DecodeString(6, 818732906, typeof(NameAnchor)) })) as string[];
    syncRoot = new Object();
    // The receiver gets this instance for callbacks and shares syncRoot.
    UdpPortEventAdapter receiver = new SyslogReceiver(this, syncRoot);
    state.Owner = receiver as SyslogReceiver;
    state.Owner.SetHost(ObjectCaster.ToText<object>(System.Net.IPAddress.Loopback, 977, 947));
    state.Owner.Connect(ObjectCaster.ToText<object>(System.Net.IPAddress.Loopback, 374, 276));
    // Passing false lets LoadConfiguration bind and activate the port when it differs from the
    // receiver's current value.
    LoadConfiguration(false);
    state.Owner.SetLocalPort(state.Capacity);
  }
  static SyslogClient()
  {
	  nsoftware.ZenviRio.EditUser.EnsureInitialized();
	  SyslogClient.instance = null;
  }
  #endregion
}
}
