/*
 * Parses and formats dates against a fixed list of patterns and one culture's date format, both
 * set up once in the static constructor. ParseDateValue parses the text and can then offset the
 * result by -1 or +1 through TeaEncryptor.OffsetDateTime. That happens when the result and the
 * value from PageCache.ParseTimestamp fall on opposite sides of daylight saving time, unless a
 * local machine registry value equals 1. FormatDate formats with the shared format info and then
 * applies a regex replacement. Instances wrap one DateTime and route it through these static
 * helpers.
 */
namespace Codec;

using Microsoft.Win32;
using System;
using System.Globalization;

internal sealed class DateTimeFormatter
{
  private DateTime value;

  public static string[] FormatPatterns;

  private static DateTimeFormatInfo formatInfo;

  private static DateTime emptyDate;

  /// <summary>
  /// Always requests the daylight saving adjustment step.
  /// </summary>
  internal static DateTime ParseDate(string e) => DateTimeFormatter.ParseDateValue(e, true);

  internal static DateTime ParseDateValue(string e, bool p)
  {
    DateTime result;
    try
    {
      result = DateParseProcessor.ParseDate<IFormatProvider, string>(e, FormatPatterns, formatInfo, DateTimeStyles.AllowWhiteSpaces, 244, 239);
      // The inner catch swallows any failure while reading the registry or adjusting, so the
      // parsed value is returned unadjusted. Only a parse failure reaches the outer catch.
      if (p)
      {
        try
        {
          RegistryKey key = ReflectionHelper.OpenSubKey<RegistryKey, string>(Registry.LocalMachine, StringHelper.GetString(695702614, 8, '½', 8), 369, 296) as RegistryKey;
          if (key != null)
          {
            // A missing registry value falls back to 0, which leaves the adjustment enabled.
            bool disabled = (int) StreamFlusher.GetValue<object, string, RegistryKey>(key, ChunkWriter.GetString(15L, 85629124, 8, 0), (object) 0, 938, 958) == 1;
            if (!disabled)
            {
              TimeZone zone = QosNative.GetCurrentTimeZone('3', '>') as TimeZone;
              // If the parsed time is in daylight saving time and the reference time is not, the
              // result is offset by -1. In the opposite case it is offset by +1. When both sides
              // match, the result is left unchanged.
              if (ByteStream2.IsDaylightSavingTime<TimeZone>(zone, result, '£', 151) && !ByteStream2.IsDaylightSavingTime<TimeZone>(zone, PageCache.ParseTimestamp('ñ', 'Ð'), 'Ǹ', 460))
              {
                result = TeaEncryptor.OffsetDateTime(ref result, -1d, 'œ', 301);
              }
              else if (!ByteStream2.IsDaylightSavingTime<TimeZone>(zone, result, 'Ȳ', 518) && ByteStream2.IsDaylightSavingTime<TimeZone>(zone, PageCache.ParseTimestamp('ū', 'Ŋ'), 'ˠ', 724))
              {
                result = TeaEncryptor.OffsetDateTime(ref result, 1d, '̉', 887);
              }
            }
            key.Close();
          }
        }
        catch
        {
        }
      }
    }
    catch (Exception)
    {
      // Every parse failure, whatever its exception type, becomes a WrappedException with code
      // 202, the same code FormatDate throws.
      throw new WrappedException(202, ErrorMessages.GetString('V', 12, 2043366420, 0));
    }
    return result;
  }

  internal static string FormatDate(DateTime e, string p)
  {
    string result;
    try
    {
      string text = e.ToString(p, (IFormatProvider) formatInfo);
      // The text is formatted with the shared culture format info, not the current thread culture,
      // then rewritten by a regex replacement.
      result = RegexPattern.Replace(text, StringFactory.GetString(3, 766305056, null), HostResolver.DecodeString(typeof(DataBlock), 1792542043, 2, null));
    }
    catch (Exception)
    {
      throw new WrappedException(202, ArrayHelper.GetString(1387974656, 20, 5));
    }
    return result;
  }

  /// <summary>
  /// The default instance wraps the same PageCache.ParseTimestamp value that ParseDateValue uses as
  /// its daylight saving reference.
  /// </summary>
  public DateTimeFormatter()
    : this(PageCache.ParseTimestamp('Ǆ', 'ǥ'))
  {
  }

  public DateTimeFormatter(DateTime e) => this.value = e;

  public override string ToString()
  {
    // Format with a fixed pattern string.
    return this.Format(ChunkWriter.GetString(9L, 85629159, 6, 9));
  }

  public string Format(string e)
  {
    return DateTimeFormatter.FormatDate(this.GetDate(), e) as string;
  }

  public DateTime GetDate() => this.value;

  public string FormatField(string e)
  {
    // Unlike Format, the value first passes through DateConverter.Convert. Because it is passed by
    // ref, that call can change the stored field.
    return DateTimeFormatter.FormatDate(DateConverter.Convert(ref this.value, 'ƶ', 451), e) as string;
  }

  public int GetPart() => DsaKeyImporter.GetDayOfMonth(ref this.value, 6, ';');

  static DateTimeFormatter()
  {
    ResourceDecoder.RegisterResourceResolver();
    string[] array = new string[28]
    {
      ArgumentErrors.GetString(null, 4, 1955131483, '½'),
      ArrayHelper.GetString(1387974761, 29, 1),
      PacketSerializer.LookupString('¯', 3, 60405872, 26),
      HostResolver.DecodeString(typeof(nsoftware.ZenviRio.Utils.ServiceInfo), 1792542055, 7, null),
      ChunkWriter.GetString(3L, 85629152, 1, 6),
      ArgumentErrors.GetString(null, 3, 1955132297, ';'),
      ArrayHelper.GetString(1387974728, 29, 7),
      ArgumentErrors.GetString(null, 3, 1955131484, '*'),
      ArrayHelper.GetString(1387974766, 4, 6),
      ResourceLoader.DecryptString(4, null, 28, 813306952),
      ResourceLookup.GetString(1476010619, null, 1),
      StringHelper.GetString(695702766, 15, '*', 0),
      ArgumentErrors.GetString(null, 3, 1955132333, '4'),
      StringFactory.GetString(8, 766305103, null),
      ArrayHelper.GetString(1387975589, 18, 8),
      ChunkWriter.GetString(7L, 85629057, 8, 5),
      PacketSerializer.LookupString('ç', 6, 60405803, 14),
      ErrorMessages.GetString('\u0094', 13, 2043366632, 6),
      HostResolver.DecodeString(typeof(Sha1Algorithm), 1792542149, 8, null),
      ResourceLoader.DecryptString(0, null, 25, 813306984),
      ResourceLookup.GetString(1476010648, null, 7),
      StringHelper.GetString(695702694, 6, '*', 1),
      ArgumentErrors.GetString(null, 3, 1955132362, 'r'),
      StringFactory.GetString(1, 766305121, null),
      ArrayHelper.GetString(1387975606, 0, 4),
      ChunkWriter.GetString(12L, 85629105, 4, 18),
      PacketSerializer.LookupString('$', 5, 60405804, 30),
      ErrorMessages.GetString('Y', 10, 2043365452, 2)
    };
    // This array is public and can be reassigned, and every later parse uses whatever it holds.
    FormatPatterns = array;
    // The format info comes from a culture built from a fixed name, so output does not follow the
    // machine's culture settings.
    DateTimeFormatter.formatInfo = TreeNode.GetDateTimeFormat<CultureInfo>(new CultureInfo(ChunkWriter.GetString(0L, 85629094, 8, 19)), 217, 180);
    DateTimeFormatter.emptyDate = new DateTime(0L);
  }
}
