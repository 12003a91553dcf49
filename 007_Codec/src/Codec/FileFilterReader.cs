/*
 * Reads one descriptor's name, flag and value and turns the value into typed results: a yes/no
 * answer, a 32-bit code or a 64-bit size. Each conversion first normalizes and trims the value,
 * then compares it or parses it. When the value cannot be read, it throws WrappedException 202
 * with the descriptor's name and raw value in the message. The static helpers act only when the
 * two arguments they get, combined by XOR, give a set constant.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class FileFilterReader
    {
        /// <summary>
        /// Every instance method reads this one descriptor.
        /// </summary>
        private ChunkReader.Descriptor descriptor;

        public bool GetFlag()
        {
            return descriptor.IsFlagged;
        }

        public bool MatchesName(string name)
        {
            return ByteEncoder.TextEquals(descriptor.Name, name);
        }

        public string GetName()
        {
            // The as cast gives null when Name is not a string, so callers must handle null.
            return descriptor.Name as string;
        }

        public string GetPath()
        {
            // Gives the same result as Formatter; it is null when Value is not a string.
            return descriptor.Value as string;
        }

        public string Formatter()
        {
            return descriptor.Value as string;
        }

        public bool HasValidExtension()
        {
            // Comparisons below work on this normalized and trimmed text, not on the raw Value.
            string text = TextBuilder.TrimToString(EventStreamWriter.NormalizeText(descriptor.Value, 'T', 99), '\u0192', 389);
            // Three strings that count as true are tried first; if none matches, three that count
            // as false are tried.
            if (ControlUtilities.TextMatches(text, StringFactory.GetString(0, 766307606, null), 321, '\u010B')
                || ControlUtilities.TextMatches(text, ArrayHelper.GetString(1387975282, 23, 7), 309, '\u017F')
                || ControlUtilities.TextMatches(text, ChunkWriter.GetString(4L, 85629327, 8, 18), 967, '\u038D'))
            {
                return true;
            }
            if (ControlUtilities.TextMatches(text, HostResolver.DecodeString(typeof(TokenFactory.ReferenceWrapper), 1792540769, 6, null), 57, 's')
                || ControlUtilities.TextMatches(text, PacketSerializer.LookupString('\u00AD', 6, 60405082, 6), 782, '\u0344')
                || ControlUtilities.TextMatches(text, ErrorMessages.GetString('\u0010', 1, 2043366719, 4), 237, '\u00A7'))
            {
                return false;
            }
            // Any text outside both sets is an error, not false; the message holds the raw Value,
            // not the trimmed text.
            throw new WrappedException(202, string.Concat(new string[5]
            {
                StringFactory.GetString(2, 766307624, null),
                descriptor.Name,
                StringFactory.GetString(7, 766307661, null),
                descriptor.Value,
                PacketSerializer.LookupString('\u00A2', 4, 60407251, 13)
            }));
        }

        public int ParseCode()
        {
            string text = TextBuilder.TrimToString(EventStreamWriter.NormalizeText(descriptor.Value, '\u02F1', 710), '\u02DC', 715);
            try
            {
                // On a match the first two characters are skipped and the rest is read as
                // hexadecimal; otherwise the text is read as an integer.
                if (ControlUtilities.TextMatches(text, StringHelper.GetString(695703098, 10, '\u00AD', 3), 289, '\u016A'))
                {
                    return (int)ByteEncoder.ParseHex32(ByteEncoder.SkipChars(text, 2));
                }
                return TeaAlgorithm.ParseIntegerValue(text, (short)756, 750);
            }
            catch (Exception)
            {
                // Any parse failure, hex or integer, ends here with code 202.
                throw new WrappedException(202, string.Concat(new string[5]
                {
                    ResourceLoader.DecryptString(7, null, 11, 813307718),
                    descriptor.Name,
                    StringFactory.GetString(8, 766307650, null),
                    descriptor.Value,
                    PacketSerializer.LookupString('\u0007', 4, 60407251, 30)
                }));
            }
        }

        public long ParseSize()
        {
            string text = TextBuilder.TrimToString(EventStreamWriter.NormalizeText(descriptor.Value, '\u02D4', 739), '\u03E7', 1008);
            try
            {
                // Same two-way choice as ParseCode, but it reads 64 bits, so values too large for
                // ParseCode can still be read here.
                if (ControlUtilities.TextMatches(text, StringHelper.GetString(695703099, 9, '\u0016', 2), 661, '\u02DE'))
                {
                    return ByteEncoder.ParseHex64(ByteEncoder.SkipChars(text, 2));
                }
                return Int64Parser.Parse(text, 941, 992);
            }
            catch (Exception)
            {
                throw new WrappedException(202, string.Concat(new string[5]
                {
                    ResourceLoader.DecryptString(3, null, 6, 813307746),
                    descriptor.Name,
                    StringFactory.GetString(2, 766307656, null),
                    descriptor.Value,
                    PacketSerializer.LookupString('\u0087', 3, 60407252, 16)
                }));
            }
        }

        [SecuritySafeCritical]
        static FileFilterReader()
        {
            // A static constructor runs once, before the type's first use, so the resolver is
            // registered before any member of this class runs.
            ResourceDecoder.RegisterResourceResolver();
        }

        [SecuritySafeCritical]
        internal static string GetExecutablePath(int key, char check)
        {
            string executablePath = null;
            // The path is read only when key XOR check is 77, for example key 77 and check '\0';
            // any other pair returns null.
            if ((key ^ check) - 77 == 0)
            {
                executablePath = Application.ExecutablePath;
            }
            return executablePath;
        }

        [SecuritySafeCritical]
        internal static void SetFilterIndex<T0>(T0 dialog, int filterIndex, short key, int check) where T0 : FileDialog
        {
            // FilterIndex is set only when check XOR key is 108, for example check 108 and key 0;
            // otherwise the dialog is left as it was.
            if ((check ^ key) - 108 == 0)
            {
                dialog.FilterIndex = filterIndex;
            }
        }
    }
}
