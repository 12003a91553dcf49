/*
 * Holds three helpers. DateTimeUtil wraps one DateTime and parses and formats it with fixed en-US
 * patterns; when a parse fails it replaces a trailing time-zone abbreviation with a numeric offset
 * and tries once more. ExpectSession keeps timeout and interval timestamps, a stack of master
 * threads and named properties, all read or set through ReadProperty. It also waits on SyncRoot in
 * short slices, and it can record sent and expected bytes as expect-style script lines to a file,
 * an in-memory buffer or both. LineConstants holds shared line-ending and byte constants.
 */
namespace App.Networking
{

  /// <summary>
  /// Each instance holds one DateTime in timestamp; the constructors write it, and Format,
  /// FormatUtc, DayOfMonth and AddSeconds read or change it.
  /// </summary>
  internal sealed class DateTimeUtil
  {
  /// <summary>
  /// The whole array is passed to ParseExact at once, so text that fits any one pattern parses. The
  /// single-letter entries are standard format specifiers, read through the en-US formatInfo.
  /// </summary>
  public static string[]  DateFormats = new string[] {"ddd, d MMM yy HH:mm:ss zzz", "ddd, d MMM yyyy HH:mm:ss zzz", "d MMM yy HH:mm:ss zzz", "d MMM yyyy HH:mm:ss zzz", "MM/dd/yyyy HH:mm:ss", "ddd, d MMM yy HH:mm:ss zz", "ddd, d MMM yyyy HH:mm:ss zz", "ddd, d MMM yy HH:mm:ss zzz", "ddd, d MMM yyyy HH:mm:ss zzz", "ddd, d MMM yy HH:mm:ss z", "ddd, d MMM yyyy HH:mm:ss z", "ddd, dd MMM yyyy HH:mm:ss 'GMT'", "dddd, MMMM dd, yyyy h:mm:ss tt", "dddd, MMMM dd yyyy h:mm tt", "R", "s", "U", "u", "G", "g", "F", "f", "yyMMddHHmmssZ", "yyyyMMddHHmmssZ", "yyMMddHHmmsszzzz", "yyyyMMddHHmmsszzzz", "yyyyMMddHHmmssffff", "dd-MMM-yyyy HH:mm:ss" };

  /// <summary>
  /// Formats the time at the moment of the call through FormatDate, so numeric offsets come out
  /// without a colon.
  /// </summary>
  public static string FormatNow(string format) {
    object instance = new DateTimeUtil();
    return ((DateTimeUtil)instance).Format(format);
  }

  /// <summary>
  /// Always runs the daylight-saving step.
  /// </summary>
  internal static System.DateTime ParseDate(string text) {
    return DateTimeUtil.ParseDateWithZones(text, true);
  }

  internal static System.DateTime ParseDateWithZones(string text, bool adjustDaylight) {
    return DateTimeUtil.ParseExactWithZones(text, DateTimeUtil.DateFormats, adjustDaylight);
  }

