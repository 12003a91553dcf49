/*
 * Reads fields out of native structures reached through pointer handles and turns them into
 * strings, integers, flags or addresses, with a fixed fallback message whenever a structure or its
 * parent is missing. Raw text read from a structure goes through a long lookup table in
 * DecodeAnsiString, which swaps known keys for replacement strings and passes unknown text through
 * unchanged. Failed native calls are turned into ႤႤႨ exceptions built from a message prefix and
 * the last error text. The static constructor registers a resource resolver first, so every helper
 * runs with that resolver in place.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Codec
{
    internal sealed class NativeHelpers
    {
        /// <summary>
        /// Because the class has an explicit static constructor, the runtime runs it before the
        /// first access to any static member, so the resolver registration happens before any
        /// helper below can run.
        /// </summary>
        [SecuritySafeCritical]
        static NativeHelpers()
        {
            ResourceDecoder.RegisterResourceResolver();
        }

        /// <summary>
        /// Returns text from the node's parent, or the fallback message when the handle converts to
        /// null or the node has no parent; both checks are needed because the text sits one pointer
        /// away from the node.
        /// </summary>
        internal static unsafe string ReadNativeString(nint handle)
        {
            // The two char arguments go to PointerHelper.ConvertToPointer along with the handle;
            // each method passes its own pair, so copy the pair unchanged when editing a call.
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, 'ɯ', 'Ȳ');
            if (node != null && node->Parent != null)
                return DecodeAnsiString(new string((sbyte*)node->Parent->Ⴓ.Ⴃ));
            return ErrorMessages.Ⴅ('¤', 15, 2043365929, 6);
        }

        /// <summary>
        /// Builds a string from a native byte array by formatting each byte and appending it to a
        /// starting text taken from ErrorMessages.
        /// </summary>
        internal static unsafe string ReadObjectString(nint handle)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, 'ð', '\u00AD');
            if (node == null || node->Parent == null)
                return ErrorMessages.Ⴅ('c', 7, 2043365930, 5);

            // This starting text is also the result when the byte count is zero or negative,
            // because the loop below then never runs.
            string text = ErrorMessages.Ⴅ('z', 4, 2043365935, 0);
            // The byte pointer and the count come from the same parent field group, so the loop
            // relies on the count matching the buffer length.
            byte* bytes = (byte*)PointerHelper.ConvertToPointer(node->Parent->Ⴀ.Ⴈ, 'ţ', 'ľ');
            int count = node->Parent->Ⴀ.Ⴓ;
            // The loop walks the bytes from last to first, so the output reverses the stored
            // order: for bytes {0x01, 0x02, 0x03} and count 3 it formats index 2, then 1, then 0.
            while (count > 0)
            {
                // The count is decremented before the read, so the first index read is count - 1
                // and the loop never touches index count.
                count--;
                int value = bytes[count];
                // Each byte goes through ReportGenerator.FormatValue with a format from
                // ArrayHelper, and the piece is joined onto the accumulated text with
                // ContentMessage.CombinePaths.
                text = ContentMessage.CombinePaths<string, string>(text, ReportGenerator.FormatValue<string>(ref value, ArrayHelper.Ⴀ(1387976382, 15, 5), 0, '\u0001'), 474, 'ǽ');
            }
            return text;
        }

        /// <summary>
        /// Maps a small numeric field of the parent to text: three values get fixed strings and any
        /// other value is written out as a number.
        /// </summary>
        internal static unsafe string ReadComparableString(nint handle)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, 'š', 'ļ');
            if (node == null || node->Parent == null)
                return ErrorMessages.Ⴅ('c', 3, 2043365928, 7);

            // Only 0, 1 and 2 have named results; any other value, such as 5, falls to the default
            // branch and comes back as the decimal string "5".
            switch (node->Parent->Ⴄ)
            {
                case 0:
                    return StringFactory.Ⴀ(6, 766304287, null);
                case 1:
                    return ChunkWriter.Ⴃ(8L, 85630293, 2, 6);
                case 2:
                    return ErrorMessages.Ⴅ('P', 14, 2043365878, 3);
                default:
                    return node->Parent->Ⴄ.ToString();
            }
        }

        /// <summary>
        /// Works like ReadNativeString but takes its zero-terminated bytes from a more deeply
        /// nested field of the parent, and it also passes the raw text through DecodeAnsiString.
        /// </summary>
        internal static unsafe string ReadEnumerableString(nint handle)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, 'Z', '\u0007');
            if (node != null && node->Parent != null)
                return DecodeAnsiString(new string((sbyte*)node->Parent->Ⴐ.Ⴃ.Ⴃ));
            return ErrorMessages.Ⴅ('A', 11, 2043365934, 1);
        }

        /// <summary>
        /// Formats one field of the parent through TimeNative.FormatFileTime with a format string
        /// from StringHelper, and returns the fallback message when there is no node or parent.
        /// </summary>
        internal static unsafe string ReadStringValue(nint handle)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, '̴', 'ͩ');
            if (node != null && node->Parent != null)
                return TimeNative.FormatFileTime(node->Parent->Ⴈ, StringHelper.Ⴗ(695703706, 13, '1', 2));
            return ErrorMessages.Ⴅ('\u008B', 7, 2043365927, 8);
        }

        /// <summary>
        /// Same shape as ReadStringValue, but it formats a different field of the parent and uses
        /// its own format string, so the two methods give separate values from the same structure.
        /// </summary>
        internal static unsafe string ReadCastString(nint handle)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, '?', 'b');
            if (node != null && node->Parent != null)
                return TimeNative.FormatFileTime(node->Parent->Ⴅ, StringHelper.Ⴗ(695703711, 7, '³', 7));
            return ErrorMessages.Ⴅ(':', 11, 2043365932, 3);
        }

        /// <summary>
        /// Passes the instance, the converted member node and the flags to the native call ႤႠႠ.ႤႤ
        /// and reports nothing on success; a false result becomes an exception.
        /// </summary>
        internal static unsafe void InvokeMember(nint instance, nint member, int flags)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(member, 'U', '\b');
            // The exception text joins a decrypted prefix with the formatted last Win32 error
            // code, so the code reflects the native call that has just failed.
            if (!ႤႠႠ.ႤႤ(instance, node, flags, null))
                throw new ႤႤႨ(ContentMessage.CombinePaths<string, string>(ResourceLoader.DecryptString(7, null, 7, 813306780), QosNative.FormatErrorMessage(QosNative.GetLastWin32Error()), 618, 'ɍ'));
        }

        /// <summary>
        /// Returns an address taken from either a cursor or a node; the cursor wins whenever it is
        /// non-null, even if a node is also given.
        /// </summary>
        internal static unsafe nint GetInstanceHandle(nint node, nint cursor)
        {
            ႤႨႷ* nodePointer = (ႤႨႷ*)PointerHelper.ConvertToPointer(node, 'ǈ', 'ƕ');
            ႤႨႠ* cursorPointer = (ႤႨႠ*)PointerHelper.ConvertToPointer(cursor, '̊', '͗');
            if (cursorPointer != null)
            {
                // Incrementing a typed pointer moves it by sizeof(ႤႨႠ), not by one byte: if the
                // struct were 16 bytes, a cursor at 1000 becomes 1016. CipherContext.Ⴃ therefore
                // gets the memory just past the cursor struct.
                cursorPointer++;
                return CipherContext.Ⴃ((void*)cursorPointer, 417, 429);
            }
            // Without a cursor, a missing node or parent gives IntPtr.Zero, so callers must treat
            // zero as "no handle".
            if (nodePointer == null || nodePointer->Parent == null)
                return IntPtr.Zero;
            return (IntPtr)(void*)nodePointer->Parent->ji;
        }

        /// <summary>
        /// Returns zero when the node or its parent is missing, so a real value of zero can't be
        /// told apart from a missing structure.
        /// </summary>
        internal static unsafe int ReadIntValue(nint handle)
        {
            ႤႨႷ* node = (ႤႨႷ*)PointerHelper.ConvertToPointer(handle, 'Ǐ', 'ƒ');
            if (node == null || node->Parent == null)
                return 0;
            // The explicit cast to int keeps only what fits in an int; in the default unchecked
            // context an oversized value wraps instead of throwing.
            return (int)node->Parent->jh;
        }

        /// <summary>
        /// Reads zero-terminated bytes straight from the cursor's pointer field; the caller must
        /// pass a handle that converts to a valid cursor, because nothing here checks it for null.
        /// </summary>
        internal static unsafe string ReadNameString(nint handle)
        {
            ႤႨႠ* cursor = (ႤႨႠ*)PointerHelper.ConvertToPointer(handle, '\u009F', 'Â');
            return new string((sbyte*)cursor->Pointer);
        }

        /// <summary>
        /// Returns the cursor's IsValid flag as it is; like ReadNameString it expects the handle to
        /// convert to a real cursor.
        /// </summary>
        internal static unsafe bool ReadBoolValue(nint handle)
        {
            ႤႨႠ* cursor = (ႤႨႠ*)PointerHelper.ConvertToPointer(handle, 'ȴ', 'ɩ');
            return cursor->IsValid;
        }

        /// <summary>
        /// Enumerates entries until the native enumerator returns null. Each entry is queried for
        /// its details, passed to the invoke delegate with bit 16 added to its flags, and then
        /// released by the next enumerator call.
        /// </summary>
        internal static unsafe void InvokeNativeCall(nint handle)
        {
            ႤႷႨ info = default;
            // 65537 is 0x10001, so bits 0 and 16 are set in the flags given to the enumerator on
            // every call.
            int flags = 65537;
            ႤႨႷ* entry = null;
            // Assigning the result to entry inside the loop condition makes each returned entry
            // the last argument of the next call, and the loop ends as soon as the enumerator
            // returns null.
            while ((entry = ႤႠႠ.Ⴄ(handle, flags, 0, 0, IntPtr.Zero, entry)) != null)
            {
                // The size is reset to 512 on each pass because the query takes it by ref and may
                // change it, and the next entry must again start from the full size.
                int size = 512;
                nint result = IntPtr.Zero;
                // The delegate runs only when the query succeeds; the same info struct is reused,
                // so a failed query leaves the previous entry's data in it, but that data is not
                // used because the call is skipped.
                if (ႤႠႠ.ႤႥ(entry, 2, &info, ref size))
                    NativeInterop.hw.Invoke(ref result, new string(info.Ⴀ), new string(info.Ⴐ), info.ho, info.Ⴅ | 16u);
                // Each entry is passed back to the enumerator as the previous one, which releases
                // it, whether or not the query succeeded, so no entry is left open.
            }
        }

        /// <summary>
        /// Looks up an address in the module by name, tries once more with different arguments if
        /// the first lookup gives zero, and throws if it still gets nothing.
        /// </summary>
        internal static unsafe nint ResolveSymbolAddress(ႤႨႭ module, string name)
        {
            // Flag 1 is set on every lookup; only the retry for a null or non-empty name adds 32.
            uint flags = 1u;
            nint address = ႤႠႠ.Ⴅ(&module, name, flags);
            // The retry runs only when StreamEncoder.IsHandleMatch reports that the address
            // matches IntPtr.Zero.
            if (StreamEncoder.IsHandleMatch(address, IntPtr.Zero, 'Ρ', 987))
            {
                // The null check comes first, so MeasureText never gets a null name; a null name
                // or one whose measured length is not zero is retried with flags 33 (32 | 1), and
                // a name of length zero is retried with a null name and flags 1.
                if (name == null || ParameterKeyImporter.MeasureText<string>(name, 'Ǡ', 501) != 0)
                    address = ႤႠႠ.Ⴅ(&module, name, 32u | flags);
                else
                    address = ႤႠႠ.Ⴅ(&module, (string)null, flags);
            }
            // The same zero test is repeated after the retry; a second zero result throws, with
            // the last error message added to a fixed prefix.
            if (StreamEncoder.IsHandleMatch(address, IntPtr.Zero, 'î', 148))
                throw new ႤႤႨ(ContentMessage.CombinePaths<string, string>(StringFactory.Ⴀ(8, 766304286, null), QosNative.GetLastErrorMessage(), 366, 'ŉ'));
            return address;
        }

        /// <summary>
        /// Swaps known raw strings for replacement strings by testing the text against one key
        /// after another; the first matching key decides the result, so the order of these tests
        /// matters if two keys could both match.
        /// </summary>
        internal static string DecodeAnsiString(string text)
        {
            // Each key is built at call time by its decoding helper, so a text that matches late
            // in the chain costs a decode for every earlier key as well.
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(0, 766304308, null), 306, 'Ÿ'))
                return PacketSerializer.LookupString('\u009D', 7, 60406840, 31);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976324, 6, 4), 911, 'υ'))
                return ErrorMessages.Ⴅ('D', 12, 2043365882, 4);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(8L, 85630289, 1, 9), 417, 'ǫ'))
                return HostResolver.DecodeString(typeof(CallbackRegistry.ValidateHandler), 1792540820, 2, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('¸', 8, 60407644, 15), 203, '\u0081'))
                return ResourceLoader.DecryptString(6, null, 15, 813306709);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('r', 0, 2043365860, 5), 830, 'ʹ'))
                return ResourceLookup.Ⴀ(1476011830, null, 2);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(DecoderBase), 1792540840, 3, null), 282, 'Ő'))
                return StringHelper.Ⴗ(695703872, 9, 'F', 3);
            // This key is produced with the input text passed to the decoder, unlike most keys
            // here, which pass null; keep that argument as it is when editing.
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(3, text, 20, 813306690), 623, 'ȥ'))
                return ArgumentErrors.Ⴍ(null, 0, 1955133310, '¦');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476011829, null, 8), 74, '\0'))
                return StringFactory.Ⴀ(8, 766304373, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695703856, 12, 'w', 4), 641, 'ˋ'))
                return ArrayHelper.Ⴀ(1387976338, 21, 1);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 0, 1955133057, '¶'), 276, 'Ş'))
                return ChunkWriter.Ⴃ(11L, 85630308, 6, 7);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(2, 766304392, null), 717, 'ʇ'))
                return PacketSerializer.LookupString('>', 3, 60407557, 19);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976416, 13, 4), 70, '\u000C'))
                return ErrorMessages.Ⴅ('Û', 4, 2043365854, 4);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(11L, 85630318, 5, 10), 112, ':'))
                return HostResolver.DecodeString(typeof(nsoftware.ZenviRio.MornitorService), 1792540851, 5, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('æ', 6, 60407561, 31), 136, 'Â'))
                return ResourceLoader.DecryptString(3, text, 28, 813306735);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('\u009F', 7, 2043365826, 1), 318, 'Ŵ'))
                return ResourceLookup.Ⴀ(1476011818, null, 0);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(StringFactory), 1792542543, 2, null), 705, 'ʋ'))
                return StringHelper.Ⴗ(695703810, 7, 'Ñ', 1);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(5, null, 12, 813306723), 522, 'ɀ'))
                return ArgumentErrors.Ⴍ(null, 5, 1955133081, '/');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476011870, null, 2), 98, '('))
                return StringFactory.Ⴀ(0, 766304415, null);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(10L, 85630779, 2, 27), 538, 'ɐ'))
                return ArrayHelper.Ⴀ(1387976439, 6, 6);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(NativeInterop.ႰႭ), 1792542543, 2, null), 455, 'ƍ'))
                return ChunkWriter.Ⴃ(3L, 85630215, 3, 4);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(1, null, 11, 813306727), 746, 'ʠ'))
                return PacketSerializer.LookupString('\u0013', 6, 60407551, 9);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476011865, null, 5), 601, 'ȓ'))
                return ErrorMessages.Ⴅ('\u0006', 9, 2043365810, 7);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(3L, 85630209, 8, 10), 16, 'Z'))
                return HostResolver.DecodeString(typeof(ColumnHolder), 1792542545, 7, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('\t', 8, 60407522, 21), 40, 'b'))
                return ResourceLoader.DecryptString(7, text, 24, 813306632);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('\u0092', 11, 2043365797, 3), 600, 'Ȓ'))
                return ResourceLookup.Ⴀ(1476011854, null, 5);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(ႤႭႰ), 1792542570, 2, null), 515, 'ɉ'))
                return StringHelper.Ⴗ(695703830, 10, '÷', 3);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(2, text, 27, 813306683), 874, '̠'))
                return ArgumentErrors.Ⴍ(null, 1, 1955133095, '\u0082');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476011902, null, 5), 916, 'Ϟ'))
                return StringFactory.Ⴀ(0, 766304405, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704037, 8, 'r', 0), 681, 'ˣ'))
                return ArrayHelper.Ⴀ(1387976444, 22, 7);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 1, 1955133111, '¸'), 664, '˒'))
                return ChunkWriter.Ⴃ(1L, 85630241, 1, 10);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(0, 766304421, null), 792, '͒'))
                return PacketSerializer.LookupString('7', 4, 60407489, 6);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976394, 17, 6), 907, 'ρ'))
                return ErrorMessages.Ⴅ('_', 13, 2043365785, 7);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(10L, 85630431, 8, 5), 824, 'Ͳ'))
                return HostResolver.DecodeString(typeof(ControlStateHelper), 1792542582, 6, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('.', 1, 60407475, 1), 430, 'Ǥ'))
                return ResourceLoader.DecryptString(3, null, 11, 813306658);
            // The two keys on this and the previous test come from the same LookupString id with
            // different other arguments, so they are separate keys even though the id repeats.
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('I', 1, 60407475, 17), 680, 'ˢ'))
                return ResourceLookup.Ⴀ(1476011924, null, 7);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(ManagedCipher), 1792542486, 8, null), 556, 'ɦ'))
                return StringHelper.Ⴗ(695704049, 9, '\u0010', 3);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(1, null, 18, 813306579), 933, 'ϯ'))
                return ArgumentErrors.Ⴍ(null, 4, 1955133131, 'ø');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476011912, null, 4), 887, '̽'))
                return StringFactory.Ⴀ(8, 766304452, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704010, 12, '{', 4), 599, 'ȝ'))
                return ArrayHelper.Ⴀ(1387976415, 0, 4);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 6, 1955133145, '¯'), 573, 'ɷ'))
                return ChunkWriter.Ⴃ(7L, 85630411, 5, 27);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(6, 766304469, null), 830, 'ʹ'))
                return PacketSerializer.LookupString('\u0096', 6, 60407467, 16);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976245, 10, 0), 327, 'č'))
                return ErrorMessages.Ⴅ('Á', 2, 2043367024, 2);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(14L, 85630461, 7, 10), 577, 'ȋ'))
                return HostResolver.DecodeString(typeof(PlatformInfo), 1792542502, 1, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('A', 1, 60407450, 9), 765, 'ʷ'))
                return ResourceLoader.DecryptString(5, text, 1, 813306622);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('Ê', 4, 2043367014, 6), 410, 'ǐ'))
                return ResourceLookup.Ⴀ(1476011961, null, 2);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(ႠႭႰ), 1792542514, 6, null), 547, 'ɩ'))
                return StringHelper.Ⴗ(695703983, 5, 'X', 8);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(4, null, 28, 813306592), 590, 'Ȅ'))
                return ArgumentErrors.Ⴍ(null, 3, 1955133175, '\u001B');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476011989, null, 3), 241, '»'))
                return StringFactory.Ⴀ(6, 766304508, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695703991, 8, '\u001D', 8), 506, 'ư'))
                return ArrayHelper.Ⴀ(1387976200, 10, 4);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 6, 1955132939, '×'), 482, 'ƨ'))
                return ChunkWriter.Ⴃ(15L, 85630355, 6, 4);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(4, 766304499, null), 230, '¬'))
                return PacketSerializer.LookupString('Z', 7, 60407413, 24);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976213, 2, 3), 888, '̲'))
                return ErrorMessages.Ⴅ('p', 2, 2043367007, 4);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(7L, 85630344, 8, 9), 966, 'Ό'))
                return HostResolver.DecodeString(typeof(ReportGenerator), 1792542683, 7, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('ç', 3, 60407392, 13), 716, 'ʆ'))
                return ResourceLoader.DecryptString(5, text, 1, 813306507);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(8, 766306072, null), 607, 'ȕ'))
                return ResourceLookup.Ⴀ(1476011971, null, 0);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(CallbackRegistry.TextHandler), 1792542700, 1, null), 729, 'ʓ'))
                return StringHelper.Ⴗ(695703944, 12, '{', 2);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(5, null, 0, 813306498), 894, '̴'))
                return ArgumentErrors.Ⴍ(null, 8, 1955132944, '\u0092');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476012020, null, 2), 376, 'Ĳ'))
                return StringFactory.Ⴀ(5, 766304541, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704163, 0, '\u0004', 6), 626, 'ȸ'))
                return ArrayHelper.Ⴀ(1387976291, 0, 5);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 4, 1955132963, 'b'), 314, 'Ű'))
                return ChunkWriter.Ⴃ(15L, 85630388, 8, 13);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(2, 766304530, null), 432, 'Ǻ'))
                return PacketSerializer.LookupString('¿', 6, 60407381, 9);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976299, 13, 0), 730, 'ʐ'))
                return ErrorMessages.Ⴅ('-', 8, 2043366981, 2);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(3L, 85630377, 8, 14), 417, 'ǫ'))
                return HostResolver.DecodeString(typeof(SyslogService.SyslogEventArgs), 1792542719, 6, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('¬', 4, 60407360, 19), 1001, 'Σ'))
                return ResourceLoader.DecryptString(8, null, 4, 813306549);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('Þ', 15, 2043366963, 0), 507, 'Ʊ'))
                return ResourceLookup.Ⴀ(1476012031, null, 1);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(NativeException), 1792542707, 0, null), 834, '̈'))
                return StringHelper.Ⴗ(695704168, 13, '£', 7);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(5, null, 31, 813306545), 270, 'ń'))
                return ArgumentErrors.Ⴍ(null, 1, 1955132968, 'Ç');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476012015, null, 1), 706, 'ʈ'))
                return StringFactory.Ⴀ(5, 766304555, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704191, 2, '\u0087', 0), 479, 'ƕ'))
                return ArrayHelper.Ⴀ(1387976317, 23, 2);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 6, 1955132990, '\u000F'), 785, '͛'))
                return ChunkWriter.Ⴃ(6L, 85629525, 3, 9);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(3, 766304573, null), 795, '͑'))
                return PacketSerializer.LookupString('\u0016', 0, 60407369, 11);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387976263, 15, 8), 659, '˙'))
                return ErrorMessages.Ⴅ('Ñ', 6, 2043366944, 2);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(11L, 85629509, 3, 17), 523, 'Ɂ'))
                return HostResolver.DecodeString(typeof(SecureStore), 1792542598, 2, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('v', 4, 60407357, 17), 988, 'Ζ'))
                return ResourceLoader.DecryptString(7, text, 7, 813306530);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('æ', 11, 2043366928, 2), 648, '˂'))
                return ResourceLookup.Ⴀ(1476010005, null, 8);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(CallbackRegistry.ControlHandler), 1792542614, 5, null), 419, 'ǩ'))
                return StringHelper.Ⴗ(695704143, 6, 'i', 3);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(2, null, 17, 813306458), 23, ']'))
                return ArgumentErrors.Ⴍ(null, 7, 1955133006, 'Ê');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476009997, null, 0), 274, 'Ř'))
                return StringFactory.Ⴀ(7, 766304590, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704153, 4, 'À', 6), 654, '˄'))
                return ArrayHelper.Ⴀ(1387976286, 23, 1);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 3, 1955133018, '['), 53, '\u007F'))
                return ChunkWriter.Ⴃ(13L, 85629553, 7, 15);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(8, 766304596, null), 948, 'Ͼ'))
                return PacketSerializer.LookupString('Ë', 7, 60407342, 8);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387975085, 6, 2), 633, 'ȳ'))
                return ErrorMessages.Ⴅ('.', 0, 2043366915, 1);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(6L, 85629502, 3, 5), 409, 'Ǔ'))
                return HostResolver.DecodeString(typeof(FileTime), 1792542629, 6, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('Ü', 1, 60407322, 12), 198, '\u008C'))
                return ResourceLoader.DecryptString(1, null, 6, 813306441);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('n', 9, 2043367157, 6), 433, 'ǻ'))
                return ResourceLookup.Ⴀ(1476010043, null, 6);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(ႠႣႳ), 1792542281, 6, null), 928, 'Ϫ'))
                return StringHelper.Ⴗ(695704111, 2, '\u007F', 0);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(8, null, 30, 813306483), 964, 'Ύ'))
                return ArgumentErrors.Ⴍ(null, 1, 1955133032, '0');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476010030, null, 4), 107, '!'))
                return StringFactory.Ⴀ(4, 766304616, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704126, 2, '\u0003', 5), 847, '̅'))
                return ArrayHelper.Ⴀ(1387975098, 14, 5);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 5, 1955131776, 'É'), 975, '΅'))
                return ChunkWriter.Ⴃ(6L, 85629480, 5, 18);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(5, 766304635, null), 685, '˧'))
                return PacketSerializer.LookupString('\n', 2, 60407305, 27);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387975040, 5, 8), 557, 'ɧ'))
                return ErrorMessages.Ⴅ('\u00A0', 11, 2043367138, 1);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(4L, 85629634, 4, 1), 260, 'Ŏ'))
                return HostResolver.DecodeString(typeof(ႨႣႠ), 1792542299, 4, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('ü', 1, 60406245, 21), 284, 'Ŗ'))
                return ResourceLoader.DecryptString(0, null, 14, 813306475);
            if (ControlUtilities.TextMatches<string, string>(text, ErrorMessages.Ⴅ('\u0081', 0, 2043367144, 0), 140, 'Æ'))
                return ResourceLookup.Ⴀ(1476010079, null, 5);
            if (ControlUtilities.TextMatches<string, string>(text, HostResolver.DecodeString(typeof(ႠႣႳ), 1792542291, 2, null), 99, ')'))
                return StringHelper.Ⴗ(695704074, 15, '¿', 1);
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLoader.DecryptString(1, null, 30, 813306392), 934, 'Ϭ'))
                return ArgumentErrors.Ⴍ(null, 3, 1955131798, '"');
            if (ControlUtilities.TextMatches<string, string>(text, ResourceLookup.Ⴀ(1476010061, null, 5), 600, 'Ȓ'))
                return StringFactory.Ⴀ(7, 766304649, null);
            if (ControlUtilities.TextMatches<string, string>(text, StringHelper.Ⴗ(695704094, 10, '\u0004', 0), 258, 'ň'))
                return ArrayHelper.Ⴀ(1387975070, 23, 3);
            if (ControlUtilities.TextMatches<string, string>(text, ArgumentErrors.Ⴍ(null, 4, 1955131809, 'u'), 600, 'Ȓ'))
                return ChunkWriter.Ⴃ(4L, 85629633, 8, 17);
            if (ControlUtilities.TextMatches<string, string>(text, StringFactory.Ⴀ(5, 766304641, null), 276, 'Ş'))
                return PacketSerializer.LookupString('y', 0, 60406231, 14);
            if (ControlUtilities.TextMatches<string, string>(text, ArrayHelper.Ⴀ(1387975165, 23, 8), 908, 'φ'))
                return ErrorMessages.Ⴅ('ó', 8, 2043367133, 6);
            if (ControlUtilities.TextMatches<string, string>(text, ChunkWriter.Ⴃ(3L, 85629679, 0, 13), 785, '͛'))
                return HostResolver.DecodeString(typeof(PageCache), 1792542309, 5, null);
            if (ControlUtilities.TextMatches<string, string>(text, PacketSerializer.LookupString('6', 0, 60406217, 28), 745, 'ʣ'))
                return ResourceLoader.DecryptString(5, null, 9, 813306381);
            // From here on the tests use string.Equals, an ordinal, case-sensitive comparison,
            // rather than ControlUtilities.TextMatches, so these keys have to match exactly.
            if (text.Equals(ErrorMessages.Ⴅ('h', 4, 2043367101, 6)))
                return ResourceLookup.Ⴀ(1476010087, null, 2);
            if (text.Equals(HostResolver.DecodeString(typeof(ႨႷ), 1792542208, 8, null)))
                return StringHelper.Ⴗ(695704305, 8, 'µ', 0);
            if (text.Equals(ResourceLoader.DecryptString(5, text, 3, 813306423)))
                return ArgumentErrors.Ⴍ(null, 3, 1955131839, '·');
            if (text.Equals(ResourceLookup.Ⴀ(1476010142, null, 5)))
                return StringFactory.Ⴀ(1, 766304684, null);
            if (text.Equals(StringHelper.Ⴗ(695704277, 4, '0', 4)))
                return ArrayHelper.Ⴀ(1387975110, 7, 8);
            if (text.Equals(ArgumentErrors.Ⴍ(null, 3, 1955131859, '\u0099')))
                return ChunkWriter.Ⴃ(9L, 85629569, 5, 20);
            if (text.Equals(StringFactory.Ⴀ(0, 766304719, null)))
                return PacketSerializer.LookupString('X', 3, 60406189, 16);
            if (text.Equals(ArrayHelper.Ⴀ(1387974944, 27, 5)))
                return ErrorMessages.Ⴅ('û', 13, 2043367056, 0);
            if (text.Equals(ChunkWriter.Ⴃ(11L, 85629628, 1, 5)))
                return HostResolver.DecodeString(typeof(nsoftware.ZenviRio.ConnectorUI), 1792542250, 5, null);
            if (text.Equals(PacketSerializer.LookupString('3', 6, 60406146, 7)))
                return ResourceLoader.DecryptString(8, text, 4, 813307357);
            if (text.Equals(ErrorMessages.Ⴅ('à', 0, 2043367280, 0)))
                return ResourceLookup.Ⴀ(1476010170, null, 7);
            if (text.Equals(StringHelper.Ⴗ(695704237, 9, 'j', 6)))
                return ArrayHelper.Ⴀ(1387974967, 1, 8);
            if (text.Equals(ChunkWriter.Ⴃ(12L, 85629777, 2, 23)))
                return HostResolver.DecodeString(typeof(ErrorMessages), 1792542259, 6, null);
            if (text.Equals(ResourceLoader.DecryptString(8, null, 6, 813307389)))
                return ArgumentErrors.Ⴍ(null, 1, 1955131883, 'õ');
            if (text.Equals(StringFactory.Ⴀ(1, 766304724, null)))
                return PacketSerializer.LookupString('[', 0, 60406138, 27);
            // Text that matches no key is returned as it came in, so unknown values reach callers
            // in their raw form.
            return text;
        }

        /// <summary>
        /// Reports whether text contains an item taken from the comma-separated list, where commas
        /// inside double quotes do not split items.
        /// </summary>
        internal static bool ContainsQuotedItem(string list, string text)
        {
            // The scan is skipped, returning true at once, when MessageBase.CompareText of text
            // against list is zero or more.
            if (MessageBase.CompareText<string, string>(text, list, 'ˇ', 763) >= 0)
                return true;

            StringBuilder item = new StringBuilder();
            // length counts the characters written to the current item; while it is zero, spaces
            // are skipped, so leading spaces never enter an item.
            int length = 0;
            // quoted flips on each double-quote character, so in a, "b,c" the comma between b and
            // c does not split the item.
            bool quoted = false;
            for (int index = 0; index < ParameterKeyImporter.MeasureText<string>(list, 'î', 251); index++)
            {
                char ch = CharAccess.Ⴐ<string>(list, index, 600, 'ɓ');
                if (length == 0 && ch == ' ')
                    continue;
                // An unquoted comma ends the current item: the length goes back to zero, so later
                // characters are written from position 0 again, and the builder is updated through
                // UIBinder.Ⴐ.
                if (!quoted && ch == ',')
                {
                    length = 0;
                    nsoftware.ZenviRio.UIBinder.Ⴐ<StringBuilder, string>(item, 0, StringFactory.Ⴀ(4, 766304759, null), '̷', 831);
                    continue;
                }
                // The quote character itself is not skipped; after toggling the state it is
                // written into the item like any other character.
                if (ch == '"')
                    quoted = !quoted;
                // Each character is written at the current length, which then goes up by one, so
                // the item builds from position 0 onward.
                TripleXteaEncryptor.Ⴐ<StringBuilder>(item, length++, ch, 37, 99);
            }
            // Only the builder's final contents are searched for, using string.IndexOf(string),
            // which compares with the current culture rather than ordinally.
            return text.IndexOf(item.ToString()) >= 0;
        }

        /// <summary>
        /// Forwards to Stream.Read, which may return fewer bytes than count and returns 0 at the
        /// end of the stream, so callers must loop until they have the bytes they need.
        /// </summary>
        [SecuritySafeCritical]
        internal static int ReadStreamChunk<T0>(T0 stream, byte[] buffer, int offset, int count, short key, short check) where T0 : Stream
        {
            return stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// Type.GetProperty(string) finds public properties only, returns null when none has the
        /// name, and throws AmbiguousMatchException when more than one does.
        /// </summary>
        [SecuritySafeCritical]
        internal static PropertyInfo FindPropertyInfo<T0, T1>(T1 type, T0 name, short key, char check) where T0 : class where T1 : Type
        {
            // The cast through object to string throws InvalidCastException unless T0 is string or
            // the value is null.
            return type.GetProperty((string)(object)name);
        }

        /// <summary>
        /// Returns whatever X509Certificate.Export gives for the requested content type; content
        /// types the certificate cannot be exported as raise a CryptographicException from Export.
        /// </summary>
        [SecuritySafeCritical]
        internal static byte[] ExportCertificateBytes<T0>(T0 certificate, X509ContentType contentType, short key, int check) where T0 : X509Certificate
        {
            return certificate.Export(contentType);
        }
    }
}
