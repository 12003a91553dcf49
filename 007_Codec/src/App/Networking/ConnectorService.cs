/*
 * Provides three helpers for the networking layer. CharsetCoder holds the charset names used to
 * decode received bytes and encode outgoing text; its mode comes from the system default code
 * page, and its label joins the two names with a slash. NetworkHelpers wraps DNS lookups, monitor
 * calls, dictionary access and socket endpoint queries, turning missing data into empty strings or
 * zero ports and lookup failures into CryptoException. RegexReplacer walks a precomputed
 * MatchCollection over its input to rebuild the string with each match replaced. SetMode or
 * ParseLabel must run before Decode and Encode pick up new names.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace App.Networking
{
  internal sealed class CharsetCoder : StringUtil
  {
    /// <summary>
    /// Filled once by the static constructor with the same two entries that mode 0 puts in
    /// charsets.
    /// </summary>
    private static StringList defaultCharsets;
    /// <summary>
    /// Charset that Encode uses; null or empty sends Encode to StringUtil.EncodeLatin1 instead.
    /// </summary>
    private string secondaryName;
    /// <summary>
    /// Candidate charset names for the current mode, replaced on every SetMode call.
    /// </summary>
    private StringList charsets = new StringList();

    static CharsetCoder()
    {
      CharsetCoder.defaultCharsets = new StringList();
      CharsetCoder.defaultCharsets.AddItem("");
      CharsetCoder.defaultCharsets.AddItem("US-ASCII");
    }

    /// <summary>
    /// With detectMode false, neither the mode nor the names are set here. Code page 932 as the
    /// system default selects mode 1, and any other code page selects mode 0.
    /// </summary>
    public CharsetCoder(bool detectMode)
    {
      if (!detectMode)
        return;
      if (StringUtil.SystemDefaultEncoding().CodePage == 932)
        this.SetMode(1);
      else
        this.SetMode(0);
    }

    public CharsetCoder()
      : this(true)
    {
    }

    internal void SetMode(int mode)
    {
      // Out-of-range values fall back to 0, so SetMode(5) and SetMode(-1) both give mode 0.
      this.mode = mode < 0 || mode >= 2 ? 0 : mode;
      // A fresh list keeps entries from an earlier mode out of the new one.
      this.charsets = new StringList();
      switch (this.mode)
      {
        case 0:
          this.secondaryName = this.primaryName = null;
          this.charsets.AddItem("");
          this.charsets.AddItem("US-ASCII");
          break;
        case 1:
          // In mode 1, outgoing text is encoded as ISO-2022-JP, while the empty primary name keeps
          // decoding on the Latin-1 path.
          this.secondaryName = "ISO-2022-JP";
          this.primaryName = "";
          this.charsets.AddItem("");
          this.charsets.AddItem("US-ASCII");
          this.charsets.AddItem("ISO-2022-JP");
          break;
      }
    }

    internal int GetMode()
    {
      return this.mode;
    }

    internal string BuildLabel()
    {
      string primary = this.primaryName == null ? "" : this.primaryName;
      // The slash appears only when both names are non-empty and differ. For example, primary
      // "UTF-8" with secondary "ISO-2022-JP" gives "UTF-8/ISO-2022-JP", mode 1 (primary "") gives
      // "ISO-2022-JP", and equal names give just one copy.
      string result = this.secondaryName == null || this.secondaryName.Length <= 0 || primary.Equals(this.secondaryName) ? primary : (primary.Length > 0 ? primary + "/" : primary) + this.secondaryName;
      return result;
    }

    internal void ParseLabel(string label)
    {
      if (label == null)
        label = "";
      // Splits at the first slash only, so "a/b/c" gives primary "a" and secondary "b/c". A label
      // without a slash sets both names to the whole label.
      int index = label.IndexOf("/");
      this.primaryName = index == -1 ? label : StringUtil.Slice(label, 0, index);
      this.secondaryName = index == -1 ? label : StringUtil.SubstringFrom(label, index + 1);
    }

    internal string GetPrimaryName()
    {
      string name = this.primaryName == null ? "" : this.primaryName;
      return name;
    }

    internal string GetSecondaryName()
    {
      string name = this.secondaryName == null ? "" : this.secondaryName;
      return name;
    }

    internal string Decode(byte[] data)
    {
      // An empty primary name decodes with StringUtil.DecodeLatin1 instead of a named charset.
      string result = this.primaryName == null || this.primaryName.Length <= 0 ? StringUtil.DecodeLatin1(data) : StringUtil.DecodeCharset(data, this.primaryName);
      return result;
    }

    internal byte[] Encode(string text)
    {
      byte[] result = this.secondaryName == null || this.secondaryName.Length <= 0 ? StringUtil.EncodeLatin1(text) : StringUtil.EncodeCharset(text, this.secondaryName);
      return result;
    }
  }

  internal sealed class NetworkHelpers
  {
    public static void CopyBytes(byte[] a, int d, byte[] e, int f, int g)
    {
      Array.Copy(a, d, e, f, g);
    }

    public static Thread GetCurrentThread()
    {
      return Thread.CurrentThread;
    }

    public static void PulseAllWaiters(object a)
    {
      Monitor.PulseAll(a);
    }

    /// <summary>
    /// The caller must hold the monitor of a, or Monitor.Wait throws. d is the timeout in
    /// milliseconds, and whether the wait was pulsed is not returned.
    /// </summary>
    public static void WaitOn(object a, int d)
    {
      Monitor.Wait(a, d);
    }

    public static string GetHostName()
    {
      return Dns.GetHostName();
    }

    public static bool IsIPv6(IPAddress a)
    {
      return a.AddressFamily == AddressFamily.InterNetworkV6;
    }

    /// <summary>
    /// d set to true asks for an IPv6 address, and false asks for an IPv4 one.
    /// </summary>
    public static IPAddress ResolveAddress(string a, bool d)
    {
      IPAddress[] addresses;
      try
      {
        addresses = Dns.GetHostAddresses(a);
      }
      catch (Exception ex)
      {
        // Any lookup failure is rethrown as CryptoException, so callers handle a single exception
        // type.
        throw new CryptoException(ex);
      }
      // Returns the first address of the requested family in the order DNS returned them. If none
      // matches, it throws below.
      for (int index = 0; index < addresses.Length; ++index)
      {
        if (d && NetworkHelpers.IsIPv6(addresses[index]))
          return addresses[index];
        if (!d && !NetworkHelpers.IsIPv6(addresses[index]))
          return addresses[index];
      }
      int num = d ? 6 : 4;
      throw new CryptoException(0, "Could not detect an IPv" + num + " address for hostname \"" + a + "\".");
    }

    public static string ResolveAddressText(string a, bool d)
    {
      return NetworkHelpers.ResolveAddress(a, d).ToString();
    }

    public static string[] ResolveAddresses(string a)
    {
      // A failed or empty lookup yields a one-element array holding "", never an empty array.
      string[] strArray = new string[1]{ "" };
      try
      {
        IPAddress[] addressList = Dns.GetHostAddresses(a);
        if (addressList.Length > 0)
          strArray = new string[addressList.Length];
        for (int index = 0; index < addressList.Length; ++index)
          strArray[index] = addressList[index].ToString();
      }
      catch (Exception)
      {
        strArray = new string[1]{ "" };
      }
      return strArray;
    }

    public static string GetHostAddressText(bool a)
    {
      return NetworkHelpers.ResolveAddressText(NetworkHelpers.GetHostName(), a);
    }

    public static string GetLocalAddress()
    {
      return NetworkHelpers.GetHostAddressText(false);
    }

    public static object GetDictionaryValue(IDictionary a, object d)
    {
      return a[d];
    }

    public static void SetDictionaryValue(IDictionary a, object d, object e)
    {
      a[d] = e;
    }

    public static IEnumerator GetDictionaryKeyEnumerator(IDictionary a)
    {
      // Enumerates the keys of a Hashtable clone, so later changes to the original cannot break
      // the enumeration with InvalidOperationException. Other dictionaries are enumerated
      // directly.
      if (a is Hashtable)
        a = (IDictionary) ((Hashtable) a).Clone();
      return NetworkHelpers.GetCollectionEnumerator(a.Keys);
    }

    public static IEnumerator GetCollectionEnumerator(ICollection a)
    {
      return a.GetEnumerator();
    }

    public static int GetDictionaryCount(IDictionary a)
    {
      return a.Count;
    }

    /// <summary>
    /// An unbound or null socket reports port 0. The cast assumes an IP endpoint.
    /// </summary>
    public static int GetLocalPort(Socket a)
    {
      if (a == null)
        return 0;
      if (a.LocalEndPoint == null)
        return 0;
      return ((IPEndPoint) a.LocalEndPoint).Port;
    }

    public static string GetLocalIpAddress(Socket a)
    {
      string result;
      if (a == null)
      {
        result = "";
      }
      else
      {
        string str;
        if (a.LocalEndPoint != null)
          str = ((IPEndPoint) a.LocalEndPoint).Address.ToString();
        else
          str = "";
        result = str;
      }
      return result;
    }

    public static string GetRemoteIpAddress(Socket a)
    {
      string str;
      if (a == null || a.RemoteEndPoint == null)
        str = "";
      else
        str = ((IPEndPoint) a.RemoteEndPoint).Address.ToString();
      return str;
    }

    public static int GetRemotePort(Socket a)
    {
      if (a == null || a.RemoteEndPoint == null)
        return 0;
      return ((IPEndPoint) a.RemoteEndPoint).Port;
    }
  }

  /// <summary>
  /// Steps through the matches of a MatchCollection over one input string and rebuilds the text
  /// around them.
  /// </summary>
  internal sealed class RegexReplacer
  {
    private int matchIndex;
    private Match currentMatch;
    /// <summary>
    /// Holds the input, the matches and the bounds of the current and previous match that the
    /// text-slicing methods read.
    /// </summary>
    private MatchState state;

    public RegexReplacer(string a, MatchCollection d)
    {
      this.state = new MatchState();
      this.state.Matches = null;
      this.matchIndex = 0;
      this.currentMatch = null;
      this.state.MatchStart = 0;
      this.state.MatchEnd = 0;
      this.state.PreviousEnd = 0;
      this.state.AtEnd = false;
      this.state.Input = "";
      this.state.Input = a;
      this.state.Matches = d;
      this.Reset();
    }

    public bool IsAtEnd()
    {
      return this.state.AtEnd;
    }

    public bool MoveNext()
    {
      bool flag = false;
      if (this.state.Matches != null)
      {
        // After the last match this returns false and clears currentMatch, but MatchEnd keeps the
        // end of that match so GetRemainingText still returns the correct tail.
        flag = this.matchIndex < this.state.Matches.Count;
        if (flag)
        {
          this.currentMatch = this.state.Matches[this.matchIndex++];
          // The gap before the next match starts where the previous match ended.
          this.state.PreviousEnd = this.state.MatchEnd;
          this.state.MatchStart = this.currentMatch.Index;
          this.state.MatchEnd = this.state.MatchStart + this.currentMatch.Length;
        }
        else
        {
          this.currentMatch = null;
        }
      }
      return flag;
    }

    public bool IsGroupEmpty(int a)
    {
      string value = this.GetGroupValue(a);
      return value == null || value.Length == 0;
    }

    /// <summary>
    /// Needs a current match; before the first MoveNext or after the last one, currentMatch is
    /// null.
    /// </summary>
    public string GetGroupValue(int a)
    {
      return this.currentMatch.Groups[a].Value;
    }

    public void Reset()
    {
      this.matchIndex = 0;
      this.currentMatch = null;
      this.state.MatchStart = 0;
      this.state.MatchEnd = 0;
      this.state.PreviousEnd = 0;
      // AtEnd ends up true exactly when the collection has at least one match, and the replacer is
      // then positioned on that match.
      this.state.AtEnd = this.MoveNext();
    }

    public string GetTextBeforeMatch()
    {
      return StringUtil.Slice(this.state.Input, this.state.PreviousEnd, this.state.MatchStart);
    }

    public void AppendReplacement(TextBuilder a, string d)
    {
      // Match.Result expands substitutions such as $0 or $1 in d against the current match.
      a.Add(this.currentMatch.Result(d));
    }

    public string GetRemainingText()
    {
      return StringUtil.SubstringFrom(this.state.Input, this.state.MatchEnd);
    }

    /// <summary>
    /// For example, with input "a1b22c", matches "1" and "22", and d "&lt;$0&gt;", this appends
    /// "a", "&lt;1&gt;", "b", "&lt;22&gt;", then the tail "c", giving "a&lt;1&gt;b&lt;22&gt;c".
    /// </summary>
    public void ReplaceAll(TextBuilder a, string d)
    {
      this.Reset();
      if (this.state.AtEnd)
      {
        do
        {
          a.Add(this.GetTextBeforeMatch());
          this.AppendReplacement(a, d);
        }
        while (this.MoveNext());
      }
      // With no matches, MatchEnd is 0, so the whole input is appended unchanged.
      a.Add(this.GetRemainingText());
      // Leaves the replacer on the first match again, so it can be reused for another call.
      this.Reset();
    }

    public string Replace(string a)
    {
      TextBuilder builder = new TextBuilder();
      this.ReplaceAll(builder, a);
      string result = builder.Text();
      return result;
    }
  }
}