  /// <summary>
  /// Tries a direct parse first. On failure it swaps a trailing zone abbreviation for its offset
  /// and parses again. Every failure on either path, including the retry and the rethrown first
  /// error, reaches the outer catch and becomes CryptoException 202.
  /// </summary>
  internal static System.DateTime ParseExactWithZones(string text, string[] formats, bool adjustDaylight) {
    try
    {
      System.DateTime result;
      try
      {
        // AllowWhiteSpaces lets extra leading, trailing and inner spaces pass the exact patterns.
        result = System.DateTime.ParseExact(text, formats, formatInfo, System.Globalization.DateTimeStyles.AllowWhiteSpaces);
      }
      catch (System.Exception parseError)
      {
        // Abbreviation and offset alternate in the array. The match is made on the upper-cased
        // text, so "gmt" at the end matches as well as "GMT".
        string[] zones = new string[] {
          "ACDT", "+10:30",
          "ACST", "+09:30",
          "ADT", "-03:00",
          "AEDT", "+11:00",
          "AEST", "+10:00",
          "AHDT", "-09:00",
          "AHST", "-10:00",
          "AST", "-04:00",
          "AT", "-02:00",
          "AWDT", "+09:00",
          "AWST", "+08:00",
          "BAT", "+03:00",
          "BDST", "+02:00",
          "BET", "-11:00",
          "BST", "-03:00",
          "BT", "+03:00",
          "BZT2", "-03:00",
          "CADT", "+10:30",
          "CAST", "+09:30",
          "CAT", "-10:00",
          "CCT", "+08:00",
          "CDT", "-05:00",
          "CED", "+02:00",
          "CET", "+01:00",
          "CEST", "+02:00",
          "CST", "-06:00",
          "EAST", "+10:00",
          "EDT", "-04:00",
          "EED", "+03:00",
          "EET", "+02:00",
          "EEST", "+03:00",
          "EST", "-05:00",
          "FST", "+02:00",
          "FWT", "+01:00",
          "GMT", "+00:00",
          "GST", "+10:00",
          "HDT", "-09:00",
          "HST", "-10:00",
          "IDLE", "+12:00",
          "IDLW", "-12:00",
          "IST", "+05:30",
          "IT", "+03:30",
          "JST", "+09:00",
          "JT", "+07:00",
          "MDT", "-06:00",
          "MED", "+02:00",
          "MET", "+01:00",
          "MEST", "+02:00",
          "MEWT", "+01:00",
          "MST", "-07:00",
          "MT", "+08:00",
          "NDT", "-02:30",
          "NFT", "-03:30",
          "NT", "-11:00",
          "NST", "+06:30",
          "NZ", "+11:00",
          "NZST", "+12:00",
          "NZDT", "+13:00",
          "NZT", "+12:00",
          "PDT", "-07:00",
          "PST", "-08:00",
          "ROK", "+09:00",
          "SAD", "+10:00",
          "SAST", "+09:00",
          "SAT", "+09:00",
          "SDT", "+10:00",
          "SST", "+02:00",
          "SWT", "+01:00",
          "USZ3", "+04:00",
          "USZ4", "+05:00",
          "USZ5", "+06:00",
          "USZ6", "+07:00",
          "UT", "-00:00",
          "UTC", "-00:00",
          "UZ10", "+11:00",
          "WAT", "-01:00",
          "WET", "-00:00",
          "WST", "+08:00",
          "YDT", "-08:00",
          "YST", "-09:00",
          "ZP4", "+04:00",
          "ZP5", "+05:00",
          "ZP6", "+06:00",
          "Z", "+00:00"
        };
        int index;
        // The step is 2 so that index always lands on an abbreviation, and index+1 is its offset.
        // The longest abbreviation that ends the upper-cased text wins, so a shorter one that ends
        // another never cuts the suffix short. Between equal lengths the earlier pair is used.
        int best = -1;
        string upper = text.ToUpper();
        for (index = 0; index < zones.Length; index += 2)
        {
          if (upper.EndsWith(zones[index]) && (best < 0 || zones[index].Length > zones[best].Length))
          {
            best = index;
          }
        }
        index = best;

        if (index >= 0)
        {
          // Only the abbreviation is cut and the space before it stays. For example, "Tue, 3 Jun
          // 2008 11:05:30 CEST" matches both CEST and EST; CEST wins and gives "Tue, 3 Jun 2008
          // 11:05:30 +02:00", which fits "ddd, d MMM yyyy HH:mm:ss zzz".
          text = text.Substring(0, text.Length-zones[index].Length)+zones[index+1];
          result = System.DateTime.ParseExact(text, formats, formatInfo, System.Globalization.DateTimeStyles.AllowWhiteSpaces);
        }
        else
        {
          // With no abbreviation found, the first parse error goes on to the outer catch.
          throw parseError;
        }
      }

      // Moves the result by one hour when it and the current time differ in daylight-saving status
      // under the local zone. For example, a date parsed in summer time while it is now winter
      // loses an hour.
      if (adjustDaylight)
      {
        // The registry step is skipped when SecurityProvider.UsesManagedSecurity() returns true.
        if (!SecurityProvider.UsesManagedSecurity())
        {
          try
          {
            Microsoft.Win32.RegistryKey timeZoneKey;
            timeZoneKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\TimeZoneInformation");
            if (timeZoneKey != null)
            {
              // A missing value reads as 0, so the shift still applies unless the value is exactly
              // 1.
              var dynamicDaylightDisabled = (int)timeZoneKey.GetValue("DynamicDaylightTimeDisabled", 0) == 1;
              if (!dynamicDaylightDisabled)
              {
                System.TimeZone currentZone = System.TimeZone.CurrentTimeZone;
                if (currentZone.IsDaylightSavingTime(result) && !currentZone.IsDaylightSavingTime(System.DateTime.Now))
                {
                  result = result.AddHours(-1);
                }
                else
                {
                  if (!currentZone.IsDaylightSavingTime(result) && currentZone.IsDaylightSavingTime(System.DateTime.Now))
                  {
                    result = result.AddHours(1);
                  }
                }
              }

              timeZoneKey.Close();
            }
          }
          catch{}
        }
      }

      return result;
    }
    catch (System.Exception)
    {
      throw new CryptoException(202, "Date string is in an unknown format.");
    }
  }

