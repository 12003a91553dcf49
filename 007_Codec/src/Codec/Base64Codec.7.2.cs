/*
 * Converts text read from Input and writes the result to Output, in several modes. Two methods
 * read the whole input into a ByteBuffer before working on it. EscapeHtml turns &name; entity
 * sequences back into characters, and WriteEscapedText replaces markup characters and every
 * non-ASCII character with formatted text. The two Transcode methods stream 2048-byte chunks
 * through a Decoder and Encoder pair in opposite directions, and WriteConverted does the
 * conversion for each chunk. Every read loop calls ProcessChunks once per chunk before the bytes
 * are used.
 */
using System;
using System.Text;

namespace Codec
{
    internal sealed partial class Base64Codec : ClientBase
    {
        /// <summary>
        /// Collects all input, then scans it one character at a time with a two-state machine.
        /// Outside an entity, characters are copied as they are, and '&amp;' switches to
        /// collecting. Inside an entity, characters pile up in entity until ';' ends it, so a
        /// second '&amp;' there becomes part of the name. A name that matches no branch is dropped
        /// along with its '&amp;' and ';', and nothing is written for it.
        /// </summary>
        private void EscapeHtml()
        {
            byte[] array = new byte[1000];
            ByteBuffer buffer = new ByteBuffer();
            int num;
            // The loop ends only when Read returns -1, and the whole input is buffered before
            // decoding. Because of that, a multi-byte character split between two reads is still
            // decoded whole.
            while ((num = Input.Read(array)) != -1)
            {
                ProcessChunks();
                buffer.AppendRange(array, 0, num);
            }
            string text = (string)StringUtil.FromBytes(buffer.ToArray());
            TextBuilder builder = new TextBuilder();
            TextBuilder entity = new TextBuilder();
            bool flag = false;
            int num2 = 0;
            // The loop bound comes from DsaKeyPair.ComputeChecksum on the text. Index num2 goes up
            // by one on each pass.
            while (num2 < DsaKeyPair.ComputeChecksum<string>(text, 482, 'Ǩ'))
            {
                char c = CachedPage.GetCharAt<string>(text, num2, 865, 785);
                if (flag)
                {
                    if (c == ';')
                    {
                        string name = entity.GetText();
                        // When the name starts with the decoded prefix, its first character is
                        // skipped. The rest is parsed as a number and written as that code point.
                        if (CompatibilityHelper.StartsWithText<string, string>(name, Hasher.Decode(447554137, 0, 0), 3, '`'))
                        {
                            int num3 = KeyHeader.ParseNumber<string>(StringUtil.SubstringFrom(name, 1), 203, 131);
                            builder.Append(CodePointToString(num3));
                        }
                        else if (StringUtil.EqualsText(name, MessageText.Get(148881896, null, 5, 22)))
                        {
                            builder.Append('<');
                        }
                        else if (StringUtil.EqualsText(name, ChainBase.GetText(null, 4, 1432106503, 4)))
                        {
                            builder.Append('>');
                        }
                        else if (StringUtil.EqualsText(name, StringDecoder.Decode(typeof(StringStore), 195684239, 23, 7)))
                        {
                            builder.Append('\'');
                        }
                        else if (StringUtil.EqualsText(name, ErrorText.Get(null, 2, 1757173524)))
                        {
                            builder.Append('"');
                        }
                        else if (StringUtil.EqualsText(name, ResourceLookup.Get(1359359769, null, null, 3)))
                        {
                            builder.Append('&');
                        }
                        else if (StringUtil.EqualsText(name, ChainBase.GetText(null, 4, 1432106503, 14)))
                        {
                            builder.Append('>');
                        }
                        // The state is reset after every ';', matched or not. That way the next
                        // entity starts with an empty name.
                        flag = false;
                        entity.SetLength(0);
                    }
                    else
                    {
                        entity.Append(c);
                    }
                }
                else if (c == '&')
                {
                    flag = true;
                }
                else
                {
                    builder.Append(c);
                }
                num2++;
            }
            // An entity with no closing ';' at end of input is kept with its leading '&'.
            if (flag)
            {
                builder.Append('&');
                builder.Append(entity.GetText());
            }
            Output.Write(TextCodec.EncodeText(builder.GetText()));
        }

