using System;

namespace Codec
{
    /// <summary>
    /// Holds a value split into a first and a second part, together with the entries of the selected mode.
    /// </summary>
    internal sealed partial class PathSettings : StringUtil
    {
        /// <summary>
        /// Entries shared by all instances.
        /// </summary>
        private static EntryCollection defaultEntries;

        /// <summary>
        /// The part in front of the separator.
        /// </summary>
        private string firstPart;

        /// <summary>
        /// Entries of the selected mode.
        /// </summary>
        private EntryCollection entries = new EntryCollection();

        static PathSettings()
        {
            StaticInitializer.Initialize();
            defaultEntries = new EntryCollection();
            defaultEntries.Add(StringDecoder2.Decode(857408700, 'T', 3));
            defaultEntries.Add(MessageText.GetString(148881800, null, 2, 23));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathSettings"/> class.
        /// </summary>
        /// <param name="detectMode">Whether the mode is chosen from the system's default code page.</param>
        public PathSettings(bool detectMode)
        {
            // When detectMode is false, Configure is never called, so the parts stay null and
            // entries stays empty until a caller selects a mode.
            if (detectMode)
            {
                // Code page 932 is the Japanese Shift_JIS page, so only systems with that default
                // start in mode 1; every other code page selects mode 0.
                if (InteropHelpers.GetCodePage<System.Text.Encoding>(StringUtil.GetDefaultEncoding(), 456, 'ǜ') == 932)
                    Configure(1);
                else
                    Configure(0);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PathSettings"/> class.
        /// </summary>
        public PathSettings()
            : this(true)
        {
        }

        /// <summary>
        /// Selects the mode and fills the parts and entries for it.
        /// </summary>
        /// <param name="newMode">The mode; values outside 0 and 1 select 0.</param>
        internal void Configure(int newMode)
        {
            // Clamps the mode so that any value below 0 or above 1 falls back to 0, which keeps
            // GetMode within 0 and 1.
            mode = newMode < 0 || newMode >= 2 ? 0 : newMode;
            // A new collection replaces the old one, so entries from an earlier mode never carry
            // over into the new one.
            entries = new EntryCollection();

            if (mode == 1)
            {
                secondPart = MessageText.GetString(148881909, null, 6, 17);
                firstPart = StringDecoder2.Decode(857408699, 'È', 4);
                entries.Add(MessageText.GetString(148881904, null, 3, 22));
                entries.Add(MessageText.GetString(148881805, null, 7, 1));
            }
            else
            {
                // Mode 0 clears both parts, so the getters and Combine return their default values
                // until SplitPath fills them.
                secondPart = null;
                firstPart = null;
                entries.Add(StringDecoder2.Decode(857408699, 'ß', 4));
                entries.Add(StringDecoder2.Decode(857408699, '\u009F', 4));
                entries.Add(MessageText.GetString(148881803, null, 1, 9));
            }
        }

        /// <summary>
        /// Returns the mode.
        /// </summary>
        /// <returns>System.Int32.</returns>
        internal int GetMode()
        {
            return mode;
        }

        /// <summary>
        /// Joins the first and the second part.
        /// </summary>
        /// <returns>System.String.</returns>
        internal string Combine()
        {
            string result = firstPart != null ? firstPart : StringDecoder2.Decode(857408702, '\u009A', 1);

            // With no usable second part, or one equal to the first, the first part is returned
            // alone, so the same part is never joined to itself.
            if (secondPart == null
                || DsaKeyPair.ComputeChecksum<string>(secondPart, 614, 'ɬ') <= 0
                || Hash224Algorithm.AreEqual<string, string>(result, secondPart, 138, 196))
                return result;

            // The joining text is only inserted when the first part is not empty; an empty first
            // part leaves the second part standing alone.
            if (DsaKeyPair.ComputeChecksum<string>(result, 100, 'n') > 0)
                result = GenericStrings.Concat<string, string>(result, ResourceLookup.GetString(1359359638, null, null, 3), 'Ύ', 951);

            return result + secondPart;
        }

        /// <summary>
        /// Splits the given text into the first and the second part.
        /// </summary>
        /// <param name="text">The text to split.</param>
        internal void SplitPath(string text)
        {
            // A null input is replaced by a default text, so the split below never sees null.
            text = text == null ? StringDecoder2.Decode(857408695, 'v', 8) : text;

            var index = ListHelper.IndexOf<string, string>(text, ResourceLookup.GetString(1359359636, text, null, 1), '\\', 65);
            // When no separator is found, both parts receive the whole text rather than leaving
            // one of them empty.
            firstPart = index == -1 ? text : StringUtil.SubstringRange(text, 0, index);
            // The character at the separator index is skipped, so neither part contains the
            // separator.
            secondPart = index == -1 ? text : StringUtil.SubstringFrom(text, index + 1);
        }

        /// <summary>
        /// Returns the first part.
        /// </summary>
        /// <returns>The first part, or a default value.</returns>
        internal string GetFirstPart()
        {
            string value;
            if (firstPart == null)
                value = StringDecoder2.Decode(857408696, '>', 7);
            else
                value = firstPart;
            return value;
        }

        /// <summary>
        /// Returns the second part.
        /// </summary>
        /// <returns>The second part, or a default value.</returns>
        internal string GetSecondPart()
        {
            string value;
            if (secondPart == null)
                value = StringDecoder2.Decode(857408701, '\u0016', 2);
            else
                value = secondPart;
            return value;
        }

        /// <summary>
        /// Converts a byte array to a string.
        /// </summary>
        /// <param name="data">The bytes to convert.</param>
        /// <returns>The string.</returns>
        internal string DecodeValue(byte[] data)
        {
            // A null or empty first part falls back to the plain conversion instead of naming an
            // encoding.
            if (firstPart != null && DsaKeyPair.ComputeChecksum<string>(firstPart, 846, '\u0344') > 0)
                return StringUtil.DecodeBytes(data, firstPart);
            return StringUtil.BytesToString(data);
        }

        /// <summary>
        /// Converts a string to a byte array.
        /// </summary>
        /// <param name="text">The string to convert.</param>
        /// <returns>The byte array.</returns>
        internal byte[] ToByteArray(string text)
        {
            // Encoding uses the second part while decoding uses the first, so the two directions
            // may apply different settings.
            if (secondPart != null && DsaKeyPair.ComputeChecksum<string>(secondPart, 830, '̴') > 0)
                return StringUtil.EncodeString(text, secondPart);
            return StringUtil.StringToBytes(text);
        }
    }
}
