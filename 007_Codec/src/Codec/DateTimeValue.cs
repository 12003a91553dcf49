/*
 * Wraps a DateTime and converts between strings and dates using a list of accepted formats and one
 * culture's DateTimeFormatInfo, both set once in the static initializer. Parse goes through
 * ParseInternal to ParseWithFormats with adjustment on, which may shift the parsed time by an hour
 * depending on a registry setting. Instances hold one value; ToString, FormatWith and FormatValue
 * all go through FormatDate, which post-processes the formatted text with a pattern replacement.
 * Parsing and formatting failures both surface as ProtocolException with code 202.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Codec
{
	internal sealed class DateTimeValue
	{
		/// <summary>
		/// Public and mutable, so replacing or editing this array changes what every later
		/// ParseInternal call accepts.
		/// </summary>
		public static string[] DateFormats;
		
		/// <summary>
		/// Used for both parsing and formatting, so results do not follow the current thread
		/// culture.
		/// </summary>
		private static DateTimeFormatInfo formatInfo;

		private static DateTime minDate;

		private DateTime value;

		internal static DateTime Parse(string e)
		{
			DateTime p;
			p = DateTimeValue.ParseInternal(e, true);
			return p;
		}

		internal static DateTime ParseInternal(string e, bool p)
		{
			DateTime result;
			result = DateTimeValue.ParseWithFormats(e, DateTimeValue.DateFormats, p);
			DateTime result2 = result;
			return result2;
		}

		/// <summary>
		/// With adjust false the parsed date is returned as is; with adjust true it may be moved
		/// one hour, and any parse failure becomes ProtocolException 202.
		/// </summary>
		internal static DateTime ParseWithFormats(string e, string[] p, bool adjust)
		{
			DateTime result = default(DateTime);
			try
			{
				DateTime dateTime = DocumentLoader.ParseTimestamp<IFormatProvider, string>(e, p, DateTimeValue.formatInfo, DateTimeStyles.AllowWhiteSpaces, 405, 462);
				if (!adjust)
				{
					result = dateTime;
				}
				else
				{
					try
					{
						// If the key is missing, the parsed date is returned unadjusted.
						RegistryKey registryKey = RegistryReader.OpenSubKey<RegistryKey, string>(Registry.LocalMachine, nsoftware.ZenviRio.UIBinder.GetString(1397095821, typeof(Md5Hash), 1), 'ƚ', 393);
						if (registryKey != null)
						{
							// The value defaults to 0, so an absent value leads to the adjustment
							// below; a value that is not a boxed int throws on the cast and is
							// swallowed by the empty catch, leaving the date unadjusted.
							bool flag = (int)RecordKind.GetValue<RegistryKey, object, string>(registryKey, Resources.GetString(1631143297, e, 2), (object)0, 598, 620) == 1;
							if (!flag)
							{
								TimeZone timeZone = (TimeZone)Sentinel.GetCurrentTimeZone('Ǆ', 471);
								// In a zone with daylight saving, a date parsed in July while now
								// is January is in DST but now is not, so one hour is subtracted;
								// the reverse case adds one hour, and if both or neither are in
								// DST nothing changes.
								if (TimeZoneChecker.IsDaylightSavingTime<TimeZone>(timeZone, dateTime, 842, 878) && !TimeZoneChecker.IsDaylightSavingTime<TimeZone>(timeZone, StringDecoder.GetNow(841, 860), 355, 327))
								{
									dateTime = SettingsValidator.AddHours(ref dateTime, -1d, 513, 528);
								}
								else if (!TimeZoneChecker.IsDaylightSavingTime<TimeZone>(timeZone, dateTime, 652, 680) && TimeZoneChecker.IsDaylightSavingTime<TimeZone>(timeZone, StringDecoder.GetNow(372, 353), 335, 363))
								{
									dateTime = SettingsValidator.AddHours(ref dateTime, 1d, 556, 573);
								}
							}
							registryKey.Close();
						}
					}
					catch
					{
					}
					result = dateTime;
				}
			}
			catch (Exception)
			{
				throw new ProtocolException(202, FormatTable.GetString(typeof(ArrayCopier), 732811254, 2, ','));
			}
			return result;
		}

		internal static string FormatDate(DateTime e, string p)
		{
			string result;
			try
			{
				string text = e.ToString(p, DateTimeValue.formatInfo);
				// The formatted text is passed through a string replacement before it is returned.
				result = PatternMatcher.Replace(text, FormatTable.GetString(typeof(HeaderKind), 732811182, 3, '\u007F'), ListHandle.GetString(10, 415822146, 6, typeof(ListSerializer)));
			}
			catch (Exception)
			{
				throw new ProtocolException(202, Labels2.GetString(null, 806253589, 2, p));
			}
			return result;
		}

		/// <summary>
		/// Defaults the value to the time from StringDecoder.GetNow.
		/// </summary>
		public DateTimeValue() : this(StringDecoder.GetNow(596, 577))
		{
		}

		public DateTimeValue(DateTime e)
		{
			this.value = e;
		}

		public override string ToString()
		{
			string s = this.FormatWith(nsoftware.ZenviRio.UIBinder.GetString(1397095488, typeof(Platform.Token), 7));
			string result = s;
			return result;
		}

		public string FormatWith(string format)
		{
			string result = DateTimeValue.FormatDate(this.GetValue(), format);
			return result;
		}

		public DateTime GetValue()
		{
			DateTime result = this.value;
			DateTime result2 = result;
			return result2;
		}

		public string FormatValue(string format)
		{
			// Converts the stored value to universal time before formatting.
			return DateTimeValue.FormatDate(SessionBase.ToUniversalDate(ref this.value, 767, 738), format);
		}

		public int GetDayNumber()
		{
			int day = DateParts.GetDay(ref this.value, 541, 'ȶ');
			int result = day;
			return result;
		}

		/// <summary>
		/// Static initializer. Sets the accepted formats, the DateTimeFormatInfo and zero date.
		/// </summary>
		static DateTimeValue()
		{
			string[] array = new string[28];
			array[0] = ByteArrayStream.GetString(1654763099, null, 5);
			array[1] = Labels2.GetString(null, 806253608, 8, null);
			array[2] = Config.GetString(1542653671, null, 6, typeof(ResourceTypeC));
			array[3] = ListHandle.GetString(21, 415822010, 5, typeof(ResourceTypeG));
			array[4] = nsoftware.ZenviRio.UIBinder.GetString(1397095495, typeof(Defaults), 0);
			array[5] = ByteArrayStream.GetString(1654763135, null, 6);
			array[6] = Labels2.GetString(null, 806253636, 5, null);
			array[7] = ByteArrayStream.GetString(1654763097, null, 7);
			array[8] = Labels2.GetString(null, 806253601, 1, null);
			array[9] = Resources.GetString(1631143335, null, 1);
			array[10] = ErrorFactory.GetString(8, 1004557820, typeof(KeyDerivationHasher));
			array[11] = ExceptionFormatter.GetString(1743226097, 3, 3, 1);
			array[12] = ByteArrayStream.GetString(1654763106, null, 7);
			array[13] = FormatTable.GetString(typeof(BufferedStream), 732811188, 5, '?');
			array[14] = Labels2.GetString(null, 806253673, 6, null);
			array[15] = nsoftware.ZenviRio.UIBinder.GetString(1397095504, typeof(ResourceTypeB), 1);
			array[16] = Config.GetString(1542653641, null, 0, typeof(SecureRecord));
			array[17] = nsoftware.core.GenCertDlg.GetString(988552736, 6, 5);
			array[18] = ListHandle.GetString(19, 415821997, 8, typeof(Platform.TokenKind));
			array[19] = Resources.GetString(1631142984, null, 3);
			array[20] = ErrorFactory.GetString(6, 1004557727, typeof(ResourceTypeL));
			array[21] = ExceptionFormatter.GetString(1743226003, 5, 3, 9);
			array[22] = ByteArrayStream.GetString(1654763143, null, 3);
			array[23] = FormatTable.GetString(typeof(ResourceTypeI), 732811102, 2, '¸');
			array[24] = Labels2.GetString(null, 806253667, 0, null);
			array[25] = nsoftware.ZenviRio.UIBinder.GetString(1397095512, typeof(Defaults), 5);
			array[26] = Config.GetString(1542653640, null, 5, typeof(DataTypeFive));
			array[27] = ListHandle.GetString(6, 415823059, 6, typeof(QosNative));
			DateTimeValue.DateFormats = array;
			// The culture name is fixed here.
			DateTimeValue.formatInfo = CultureEncodingHelper.GetDateTimeFormat<CultureInfo>(new CultureInfo(nsoftware.ZenviRio.UIBinder.GetString(1397095543, typeof(ResourceTypeM), 1)), 592, 'Ȃ');
			DateTimeValue.minDate = new DateTime(0L);
		}
	}
}
