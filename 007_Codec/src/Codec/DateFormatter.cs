/*
 * Parses date strings against a fixed list of exact formats under one culture's date conventions,
 * and formats dates back into strings. Any failure in either direction becomes a CodecException
 * with code 202. The static constructor fills ExactFormats and formatInfo, which every parse and
 * format call reads. Parsing can shift the result by one hour, depending on a registry value and
 * on whether the parsed date and the current moment fall on different sides of daylight saving
 * time. Each instance wraps one DateTime and sends it through FormatDate.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Codec
{
	internal sealed class DateFormatter
	{
		public static string[] ExactFormats;
		
		private static DateTimeFormatInfo formatInfo;

		private static DateTime emptyDate = new DateTime(0L);

		private DateTime value;
		
		internal static DateTime ParseDate(string e)
		{
			DateTime p = ParseWithFallback(e, true);
			return p;
		}
		
		/// <summary>
		/// p turns the daylight saving adjustment on, and ParseDate always passes true. Any
		/// exception from ParseExact, such as a null input or no matching format, is rethrown as
		/// CodecException 202. Exceptions in the registry step are swallowed, so the parsed value
		/// is still returned, unadjusted.
		/// </summary>
		internal static DateTime ParseWithFallback(string e, bool p)
		{
			DateTime dateTime;
			try
			{
				DateTime dateTime2 = DateTime.ParseExact(e, ExactFormats, formatInfo, DateTimeStyles.AllowWhiteSpaces);
				if (p)
				{
					try
					{
						RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(ErrorText.GetString(null, 8, 1757172959));
						if (registryKey != null)
						{
							// The adjustment runs only when the key exists and the value is not 1.
							// A missing value defaults to 0, so the adjustment still applies. A
							// value that is not an int makes the cast throw, and the catch below
							// then skips the adjustment.
							bool flag = (int)registryKey.GetValue(ResourceLookup.GetString(1359356214, null, null, 6), 0) == 1;
							if (!flag)
							{
								TimeZone currentTimeZone = TimeZone.CurrentTimeZone;
								// For example, a summer date parsed while the current time is in
								// winter moves back one hour, and the opposite case moves forward
								// one hour. When both fall on the same side, the date is
								// unchanged.
								if (currentTimeZone.IsDaylightSavingTime(dateTime2) && !currentTimeZone.IsDaylightSavingTime(DateTime.Now))
								{
									dateTime2 = dateTime2.AddHours(-1.0);
								}
								else if (!currentTimeZone.IsDaylightSavingTime(dateTime2) && currentTimeZone.IsDaylightSavingTime(DateTime.Now))
								{
									dateTime2 = dateTime2.AddHours(1.0);
								}
							}
							registryKey.Close();
						}
					}
					catch
					{
					}
				}
				dateTime = dateTime2;
			}
			catch (Exception)
			{
				throw new CodecException(202, MessageText.GetString(148881655, null, 0, 21));
			}
			return dateTime;
		}
		
		internal static string FormatDate(DateTime e, string p)
		{
			string result;
			try
			{
				string text = e.ToString(p, formatInfo);
				// After formatting with formatInfo, the text passes through
				// PatternMatcher.ReplaceMatches with two more strings before it is returned.
				result = PatternMatcher.ReplaceMatches(text, ChainBase.GetString(null, 6, 1432106929, 1), StringDecoder2.GetString(857408127, '\u00BE', 8));
			}
			catch (Exception)
			{
				throw new CodecException(202, ArrayFactory.GetString(null, 294266309, 4));
			}
			return result;
		}
		
		/// <summary>
		/// The default instance captures the current local time.
		/// </summary>
		public DateFormatter() : this(DateTime.Now)
		{
		}
		
		public DateFormatter(DateTime e)
		{
			value = e;
		}
		
		public override string ToString()
		{
			return Format(ResourceLookup.GetString(1359356113, null, null, 4));
		}
		
		public string Format(string e)
		{
			return FormatDate(GetTimestamp(), e);
		}
		
		public DateTime GetTimestamp()
		{
			return value;
		}
		
		public string FormatValue(string e)
		{
			// value is passed by ref, so ConvertTime may change the stored field before it is
			// formatted.
			return FormatDate(ChunkLayout.ConvertTime(ref value, 617, '\u0253'), e);
		}
		
		public int GetDayOfYear()
		{
			return DateParts.GetPart(ref value, '\u0326', 859);
		}
		
		static DateFormatter()
		{
			StaticInitializer.Initialize();
			ExactFormats = new string[]
			{
				Hasher.GetString(447553724, 7, 2),
				ArrayFactory.GetString(null, 294266283, 5),
				DataHelper.GetString(2L, 0, 1907220194),
				StringDecoder2.GetString(857408011, '\u00B7', 5),
				ResourceLookup.GetString(1359356114, null, null, 7),
				Hasher.GetString(447553887, 7, 10),
				ArrayFactory.GetString(null, 294266255, 0),
				Hasher.GetString(447553725, 6, 8),
				ArrayFactory.GetString(null, 294266281, 7),
				MessageText.GetString(148881606, null, 8, 20),
				DsaKeyPair.DecodeString(7, 115045185, 1),
				ErrorText.GetString(null, 6, 1757172872),
				Hasher.GetString(447553919, 3, 2),
				ChainBase.GetString(null, 5, 1432106894, 15),
				ArrayFactory.GetString(null, 294266221, 4),
				ResourceLookup.GetString(1359356106, null, null, 5),
				DataHelper.GetString(11L, 5, 1907220175),
				StringDecoder.Decode(typeof(DataProcessorThree), 195683558, 26, 2),
				StringDecoder2.GetString(857408043, '\u00B9', 3),
				MessageText.GetString(148881584, null, 5, 29),
				DsaKeyPair.DecodeString(4, 115044519, 2),
				ErrorText.GetString(null, 2, 1757172906),
				Hasher.GetString(447553822, 3, 11),
				ChainBase.GetString(null, 6, 1432106850, 1),
				ArrayFactory.GetString(null, 294266218, 7),
				ResourceLookup.GetString(1359356110, null, null, 5),
				DataHelper.GetString(12L, 1, 1907220175),
				StringDecoder.Decode(typeof(IEntryHolder), 195682469, 6, 8)
			};
			// ParseExact and ToString both use this culture's DateTimeFormat, so parsing and
			// formatting share the same conventions.
			formatInfo = new CultureInfo(ResourceLookup.GetString(1359356130, null, null, 6)).DateTimeFormat;
		}
	}
}
