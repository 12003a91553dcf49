using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Codec
{
	/// <summary>
	/// Holds two helpers that act on regex matches and list views only when their character and
	/// number arguments combine to an expected value.
	/// </summary>
	sealed class ControlHelper
	{
		internal byte[] buffer;
		internal int counter = 0;

		public ControlHelper()
		{
		}

		static ControlHelper()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		
		
		/// <summary>
		/// The result depends only on p XOR c: it returns e.Groups when that equals 122 and null
		/// otherwise. For example, p = 'a' (97) and c = (char)27 give 97 ^ 27 = 122, so the groups
		/// are returned.
		/// </summary>
		internal static GroupCollection GetGroups<T0>(T0 e, char p, char c) where T0 : Match
		{
			if ((p ^ c) - 122 == 0)
				return e.Groups;
			return null;
		}
		
		
		/// <summary>
		/// The char and short are promoted to int before the XOR. A result of 13 sets HideSelection
		/// and 14 sets FullRowSelect; any other value leaves the list view unchanged. For example,
		/// a = 0 and c = (char)14 give 14 - 13 = 1, which sets FullRowSelect.
		/// </summary>
		internal static void ApplySelectionStyle<T0>(T0 e, bool p, short a, char c) where T0 : ListView
		{
			switch ((c ^ a) - 13)
			{
				case 0:
					e.HideSelection = p;
					break;
				case 1:
					e.FullRowSelect = p;
					break;
			}
		}
	}
	
	
	/// <summary>
	/// Wraps one DateTime and shares a static set of formats and one format provider for parsing
	/// and formatting.
	/// </summary>
	sealed class DateTimeValue
	{
		public static string[] formats;
		private static DateTimeFormatInfo formatInfo;

		static DateTimeValue()
		{
			string[] s;
			
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			// All 28 entries are filled before formats is assigned, so parsing only ever sees a
			// complete array.
			s = new string[28];
			s[0] = StringDecoder.DecryptString(null, 3, 1527738421);
			s[1] = CertificateSaveDialog.DecodeString(28, 1902180865, 1);
			s[2] = StringDecoder.DecryptString(null, 6, 1527738413);
			s[3] = CertificateSaveDialog.DecodeString(6, 1902180899, 2);
			s[4] = CertificateTransform.DecodeString(699238786, null, 9, 4);
			s[5] = CertificateSaveDialog.DecodeString(9, 1902181063, 8);
			s[6] = StringDecoder.DecryptString(null, 1, 1527738434);
			s[7] = StringDecoder.DecryptString(null, 2, 1527738420);
			s[8] = CertificateSaveDialog.DecodeString(21, 1902180869, 5);
			s[9] = CertificateSaveDialog.DecodeString(26, 1902181100, 7);
			s[10] = StringDecoder.DecryptString(null, 6, 1527738467);
			s[11] = CertificateSaveDialog.DecodeString(29, 1902181105, 1);
			s[12] = StringDecoder.DecryptString(null, 4, 1527738498);
			s[13] = CertificateSaveDialog.DecodeString(29, 1902181015, 1);
			s[14] = StringDecoder.DecryptString(null, 0, 1527738535);
			s[15] = CertificateSaveDialog.DecodeString(6, 1902181045, 4);
			s[16] = StringDecoder.DecryptString(null, 4, 1527738535);
			s[17] = CertificateSaveDialog.DecodeString(3, 1902181040, 5);
			s[18] = StringDecoder.DecryptString(null, 6, 1527738537);
			s[19] = CertificateSaveDialog.DecodeString(26, 1902179656, 1);
			s[20] = StringDecoder.DecryptString(null, 7, 1527738540);
			s[21] = CertificateSaveDialog.DecodeString(2, 1902179661, 0);
			s[22] = StringDecoder.DecryptString(null, 1, 1527738582);
			s[23] = CertificateSaveDialog.DecodeString(10, 1902179657, 8);
			s[24] = StringDecoder.DecryptString(null, 2, 1527738565);
			s[25] = CertificateSaveDialog.DecodeString(30, 1902179669, 2);
			s[26] = StringDecoder.DecryptString(null, 2, 1527738608);
			s[27] = ErrorText.DecodeString(null, 1, 'ö', 1841368729);
			formats = s;
			// formatInfo is used by both ParseDateWithFormats and FormatDate, so parsed and
			// formatted text follow the same culture rules.
			formatInfo = ValueConverter.GetDateFormat<CultureInfo>(new CultureInfo(StringDecoder.DecryptString(null, 1, 1527738606)), 782, '̽');
		}
		
		
		internal static DateTime ParseDate(string a)
		{
			// This always passes true, so the registry-controlled daylight-time adjustment is
			// attempted.
			DateTime b = ParseDateLenient(a, true);
			return b;
		}
		
		
		internal static DateTime ParseDateLenient(string e, bool p)
		{
			DateTime result = ParseDateWithFormats(e, formats, p);
			return result;
		}
		
		
		internal static DateTime ParseDateWithFormats(string str, string[] formats, bool bCheckLocalTime)
		{
			DateTime result;
			
			try
			{
				// The input may contain extra whitespace and must match one of the given formats.
				result = KeyAndDateHelper.ParseDate<IFormatProvider, string>(str, formats, formatInfo, DateTimeStyles.AllowWhiteSpaces, 452, 476);
				if (bCheckLocalTime)
				{
					try
					{
						// If the subkey is missing, the parsed value is returned without any
						// adjustment.
						RegistryKey key = StartupStub.OpenSubKey<string, RegistryKey>(Registry.LocalMachine, LoginInfo.DecodeString(1162233556, 4, 'ñ'), 295, 359) as RegistryKey;
						if (key != null)
						{
							// A stored value of 1 turns the adjustment off. If the value cannot be
							// cast to int, the empty catch below leaves result as parsed.
							bool disabled = (int)BlobHeaderReader.GetValue<RegistryKey, object, string>(key, CertificateTransform.DecodeString(699238899, null, 17, 4), 0, 183, 244) == 1;
							if (!disabled)
							{
								TimeZone zone = NativeBridge2.GetTimeZone(362, 306) as TimeZone;
								// The adjustment applies when the parsed date and the current time
								// fall on different sides of daylight time. If the parsed date is
								// in daylight time and now is not, an hour is subtracted, so 14:00
								// becomes 13:00. In the reverse case, an hour is added.
								if (TimeZoneWriter.IsDaylightTime<TimeZone>(zone, result, 120, 21)
									&& !TimeZoneWriter.IsDaylightTime<TimeZone>(zone, CertificateWorker.GetCurrentTime('ˏ', 747), 89, 52))
								{
									result = CryptoHelpers.AddHoursTo(ref result, -1d, 460, 510);
								}
								else if (!TimeZoneWriter.IsDaylightTime<TimeZone>(zone, result, 302, 323)
									&& TimeZoneWriter.IsDaylightTime<TimeZone>(zone, CertificateWorker.GetCurrentTime('\u0091', 181), 10, 103))
								{
									result = CryptoHelpers.AddHoursTo(ref result, 1d, 375, 325);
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
				// Only parse failures reach this point, because the inner catch absorbs errors
				// from the registry and time-zone steps. Every parse failure becomes code 202.
				throw new CodedException(202, LoginInfo.DecodeString(1162233491, 8, 'Ò'));
			}
			return result;
		}
		
		
		internal static string FormatDate(DateTime e, string p)
		{
			string result;
			try
			{
				string text = e.ToString(p, formatInfo);
				// Errors from formatting and from the FindValue step share one catch, so both
				// surface as code 202.
				result = RegexSearcher.FindValue(text, CertificateTransform.DecodeString(699238807, null, 11, 5), NativeStrings.DecodeString(7, 818729649, typeof(DateKind)));
			}
			catch (Exception)
			{
				throw new CodedException(202, LoginInfo.DecodeString(1162233520, 2, '#'));
			}
			return result;
		}
		/// <summary>
		/// Holds the wrapped value, which FormatCurrent and GetDatePart pass by ref.
		/// </summary>
		private Checker.DateState state = new Checker.DateState();
		/// <summary>
		/// Defaults to the time returned by CertificateWorker.GetCurrentTime.
		/// </summary>
		public DateTimeValue() : this(CertificateWorker.GetCurrentTime('Χ', 899))
		{
		}
		
		
		public DateTimeValue(DateTime value)
		{
			state.Value = value;
		}
		
		
		public override string ToString()
		{
			return FormatValue(CertificateTransform.DecodeString(699238791, null, 1, 1));
		}
		
		
		public string FormatValue(string format)
		{
			string s = FormatDate(GetValue(), format);
			return s;
		}
		
		
		public DateTime GetValue()
		{
			DateTime s;
			
			s = state.Value;
			return s;
		}
		
		
		public string FormatCurrent(string format)
		{
			string s;
			
			// Unlike FormatValue, this converts the stored value with ConvertToUtc before
			// formatting.
			s = FormatDate(StreamBuffer.ConvertToUtc(ref state.Value, 575, 632), format);
			return s;
		}
		
		
		public int GetDatePart()
		{
			int s;
			
			s = LoginInfo.GetDay(ref state.Value, 126, 106);
			return s;
		}
	}
}
