/*
 * Sends and receives syslog-style UDP messages on port 514 through a UDP event bridge base class.
 * LogMessage packs facility and severity into one priority byte, adds a timestamp and a host
 * identifier, joins the parts into a packet and sends it while holding a lock on Payload.
 * OnDataReceived parses incoming bytes with a shared static pattern and splits the priority back
 * into facility and severity. It then calls RaisePacketIn, which looks up their names in static
 * tables and forwards everything to the owner's ISyslogEvents sink if there is one. ReadString
 * lets callers read or set two boolean options.
 */
namespace Hashing
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Security.Cryptography;
  using nsoftware.core;

  internal sealed class SyslogListener : UdpPortEventBridge
  {
    /// <summary>
    /// Shared by all instances and compiled once in the static constructor. Group 1 holds the
    /// priority, group 2 the timestamp, groups 4 and 5 decide conformance, group 6 the host and
    /// group 7 the message.
    /// </summary>
    private static PatternMatcher pattern;
    /// <summary>
    /// Indexed by facility number. It holds 24 names, so indexes 0 to 23 are valid.
    /// </summary>
    private static string[] facilityNames;
    /// <summary>
    /// Indexed by severity number. It holds 8 names, so indexes 0 to 7 are valid.
    /// </summary>
    private static string[] severityNames;
    /// <summary>
    /// Its UseHostName flag starts true. LogMessage reads it to choose between the machine name and
    /// the local host address.
    /// </summary>
    private AsnStructure.Config settings;
    
    /// <summary>
    /// If the owner e implements ISyslogEvents, it receives parsed packets. Otherwise RaisePacketIn
    /// returns without doing anything.
    /// </summary>
    public SyslogListener(object e, object p)
      : base(e, p)
    {
      settings = new AsnStructure.Config();
      settings.UseHostName = true;
      isEnabled = false;
      syslogEvents = null;
      bool isSyslogEvents = (e is ISyslogEvents);
      if (isSyslogEvents)
      {
        syslogEvents = (ISyslogEvents)e;
      }
      // An AppException from any setup or connect call is caught and dropped, so the object is
      // still constructed.
      try
      {
          this.SetLevel(0);
          this.SetLocalPort(514);
          this.SetRemotePort(514);
          this.Connect(ErrorMessages.DecodeString(null, 92632117, 8));
      }
      catch (AppException ix)
      {
      }
    }
    
    /// <summary>
    /// Handles two option names. If GetFlag is true, it returns the option's current value as text.
    /// Otherwise it stores the value from TryValidate and returns a fixed string. Any other name
    /// goes to the base class.
    /// </summary>
    protected internal override string ReadString(DataReader e)
    {
      if (e.IsMatch(AlgorithmInitializer.DecodeString(1728598039, typeof(CounterTableLayout), null, 2)))
      {
        if (e.GetFlag())
        {
          return BlobDecoder.ConvertToText<object>(settings.UseHostName, 113, 94) as string;
        }
        settings.UseHostName = e.TryValidate();
        return CbcCipher.DecodeString(1, '©', 1103844205);
      }
      if (e.IsMatch(ErrorMessages.DecodeString(null, 92632074, 5)))
      {
        if (e.GetFlag())
        {
          return BlobDecoder.ConvertToText<object>(isEnabled, 413, 434) as string;
        }
        isEnabled = e.TryValidate();
        return CbcCipher.DecodeString(1, '©', 1103844205);
      }
      return base.ReadString(e);
    }
    
    public void LogMessage(int e, int p, string message)
    {
      // Facility goes in the top 5 bits and severity in the low 3 bits. For example, e=4 and p=2
      // give 32|2 = 34. Out-of-range input wraps: e=33 gives 264&248 = 8, which is facility 1.
      byte priority = ((byte)((((e << 3) & 248) | (p & 7))));
      DateFormatter formatter = new DateFormatter();
      string format;
      if (formatter.GetOffset() >= 10)
      {
        format = AlgorithmInitializer.DecodeString(1728598052, typeof(TypeLabel), null, 7);
      }
      else
      {
        format = ArgumentHelper.DecodeString(null, 0, 1027070785);
      }
      string timestamp;
      // isEnabled decides whether the format is applied with FormatAs or with FormatValue.
      if (isEnabled)
      {
        timestamp = formatter.FormatAs(format);
      }
      else
      {
        timestamp = formatter.FormatValue(format);
      }
      string hostName;
      // If the host lookup throws, a fixed fallback string is used, so the message is still sent.
      try
      {
        if (settings.UseHostName)
        {
          hostName = SystemHelpers.GetMachineName() as string;
        }
        else
        {
          hostName = SystemHelpers.GetLocalHostAddress() as string;
        }
      }
      catch (Exception)
      {
        hostName = CbcCipher.DecodeString(0, '¸', 1103844204);
      }
      // The even slots hold fixed separator text; the odd slots hold priority, timestamp, host and
      // message, in that order.
      object[] parts = new object[8];
      parts[0] = ArgumentHelper.DecodeString(null, 4, 1027069521);
      parts[1] = priority;
      parts[2] = AlgorithmInitializer.DecodeString(1728601277, typeof(ReaderSettings), null, 6);
      parts[3] = timestamp;
      parts[4] = StringTable.DecodeString(4, null, 730696030);
      parts[5] = hostName;
      parts[6] = StringTable.DecodeString(1, null, 730696027);
      parts[7] = message;
      string packet = RecordDecoder.ConcatToString(parts, 'ķ', 295) as string;
      // Activation and send happen together under one lock, so concurrent callers cannot both
      // activate or interleave their sends.
      lock (Payload)
      {
        if (!this.IsConnected())
        {
          this.SetActive(true);
        }
        this.SendBytes(Transcoder.LoadEncrypted(packet, Inner.GetSendEncoding()));
      }
    }
    
    public override void OnDataReceived(byte[] e, string p, int @as)
    {
      MatchCursor match = pattern.Compile(Transcoder.DecodeWithEncoding(e, Inner.GetReceiveEncoding())) as MatchCursor;
      if (match.HasMatch())
      {
        int priority = NativeHandle.ParseInt<string>(match.GetGroupValue(1), 265, 380);
        // This reverses the packing in LogMessage. For example, priority 34 gives facility 4 and
        // severity 2. Facilities 24 to 31 fall outside the name table, so RaisePacketIn gives them
        // its default name.
        int facility = priority >> 3 & 31;
        int severity = (priority & 7);
        string timestamp = match.GetGroupValue(2);
        // Parsed fields are only reported when group 3 yields a positive key. Otherwise control
        // falls through to the generic report below.
        if (ChunkWriter.ComputeKey<string>(match.GetGroupValue(3), 'Ĵ', 306) > 0)
        {
          bool conforms;
          // conforms is true only when both group 4 and group 5 are empty.
          if (match.IsEmptyGroup(4))
          {
            conforms = match.IsEmptyGroup(5);
          }
          else
          {
            conforms = false;
          }
          string hostName = match.GetGroupValue(6);
          string message = match.GetGroupValue(7);
          RaisePacketIn(facility, severity, timestamp, hostName, message, conforms, e, p, @as);
          return;
        }
      }
      // A packet that does not match, or is rejected, is still reported. It gets facility 0,
      // severity 0, fixed strings and conforms false, along with the raw bytes and source address.
      RaisePacketIn(0, 0, CbcCipher.DecodeString(1, ']', 1103844205), CbcCipher.DecodeString(8, '¤', 1103844196), CbcCipher.DecodeString(7, '&', 1103844203), false, e, p, @as);
    }
    
    public void RaisePacketIn(int e, int p, string timestamp, string hostName, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort)
    {
      if (syslogEvents == null)
      {
        return;
      }
      string facilityName = ExceptionText.DecodeString(typeof(NativeBindings.ResetFn), 9L, 2089789400, 3);
      // Indexes outside the table keep the default name instead of throwing.
      if ((e > -1) && (e < facilityNames.Length))
      {
        facilityName = facilityNames[e];
      }
      string severityName = CbcCipher.DecodeString(5, '¬', 1103845804);
      if ((p > -1) && (p < severityNames.Length))
      {
        severityName = severityNames[p];
      }
      syslogEvents.FirePacketIn(e, facilityName, p, severityName, timestamp, hostName, message, conforms, packet, sourceAddress, sourcePort);
    }
    
    [System.Security.SecuritySafeCritical]
    static SyslogListener()
    {
      // This hook runs before any of the tables or the pattern are built.
      ControlPropertySetters.HookResourceResolve();
      pattern = new PatternMatcher(ArgumentHelper.DecodeString(null, 2, 1027070801), 5);
      string[] arr = new string[24];
      arr[0] = ErrorMessages.DecodeString(null, 92632090, 4);
      arr[1] = ErrorMessages.DecodeText(null, 1655472340, 7);
      arr[2] = ErrorMessages.DecodeString(null, 92632295, 0);
      arr[3] = ErrorMessages.DecodeText(null, 1655472299, 7);
      arr[4] = ErrorMessages.DecodeString(null, 92632308, 1);
      arr[5] = ErrorMessages.DecodeText(null, 1655472315, 6);
      arr[6] = ErrorMessages.DecodeString(null, 92632269, 3);
      arr[7] = ErrorMessages.DecodeText(null, 1655472264, 0);
      arr[8] = ErrorMessages.DecodeString(null, 92632229, 2);
      arr[9] = ErrorMessages.DecodeText(null, 1655472281, 8);
      arr[10] = ErrorMessages.DecodeString(null, 92632242, 2);
      arr[11] = ErrorMessages.DecodeText(null, 1655476068, 4);
      arr[12] = ErrorMessages.DecodeString(null, 92632212, 3);
      arr[13] = ErrorMessages.DecodeText(null, 1655476091, 1);
      arr[14] = ErrorMessages.DecodeString(null, 92633952, 7);
      arr[15] = ErrorMessages.DecodeText(null, 1655472272, 1);
      arr[16] = ErrorMessages.DecodeString(null, 92633967, 4);
      arr[17] = ErrorMessages.DecodeText(null, 1655476085, 3);
      arr[18] = ErrorMessages.DecodeString(null, 92633865, 8);
      arr[19] = ErrorMessages.DecodeText(null, 1655476040, 8);
      arr[20] = ErrorMessages.DecodeString(null, 92633879, 0);
      arr[21] = ErrorMessages.DecodeText(null, 1655476024, 3);
      arr[22] = ErrorMessages.DecodeString(null, 92634057, 3);
      arr[23] = ErrorMessages.DecodeText(null, 1655475987, 7);
      facilityNames = arr;
      arr = new string[8];
      arr[0] = AlgorithmInitializer.DecodeString(1728598067, typeof(ChainedPageHandler), null, 6);
      arr[1] = ExceptionText.DecodeString(typeof(nsoftware.ZenviRio.EditUser), 6L, 2089789281, 5);
      arr[2] = AlgorithmInitializer.DecodeString(1728598172, typeof(SourceMarker), null, 0);
      arr[3] = ExceptionText.DecodeString(typeof(ResourceKey), 11L, 2089789262, 0);
      arr[4] = AlgorithmInitializer.DecodeString(1728598877, typeof(ItemList), null, 5);
      arr[5] = ExceptionText.DecodeString(typeof(CompositePageSerializer), 13L, 2089789275, 3);
      arr[6] = AlgorithmInitializer.DecodeString(1728598907, typeof(ExtendedDialLayout), null, 6);
      arr[7] = ExceptionText.DecodeString(typeof(PageCache), 4L, 2089789187, 0);
      severityNames = arr;
    }
  }
}
