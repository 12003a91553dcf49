/*
 * Converts between a text form of "key:value" pairs and a packet of tagged child entries. Parse
 * splits the text into parts, checks each part's ':' position, maps the key to a numeric tag and
 * adds one entry per part. Format reverses this: it loads a packet from bytes and, for each child,
 * writes a separator, a prefix chosen by the child's tag, and the child's value. Both methods
 * throw CodedException on any key or tag they do not recognise, so a bad part aborts the whole
 * call.
 */
namespace Codec {
    internal sealed partial class AsymmetricKeyExporter {
        //-------------------------------------------------------------------
        public static StreamPacketFactory Parse(string text) {
            StreamPacketFactory packet = new StreamPacketFactory();
            // The text is split on a fixed separator string, and each resulting part is handled on
            // its own.
            string[] parts = (string[])ByteCopier.ႤႭ(text, ErrorFormatter.Ⴅ(null, 915543952, 2));
            for (int i = 0; i < parts.Length; i++) {
                string part = parts[i];
                int separator = EntryFactory.IndexOfChar<string>(part, ':', 'Ĉ', 357);
                // The ':' must fall strictly inside the part, so the key before it is never empty;
                // a part such as ":abc" gives 0 and is rejected.
                if (separator <= 0 || separator >= TextFileWriter.MeasureLength<string>(part, 374, 299)) {
                    throw new CodedException(NativeStrings.DecodeString(1, 818732040, typeof(HeaderLayout)));
                }
                // Only the text before the first ':' becomes the key, and it is transformed before
                // being compared. Everything after that ':' is kept as the value, including any
                // further ':' characters.
                string key = CipherConfigurator.Ⴀ<string>(ByteCopier.ႰႭ(part, 0, separator), 5, 11);
                string value = ByteCopier.ႤႥ(part, separator + 1);
                int tag;
                ႥႤႷ entry = new ႥႤႷ();
                entry.Ⴈ = value;
                // Each known key maps to one fixed tag, checked in order. The first match wins.
                if (CipherConfigurator.Ⴓ<string, string>(key, TripleDesTransform.DecodeString(null, 424078510, 6, typeof(ContextLayout)), 1013, 'Ͽ')) {
                    tag = 1;
                } else if (CipherConfigurator.Ⴓ<string, string>(key, CertificateTransform.DecodeString(699239057, null, 27, 4), 795, '̑')) {
                    tag = 6;
                } else if (CipherConfigurator.Ⴓ<string, string>(key, LoginInfo.DecodeString(1162233957, 6, '\u0093'), 837, '\u034F')) {
                    tag = 2;
                } else if (CipherConfigurator.Ⴓ<string, string>(key, StringTables.DecodeString(11L, 1978554821, 4, 6), 813, '̧')) {
                    tag = 8;
                } else if (CipherConfigurator.Ⴓ<string, string>(key, CertificateSaveDialog.Ⴅ(31, 1902178508, 7), 174, '¤')) {
                    tag = 7;
                } else if (CipherConfigurator.Ⴓ<string, string>(key, LoginInfo.DecodeString(1162233958, 3, '\u0092'), 527, 'ȅ')) {
                    // These two keys are recognised but refused: the error message is built from
                    // the key itself.
                    throw new CodedException(CipherEncryptor2.ConcatStrings<string, string>(key, ErrorFormatter.Ⴅ(null, 915545038, 7), '͉', '̍'));
                } else if (CipherConfigurator.Ⴓ<string, string>(key, ErrorText.Ⴃ(null, 3, '÷', 1841366430), 961, 'ϋ')) {
                    throw new CodedException(CipherEncryptor2.ConcatStrings<string, string>(key, ErrorFormatter.Ⴅ(null, 915545035, 2), 'ȃ', 'ɇ'));
                } else {
                    throw new CodedException(key + ErrorFormatter.Ⴅ(text, 915545035, 2));
                }
                // Bit 128 is set on every tag, so tag 6 is stored as level 134 and tag 1 as level
                // 129.
                entry.SetLevel(tag | 128);
                packet.AddChild(entry);
            }
            return packet;
        }
        //-------------------------------------------------------------------
        public static string Format(byte[] data) {
            StreamPacketFactory packet = new StreamPacketFactory();
            // The packet's children come only from the supplied bytes, so the loop below sees
            // exactly what Process produced.
            packet.Process(data);
            string result = CertificateSaveDialog.Ⴅ(24, 1902181546, 7);
            for (int i = 0; i < packet.ValidateState(); i++) {
                ႥႤႷ entry = (ႥႤႷ)packet.GetChildAt(i);
                // An entry without a value cannot be written, so the whole format call fails
                // rather than skipping it.
                if (entry.Ⴈ == null) {
                    throw new CodedException(StringDecoder.DecryptString(null, 8, 1527741542));
                }
                // The separator is added only when result already holds text, which keeps it
                // between entries rather than in front of the first one.
                if (TextFileWriter.MeasureLength<string>(result, 20, 73) > 0) {
                    result = CipherEncryptor2.ConcatStrings<string, string>(result, ErrorFormatter.Ⴅ(null, 915543954, 0), 'ʟ', '˛');
                }
                // The prefix is chosen by the entry's tag. Tags 1, 2, 4, 6, 7 and 8 are accepted,
                // and any other tag throws the same error as a missing value.
                switch (entry.Enabled) {
                    case 1:
                        result = CipherEncryptor2.ConcatStrings<string, string>(result, NativeStrings.DecodeString(3, 818732522, typeof(StateHolder)), 'Ơ', 'Ǥ');
                        break;
                    case 2:
                        result = CipherEncryptor2.ConcatStrings<string, string>(result, TripleDesTransform.DecodeString(null, 424078502, 6, typeof(nsoftware.core.INetcodeEvents)), '͝', '̙');
                        break;
                    case 4:
                        result = CipherEncryptor2.ConcatStrings<string, string>(result, CertificateSaveDialog.Ⴅ(20, 1902178502, 8), 'ˑ', 'ʕ');
                        break;
                    case 6:
                        result = CipherEncryptor2.ConcatStrings<string, string>(result, EnumHelper.Ⴄ(null, 1536491847, null, 6), '5', 'q');
                        break;
                    case 7:
                        result = CipherEncryptor2.ConcatStrings<string, string>(result, LoginInfo.DecodeString(1162233875, 0, '\u000F'), '̇', '̓');
                        break;
                    case 8:
                        result = CipherEncryptor2.ConcatStrings<string, string>(result, NativeStrings.DecodeString(3, 818732513, typeof(SymbolTable)), '&', 'b');
                        break;
                    default:
                        throw new CodedException(StringDecoder.DecryptString(null, 8, 1527741542));
                }
                // The value follows its prefix directly, giving output shaped like prefix+value,
                // separator, prefix+value.
                result = result + entry.Ⴈ;
            }
            return result;
        }
        //-------------------------------------------------------------------
    }
}
