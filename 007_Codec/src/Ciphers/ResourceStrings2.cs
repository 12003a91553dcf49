using System;
using System.Security;
using System.Text;

namespace Ciphers
{
    /// <summary>
    /// Turns native certificate and connection records into display text, resolves native handles,
    /// and matches names against comma-separated lists. Every reader first resolves the IntPtr
    /// through AesCipher.ResolvePointer and falls back to a fixed text when the record or its inner
    /// block is null.
    /// </summary>
    internal sealed class ResourceStrings2
    {
        /// <summary>
        /// Returns a fallback text instead of throwing when either the handle or its inner record
        /// is missing. A found name is passed through TrimMarkup, so a known identifier comes back
        /// as its friendly form.
        /// </summary>
        internal static unsafe string ReadName(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 438, 482);
            if (handle != null && handle->ix != null)
                return TrimMarkup(new string((sbyte*)handle->ix->Ⴐ.Ⴄ));
            return MessageFormatter.Ⴓ(10, ' ', 400652099, 7);
        }

        /// <summary>
        /// The bytes are walked from the last index down to zero, so the output shows them in
        /// reverse of their stored order.
        /// </summary>
        internal static unsafe string ReadToken(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 50, 102);
            if (handle == null || handle->ix == null)
                return MessageFormatter.Ⴓ(7, 'Î', 400652098, 6);

