/*
 * Converts text to and from a UTF-7 style form, where characters outside a direct set become
 * base64 runs of their UTF-16 bytes, opened by a shift character and closed by '-'. ImapMode makes
 * '&' the opener, lets printable ASCII pass directly and swaps '/' for ','. Decode and Encode each
 * convert a given string and return the result; when passed null they stream from Input to Output
 * and return null. Encode holds non-direct characters in a pending buffer and flushes it through
 * ProcessBlock when a direct character or the end arrives. Decode collects a run's base64
 * characters and decodes them when the run closes.
 */
namespace Codec
{
  internal sealed partial class Base64Codec : ClientBase
  {
    internal string Decode(string e)
    {
      // shift[0] opens a run and shift[1] closes it: ASCII '+' and '-', with '&' as the opener in
      // ImapMode.
      byte[] shift = new byte[2];
      shift[0] = 43;
      shift[1] = 45;
      if (ImapMode)
        shift[0] = 38;
      TextBuilder text = new TextBuilder();
      ByteBuffer buffer = new ByteBuffer();
      bool inBase64 = false;
      MemoryOutput decoded = new MemoryOutput();
      ByteStream source = this.Input;
      bool fromInput = true;
      if (e != null)
      {
        fromInput = false;
        source = new MemoryInput(StringUtil.GetBytes(e));
      }
      while (true)
      {
        this.ProcessChunks();
        int value = source.ReadByte();
        // Input that ends inside a run closes it as '-' would, so the run is still decoded.
        if (value < 0 && inBase64 && buffer.GetCount() != 0)
          value = shift[1];
        if (value < 0)
          break;
        // Only the low seven bits are kept, so each input byte is handled as an ASCII character.
        byte ch = (byte) (value & 127);
        if (!inBase64 && ch == shift[0])
        {
          inBase64 = true;
          buffer.Resize();
          continue;
        }
        // Outside ImapMode, any non-base64 character also ends a run; that character is not
        // consumed here and falls through below to be written as plain text.
        if (inBase64 && (ch == shift[1] || !ImapMode && !IsBase64Char(ch)))
        {
          inBase64 = false;
          if (buffer.GetCount() == 0 && ch == shift[1])
          {
            // An empty run stands for the shift character itself.
            if (fromInput)
              this.Output.Write((int) shift[0]);
            else
              text.Append((char) shift[0]);
            continue;
          }
          // The run is padded with '=' to a multiple of four so DecodeStream gets whole groups;
          // e.g. run AGE becomes AGE=, which decodes to 0x00 0x61.
          while (buffer.GetCount() % 4 != 0)
            buffer.LoadInt(61);
          MemoryInput block = new MemoryInput(buffer.ToArray());
          decoded.Reset();
          this.DecodeStream(block, decoded, false);
          byte[] bytes = decoded.ToArray();
          TextBuilder chars = new TextBuilder();
          // Bytes are paired big-endian into UTF-16 chars, so 0x00 0x61 gives 'a'.
          for (int i = 0; i + 1 < bytes.Length; i += 2)
            chars.Append((char) (bytes[i] << 8 | bytes[i + 1]));
          if (fromInput)
            this.Output.Write(StringUtil.GetBytes(chars.GetText()));
          else
            text.Append(chars.GetText());
          if (ch == shift[1])
            continue;
        }
        if (inBase64)
        {
          // In ImapMode, ',' stands for '/' inside a run and is mapped back before decoding.
          if (ImapMode && ch == 44)
            ch = 47;
          buffer.LoadInt(ch);
        }
        else if (fromInput)
          this.Output.Write((int) ch);
        else
          text.Append((char) ch);
      }
      return fromInput ? null : text.GetText();
    }

    private static bool IsBase64Char(byte c)
    {
      return c >= 65 && c <= 90 || c >= 97 && c <= 122 || c >= 48 && c <= 57 || c == 43 || c == 47;
    }

