/*
 * Holds a read charset, a write charset and a three-entry name list in state.Context, and converts
 * text to and from bytes with those charsets. When asked, the constructor picks mode 1 if the
 * default encoding's code page is 932, and mode 0 otherwise. InitializeCodePage then resets the
 * list and both charsets for that mode. SplitAtSeparator turns one string into the charset pair,
 * and JoinParts turns the pair back into one string. DecodeText and EncodeText fall back to
 * default conversion whenever the relevant charset is unset.
 */
using nsoftware.core;
using System.Text;

namespace Codec
{
    internal sealed class SessionSettings : ByteCopier {
        private static TrackedArrayList defaultNames;
        private CertificateTransform.StateHolder state;
        private int codePageIndex;
        private string readCharset;
        private string writeCharset;

        static SessionSettings() {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
            // Filled once with two entries, shared by all instances.
            defaultNames = new TrackedArrayList();
            defaultNames.AddItem(CertificateSaveDialog.GetString(27, 1902181548, 1));
            defaultNames.AddItem(ErrorFormatter.GetString(null, 915544126, 7));
        }

        /// <summary>
        /// With detectCodePage false, codePageIndex stays 0, both charsets stay null and Context is
        /// left as an empty list.
        /// </summary>
        public SessionSettings(bool detectCodePage) {
            state = new CertificateTransform.StateHolder();
            state.Context = new TrackedArrayList();
            if (detectCodePage) {
                if (Impersonator.GetCodePage<Encoding>(ByteCopier.GetDefaultEncoding(), 265, 'ś') == 932) {
                    InitializeCodePage(1);
                } else {
                    InitializeCodePage(0);
                }
            }
        }

        public SessionSettings() : this(true)
        {
        }

        internal void InitializeCodePage(int mode) {
            // Out-of-range modes fall back to 0. For example, -1 or 5 gives 0, and 1 stays 1.
            codePageIndex = (mode < 0 || mode >= 2) ? 0 : mode;
            state.Context = new TrackedArrayList();
            switch (codePageIndex) {
                case 1:
                    writeCharset = ErrorText.GetText(null, 7, 'Í', 1841367830);
                    readCharset = CertificateSaveDialog.GetString(19, 1902181544, 5);
                    state.Context.AddItem(CertificateSaveDialog.GetString(21, 1902181547, 6));
                    state.Context.AddItem(ErrorFormatter.GetString(null, 915544113, 8));
                    break;
                default:
                    readCharset = null;
                    writeCharset = null;
                    state.Context.AddItem(CertificateSaveDialog.GetString(20, 1902181550, 3));
                    state.Context.AddItem(ErrorFormatter.GetString(null, 915544126, 7));
                    break;
            }
            // Appended in both modes, so Context ends up holding exactly three entries.
            state.Context.AddItem(ErrorText.GetText(null, 0, 'k', 1841367825));
        }

        internal int GetIndex() {
            return codePageIndex;
        }

        internal string JoinParts() {
            string result = readCharset != null ? readCharset : CertificateSaveDialog.GetString(28, 1902181548, 1);
            bool complete;
            // No write charset, or one whose MeasureLength result is not positive, means the read
            // value is returned unchanged.
            if (writeCharset == null || TextFileWriter.MeasureLength<string>(writeCharset, 116, 41) <= 0) {
                complete = true;
            } else {
                complete = nsoftware.core.AboutBox.IsMatch<string, string>(result, writeCharset, '3', 57);
            }
            // When IsMatch fails, the write charset is appended, with a separator in between only
            // if the current result is non-empty. For example, read "A" and write "B" give "A",
            // then the separator, then "B".
            if (!complete) {
                if (TextFileWriter.MeasureLength<string>(result, 99, 62) > 0) {
                    result = CipherEncryptor2.ConcatStrings<string, string>(result, StringTables.DecodeString(6L, 1978554290, 14, 0), '¸', 'ü');
                }
                result = result + writeCharset;
            }
            return result;
        }

        internal void SplitAtSeparator(string value) {
            if (value == null) {
                // A null input is replaced by a fixed fallback before splitting.
                value = CertificateSaveDialog.GetString(20, 1902181551, 2);
            }
            int index = CbcCipher.IndexOfString<string, string>(value, StringTables.DecodeString(2L, 1978554295, 1, 5), 854, 863);
            // Without a separator, both charsets receive the whole value. With one, read gets the
            // text before it and write gets the text after it; exactly one character at the found
            // index is skipped.
            readCharset = (index == -1) ? value : ByteCopier.Substring(value, 0, index);
            writeCharset = (index == -1) ? value : ByteCopier.SubstringFrom(value, index + 1);
        }

        internal string GetHead() {
            return readCharset != null ? readCharset : CertificateSaveDialog.GetString(28, 1902181546, 7);
        }

        internal string GetTail() {
            return writeCharset != null ? writeCharset : CertificateSaveDialog.GetString(20, 1902181547, 6);
        }

        internal string DecodeText(byte[] data) {
            // Uses readCharset only when it is set and MeasureLength reports a positive value;
            // otherwise the default decoding is used.
            if (readCharset != null && TextFileWriter.MeasureLength<string>(readCharset, 283, 326) > 0) {
                return ByteCopier.DecodeBytes(data, readCharset);
            }
            return ByteCopier.DecodeBytes(data);
        }

        internal byte[] EncodeText(string text) {
            // Mirrors DecodeText, using writeCharset with the same fallback rule.
            if (writeCharset != null && TextFileWriter.MeasureLength<string>(writeCharset, 185, 228) > 0) {
                return ByteCopier.EncodeString(text, writeCharset);
            }
            return ByteCopier.EncodeString(text);
        }
    }
}