            // This is the starting text. A count of zero or less skips the loop and returns it
            // unchanged.
            string text = MessageFormatter.Ⴓ(10, 'K', 400652103, 3);
            byte* bytes = (byte*)AesCipher.ResolvePointer(handle->ix->Ⴗ.Ⴓ, 407, 451);
            int index = handle->ix->Ⴗ.Ⴅ;
            // Decrementing before the read keeps the index in the range 0 to count-1. With a count
            // of 3, the bytes read are 2, 1 and 0.
            while (index > 0)
            {
                index = index - 1;
                int value = bytes[index];
                // Each byte is formatted and appended to the end of the accumulated text.
                text = ArrayListHelper.Ⴅ<string, string>(text, CounterBase.Ⴜ<string>(ref value, EnvironmentText.ႰႣ(1064111742, 2, null), '\u03A2', 905), 'ϣ', 'Χ');
            }
            return text;
        }

        /// <summary>
        /// Only the values 0, 1 and 2 have fixed texts. Any other value is shown as its decimal
        /// number, so an unexpected code still shows up as a number rather than failing.
        /// </summary>
        internal static unsafe string ReadCode(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 762, 686);
            if (handle == null || handle->ix == null)
                return MessageFormatter.Ⴓ(14, 'ë', 400652097, 5);

            switch (handle->ix->Ⴍ)
            {
                case 0:
                    return AesCipher.DecodeString(null, 864263151, 1);
                case 1:
                    return BufferReader.DecodeTableString(1935161504, 1, null);
                case 2:
                    return MessageFormatter.Ⴓ(4, 'T', 400651282, 6);
                default:
                    return handle->ix->Ⴍ.ToString();
            }
        }

        /// <summary>
        /// Works like ReadName, but reads the name one level deeper in the record.
        /// </summary>
        internal static unsafe string ReadLabel(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 571, 623);
            if (handle != null && handle->ix != null)
                return TrimMarkup(new string((sbyte*)handle->ix->Ⴃ.Ⴀ.Ⴄ));
            return MessageFormatter.Ⴓ(1, '\u0089', 400652096, 4);
        }

        /// <summary>
        /// Both time readers share one formatter and differ only in the field and the format text
        /// they pass.
        /// </summary>
        internal static unsafe string ReadHeader(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 119, 35);
            if (handle != null && handle->ix != null)
                return NativeMethods.GetFileTimeMessage(handle->ix->iz, ResourceStrings.Ⴄ(1595533742, null, 7));
            return MessageFormatter.Ⴓ(6, ',', 400652097, 5);
        }

        internal static unsafe string ReadDescription(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 19, 71);
            if (handle != null && handle->ix != null)
                return NativeMethods.GetFileTimeMessage(handle->ix->Ⴀ, ResourceStrings.Ⴄ(1595533736, null, 1));
            return MessageFormatter.Ⴓ(4, '?', 400652103, 3);
        }

        /// <summary>
        /// A false result from the native call is raised as a RasException. Its message joins a
        /// fixed prefix with the text for the current native error code, so the code has to be read
        /// right after the failing call.
        /// </summary>
        internal static unsafe void ApplyFlags(IntPtr e, IntPtr p, int flags)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(p, 489, 445);
            if (!ArrayCopyHelper.ႠႠ(e, handle, flags, null))
                throw new RasException(ArrayListHelper.Ⴅ<string, string>(ControlHelper.Ⴐ(8, 8, null, 1474340548), QosNativeMethods.GetErrorMessage(QosNativeMethods.GetNativeErrorCode()), 'ʋ', 'ˏ'));
        }

        /// <summary>
        /// With a current entry, this returns the address just past it. Incrementing a NativeBlock*
        /// moves by one whole struct, not one byte. Without a current entry, it returns the
        /// record's first entry, or IntPtr.Zero when there is no record.
        /// </summary>
        internal static unsafe IntPtr SeekEntry(IntPtr e, IntPtr p)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 605, 521);
            NativeBlock* block = (NativeBlock*)AesCipher.ResolvePointer(p, 440, 492);
            if (block != null)
            {
                // Pointer arithmetic steps by sizeof(NativeBlock), which is what makes the next
                // adjacent entry reachable.
                block++;
                return ႤႭႣ.Ⴀ((void*)block, 39, 103);
            }
            if (handle == null || handle->ix == null)
                return IntPtr.Zero;
            return (IntPtr)(void*)handle->ix->jc;
        }

        /// <summary>
        /// A missing record counts as zero entries, so callers can loop on the result without a
        /// separate null check.
        /// </summary>
        internal static unsafe int ReadCount(IntPtr e)
        {
            NativeHandle* handle = (NativeHandle*)AesCipher.ResolvePointer(e, 173, 249);
            if (handle == null || handle->ix == null)
                return 0;
            return (int)handle->ix->Ⴅ;
        }

        internal static unsafe string ReadPlainText(IntPtr e)
        {
            NativeBlock* block = (NativeBlock*)AesCipher.ResolvePointer(e, 967, 915);
            return new string((sbyte*)block->Ⴃ);
        }

        internal static unsafe bool IsFlagSet(IntPtr e)
        {
            NativeBlock* block = (NativeBlock*)AesCipher.ResolvePointer(e, 504, 428);
            return block->iy;
        }

        /// <summary>
        /// Walks every context the enumerator yields until it returns null, handing each one to the
        /// provider call.
        /// </summary>
        internal static unsafe void OpenSession(IntPtr e)
        {
            ႰႼႠ info = default;
            NativeHandle* context = null;
            int encoding = 65537;
            while ((context = ArrayCopyHelper.Ⴐ(e, encoding, 0, 0, IntPtr.Zero, context)) != null)
            {
                // The size is reset on every pass because the query takes it by ref and can
                // overwrite it. A leftover value from the previous context would limit the next
                // query.
                int size = 512;
                IntPtr provider = IntPtr.Zero;
                // The provider call is made only when the property query succeeds. A context whose
                // query fails is still released by the next enumerator call.
                if (ArrayCopyHelper.ႠႣ(context, 2, &info, ref size))
                    NativeLoader.Md5Hash.Invoke(ref provider, new string(info.Ⴄ), new string(info.Ⴗ), info.Ⴐ, info.Ⴀ | 16u);
                // Each context is passed back to the enumerator as the previous one, which
                // releases it, so none stays open whether or not the query succeeded.
            }
        }

        /// <summary>
        /// Tries the lookup with the base flag first. On failure it retries once: with bit 32 added
        /// when p is null or ComputeHash on p is nonzero, and otherwise with a null name. If both
        /// attempts give IntPtr.Zero, it throws a RasException that includes the last error text.
        /// </summary>
        internal static unsafe IntPtr Resolve(NativeRef e, string p)
        {
            uint flags = 1u;
            IntPtr handle = ArrayCopyHelper.Ⴅ(&e, p, flags);
            // The retry happens only when the first result is IntPtr.Zero. A handle from the first
            // attempt is returned without a second call.
            if (NativeCalls.HandlesEqual(handle, IntPtr.Zero, 672, 700))
            {
                if (p == null || AesCipher.ComputeHash<string>(p, 47, 103) != 0)
                    handle = ArrayCopyHelper.Ⴅ(&e, p, 32u | flags);
                else
                    handle = ArrayCopyHelper.Ⴅ(&e, (string)null, flags);
            }
            // The last error text is read immediately after the failed lookup, before any other
            // native call can change it.
            if (NativeCalls.HandlesEqual(handle, IntPtr.Zero, 725, 713))
                throw new RasException(ArrayListHelper.Ⴅ<string, string>(AesCipher.DecodeString(p, 864263139, 6), QosNativeMethods.GetLastErrorText(), '\u0011', 'U'));
            return handle;
        }

        /// <summary>
        /// Maps a known identifier to its friendly name. The tests run top to bottom and the first
        /// match wins, so the order of these checks decides the result whenever two tests could
        /// both match. Input that matches nothing is returned unchanged.
        /// </summary>
        internal static string TrimMarkup(string e)
        {
            // These tests go through ProviderBase.Ⴀ. From here on, a new identifier only takes
            // effect if no earlier test already matches its text.
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(null, 864263109, 6), '̬', 'ͩ'))
                return ResourceLookup.Ⴗ(17, 2, typeof(BlockCipher), 54518220);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064111715, 2, null), 'ǰ', 'Ƶ'))
                return MessageFormatter.Ⴓ(15, '\u0017', 400651267, 8);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161533, 5, null), 'ː', 'ʕ'))
                return ErrorMessages.Ⴐ(7, 8, 434741060);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(0, 1, typeof(RasNativeListNode), 54518372), 'Ͻ', 'θ'))
                return ControlHelper.Ⴐ(8, 4, null, 1474340352);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(0, '\u0097', 400651272, 8), 'ʢ', '˧'))
                return KeyContextHolder.Ⴄ(297991176, 1, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(0, 6, 434741077), 't', '1'))
                return ResourceStrings.Ⴄ(1595533765, null, 5);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(14, 6, null, 1474340368), '̺', 'Ϳ'))
                return BufferReader.DecodeKeyedString(null, 1881472622, e, 5);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991230, 8, null), '\u0093', 'Ö'))
                return AesCipher.DecodeString(e, 864263093, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533779, null, 4), 'ʵ', '˰'))
                return EnvironmentText.ႰႣ(1064111639, 3, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472614, null, 4), 'ʽ', '˸'))
                return BufferReader.DecodeTableString(1935161481, 4, e);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(null, 864263083, 2), 'ʢ', '˧'))
                return ResourceLookup.Ⴗ(24, 4, typeof(RuntimeSettings), 54518398);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064111644, 1, null), 'ȴ', 'ɱ'))
                return MessageFormatter.Ⴓ(3, 'æ', 400651316, 3);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161500, 8, null), 'ħ', 'Ţ'))
                return ErrorMessages.Ⴐ(9, 1, 434741037);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(5, 6, typeof(ႥႳႨ), 54518407), '͜', '̙'))
                return ControlHelper.Ⴐ(8, 3, null, 1474340408);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(4, 'ü', 400651302, 8), 'ɒ', 'ȗ'))
                return KeyContextHolder.Ⴄ(297991208, 3, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(5, 3, 434741046), 'ƒ', 'Ǘ'))
                return ResourceStrings.Ⴄ(1595533797, null, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(12, 1, null, 1474340400), 'Ǟ', 'ƛ'))
                return BufferReader.DecodeKeyedString(null, 1881472909, e, 4);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991633, 0, null), '̌', '͉'))
                return AesCipher.DecodeString(e, 864263057, 5);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935162190, 0, e), '˙', 'ʜ'))
                return EnvironmentText.ႰႣ(1064111671, 1, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(7, 3, 434741046), 'ɜ', 'ș'))
                return BufferReader.DecodeTableString(1935161580, 7, null);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(10, 5, null, 1474340404), '˓', 'ʖ'))
                return ResourceLookup.Ⴗ(26, 2, typeof(ႠႷႣ.ႭႰ), 54518425);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991633, 0, null), 'ͤ', '̡'))
                return MessageFormatter.Ⴓ(5, '(', 400651367, 0);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161588, 2, null), '\u001C', 'Y'))
                return ErrorMessages.Ⴐ(0, 8, 434740996);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(5, 6, typeof(ႼႭ), 54518432), '̀', '̅'))
                return ControlHelper.Ⴐ(2, 7, null, 1474340447);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(14, 'u', 400651406, 2), 'ɻ', 'Ⱦ'))
                return KeyContextHolder.Ⴄ(297991627, 3, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(13, 8, 434741014), 'Ǚ', 'Ɯ'))
                return ResourceStrings.Ⴄ(1595533585, null, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(3, 2, null, 1474340460), 'Ϗ', 'Ί'))
                return BufferReader.DecodeKeyedString(null, 1881472899, e, 0);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991676, 4, null), 'E', '\0'))
                return AesCipher.DecodeString(e, 864263013, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533603, null, 5), '®', 'ë'))
                return EnvironmentText.ႰႣ(1064111676, 0, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472945, null, 2), 'ŧ', 'Ģ'))
                return BufferReader.DecodeTableString(1935161645, 5, null);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(e, 864262993, 3), 'đ', 'Ŕ'))
                return ResourceLookup.Ⴗ(24, 7, typeof(RuntimeSettings), 54518515);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064111652, 1, null), 'Ǣ', 'Ƨ'))
                return MessageFormatter.Ⴓ(0, '¡', 400651474, 5);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161661, 5, null), 'ȳ', 'ɶ'))
                return ErrorMessages.Ⴐ(5, 2, 434739444);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(8, 2, typeof(ႠႠႳ), 54518537), 'ʦ', 'ˣ'))
                return ControlHelper.Ⴐ(3, 0, null, 1474340237);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(16, 6, typeof(ႠႷႣ.ႷႭ), 54518541), 'ƾ', 'ǻ'))
                return KeyContextHolder.Ⴄ(297991573, 5, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(15, 7, 434739395), 'ɱ', 'ȴ'))
                return ResourceStrings.Ⴄ(1595533646, null, 1);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(7, 6, null, 1474340246), 'Ś', 'ğ'))
                return BufferReader.DecodeKeyedString(null, 1881472988, e, 4);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991561, 8, null), 'ó', '¶'))
                return AesCipher.DecodeString(null, 864262975, 4);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533663, null, 4), 'ͦ', '̣'))
                return EnvironmentText.ႰႣ(1064112094, 2, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472974, null, 6), 'ŷ', 'Ĳ'))
                return BufferReader.DecodeTableString(1935161617, 0, null);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(null, 864262959, 7), 'ì', '©'))
                return ResourceLookup.Ⴗ(26, 1, typeof(ControlChecker), 54518557);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064112119, 5, null), 'e', ' '))
                return MessageFormatter.Ⴓ(15, '"', 400651514, 1);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161712, 5, e), 'Ý', '\u0098'))
                return ErrorMessages.Ⴐ(15, 6, 434739417);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(28, 1, typeof(EncryptorTransform), 54518579), 'ɳ', 'ȶ'))
                return ControlHelper.Ⴐ(13, 6, null, 1474340285);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(13, '¢', 400651502, 3), '͇', '̂'))
                return KeyContextHolder.Ⴄ(297991600, 8, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(2, 6, 434739372), '\u0378', '̽'))
                return ResourceStrings.Ⴄ(1595533665, null, 5);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(2, 5, null, 1474340299), 'ǿ', 'ƺ'))
                return BufferReader.DecodeKeyedString(null, 1881473010, null, 3);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991599, 0, null), '\u0006', 'C'))
                return AesCipher.DecodeString(e, 864262933, 4);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533963, null, 7), 'Û', '\u009E'))
                return EnvironmentText.ႰႣ(1064112102, 3, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472997, e, 3), 'ė', 'Œ'))
                return BufferReader.DecodeTableString(1935161782, 2, e);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(e, 864262924, 8), 'ĕ', 'Ő'))
                return ResourceLookup.Ⴗ(5, 7, typeof(CacheException), 54518604);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064112027, 8, null), 'Γ', 'ϖ'))
                return MessageFormatter.Ⴓ(11, '\u000B', 400651030, 4);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161752, 3, null), 'ƍ', 'ǈ'))
                return ErrorMessages.Ⴐ(9, 2, 434739328);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(17, 8, typeof(CipherFactory.DigestMessage), 54518610), 'x', '='))
                return ControlHelper.Ⴐ(14, 0, null, 1474340308);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(e, 864262711, 0), 'Ƃ', 'Ǉ'))
                return KeyContextHolder.Ⴄ(297991489, 1, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(6, 0, 434739349), 'χ', '\u0382'))
                return ResourceStrings.Ⴄ(1595533968, null, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(1, 1, null, 1474340334), 'Ǔ', 'Ɩ'))
                return BufferReader.DecodeKeyedString(null, 1881472781, null, 0);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991496, 7, null), 'Ώ', 'ϊ'))
                return AesCipher.DecodeString(null, 864263402, 5);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533998, null, 8), 'Ƃ', 'Ǉ'))
                return EnvironmentText.ႰႣ(1064112004, 7, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472773, null, 5), 'É', '\u008C'))
                return BufferReader.DecodeTableString(1935161850, 1, e);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(e, 864263395, 4), '¥', 'à'))
                return ResourceLookup.Ⴗ(20, 7, typeof(ႠႷႣ.ႭႷ), 54518666);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064112009, 5, null), '˵', 'ʰ'))
                return MessageFormatter.Ⴓ(11, 'u', 400651017, 7);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935161794, 4, null), 'Ϥ', 'Ρ'))
                return ErrorMessages.Ⴐ(9, 6, 434739303);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(16, 3, typeof(ႠႳႰ), 54518688), 'Ŏ', 'ċ'))
                return ControlHelper.Ⴐ(14, 2, null, 1474340323);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(14, '\0', 400651069, 7), 'Ƭ', 'ǩ'))
                return KeyContextHolder.Ⴄ(297991551, 8, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(13, 4, 434739322), '¿', 'ú'))
                return ResourceStrings.Ⴄ(1595534011, null, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(7, 7, null, 1474340345), '\u0001', 'D'))
                return BufferReader.DecodeKeyedString(null, 1881472831, null, 5);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991523, 4, null), 'ʀ', '˅'))
                return AesCipher.DecodeString(e, 864263389, 0);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595534031, null, 3), 'Ɲ', 'ǘ'))
                return EnvironmentText.ႰႣ(1064112041, 1, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472808, null, 5), 'Ϡ', 'Υ'))
                return BufferReader.DecodeTableString(1935161811, 2, e);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(e, 864263375, 2), '7', 'r'))
                return ResourceLookup.Ⴗ(3, 5, typeof(ႥႳႤ), 54518699);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064111960, 5, null), 'ë', '®'))
                return MessageFormatter.Ⴓ(14, 'L', 400651055, 4);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935162912, 1, e), 'Φ', 'ϣ'))
                return ErrorMessages.Ⴐ(9, 8, 434739273);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(0, 5, typeof(CertificateManagerForm), 54518715), 'Ţ', 'ħ'))
                return ControlHelper.Ⴐ(7, 0, null, 1474340105);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(14, 'Ý', 400651100, 7), 'Ű', 'ĵ'))
                return KeyContextHolder.Ⴄ(297991447, 1, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(3, 0, 434739294), 'ɮ', 'ȫ'))
                return ResourceStrings.Ⴄ(1595534037, null, 8);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(7, 8, null, 1474340114), 'ʇ', '˂'))
                return BufferReader.DecodeKeyedString(null, 1881472863, e, 5);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991429, 3, null), 'Ʃ', 'Ǭ'))
                return AesCipher.DecodeString(null, 864263352, 6);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595534058, null, 6), 'ϸ', 'ν'))
                return EnvironmentText.ႰႣ(1064111900, 7, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472844, e, 6), '̃', '͆'))
                return BufferReader.DecodeTableString(1935162931, 2, null);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(null, 864263337, 2), 'ϙ', 'Μ'))
                return ResourceLookup.Ⴗ(27, 3, typeof(RasNativeInfo), 54518733);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064111931, 2, null), 'ψ', '\u038D'))
                return MessageFormatter.Ⴓ(13, 'Ý', 400651080, 3);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935162943, 3, e), 'ͩ', '̬'))
                return ErrorMessages.Ⴐ(1, 1, 434739247);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(21, 0, typeof(DisposableBase), 54518744), 'Η', 'ϒ'))
                return ControlHelper.Ⴐ(1, 4, null, 1474340142);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(5, '.', 400651129, 3), 'Q', '\u0014'))
                return KeyContextHolder.Ⴄ(297991472, 6, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(14, 1, 434739259), 'Ž', 'ĸ'))
                return ResourceStrings.Ⴄ(1595534073, null, 5);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(7, 8, null, 1474340147), 'T', '\u0011'))
                return BufferReader.DecodeKeyedString(null, 1881472891, e, 1);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297991469, 6, null), 'ƺ', 'ǿ'))
                return AesCipher.DecodeString(null, 864263315, 8);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533824, null, 8), 'Ĥ', 'š'))
                return EnvironmentText.ႰႣ(1064111912, 1, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881472876, null, 2), 'Ƿ', 'Ʋ'))
                return BufferReader.DecodeTableString(1935162903, 4, e);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(null, 864263304, 5), '\u009E', 'Û'))
                return ResourceLookup.Ⴗ(2, 7, typeof(ႼႼ), 54518767);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064110302, 0, null), 'ǋ', 'Ǝ'))
                return MessageFormatter.Ⴓ(3, 'L', 400651108, 5);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935162984, 5, e), 'ͱ', '̴'))
                return ErrorMessages.Ⴐ(4, 3, 434739209);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(2, 5, typeof(ႠႷႤ), 54518790), 'ʝ', '˘'))
                return ControlHelper.Ⴐ(7, 6, null, 1474340173);
            if (ProviderBase.Ⴀ<string, string>(e, MessageFormatter.Ⴓ(8, 'L', 400651139, 6), 'Ò', '\u0097'))
                return KeyContextHolder.Ⴄ(297990878, 5, null);
            if (ProviderBase.Ⴀ<string, string>(e, ErrorMessages.Ⴐ(3, 7, 434739696), 'Ƕ', 'Ƴ'))
                return ResourceStrings.Ⴄ(1595533854, null, 6);
            if (ProviderBase.Ⴀ<string, string>(e, ControlHelper.Ⴐ(6, 0, null, 1474340165), '\u0080', 'Å'))
                return BufferReader.DecodeKeyedString(null, 1881471133, e, 3);
            if (ProviderBase.Ⴀ<string, string>(e, KeyContextHolder.Ⴄ(297990861, 8, null), 'Ώ', 'ϊ'))
                return AesCipher.DecodeString(null, 864263295, 7);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceStrings.Ⴄ(1595533868, null, 7), 'Æ', '\u0083'))
                return EnvironmentText.ႰႣ(1064110287, 4, null);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeKeyedString(null, 1881471114, null, 4), 'ʈ', 'ˍ'))
                return BufferReader.DecodeTableString(1935163007, 5, e);
            if (ProviderBase.Ⴀ<string, string>(e, AesCipher.DecodeString(e, 864263275, 5), 'ͷ', '̲'))
                return ResourceLookup.Ⴗ(11, 2, typeof(RuntimeSettings), 54518816);
            if (ProviderBase.Ⴀ<string, string>(e, EnvironmentText.ႰႣ(1064110308, 7, null), ';', '̻'))
                return MessageFormatter.Ⴓ(11, 'x', 400651194, 8);
            if (ProviderBase.Ⴀ<string, string>(e, BufferReader.DecodeTableString(1935162967, 3, null), 'ɩ', 'Ȭ'))
                return ErrorMessages.Ⴐ(7, 8, 434739660);
            if (ProviderBase.Ⴀ<string, string>(e, ResourceLookup.Ⴗ(8, 6, typeof(ႠႳႣ), 54518849), 'û', '¾'))
                return ControlHelper.Ⴐ(15, 6, null, 1474340204);
            // This last group compares with string.Equals, so only an exact, case-sensitive match
            // is translated here.
            if (e.Equals(MessageFormatter.Ⴓ(9, 'f', 400651218, 0)))
                return KeyContextHolder.Ⴄ(297990910, 0, null);
            if (e.Equals(ErrorMessages.Ⴐ(2, 6, 434739674)))
                return ResourceStrings.Ⴄ(1595533882, null, 8);
            if (e.Equals(ControlHelper.Ⴐ(12, 3, null, 1474340211)))
                return BufferReader.DecodeKeyedString(null, 1881471148, null, 5);
            if (e.Equals(KeyContextHolder.Ⴄ(297990814, 6, null)))
                return AesCipher.DecodeString(null, 864263253, 0);
            if (e.Equals(ResourceStrings.Ⴄ(1595533905, null, 3)))
                return EnvironmentText.ႰႣ(1064110237, 5, null);
            if (e.Equals(BufferReader.DecodeKeyedString(null, 1881471186, null, 7)))
                return BufferReader.DecodeTableString(1935163054, 1, null);
            if (e.Equals(AesCipher.DecodeString(null, 864263223, 0)))
                return ResourceLookup.Ⴗ(31, 2, typeof(ႥႰႠ), 54518886);
            if (e.Equals(EnvironmentText.ႰႣ(1064110259, 0, null)))
                return MessageFormatter.Ⴓ(4, 'u', 400651253, 8);
            if (e.Equals(BufferReader.DecodeTableString(1935163014, 0, e)))
                return ErrorMessages.Ⴐ(13, 7, 434739592);
            if (e.Equals(ResourceLookup.Ⴗ(15, 5, typeof(ႠႷႥ), 54518919)))
                return ControlHelper.Ⴐ(9, 6, null, 1474340002);
            if (e.Equals(MessageFormatter.Ⴓ(2, 'g', 400650782, 3)))
                return KeyContextHolder.Ⴄ(297990836, 2, null);
            if (e.Equals(ResourceStrings.Ⴄ(1595533944, null, 0)))
                return EnvironmentText.ႰႣ(1064110160, 2, null);
            if (e.Equals(BufferReader.DecodeTableString(1935163104, 0, null)))
                return ErrorMessages.Ⴐ(14, 3, 434739558);
            if (e.Equals(ControlHelper.Ⴐ(13, 4, null, 1474340032)))
                return BufferReader.DecodeKeyedString(null, 1881471224, null, 7);
            if (e.Equals(AesCipher.DecodeString(null, 864263194, 7)))
                return ResourceLookup.Ⴗ(1, 8, typeof(ႰႳႳ), 54518928);
            // Unrecognised input passes through as is, so callers always get some text back.
            return e;
        }

        /// <summary>
        /// Returns true at once when the first check between p and e succeeds. Otherwise e is read
        /// as a comma-separated list of items, where double quotes let an item contain commas.
        /// Leading spaces of an item are skipped, quote characters are not kept, and the collected
        /// text is then looked up inside p.
        /// </summary>
        internal static bool MatchesPattern(string e, string p)
        {
            if (ႥႷႤ.Ⴗ<string, string>(p, e, 'Ò', 224) >= 0)
                return true;

            StringBuilder builder = new StringBuilder();
            int length = 0;
            bool quoted = false;
            // The loop bound is evaluated again on every pass.
            for (int i = 0; i < AesCipher.ComputeHash<string>(e, 320, 264); i++)
            {
                char c = ShellHelper.GetCharAt<string>(e, i, '*', 55);
                // A length of 0 means no character of the current item has been written yet. Only
                // spaces before the first character are skipped, so inner spaces are kept: for " a
                // b", the item becomes "a b".
                if (length == 0 && c == ' ')
                    continue;
                // A comma ends the item only outside quotes. For "x,y" inside quotes, the item
                // becomes x,y.
                if (!quoted && c == ',')
                {
                    // Resetting the length makes the next item skip its leading spaces again and
                    // write from position 0.
                    length = 0;
                    CacheStore.Ⴐ<string, StringBuilder>(builder, 0, AesCipher.DecodeString(p, 864263168, 3), 220, '½');
                    continue;
                }
                if (c == '"')
                {
                    // The quote only toggles the state and is never copied, so "ab" and ab build
                    // the same text.
                    quoted = !quoted;
                    continue;
                }
                // Writes the character at the current position, then advances the length.
                global::Ciphers.ႠႳ.Ⴀ<StringBuilder>(builder, length++, c, 'Ź', 'Ŧ');
            }
            // This is a substring test on the built text.
            return p.IndexOf(builder.ToString()) >= 0;
        }

        public ResourceStrings2()
        {
        }

        /// <summary>
        /// Runs ModuleInit.Ⴗ once, before any member of this class is used.
        /// </summary>
        [SecuritySafeCritical]
        static ResourceStrings2()
        {
            ModuleInit.Ⴗ();
        }
    }
}
