/*
 * Measures null-terminated native strings and converts between UTF-16, UTF-32 and UTF-8 one code
 * point at a time. The GetCharCount helpers walk raw memory up to a zero unit or a UTF-8 lead byte
 * they cannot classify. WriteUCS4 copies a managed string as UTF-32 into a bounded native buffer,
 * feeding each character through UTF16_To_UTF32, and moves the code points that do not fit into a
 * managed byte array. UTF32_To_UTF8 encodes a single code point into up to six bytes.
 */
using System;

namespace ZenraRa
{
	internal sealed class OdbcEncoding
	{
		public const int UCS2_SIZE = 2;

		public const int UCS4_SIZE = 4;

		public const int UTF8_VAR_MAX_SIZE = 6;

		public static bool IsUnicode(int codepage)
		{
			// Only the code page values -4, -1 and -2 count as Unicode; every other value gives
			// false.
			bool num = ((codepage == -4 || codepage == -1) ? true : false) | ((codepage == -2) ? true : false);
			return num;
		}

		public unsafe static int GetCharCountUCS4(IntPtr srcPtr)
		{
			uint* ptr = (uint*)(void*)srcPtr;
			while (*ptr != 0)
			{
				ptr++;
			}
			// The byte distance to the zero unit is divided by 4, so the terminator is not
			// counted: a 12-byte buffer holding two units and a zero gives 8 / 4 = 2.
			int result = (int)(((byte*)ptr - (byte*)(void*)srcPtr) / 4);
			return result;
		}

		public unsafe static int GetCharCountUCS2(IntPtr srcPtr)
		{
			ushort* ptr = (ushort*)(void*)srcPtr;
			while (*ptr != 0)
			{
				ptr++;
			}
			// Same walk as the UCS4 version but in 2-byte units; for example, 6 bytes holding two
			// units and a zero give 4 / 2 = 2.
			int result = (int)(((byte*)ptr - (byte*)(void*)srcPtr) / 2);
			return result;
		}

		public unsafe static int GetCharCountUTF8(IntPtr lpszUTF8, int length)
		{
			int result = GetCharCountUTF8((byte*)lpszUTF8.ToPointer(), length);
			return result;
		}

		/// <summary>
		/// Returns a byte total, not a character count, built from the sequence length that each
		/// lead byte implies; continuation bytes are skipped, not checked. For example, C3 A9 00
		/// gives lead 195, length 2, total 2.
		/// </summary>
		public unsafe static int GetCharCountUTF8(byte* lpszUTF8, int length)
		{
			int num = 0;
			int num2 = 0;
			byte* ptr = lpszUTF8;
			byte b = *ptr;
			// A length of -3 means the string is scanned until its zero byte; any other length
			// stops the scan before a lead byte at or past that offset.
			if (length == -3)
			{
				while (b != 0)
				{
					if (b < 128)
					{
						num2 = 1;
					}
					else
					{
						// A continuation byte (128 to 191) or 254/255 found where a lead byte is
						// expected ends the scan, and the bytes counted so far are returned.
						if (b < 192 || b > 253)
						{
							break;
						}
						if (b >= 224)
						{
							if (b >= 240)
							{
								if (b >= 248)
								{
									if (b >= 252)
									{
										num2 = 6;
									}
									else
									{
										num2 = 5;
									}
								}
								else
								{
									num2 = 4;
								}
							}
							else
							{
								num2 = 3;
							}
						}
						else
						{
							num2 = 2;
						}
					}
					ptr += num2;
					num += num2;
					b = *ptr;
				}
			}
			else
			{
				b = *ptr;
				// Only lead-byte positions are compared with length, so a sequence that starts
				// before the limit is counted in full; for example, length 1 with lead byte 0xC3
				// gives 2.
				while (b != 0 && (ptr - lpszUTF8) < length)
				{
					if (b < 128)
					{
						num2 = 1;
					}
					else
					{
						if (b < 192 || b > 253)
						{
							break;
						}
						if (b >= 224)
						{
							if (b >= 240)
							{
								if (b >= 248)
								{
									if (b >= 252)
									{
										num2 = 6;
									}
									else
									{
										num2 = 5;
									}
								}
								else
								{
									num2 = 4;
								}
							}
							else
							{
								num2 = 3;
							}
						}
						else
						{
							num2 = 2;
						}
					}
					ptr += num2;
					num += num2;
					b = *ptr;
				}
			}
			return num;
		}

		public unsafe static int GetCharCountA(IntPtr srcPtr)
		{
			byte* ptr = (byte*)(void*)srcPtr;
			while (*ptr != 0)
			{
				ptr++;
			}
			// Bytes before the zero byte; the terminator itself is not counted.
			int result = (int)((ptr - (byte*)(void*)srcPtr) / 1);
			return result;
		}

