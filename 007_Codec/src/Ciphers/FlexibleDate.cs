/*
 * Parses and formats dates using a fixed list of accepted patterns and a format provider, both
 * built once in the static constructor. ParseDate goes through ParseInternal to ParseWithFallback,
 * which may shift the parsed result by an hour depending on a registry value and daylight-saving
 * checks. FormatDate renders a date with the same provider and then rewrites part of the text;
 * each instance wraps one timestamp and passes it to FormatDate. Parse and format failures both
 * surface as DecodeException with code 202.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Ciphers
{
    internal sealed class FlexibleDate
    {
        /// <summary>
        /// Filled with 28 entries by the static constructor; because it is public and writable,
        /// replacing it changes what every later parse accepts.
        /// </summary>
        public static string[] ParseFormats;

        private static DateTimeFormatInfo formatInfo;

        private static DateTime zeroDate;

        /// <summary>
        /// GetDate reads this holder, and FormatWithPattern and NextIndex pass its Timestamp field
        /// by reference.
        /// </summary>
        private UiHelpers.TimestampHolder timestamp = new UiHelpers.TimestampHolder();

        /// <summary>
        /// Always asks for the daylight-saving adjustment; to get the unadjusted value, call
        /// ParseInternal with false.
        /// </summary>
        internal static DateTime ParseDate(string value)
        {
            bool result = true;
            DateTime parsed = ParseInternal(value, result);
            DateTime result2 = parsed;
            return result2;
        }

        internal static DateTime ParseInternal(string value, bool adjust)
        {
            return ParseWithFallback(value, ParseFormats, adjust);
        }

        internal static DateTime ParseWithFallback(string value, string[] formats, bool adjust)
        {
            DateTime parsed;
            try
            {
                // Any failure here jumps to the outer catch and becomes a DecodeException.
                parsed = DictionaryFactory.ParseExact<IFormatProvider, string>(value, formats, formatInfo, DateTimeStyles.AllowWhiteSpaces, 312, 365);
                if (adjust)
                {
                    // This inner catch swallows every registry or adjustment error, so the date is
                    // returned as parsed instead of failing the parse.
                    try
                    {
                        object key = ReportReader.OpenSubKey<string, RegistryKey>(Registry.LocalMachine, MessageHelper.GetMessage(1335962933, 2, null), 750, 'ʀ');
                        if (key as RegistryKey != null)
                        {
                            // The adjustment runs only when the registry value is the integer 1.
                            bool enabled = (int)ValueReader.GetValue<object, RegistryKey, string>((RegistryKey)key, StringDecoder2.DecodeString(6, 15, 711962348), 0, 692, 735) == 1;
                            if (enabled)
                            {
                                object zone = NativeHelpers.GetCurrentTimeZone(938, 1022);
                                // keepHour is false only when the parsed date is reported as
                                // daylight time and the GetTimestamp value is not, so one hour is
                                // subtracted; the else branch adds one hour in the opposite case.
                                // When both or neither are in daylight time, the date is left
                                // unchanged.
                                bool keepHour = !TypeStubD.IsDaylightSavingTime<TimeZone>(zone as TimeZone, parsed, 769, 820) || TypeStubD.IsDaylightSavingTime<TimeZone>((TimeZone)zone, CipherStubs.GetTimestamp(951, 'η'), 79, 122);
                                if (!keepHour)
                                {
                                    parsed = Sha224Algorithm.AddHours(ref parsed, -1.0, 210, 177);
                                }
                                else if (!TypeStubD.IsDaylightSavingTime<TimeZone>((TimeZone)zone, parsed, 590, 635) && TypeStubD.IsDaylightSavingTime<TimeZone>((TimeZone)zone, CipherStubs.GetTimestamp(973, 'ύ'), 307, 262))
                                {
                                    parsed = Sha224Algorithm.AddHours(ref parsed, 1.0, 882, 785);
                                }
                            }
                            ((RegistryKey)key).Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return parsed;
            }
            catch (Exception)
            {
                throw new DecodeException(202, MessageHelper.GetMessage(1335962875, 7, null));
            }
        }

        internal static string FormatDate(DateTime date, string pattern)
        {
            string result;
            try
            {
                string text = date.ToString(pattern, formatInfo);
                // The formatted text always goes through this fixed replacement, so the result can
                // differ from a plain ToString with the same pattern.
                result = PatternMatcher.ReplacePattern(text, StringDecoder2.DecodeString(5, 14, 711962320), DiagnosticLog.DecodeString(968020923, 8, 10));
            }
            catch (Exception)
            {
                throw new DecodeException(202, MessageHelper.GetMessage(1335962775, 2, pattern));
            }
            return result as string;
        }

        /// <summary>
        /// Starts from the value that CipherStubs.GetTimestamp returns, not from a fixed date.
        /// </summary>
        public FlexibleDate()
            : this(CipherStubs.GetTimestamp(428, 'Ƭ'))
        {
        }

        public FlexibleDate(DateTime date)
        {
            this.timestamp.Timestamp = date;
        }

        public override string ToString()
        {
            return (string)FormatValue(StringDecoder2.DecodeString(5, 2, 711962300));
        }

        public string FormatValue(string pattern)
        {
            DateTime date = GetDate();
            return (string)FormatDate(date, pattern);
        }

        public DateTime GetDate()
        {
            return timestamp.Timestamp;
        }

        /// <summary>
        /// Unlike FormatValue, this formats the result of ObjectSerializer.ConvertTime applied to
        /// the stored timestamp.
        /// </summary>
        public string FormatWithPattern(string pattern)
        {
            return FormatDate(ObjectSerializer.ConvertTime(ref timestamp.Timestamp, 793, 783), pattern) as string;
        }

        public int NextIndex()
        {
            int value = TypeStubD.GetDatePart(ref timestamp.Timestamp, 291, 'į');
            int result = value;
            return result;
        }

        static FlexibleDate()
        {
            Session.RegisterResourceResolver();
            ParseFormats = new string[28]
            {
                Sha224Algorithm.DecodeString(1, 668913665, null, null),
                StringDecoder.DecryptString(1856255692, 13L, 1, null),
                Sha224Algorithm.DecodeString(2, 668913701, null, null),
                StringDecoder.DecryptString(1856255531, 8L, 7, null),
                StringDecoder2.DecodeString(1, 5, 711962296),
                StringDecoder.DecryptString(1856255537, 10L, 7, null),
                Sha224Algorithm.DecodeString(6, 668917721, null, null),
                Sha224Algorithm.DecodeString(1, 668913665, null, null),
                StringDecoder.DecryptString(1856255694, 13L, 3, null),
                StringDecoder.DecryptString(1856255517, 11L, 7, null),
                Sha224Algorithm.DecodeString(8, 668917749, null, null),
                StringDecoder.DecryptString(1856255612, 1L, 1, null),
                Sha224Algorithm.DecodeString(8, 668917656, null, null),
                StringDecoder.DecryptString(1856255576, 7L, 7, null),
                Sha224Algorithm.DecodeString(1, 668917682, null, null),
                StringDecoder.DecryptString(1856256442, 6L, 6, null),
                Sha224Algorithm.DecodeString(1, 668917694, null, null),
                StringDecoder.DecryptString(1856256432, 9L, 8, null),
                Sha224Algorithm.DecodeString(2, 668917689, null, null),
                StringDecoder.DecryptString(1856256435, 11L, 7, null),
                Sha224Algorithm.DecodeString(8, 668917679, null, null),
                StringDecoder.DecryptString(1856256436, 4L, 4, null),
                Sha224Algorithm.DecodeString(7, 668917668, null, null),
                StringDecoder.DecryptString(1856256397, 4L, 1, null),
                Sha224Algorithm.DecodeString(5, 668917590, null, null),
                StringDecoder.DecryptString(1856256412, 5L, 2, null),
                Sha224Algorithm.DecodeString(7, 668917579, null, null),
                ErrorFormatter.DecodeString(1038540633, null, null, 7)
            };
            // Uses a culture with a fixed name rather than the thread's current culture, so the
            // machine's locale settings do not affect results.
            formatInfo = ItemHelper.GetDateTimeFormat<CultureInfo>(new CultureInfo(Sha224Algorithm.DecodeString(8, 668917619, null, null)), 788, '̖');
            zeroDate = new DateTime(0L);
        }
    }
}
