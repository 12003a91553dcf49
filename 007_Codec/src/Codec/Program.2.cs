/*
 * Three chunk decoders turn buffered bytes into values and write them back through a BerStream,
 * passing each one's Mark along. StringSegment reads base-128 numbers from Buffer once the chunk
 * completes and joins them into a dotted string. IntegerSegment builds a signed big-endian integer
 * of up to four bytes. The static helpers return a form or dialog property, or set a grid's row
 * count, only when key XOR salt matches a fixed value.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Codec
{
  internal class FileNameSegment : ChunkDecoder
  {
    public FileNameSegment()
    {
      Mark = 2;
    }

    public override void WriteTo(BerStream stream)
    {
      stream.WriteBytes(Buffer, Mark);
    }

    internal static string GetFileName<TDialog>(TDialog dialog, short key, int salt) where TDialog : FileDialog
    {
      if ((salt ^ key) == 96)
      {
        return dialog.FileName;
      }

      return null;
    }
  }

  internal class StringSegment : ChunkDecoder
  {
    internal string Text;

    public StringSegment()
    {
      base.Mark = 6;
    }

    public override void WriteTo(BerStream stream)
    {
      stream.WriteOid(Text, base.Mark);
    }

    protected internal override void OnCompleted()
    {
      Text = FormatComponents(ReadComponents());
    }

    private int[] ReadComponents()
    {
      // Slot 0 is kept free so the first encoded number can later be split into two components.
      int count = 1;
      int[] components = new int[255];

      if (Needed == 0)
      {
        throw new ProtocolException(446, nsoftware.core.GenCertDlg.GetString(988552720, 2, 7));
      }

      int index = 0;
      int remaining = Needed;
      while (remaining > 0)
      {
        int value = 0;
        int octet;
        do
        {
          octet = Buffer[index++] & 255;
          // Throws before the 7-bit shift whenever the top seven bits are already set, which would
          // otherwise drop them.
          if ((value & 0xFE000000L) != 0L)
          {
            throw new ProtocolException(446, Resources.GetString(1631143400, null, 6));
          }

          value = (value << 7) + (octet & 0x7F);
          remaining--;
        }
        while ((octet & 128) != 0);

        // At most 254 encoded numbers fit, since slot 0 is reserved.
        if (count == 255)
        {
          throw new ProtocolException(446, WrapRequest.Format<object, object, object>(Labels2.GetString(null, 806253814, 4, null), 255, ListHandle.GetString(3, 415821939, 7, typeof(MessageKey)), 624, 578));
        }

        components[count++] = value;
      }

      int[] result = new int[count];
      ArrayCopier.Copy(components, 0, result, 0, count);
      // For example, encoded bytes 0x2A 0x03 give first = 42, so the components become 1, 2, 3,
      // which format as "1.2.3".
      int first = result[1];
      result[0] = first / 40;
      result[1] = first % 40;
      return result;
    }

    private static string FormatComponents(int[] components)
    {
      StringBuilder builder = new StringBuilder();
      int length = components.Length;
      for (int i = 0; i < length; i++)
      {
        // The mask prints each component as an unsigned 32-bit value.
        PatternMatcher.AppendNumber(builder, 4294967295L & components[i], '\u031C', 775);
        if (i < length - 1)
        {
          TextAppender.AppendChar(builder, '.', 'Ü', 175);
        }
      }

      return builder.ToString();
    }

    internal static Icon GetIcon<TForm>(TForm form, char key, short salt) where TForm : Form
    {
      if ((key ^ salt) == 95)
      {
        return form.Icon;
      }

      return null;
    }

    internal static void SetRowCount<TGrid>(TGrid grid, int rowCount, short salt, char key) where TGrid : DataGridView
    {
      if ((key ^ salt) == 72)
      {
        grid.RowCount = rowCount;
      }
    }
  }

  internal class IntegerSegment : ChunkDecoder
  {
    internal int DecodedValue;

    public IntegerSegment()
    {
      Mark = 2;
    }

    public override void WriteTo(BerStream stream)
    {
      stream.WriteInt32(DecodedValue, Mark);
    }

    protected internal override void OnCompleted()
    {
      if (Needed > 4)
      {
        throw new ProtocolException(446, nsoftware.core.GenCertDlg.GetString(988552724, 2, 3));
      }

      // Starting from -1 when the top bit is set sign-extends the result. For example, bytes FF 7F
      // give -1, then -129.
      DecodedValue = (Buffer[0] & 128) != 0 ? -1 : 0;
      for (int i = 0; i < Needed; i++)
      {
        DecodedValue = DecodedValue << 8 | Buffer[i] & 255;
      }
    }

    internal static int GetIntPtrSize(char key, int salt)
    {
      if ((salt ^ key) == 72)
      {
        return IntPtr.Size;
      }

      return 8;
    }
  }
}