		public unsafe static int WriteUCS4(string src, IntPtr targetPtr, int maximumBytes, out byte[] remained)
		{
			remained = null;
			int num = 0;
			// Four bytes are held back for the zero terminator and the rest is rounded down to
			// whole units; for example, maximumBytes 18 becomes 14 and then 12, which is room for
			// 3 code points.
			int num2 = maximumBytes - 4;
			if (num2 > 0)
			{
				int num3 = num2 % 4;
				if (num3 > 0)
				{
					num2 -= num3;
				}
			}
			// A buffer smaller than 4 bytes, such as 2 (giving -2), leaves no room for any code
			// point.
			if (num2 < 0)
			{
				num2 = 0;
			}
			fixed (char* array = src)
			{
				ushort* ptr = (ushort*)array;
				uint* ptr2 = (uint*)(void*)targetPtr;
				uint* ptr3 = ptr2 + num2 / 4;
				// The pinned string ends in a zero char, so the loop stops at the end of the
				// string or at an embedded zero, whichever comes first.
				while (*ptr > 0)
				{
					if ((long)ptr2 < (long)ptr3)
					{
						int num4 = UTF16_To_UTF32(ptr, ptr2);
						ptr2++;
						num++;
						// A high surrogate with no low surrogate after it stops the copy; the slot
						// and count were already advanced for it.
						if (num4 == 0)
						{
							break;
						}
						ptr += num4;
						continue;
					}
					// src.Length - num is the most UTF-16 units that can still be left, and each
					// of them needs at most 4 bytes, so this array is large enough; it is cut down
					// to its used size below.
					remained = new byte[(src.Length - num) * 4];
					break;
				}
				// ptr2 never passes ptr3, which sits 4 bytes short of the limit, so the terminator
				// always fits when maximumBytes is at least 4.
				if (maximumBytes >= 4)
				{
					*ptr2 = 0u;
				}
				int num5 = 0;
				if (remained != null)
				{
					fixed (byte* ptr4 = remained)
					{
						uint* ptr5 = (uint*)ptr4;
						while (*ptr > 0)
						{
							ushort* destinationUtf16Data = ptr;
							uint* lpwUtf = ptr5++;
							int num6 = UTF16_To_UTF32(destinationUtf16Data, lpwUtf);
							num++;
							num5++;
							if (num6 == 0)
							{
								break;
							}
							ptr += num6;
						}
					}
				}
				if (remained != null && remained.Length > num5 * 4)
				{
					Array.Resize(ref remained, num5 * 4);
				}
				// Counts both written and spilled code points; for example, "ABCD" with
				// maximumBytes 12 writes 2, spills 8 bytes and returns 16.
				int result = num * 4;
				return result;
			}
		}

		/// <summary>
		/// Returns the number of UTF-16 units used (1 or 2), or 0 when a high surrogate (55296 to
		/// 56319) is not followed by a low surrogate, in which case nothing is written.
		/// </summary>
		private unsafe static int UTF16_To_UTF32(ushort* ptrUtf16Data, uint* ptrUtf32Data)
		{
			ushort num = *ptrUtf16Data;
			int result;
			if (num >= 55296 && num <= 56319)
			{
				ushort num2 = *(ptrUtf16Data + 1);
				if (num2 >= 56320 && num2 <= 57343)
				{
					*ptrUtf32Data = (num2 & 0x3FFu) + ((num & 0x3FFu) << 10) + 65536;
					result = 2;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				*ptrUtf32Data = num;
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Picks the byte count and lead marker from the size of the code point, then fills the
		/// continuation bytes from the last one backwards with 6 bits each; values of 2^31 or more
		/// write nothing and return 0.
		/// </summary>
		private unsafe static int UTF32_To_UTF8(uint* lpwUTF32, byte* lpcUTF8)
		{
			int num = 0;
			uint num2 = *lpwUTF32;
			byte b;
			if (num2 < 128)
			{
				num = 1;
				b = 0;
			}
			else if (num2 < 2048)
			{
				num = 2;
				b = 192;
			}
			else if (num2 < 65536)
			{
				num = 3;
				b = 224;
			}
			else if (num2 < 2097152)
			{
				num = 4;
				b = 240;
			}
			else if (num2 < 67108864)
			{
				num = 5;
				b = 248;
			}
			else if (num2 < 2147483648u)
			{
				num = 6;
				b = 252;
			}
			else
			{
				return 0;
			}
			int num3 = num - 1;
			while (num3 > 0)
			{
				lpcUTF8[num3] = (byte)((num2 & 0x3Fu) | 0x80u & 0xFFu);
				num2 >>= 6;
				num3--;
			}
			*lpcUTF8 = (byte)((num2 | b) & 0xFFu);
			return num;
		}
	}
}
