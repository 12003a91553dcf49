/*
 * Decodes a two-part element, an identifier read by Source and then a byte payload read by
 * FallbackSink, and uses the identifier's value to choose which reader handles the rest of the
 * payload. ReadBody takes the parts in that order. It returns the offset it has reached as soon as
 * a part reports it is not Pending. WriteTo writes the same two parts into a new cursor, tags that
 * cursor with Level and appends the built result to the output.
 */
namespace Codec
{
    internal sealed class PacketDecoder : StreamDecoder
    {
        internal ClientChannel Source = new ClientChannel();
        internal FileDialogHelper FallbackSink = new FileDialogHelper();
        /// <summary>
        /// Set by ReadBody to the reader chosen for the payload, and stays null until an identifier
        /// has matched.
        /// </summary>
        internal StreamDecoder ActiveReader = null;
        public PacketDecoder()
        {
            this.Level = 48;
        }

        public override void WriteTo(ByteCursor output)
        {
            ByteCursor encoder = new ByteCursor();
            this.Source.WriteTo(encoder);
            this.FallbackSink.WriteTo(encoder);
            encoder.SetTag(this.Level);
            output.WriteElement(encoder.BuildEncoded());
        }
        protected internal override int ReadBody(byte[] data, int offset)
        {
            offset = this.Source.ReadHeader(data, offset);
            if (!((StreamDecoder)this.Source).Pending)
            {
                return offset;
            }
            offset = this.FallbackSink.ReadHeader(data, offset);
            if (!this.FallbackSink.Pending)
            {
                return offset;
            }
            // The payload must start with a zero byte, and the bytes after it become keyData; for
            // example, a payload of {0, 5, 9} gives keyData {5, 9}, while {1, 5, 9} throws.
            byte[] bits = this.FallbackSink.Payload as byte[];
            if (bits[0] != (byte)0)
            {
                throw new CodedException(225, StringTables.DecodeString(15L, 1978553996, offset, 4));
            }
            byte[] keyData = new byte[bits.Length - 1];
            ChannelHelpers.CopyArray(bits, 1, keyData, 0, keyData.Length);
            // The identifier is tested against three strings in order. A match on the first or
            // second creates a new reader and feeds it keyData from index 0. A match on the third
            // reuses FallbackSink itself, and any other value throws.
            if (nsoftware.core.AboutBox.IsMatch<string, string>(this.Source.channel.Value, ErrorFormatter.GetText(null, 915542728, 0), 'ɿ', 629))
            {
                this.ActiveReader = new EncoderStage();
                this.ActiveReader.ReadHeader(keyData, 0);
            }
            else if (nsoftware.core.AboutBox.IsMatch<string, string>(this.Source.channel.Value, StringDecoder.DecryptString(null, 5, 1527739636), '͛', 849))
            {
                this.ActiveReader = new ValueConverter();
                this.ActiveReader.ReadHeader(keyData, 0);
            }
            else if (nsoftware.core.AboutBox.IsMatch<string, string>(this.Source.channel.Value, NativeStrings.DecodeString(3, 818730022, typeof(AboutPage)), '©', 163))
            {
                this.ActiveReader = this.FallbackSink;
            }
            else
            {
                throw new CodedException(225, StringTables.DecodeString(15L, 1978553998, 0, 6));
            }
            // Reached only after a reader has been chosen, and continues from the offset in data,
            // not from keyData.
            offset = this.ReadTrailer(data, offset);
            return offset;
        }
        static PacketDecoder() { nsoftware.ZenviRio.EditUser.EnsureInitialized(); }
        /// <summary>
        /// Forwards to NextDouble on the given generator; key and salt do not change the result.
        /// </summary>
        internal static double RandomFraction<T>(T random, short key, int salt) where T : global::System.Random
        {
            return random.NextDouble();
        }
        /// <summary>
        /// Forwards to Socket.GetSocketOption for the given level and name.
        /// </summary>
        internal static object GetSocketOptionValue<T>(T socket, global::System.Net.Sockets.SocketOptionLevel level, global::System.Net.Sockets.SocketOptionName name, short key, char salt) where T : global::System.Net.Sockets.Socket
        {
            return socket.GetSocketOption(level, name);
        }
        /// <summary>
        /// Forwards to GetFirstCharIndexFromLine on the given text box.
        /// </summary>
        internal static int FirstCharIndexOnLine<T>(T textBox, int line, int key, short salt) where T : global::System.Windows.Forms.TextBoxBase
        {
            return textBox.GetFirstCharIndexFromLine(line);
        }
    }
}