  /// <summary>
  /// Formats with en-US rules, then removes the colon from numeric offsets. For example, "+05:30"
  /// becomes "+0530", because the replacement joins the two captured digit pairs.
  /// </summary>
  internal static string FormatDate(System.DateTime date, string format) {
    try
    {
      string text = null;
      text = date.ToString(format, formatInfo);
      return AlgorithmNamePattern.ReplaceAll(text, "([+-]\\d\\d):(\\d\\d)", "$1$2");
    }
    catch (System.Exception)
    {
      // An invalid format string also surfaces as code 202.
      throw new CryptoException(202, "Could not understand date format string.");
    }
  }

  private Rh.o timestamp;

  /// <summary>
  /// Captures the local time at construction; later calls do not refresh it.
  /// </summary>
  public DateTimeUtil() : this(System.DateTime.Now)
  {
  }

  public DateTimeUtil(System.DateTime date) {
    DateTimeUtil target = this;
    System.DateTime value = date;
    target.timestamp.a = value;
  }

  /// <summary>
  /// Parses with the daylight step on, and throws CryptoException 202 when no pattern fits.
  /// </summary>
  public DateTimeUtil(string text) : this(DateTimeUtil.ParseDate(text))
  {
  }

  /// <summary>
  /// Reads the count as milliseconds since the Unix epoch in UTC and stores it as local time. For
  /// example, 0 becomes 01:00 on 1 January 1970 in a UTC+1 zone.
  /// </summary>
  public DateTimeUtil(long milliseconds) {
    System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    epoch = epoch.AddMilliseconds(milliseconds);
    DateTimeUtil target = this;
    System.DateTime local = epoch.ToLocalTime();
    target.timestamp.a = local;
  }

  public override string ToString()
  {
    // This pattern is also in DateFormats, so the string constructor can parse the output again,
    // though the daylight step may shift it by an hour.
    return this.Format("MM/dd/yyyy HH:mm:ss");
  }

  public string Format(string format) {
    object formatted = FormatDate(CurrentDate(), format);
    return (string)formatted;
  }

  public System.DateTime CurrentDate() {
    return timestamp.a;
  }

  /// <summary>
  /// ToUniversalTime treats a value of unspecified kind as local time.
  /// </summary>
  public string FormatUtc(string format) {
    object formatted = FormatDate(timestamp.a.ToUniversalTime(), format);
    return (string)formatted;
  }

  /// <summary>
  /// Fixed to en-US, so parsing and formatting do not depend on the current thread's culture.
  /// </summary>
  private static System.Globalization.DateTimeFormatInfo formatInfo;

  static DateTimeUtil() {
    formatInfo = (new System.Globalization.CultureInfo("en-US")).DateTimeFormat;
  }

  public int DayOfMonth() {
    return timestamp.a.Day;
  }

  /// <summary>
  /// Changes this instance and returns it, so calls can be chained; negative seconds move the time
  /// back.
  /// </summary>
  public DateTimeUtil AddSeconds(int seconds) {
    DateTimeUtil target = this;
    object result;
    System.DateTime updated = timestamp.a.AddSeconds(seconds);
    target.timestamp.a = updated;
    result = this;
    return (DateTimeUtil)result;
  }
  }

  internal partial class ExpectSession : SecurityProvider
  {static internal string[] ModeNames = new string[] {"CLIENT", "SERVER", "INFO"};

  /// <summary>
  /// Used by the constructor only when the first ApplyOptions call throws.
  /// </summary>
  static bool defaultGuiAvailable = true;

