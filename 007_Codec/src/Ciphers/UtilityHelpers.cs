/*
 * Turns a text value into a numeric code, either from a number after a separator or by matching
 * the text against stored strings, and adds two generic helpers that read a certificate's
 * NotBefore or set a text box's scroll bars only when their keys match.
 */
using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Ciphers
{
    internal sealed class UtilityHelpers
    {
        public static UInt32 ParsePhoneNumber (ref String text)
        {
            // Null text, or text for which ComputeHash returns 0, yields 1, the same code as when
            // nothing matches.
            if (text == null || AesCipher.ComputeHash<String> (text, 726, 670) == 0)
                return 1;

            Int32 separator = StringSearch.FindChar<String> (text, ':', 632, 610);
            // When FindChar reports a colon above index 0, the suffix is parsed as the code and
            // text is cut to the prefix through the ref parameter; if either step throws, text
            // keeps its value and falls through to the string matches.
            if (separator > 0)
            {
                try
                {
                    UInt32 number = ListViewStyler.ParseNumber<String> (
                        StringSlicer.SliceFrom<String> (text, separator + 1, 509, 443), 252, '\u009F');
                    text = StringSearch.Slice<String> (text, 0, separator, 267, 336);
                    return number;
                }
                catch (Exception)
                {
                }
            }

            // Checked in order and the first match wins; two of the stored strings map to 13.
            if (CipherDecryptor.CompareStrings<String, String> (text, ControlHelper.GetText (7, 1, null, 1474339922), true, 'Ϗ', 'λ') == 0)
                return 13;
            if (CipherDecryptor.CompareStrings<String, String> (text, BufferReader.DecodeTableString (1935163391, 7, null), true, '\u0092', 'æ') == 0)
                return 3;
            if (CipherDecryptor.CompareStrings<String, String> (text, BufferReader.DecodeKeyedString (null, 1881471087, null, 2), true, '˅', 'ʱ') == 0)
                return 18;
            if (CipherDecryptor.CompareStrings<String, String> (text, ResourceStrings.GetText (1595532508, null, 5), true, 'Ǳ', 'ƅ') == 0)
                return 13;
            if (CipherDecryptor.CompareStrings<String, String> (text, KeyContextHolder.GetText (297990959, 0, null), true, 'ǻ', 'Ə') == 0)
                return 24;
            if (String.Compare (text, ControlHelper.GetText (10, 2, null, 1474339728), true) == 0)
                return 12;
            return 1;
        }

        [SecuritySafeCritical]
        internal static DateTime GetCertificateNotBefore<TCertificate> (
            TCertificate certificate,
            Char keyA,
            Char keyB)
            where TCertificate : X509Certificate2
        {
            // Returns default(DateTime) unless keyB XOR keyA equals 29.
            if ((keyB ^ keyA) - 29 != 0)
                return default(DateTime);
            return certificate.NotBefore;
        }

        [SecuritySafeCritical]
        internal static void ApplyScrollBars<TTextBox> (
            TTextBox textBox,
            System.Windows.Forms.ScrollBars scrollBars,
            Int32 keyA,
            Int16 keyB)
            where TTextBox : System.Windows.Forms.TextBox
        {
            // Leaves the scroll bars unchanged unless keyA XOR keyB equals 86.
            if ((keyA ^ keyB) - 86 != 0)
                return;
            textBox.ScrollBars = scrollBars;
        }
    }
}