        /// <summary>
        /// Decodes all input with TextCodec and writes nothing when the result is not a string.
        /// Characters at 0x7F or below are kept, except the five in the switch, which become fixed
        /// replacement strings. Higher characters are written through format strings.
        /// </summary>
        private void WriteEscapedText()
        {
            ByteBuffer buffer = new ByteBuffer();
            byte[] array = new byte[1000];
            int num;
            while ((num = Input.Read(array)) != -1)
            {
                ProcessChunks();
                buffer.AppendRange(array, 0, num);
            }
            string text = TextCodec.DecodeText(buffer.ToArray()) as string;
            if (text != null)
            {
                // The builder's starting capacity comes from the same ComputeChecksum helper that
                // limits the surrogate checks below.
                TextBuilder builder = new TextBuilder(DsaKeyPair.ComputeChecksum<string>(text, 56, '2'));
                int num2 = 0;
                while (num2 < text.Length)
                {
                    char c = CachedPage.GetCharAt<string>(text, num2, 944, 960);
                    if (c > '\u007f')
                    {
                        // A character from 0x100 upward can start a pair only when a following
                        // position exists. A character from 0x80 to 0xFF, or one in the last
                        // position, goes to the single-character format below. For example, 0xE9
                        // fails the first test and is written by the third format string.
                        if (c >= '\u0100' && num2 < DsaKeyPair.ComputeChecksum<string>(text, 690, 'ʸ') - 1)
                        {
                            if (num2 < DsaKeyPair.ComputeChecksum<string>(text, 1017, 'ϳ') - 1)
                            {
                                char c2 = CachedPage.GetCharAt<string>(text, num2 + 1, 160, 208);
                                if (Hash224Algorithm.IsSurrogatePairAt(c, c2, 165, 195))
                                {
                                    // The pair is formatted as one value, and num2 is moved past
                                    // the low half. This, together with the num2++ at the end of
                                    // the loop, keeps the low half from being written a second
                                    // time.
                                    builder.Append(FormatHelper.Format<object, object, object>(StringDecoder2.Decode(857411080, '\u001B', 8), CompareChars(c, c2), ArrayFactory.GetFormatProvider(null, 294267829, 3), 80, '\u0006'));
                                    num2++;
                                }
                                else
                                {
                                    builder.Append(FormatHelper.Format<object, object, object>(StringDecoder2.Decode(857411077, '\u0006', 5), (int)c, ArrayFactory.GetFormatProvider(null, 294267828, 2), 489, 'ƿ'));
                                }
                            }
                        }
                        else
                        {
                            builder.Append(FormatHelper.Format<object, object, object>(StringDecoder2.Decode(857411079, 'â', 7), (int)c, ArrayFactory.GetFormatProvider(null, 294267828, 2), 586, 'Ȝ'));
                        }
                    }
                    else if (c >= ' ' || (c != '\t' && c != '\n' && c != '\r'))
                    {
                        switch (c)
                        {
                            case '"':
                                builder.Append(ErrorText.Get(null, 4, 1757173552));
                                break;
                            case '&':
                                builder.Append(ErrorText.Get(null, 3, 1757173566));
                                break;
                            case '\'':
                                builder.Append(ErrorText.Get(null, 3, 1757173536));
                                break;
                            case '<':
                                builder.Append(ErrorText.Get(null, 1, 1757173532));
                                break;
                            case '>':
                                builder.Append(ErrorText.Get(null, 7, 1757173539));
                                break;
                            default:
                                builder.Append(c);
                                break;
                        }
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    num2++;
                }
                // The result is encoded with StringUtil.ToBytes, unlike EscapeHtml, which uses
                // TextCodec.EncodeText.
                Output.Write(StringUtil.ToBytes(builder.GetText()));
            }
        }

        private static int CompareChars(char high, char low)
        {
            int result;
            result = KeyHeader.ToCodePoint(high, low, 'Ȳ', 585);
            return result;
        }

        private static string CodePointToString(int codePoint)
        {
            return (string)CodePoints.ToText(codePoint, 336, 'ŏ');
        }

        /// <summary>
        /// Chunks are converted through a stateful decoder and encoder, so a multi-byte character
        /// split across two 2048-byte reads is carried over and converted whole.
        /// </summary>
        private void TranscodeSourceStream()
        {
            byte[] buffer = new byte[2048];
            int count;
            // The decoder reads the encoding returned by ItemTypeE, and the encoder writes
            // StringUtil's encoding. TranscodeDestinationStream uses the two in the opposite
            // roles.
            Decoder decoder = ItemTypeE.GetEncoding('Ʀ', 423).GetDecoder();
            Encoder encoder = StringUtil.GetEncoding().GetEncoder();
            while ((count = Input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ProcessChunks();
                WriteConverted(decoder, encoder, buffer, count, false);
            }
            // A last call with zero bytes and flush true sends out any partial character still
            // held by the decoder or encoder.
            WriteConverted(decoder, encoder, buffer, 0, true);
        }

        private void TranscodeDestinationStream()
        {
            byte[] buffer = new byte[2048];
            int count;
            Decoder decoder = StringUtil.GetEncoding().GetDecoder();
            Encoder encoder = ItemTypeE.GetEncoding('̵', 820).GetEncoder();
            while ((count = Input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ProcessChunks();
                WriteConverted(decoder, encoder, buffer, count, false);
            }
            WriteConverted(decoder, encoder, buffer, 0, true);
        }

        private void WriteConverted(Decoder decoder, Encoder encoder, byte[] buffer, int count, bool flush)
        {
            // The output arrays are sized from GetCharCount and GetByteCount with the same flush
            // flag as the conversion. Only the counts actually produced are passed on, so a chunk
            // ending partway through a character writes only what is complete.
            char[] chars = new char[decoder.GetCharCount(buffer, 0, count, flush)];
            int charCount = decoder.GetChars(buffer, 0, count, chars, 0, flush);
            byte[] converted = new byte[encoder.GetByteCount(chars, 0, charCount, flush)];
            int byteCount = encoder.GetBytes(chars, 0, charCount, converted, 0, flush);
            Output.Write(converted, 0, byteCount);
        }
    }
}