  // Instance fields
  protected internal bool UseDaemonThreads;
  protected internal VK Owner = null;
  /// <summary>
  /// SetTimeoutMs caps this at 2147483. A value of 0 leaves no deadline.
  /// </summary>
  protected internal int TimeoutMs;
  /// <summary>
  /// Tick time in milliseconds at which the current timeout window began; 0 means there is no
  /// deadline.
  /// </summary>
  protected internal long LastTimeoutTicks;
  protected internal bool AbsoluteTimeout;
  /// <summary>
  /// Multiplier applied to TimeoutMs in WaitRemaining. The default is 1000, so TimeoutMs counts
  /// seconds; it becomes 1 when the TimeoutInMilliseconds property is set true.
  /// </summary>
  protected internal int TimeoutInMilliseconds;
  protected internal int Interval;
  /// <summary>
  /// Tick time at which the current interval began, or 0 when Interval is 0.
  /// </summary>
  protected internal long LastIntervalTicks;
  /// <summary>
  /// Earlier values are pushed onto ChainBuffer by SetMasterThread and popped by
  /// RestoreMasterThread.
  /// </summary>
  protected internal System.Threading.Thread MasterThread = null;
  protected internal bool SynchronizeEvents;
  private bool useMasterThread;
  /// <summary>
  /// Empty means OpenRecordFile opens no file.
  /// </summary>
  private string recordFile;
  /// <summary>
  /// Null unless RecordToString is set to "on".
  /// </summary>
  protected internal ByteBuffer2 RecordBuffer;
  private int logLevel;
  private SettingsBag settings = new SettingsBag();

  /// <summary>
  /// Sets the defaults, then applies options according to whether a SynchronizationContext is
  /// present. If that throws anything, it retries with defaultGuiAvailable, and a CryptoException
  /// from the retry is ignored.
  /// </summary>
  internal ExpectSession(object owner) : base(owner)
  {
    UseDaemonThreads = true;
    TimeoutInMilliseconds = 1000;
    MasterThread = null;
    ChainBuffer = new DataBuffer();
    SynchronizeEvents = false;
    useMasterThread = true;
    base.IsLocked = false;
    settings.g = true;
    recordFile = "";
    Failure = null;
    RecordBuffer = null;
    settings.t = "";
    settings.x = "";
    logLevel = 1;
    try
    {
      this.ApplyOptions(System.Threading.SynchronizationContext.Current != null);
      return;
    }
    catch (System.Exception)
    {
    }

    try
    {
      this.ApplyOptions(ExpectSession.defaultGuiAvailable);
      return;
    }
    catch (CryptoException)
    {
    }
  }

  /// <summary>
  /// Sets useMasterThread, which is exposed as the UseMasterThread property.
  /// </summary>
  protected internal void SetPlatformSecurityApi(bool enabled) {
    useMasterThread = enabled;
  }

  /// <summary>
  /// Returns useMasterThread.
  /// </summary>
  protected internal bool IsMono() {
    return useMasterThread;
  }

  protected internal void SetFlag(bool enabled) {
    SynchronizeEvents = enabled;
  }

  protected internal bool GetSynchronizeEvents() {
    return SynchronizeEvents;
  }

  public virtual int GetLogLevel() {
    return logLevel;
  }

  public virtual void SetLogLevel(int level) {
    logLevel = level;
  }

  /// <summary>
  /// Does nothing while useMasterThread is false. ResetState calls it only when SynchronizeEvents
  /// is set.
  /// </summary>
  internal void ApplyMasterThread() {
    if (useMasterThread)
    {
      System.Threading.Thread current = NetworkHelpers.GetCurrentThread();
      this.SetMasterThread(current);
    }
  }

  /// <summary>
  /// Pushes the previous thread, which may be null, only when the thread actually changes, so
  /// repeating the same thread does not grow the stack. Each real change needs one
  /// RestoreMasterThread to undo it.
  /// </summary>
  internal void SetMasterThread(System.Threading.Thread thread) {
    if (!(MasterThread == thread))
    {
      ChainBuffer.AddItem(MasterThread);
      MasterThread = thread;
    }
  }

  /// <summary>
  /// Pops the most recently pushed thread. With an empty stack it sets MasterThread to null.
  /// </summary>
  internal virtual void RestoreMasterThread() {
    if (ChainBuffer.ItemCount() > 0)
    {
      MasterThread = (System.Threading.Thread)ChainBuffer.ValueAt(ChainBuffer.ItemCount()-1);
      ChainBuffer.DeleteAt(ChainBuffer.ItemCount()-1);
    }
    else
    {
      MasterThread = null;
    }
  }

  /// <summary>
  /// Returns the string stored by SetCulture, which is exposed as the ThreadCulture property.
  /// </summary>
  public string UsesManagedSecurity() {
    object culture = settings.t;
    return (string)culture;
  }

  public void SetCulture(string culture) {
    ExpectSession target = this;
    object value = culture;
    target.settings.t = (string)value;
  }

  /// <summary>
  /// Returns the string stored by SetConfigString, which is exposed as the ThreadUICulture
  /// property.
  /// </summary>
  public string HasFlags() {
    object culture = settings.x;
    return (string)culture;
  }