    internal string Encode(string e)
    {
      ByteBuffer collected = new ByteBuffer();
      ByteBuffer encoded = new ByteBuffer();
      string text;
      bool fromInput;
      if (e == null)
      {
        byte[] chunk = new byte[1000];
        int count;
        while ((count = this.Input.Read(chunk)) != -1)
        {
          this.ProcessChunks();
          collected.AppendRange(chunk, 0, count);
        }
        // All chunks are collected first and turned into text in one Charset call.
        text = Charset.GetString(collected.ToArray());
        fromInput = true;
      }
      else
      {
        text = e;
        fromInput = false;
      }
      if (text == null)
        return encoded.ToText();
      byte[] shift = new byte[2];
      shift[0] = 43;
      shift[1] = 45;
      if (ImapMode)
        shift[0] = 38;
      byte[] pair = new byte[2];
      ByteBuffer pending = new ByteBuffer();
      for (int index = 0; index < DsaKeyPair.ComputeChecksum<string>(text, 710, 'ˌ'); ++index)
      {
        pair[0] = (byte) (CachedPage.GetCharAt<string>(text, index, 617, 537) >> 8);
        pair[1] = (byte) CachedPage.GetCharAt<string>(text, index, 523, 635);
        // A character with its high byte set is never direct, so both its bytes wait in pending
        // for base64.
        if (pair[0] != 0)
        {
          pending.LoadBytes(pair);
          continue;
        }
        byte low = pair[1];
        // The shift character itself is written as an empty run, after pending is flushed, so '+'
        // becomes +-.
        if (low == shift[0])
        {
          if (fromInput)
          {
            this.Output.Write(this.ProcessBlock(pending, shift));
            this.Output.Write(shift);
          }
          else
          {
            encoded.LoadBytes(this.ProcessBlock(pending, shift));
            encoded.LoadBytes(shift);
          }
          continue;
        }
        bool direct;
        // Outside ImapMode, '+' is not in this set, but it is handled above as the shift
        // character.
        if (ImapMode)
          direct = low >= 32 && low <= 126;
        else
          direct = low >= 39 && low <= 41 || low >= 44 && low <= 58 || low == 63 || low >= 65 && low <= 90 || low >= 97 && low <= 122 || low == 32 || low == 9 || low == 13 || low == 10;
        if (!direct)
        {
          pending.LoadBytes(pair);
          continue;
        }
        if (fromInput)
        {
          this.Output.Write(this.ProcessBlock(pending, shift));
          this.Output.Write((int) low);
        }
        else
        {
          encoded.LoadBytes(this.ProcessBlock(pending, shift));
          encoded.LoadInt(low & 255);
        }
      }
      // Anything still pending after the last character is flushed as a final run.
      if (fromInput)
      {
        this.Output.Write(this.ProcessBlock(pending, shift));
        return null;
      }
      encoded.LoadBytes(this.ProcessBlock(pending, shift));
      return encoded.ToText();
    }

    private byte[] ProcessBlock(ByteBuffer e, byte[] p)
    {
      // With nothing pending, no run is written, so direct characters aren't split by empty
      // shifts.
      if (e == null || e.GetCount() <= 0)
        return LineTerminators.None;
      MemoryInput source = new MemoryInput(e.ToArray());
      MemoryOutput target = new MemoryOutput();
      target.Write((int) p[0]);
      this.EncodeStream(source, target, false, false, false);
      target.Write((int) p[1]);
      byte[] result = target.ToArray();
      // The frame characters are unaffected by this swap, since neither is '/'.
      if (ImapMode)
      {
        for (int index = 0; index < result.Length; ++index)
        {
          if (result[index] == 47)
            result[index] = 44;
        }
      }
      // e is resized only after ToArray has copied its bytes; Encode passes the same pending
      // buffer for every run.
      e.Resize();
      return result;
    }
  }
}
