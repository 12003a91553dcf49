/*
 * Reads encoded bytes either as given or, in mode 11, from a file whose path the bytes hold as
 * text. It then strips an optional header and footer, base64-decodes the body and parses it into
 * SessionState entries appended to the inherited Entries list. Write searches those entries by
 * subject text or thumbprint and copies the chosen chain's fields into a new SettingsStore, also
 * setting Identifier and EncodedValue. Patch must run before Write, or Write finds no entry and
 * throws. SessionState also carries small helpers that act only when two arguments XOR to a set
 * value.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Codec
{
    internal sealed class PayloadDecoder : CertificateParser, IArchive
    {
        /// <summary>
        /// Runs once before the type is first used, so the shared initialization is done before any
        /// instance parses data.
        /// </summary>
        static PayloadDecoder()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        protected internal PayloadDecoder()
        {
        }

        /// <summary>
        /// Mode 11 replaces data with the contents of the file it names; any other mode parses data
        /// unchanged. In both cases a leading header is checked for before ParseCertificates.
        /// </summary>
        public override void Patch(int mode, byte[] data, string label)
        {
            if (mode == 11)
            {
                FileEntry file = new FileEntry(ByteCopier.ToText(data));
                if (!file.IsPresent())
                {
                    // A missing file fails with code 303 before the try block, so it is not
                    // reported as the read failure code 305.
                    throw new CodedException(303, XteaEncryptor3.JoinStrings<string, string, string>(ErrorText.Get(null, 7, 'Y', 1841367662), file.GetName(), NativeStrings.DecodeString(1, 818729197, typeof(WriterBase)), 'ȧ', 633));
                }
                ByteBuffer contents = new ByteBuffer();
                byte[] buffer = new byte[65536];
                int count = 0;
                try
                {
                    BinaryFileReader reader = new BinaryFileReader(file);
                    // Reads 64 KB chunks until ReadInto returns zero or less, appending only the
                    // count actually read, so a short last chunk adds no stale bytes.
                    while ((count = reader.ReadInto(buffer)) > 0)
                    {
                        contents.Append(buffer, 0, count);
                    }
                    reader.Flush();
                }
                catch (Exception)
                {
                    // Any exception while opening or reading becomes code 305, with the label and
                    // file name in the message.
                    throw new CodedException(305, XteaEncryptor3.JoinStrings<string, string, string>(ErrorFormatter.Format(label, 915544513, 3), file.GetName(), NativeStrings.DecodeString(4, 818729192, typeof(ExpectedTypeB)), 'ϑ', 911));
                }
                data = contents.ToArray();
            }

            byte[] header = ByteCopier.ToBytes(CertificateSaveDialog.GetString(22, 1902178775, 2));
            byte[] footer = ByteCopier.ToBytes(NativeStrings.DecodeString(5, 818732263, typeof(TabDecoder)));
            // Only data starting with the header bytes is unwrapped; other data goes to parsing as
            // it is.
            if (ByteBuffer.RegionMatches(header, 0, data, 0, header.Length))
            {
                int start = header.Length;
                // Skips CR and LF bytes after the header; with a 5-byte header followed by 13 and
                // 10, start becomes 7.
                while (start < data.Length && (data[start] == 13 || data[start] == 10))
                {
                    start++;
                }
                // The last footer occurrence is used; header without any footer fails with code 0.
                int end = ByteBuffer.LastIndexOf(data, footer);
                if (end < 0)
                {
                    throw new CodedException(0, StringDecoder.DecryptString(null, 1, 1527742251));
                }
                // Steps back from the footer to the last body byte, then past trailing CR and LF;
                // with the footer at 40 and byte 39 a line feed, end becomes 38 and the slice from
                // 7 spans 32 bytes.
                end--;
                while (end >= 0 && (data[end] == 13 || data[end] == 10))
                {
                    end--;
                }
                data = ByteCopier.DecodeBase64(ByteCopier.Slice(data, start, end - start + 1));
            }
            ParseCertificates(data);
        }

        private void ParseCertificates(byte[] data)
        {
            DecoderStage decoder = new DecoderStage();
            decoder.Process(data);
            // The decoded top value must be a SecureChannel, otherwise code 271 is thrown before
            // any entry is added.
            if (!(decoder.buffer.Value is SecureChannel))
            {
                throw new CodedException(271, EnumHelper.GetString(null, 1536491709, null, 2));
            }
            SecureChannel channel = (SecureChannel)decoder.buffer.Value;
            // Each child of channel.Sender, counted by ValidateState, becomes one entry whose
            // sessionId is its GetIssuerName value; entries are appended, so repeated Patch calls
            // add to earlier ones.
            for (int index = 0; index < channel.Sender.ValidateState(); index++)
            {
                SessionState state = new SessionState();
                state.chain = (StreamParser2)channel.Sender.GetChildAt(index);
                state.sessionId = CertificateParser.GetIssuerName(state.chain);
                RegexSearcher.AddItem<object, ArrayList>(Entries, state, 'ģ', 374);
            }
        }

        public override SettingsStore Write(string subject, byte[] thumbprint)
        {
            SessionState match = null;
            // Scans every entry; a later exact-name or thumbprint hit replaces an earlier match,
            // while a substring hit counts only when nothing has matched yet.
            for (int index = 0; index < Entries.GetCount(); index++)
            {
                SessionState entry = (SessionState)Entries.GetItem(index);
                string name = CertificateParser.GetIssuerName(entry.chain);
                // When subject equals this fixed string, the current entry, which is the first, is
                // taken at once and the scan stops.
                if (nsoftware.core.AboutBox.StringEquals<string, string>(subject, ErrorText.Get(null, 6, 'Ä', 1841368686), ' ', 42))
                {
                    match = entry;
                    break;
                }
                if (ByteCopier.TextEquals(name, subject))
                {
                    match = entry;
                }
                else if (match == null && CbcCipher.IndexOfString<string, string>(CipherConfigurator.Normalize<string>(name, 591, 577), CipherConfigurator.Normalize<string>(subject, 414, 400), 1023, 1014) > -1)
                {
                    match = entry;
                }
                // A thumbprint equal to the entry's node bytes selects it even when the subject
                // did not match.
                if (ByteCopier.BytesEqual(thumbprint, GetNodeBytes(entry.chain)))
                {
                    match = entry;
                }
            }

            SettingsStore store = new SettingsStore();
            // No match, including an empty Entries list, gives code 272 and the store built above
            // is dropped.
            if (match == null)
            {
                throw new CodedException(272, EnumHelper.GetString(null, 1536492656, null, 8));
            }
            // Set before the nickname below, which reuses it.
            Identifier = CertificateParser.GetIssuerName(match.chain);
            byte[] encoded = GetNodeBytes(match.chain);
            store.SetKey(encoded);
            store.SetPassword(GetValidFrom(match.chain));
            store.SetUserName(GetValidTo(match.chain));
            store.SetState(GetExtensions(match.chain));
            store.SetPasswordValue(GetSubject(match.chain));
            store.SetHost(match.sessionId);
            store.SetToken(GetSignatureAlgorithm(match.chain));
            store.SetPort(GetKeySize(match.chain));
            store.SetDomain(GetPublicKey(match.chain));
            store.SetCacheRoot(GetSignature(match.chain));
            store.SetNickname(Identifier);
            // Three hash strings are computed over the same encoded bytes, each with a different
            // first argument.
            store.SetAlias(AsymmetricKeyExporter.ComputeHashString(LoginInfo.DecodeString(1162232204, 4, '\u0089'), encoded));
            store.SetNotes(AsymmetricKeyExporter.ComputeHashString(NativeStrings.DecodeString(5, 818730311, typeof(ExpectedTypeD)), encoded));
            store.SetSecret(AsymmetricKeyExporter.ComputeHashString(EnumHelper.GetString(null, 1536493313, null, 2), encoded));
            store.SetCachePath(GetPublicKeyAlgorithm(match.chain));
            store.SetTag(match.sessionName);
            // EncodedValue takes the key read back from the store, which was set from encoded
            // above.
            EncodedValue = store.GetKey();
            return store;
        }
    }

    internal sealed class SessionState
    {
        /// <summary>
        /// ParseCertificates replaces this default with the chain's GetIssuerName value.
        /// </summary>
        internal string sessionId = CertificateSaveDialog.GetString(24, 1902181548, 1);

        internal string sessionName = CertificateSaveDialog.GetString(16, 1902181548, 1);

        internal StreamParser2 chain = null;

        internal bool isOpen = false;

        static SessionState()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        public SessionState()
        {
        }

        /// <summary>
        /// Returns the current UTC time only when second XOR first equals 125, e.g. first 0 and
        /// second 125; any other pair yields the default DateTime.
        /// </summary>
        internal static DateTime GetTimestamp(int first, int second)
        {
            if ((second ^ first) - 125 == 0)
            {
                return DateTime.UtcNow;
            }
            return default(DateTime);
        }

        /// <summary>
        /// Reads MainModule only when the characters XOR to 100; otherwise returns null without
        /// touching the process.
        /// </summary>
        internal static ProcessModule GetMainModule<T0>(T0 process, char first, char second) where T0 : Process
        {
            if ((second ^ first) - 100 == 0)
            {
                return process.MainModule;
            }
            return null;
        }

        /// <summary>
        /// Assigns the back color only when the characters XOR to 100; otherwise the control is
        /// left unchanged.
        /// </summary>
        internal static void SetBackColor<T0>(T0 control, Color color, char first, char second) where T0 : Control
        {
            if ((second ^ first) - 100 == 0)
            {
                control.BackColor = color;
            }
        }

        /// <summary>
        /// The XOR minus 59 selects the color: 0 gives red, 1 gives the system control color (first
        /// 0, second 60), anything else the default Color.
        /// </summary>
        internal static Color GetColor(char first, short second)
        {
            switch ((second ^ first) - 59)
            {
                case 0:
                    return Color.Red;
                case 1:
                    return SystemColors.Control;
                default:
                    return default(Color);
            }
        }

        /// <summary>
        /// Holder for a key and IV byte array pair, with no logic of its own.
        /// </summary>
        internal sealed class KeyMaterial
        {
            internal KeyMaterial()
            {
            }

            internal byte[] Key;

            internal byte[] Iv;
        }
    }
}