  public void SetConfigString(string culture) {
    ExpectSession target = this;
    object value = culture;
    target.settings.x = (string)value;
  }

  /// <summary>
  /// One dispatcher for every named property. A property with no value returns the current value as
  /// text, with booleans as "True" or "False"; a property with a value sets it and returns "".
  /// Unknown names go to the base class.
  /// </summary>
  protected internal override string ReadProperty(ConfigProperty property) {
    if (property.NameEquals("AbsoluteTimeout"))
    {
      if (property.HasNoValue())
      {
        var value = GetAbsoluteTimeout();
        return "" + value;
      }

      SetAbsoluteTimeout(property.ValueAsBool());
    }
    else
    {
      if (property.NameEquals("UseMasterThread"))
      {
        if (property.HasNoValue())
        {
          var value = this.IsMono();
          return "" + value;
        }

        this.SetPlatformSecurityApi(property.ValueAsBool());
      }
      else
      {
        if (property.NameEquals("SynchronizeEvents"))
        {
          if (property.HasNoValue())
          {
            var value = GetSynchronizeEvents();
            return "" + value;
          }

          this.SetFlag(property.ValueAsBool());
        }
        else
        {
          if (property.NameEquals("TimeoutInMilliseconds"))
          {
            if (property.HasNoValue())
            {
              // Reads "True" only when the multiplier is 1.
              return "" + (TimeoutInMilliseconds == 1);
            }

            // True gives a multiplier of 1, so TimeoutMs is read as milliseconds; false restores
            // 1000.
            TimeoutInMilliseconds = property.ValueAsBool()?1:1000;
          }
          else
          {
            if (property.NameEquals("GuiAvailable"))
            {
              if (property.HasNoValue())
              {
                // Reports CanRetry, which is base.IsLocked as ApplyOptions last set it.
                var value = CanRetry();
                return "" + value;
              }

              this.ApplyOptions(property.ValueAsBool());
            }
            else
            {
              if (property.NameEquals("RecordToFile"))
              {
                if (property.HasNoValue())
                {
                  var value = this.GetRecordToFile();
                  return value;
                }

                // Only stores the path; OpenRecordFile opens the file later.
                this.GetProperty2(property.ValueText());
              }
              else
              {
                if (property.NameEquals("RecordToString"))
                {
                  if (property.HasNoValue())
                  {
                    // Decodes the recorded bytes as Latin-1, and gives "" while recording to a
                    // string is off.
                    return RecordBuffer == null?"":ByteUtil.DecodeLatin1(RecordBuffer.ToArray());
                  }

                  // Only "on", in any letter case, starts a new empty buffer. Any other value
                  // turns recording off and drops what was recorded, and setting "on" again also
                  // discards the old buffer.
                  if (ByteUtil.SameIgnoringCase(property.Value(), "on"))
                  {
                    RecordBuffer = new ByteBuffer2();
                  }
                  else
                  {
                    RecordBuffer = null;
                  }
                }
                else
                {
                  if (property.NameEquals("UseCustomAWTEventQueue"))
                  {
                    if (property.HasNoValue())
                    {
                      var value = this.GetCustomEventQueue();
                      return "" + value;
                    }

                    SetCustomEventQueue(property.ValueAsBool());
                  }
                  else
                  {
                    if (property.NameEquals("ThreadCulture"))
                    {
                      if (property.HasNoValue())
                      {
                        var value = this.UsesManagedSecurity();
                        return value;
                      }

                      SetCulture(property.ValueText());
                    }
                    else
                    {
                      if (property.NameEquals("ThreadUICulture"))
                      {
                        if (property.HasNoValue())
                        {
                          var value = this.HasFlags();
                          return value;
                        }

                        SetConfigString(property.ValueText());
                      }
                      else
                      {
                        if (property.NameEquals("UseDaemonThreads"))
                        {
                          if (property.HasNoValue())
                          {
                            return "" + UseDaemonThreads;
                          }

                          UseDaemonThreads = property.ValueAsBool();
                        }
                        else
                        {
                          if (property.NameEquals("LogLevel"))
                          {
                            if (property.HasNoValue())
                            {
                              return "" + GetLogLevel();
                            }

                            SetLogLevel(property.ValueAsInt());
                          }
                          else
                          {
                            return base.ReadProperty(property);
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    // Every successful set falls through to here.
    return "";
  }

  public virtual void SetAbsoluteTimeout(bool enabled) {
    AbsoluteTimeout = enabled;
  }

  public virtual bool GetAbsoluteTimeout() {
    return AbsoluteTimeout;
  }

  public void GetProperty2(string path) {
    recordFile = path;
  }

  public string GetRecordToFile() {
    object path = recordFile;
    return (string)path;
  }

  /// <summary>
  /// Under SyncRoot it stores the value and then pulses every waiter on SyncRoot. The cap keeps
  /// TimeoutMs times the default multiplier of 1000 inside int range: 2147483 × 1000 = 2147483000,
  /// just below 2147483647.
  /// </summary>
  public virtual void SetTimeoutMs(int timeout) {
    object syncLock;
    System.Threading.Monitor.Enter(syncLock = SyncRoot);
    try
    {
      if (timeout > 2147483)
      {
        timeout = 2147483;
      }

      TimeoutMs = timeout;
      NetworkHelpers.PulseAllWaiters(SyncRoot);
    }
    finally
    {
      System.Threading.Monitor.Exit(syncLock);
    }
  }

  /// <summary>
  /// Returns TimeoutMs as last set.
  /// </summary>
  public virtual int GetMultibyteFlag() {
    return TimeoutMs;
  }

  /// <summary>
  /// Also restarts the interval timestamp, or clears it when the interval is 0.
  /// </summary>
  public void SetInterval(int interval) {
    Interval = interval;
    this.UpdateIntervalTicks();
  }

  public int GetInterval() {
    return Interval;
  }

  public bool GetCustomEventQueue() {
    object enabled = settings.g;
    return (bool)((System.ValueType)enabled);
  }

  public void SetCustomEventQueue(bool enabled) {
    ExpectSession target = this;
    System.ValueType value = enabled;
    target.settings.g = (bool)value;
  }

  /// <summary>
  /// Under SyncRoot it sets the current thread as master when SynchronizeEvents is set, restarts
  /// both timestamps and clears LastError.
  /// </summary>
  internal virtual void ResetState() {
    object syncLock;
    System.Threading.Monitor.Enter(syncLock = SyncRoot);
    try
    {
      if (SynchronizeEvents)
      {
        ApplyMasterThread();
      }

      this.UpdateTimeoutTicks();
      LastError = null;
    }
    finally
    {
      System.Threading.Monitor.Exit(syncLock);
    }
  }

  /// <summary>
  /// Sets LastTimeoutTicks to 0 when TimeoutMs is 0, which turns off the deadline in WaitRemaining.
  /// </summary>
  internal virtual void UpdateTimeoutTicks() {
    this.UpdateIntervalTicks();
    LastTimeoutTicks = TimeoutMs == 0?0L:ArrayUtil.TickMilliseconds();
  }

  internal virtual void UpdateIntervalTicks() {
    LastIntervalTicks = Interval == 0?0L:ArrayUtil.TickMilliseconds();
  }

  public virtual void Interrupt() {
    InterruptInternal();
  }

  /// <summary>
  /// Stores CryptoException 301 via SetError under SyncRoot, then pulses every thread waiting on
  /// SyncRoot.
  /// </summary>
  internal virtual void InterruptInternal() {
    object syncLock;
    System.Threading.Monitor.Enter(syncLock = SyncRoot);
    try
    {
      SetError(new CryptoException(301, "Interrupted."));
      NetworkHelpers.PulseAllWaiters(SyncRoot);
    }
    finally
    {
      System.Threading.Monitor.Exit(syncLock);
    }
  }

  private object GetHttpContext() {
    System.Version version = System.Environment.Version;
    var typeName = "System.Web.HttpContext, System.Web, Version="+version.Major+"."+version.Minor+".0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
    System.Type contextType = System.Type.GetType(typeName);
    if (contextType != null)
    {
      System.Reflection.PropertyInfo currentProperty = contextType.GetProperty("Current");
      if (currentProperty != null)
      {
        return currentProperty.GetValue(null, null);
      }
    }

    return null;
  }

  /// <summary>
  /// Any exception from the lookup is turned into null.
  /// </summary>
  private object TryGetHttpContext() {
    try
    {
      return this.GetHttpContext();
    }
    catch {}

    return null;
  }

  /// <summary>
  /// Interrupts pending waits when disposing, unless already disposed.
  /// </summary>
  public override void DisposeCore(bool disposing) {
    if ((disposing) && (!IsDisposed))
    {
      InterruptInternal();
    }

    return;
  }

  /// <summary>
  /// Under SyncRoot, IsLocked ends up true only when guiAvailable is true and there is no current
  /// HttpContext.
  /// </summary>
  public override void ApplyOptions(bool guiAvailable) {
    object syncLock;
    System.Threading.Monitor.Enter(syncLock = SyncRoot);
    try
    {
      base.IsLocked = guiAvailable;
      if (guiAvailable)
      {
        base.IsLocked = this.TryGetHttpContext() == null;
      }
    }
    finally
    {
      System.Threading.Monitor.Exit(syncLock);
    }
  }

  public override bool CanRetry() {
    return base.IsLocked;
  }

  /// <summary>
  /// Always restarts the interval. When a deadline is active and AbsoluteTimeout is off, it also
  /// restarts the deadline, so activity pushes the timeout back; with AbsoluteTimeout on, the first
  /// deadline stands.
  /// </summary>
  public virtual void OnTick(int tick) {
    this.UpdateIntervalTicks();
    if (!AbsoluteTimeout && LastTimeoutTicks != 0L)
    {
      UpdateTimeoutTicks();
    }
  }

  public virtual void WaitShort() {
    WaitForMilliseconds(50);
  }

  internal void WaitRemaining() {
    // Remaining time is start + TimeoutMs × multiplier − now. For example, start 10000, TimeoutMs
    // 5, multiplier 1000 and now 14000 give 1000 ms. Once past the deadline the result is
    // negative, and the wait throws 201; with no deadline it waits 100 ms.
    int remaining = (LastTimeoutTicks == 0L)?100:(int)(LastTimeoutTicks+TimeoutMs*TimeoutInMilliseconds-ArrayUtil.TickMilliseconds());
    WaitForMilliseconds(remaining);
  }

  /// <summary>
  /// Under SyncRoot it checks for a pending error before and after waiting. It pumps Windows Forms
  /// messages when IsLocked is set and a message loop is running, and it waits at most 20 ms per
  /// call, so callers must loop to wait longer. Zero skips the wait, and a negative value throws
  /// Timeout 201.
  /// </summary>
  internal virtual void WaitForMilliseconds(int milliseconds) {
    object syncLock;
    System.Threading.Monitor.Enter(syncLock = SyncRoot);
    try
    {
      if (milliseconds < 0)
      {
        throw new CryptoException(201, "Timeout.");
      }

      RethrowPendingError();
      if (base.IsLocked)
      {
        if (System.Windows.Forms.Application.MessageLoop)
        {
          System.Windows.Forms.Application.DoEvents();
        }
      }

      if (milliseconds > 0)
      {
        NetworkHelpers.WaitOn(SyncRoot, milliseconds > 20?20:milliseconds);
      }

      RethrowPendingError();
    }
    finally
    {
      System.Threading.Monitor.Exit(syncLock);
    }
  }

  /// <summary>
  /// Closes any earlier file first. A non-empty path is opened with ReadWrite sharing, and an
  /// IOException becomes CryptoException 303. An existing string buffer is emptied.
  /// </summary>
  internal void OpenRecordFile() {
    this.CloseRecordFile();
    if (recordFile.Length > 0)
    {
      try
      {
        Failure = new ErrorRecord(recordFile, true, System.IO.FileShare.ReadWrite);
      }
      catch (System.IO.IOException)
      {
        throw new CryptoException(303, "Error opening file specified by RecordToFile.");
      }
    }

    if (RecordBuffer != null)
    {
      RecordBuffer.Reset();
    }
  }

  /// <summary>
  /// Failure is set to null even when Close throws, and an IOException from Close is ignored.
  /// </summary>
  internal void CloseRecordFile() {
    if (Failure != null)
    {
      try
      {
        try
        {
          Failure.Close();
        }
        catch (System.IO.IOException)
        {
        }
      }
      finally
      {
        Failure = null;
      }
    }
  }

  /// <summary>
  /// Writes to both the file and the buffer when both are active; a file IOException becomes
  /// CryptoException 304.
  /// </summary>
  internal void WriteRecordBytes(byte[] data) {
    if (Failure != null)
    {
      try
      {
        Failure.Write6(data);
      }
      catch (System.IO.IOException)
      {
        throw new CryptoException(304, "Error writing recorded data to file.");
      }
    }

    if (RecordBuffer != null)
    {
      RecordBuffer.Append(data);
    }
  }

  internal void RecordExpect(int mode, byte[] data, int offset, int length) {
    RecordCommand(mode, data, offset, length, "");
  }

  /// <summary>
  /// Records nothing unless a sink exists and there are bytes or a suffix. Mode 0 writes an "expect
  /// -exact" line and mode 1 a "send -nonewline" line; any other mode writes nothing. The suffix is
  /// encoded as UTF-8.
  /// </summary>
  internal void RecordCommand(int mode, byte[] data, int offset, int length, string suffix) {
    if ((Failure != null || RecordBuffer != null) && (length > 0 || (suffix.Length > 0)))
    {
      switch (mode)
      {
        case 0:
          WriteRecordBytes(ByteUtil.EncodeLatin1("\r\nexpect -exact \""));
          this.RecordEscapedBytes(ByteUtil.CopyRange(data, offset, length));
          this.RecordEscapedBytes(ByteUtil.EncodeUtf8(suffix));
          WriteRecordBytes(ByteUtil.EncodeLatin1("\"\r\n"));
          break;
        case 1:
          WriteRecordBytes(ByteUtil.EncodeLatin1("\r\nsend -nonewline \""));
          this.RecordEscapedBytes(ByteUtil.CopyRange(data, offset, length));
          this.RecordEscapedBytes(ByteUtil.EncodeUtf8(suffix));
          WriteRecordBytes(ByteUtil.EncodeLatin1("\"\r\n"));
          break;
      }
    }
  }

  /// <summary>
  /// CR and LF pass through raw. Any other byte below space or above 'z' becomes a backslash and
  /// three octal digits; for example, 27 gives (27&gt;&gt;6)&amp;7=0, (27&gt;&gt;3)&amp;7=3 and
  /// 27&amp;7=3, so "\033". Backslash, '$', quote and brackets get a backslash before them, as in
  /// "\$".
  /// </summary>
  internal void RecordEscapedBytes(byte[] data) {
    byte[] single = new byte[1];
    for (int index = 0; index < data.Length; index++)
    {
      char current = (char)data[index];
      if (current != '\n' && current != '\r' && ((current < ' ') || (current > 'z')))
      {
        int value = data[index];
        WriteRecordBytes(ByteUtil.EncodeLatin1("\\" + ((value >> 6)&7)+((value >> 3)&7)+(value&7)));
        continue;
      }

      switch (current)
      {
        case '\\':
        case '$':
        case '"':
        case '{':
        case '}':
        case '[':
        case ']':
          WriteRecordBytes(ByteUtil.EncodeLatin1("\\"));
          break;
      }

      single[0] = data[index];
      WriteRecordBytes(single);
    }
  }

  }

  /// <summary>
  /// Shared string and byte constants for line endings and separators.
  /// </summary>
  internal class LineConstants 
  {
  public static byte[]  EmptyBytes = new byte[0];

  public static char[]  EmptyChars = new char[0];

  public static string  CarriageReturn = "" + '\r';

  public static string  LineFeed = "" + '\n';

  public static string  Colon = "" + ':';

  public static string  CrLf = CarriageReturn+LineFeed;

  public static byte[]  CrByte = new byte[] {13};

  public static byte[]  LfByte = new byte[] {10};

  public static byte[]  SpaceByte = new byte[] {32};

  public static byte[]  TabByte = new byte[] {9};

  public static byte[]  CrLfBytes = new byte[] {13, 10};

  public static byte[]  DoubleCrLfBytes = new byte[] {13, 10, 13, 10};

  /// <summary>
  /// Takes the platform's line ending at type initialization.
  /// </summary>
  public static string  NewLine = GetNewLine();

  /// <summary>
  /// The platform line ending encoded as Latin-1 bytes.
  /// </summary>
  public static byte[]  NewLineBytes = ByteUtil.EncodeLatin1(NewLine);

  public static string GetNewLine() {
    object newLine = System.Environment.NewLine;
    return (string)newLine;
  }

  /// <summary>
  /// "DN" followed by the runtime's major version, such as "DN4".
  /// </summary>
  public static string  DotNetVersion = GetDotNetName();

  public static string GetDotNetName() {
    string name = "DN"+System.Environment.Version.Major;
    return name;
  }

  public static int GetOsMajorVersion() {
    return System.Environment.OSVersion.Version.Major;
  }

  /// <summary>
  /// Calls GetConfig once and ignores any exception it throws.
  /// </summary>
  static LineConstants() {
    try
    {
      System.Configuration.ConfigurationSettings.GetConfig("");
    }
    catch (System.Exception)
    {
    }
  }
}
}
