/*
 * Encodes and decodes a composite element made of a ControlSetters part followed by a
 * GridRowWriter part. WriteTo writes both parts into a scratch cursor and emits the result as one
 * element of the target. ReadBody reads the parts back in the same order and stops early when a
 * part reports nothing pending.
 */
namespace Codec {
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

internal class ChannelHandler : StreamDecoder
{
  internal ControlSetters sender = new ControlSetters();

  internal GridRowWriter receiver = new GridRowWriter();
  public ChannelHandler() : base() {
    Level = 48;
  }

  internal sealed class WordBuffer
  {
    internal WordBuffer() { }

    internal ushort[] Words;
  }

  public override void WriteTo(ByteCursor target)
  {
    ByteCursor cursor = new ByteCursor();
    sender.WriteTo(cursor);
    receiver.WriteTo(cursor);
    cursor.BeginSequence();
    target.WriteElement(cursor.BuildEncoded());
  }

  protected internal override int ReadBody(byte[] buffer, int offset)
  {
    offset = sender.ReadHeader(buffer, offset);
    // If the first part has nothing pending, the offset returns right after it and neither the
    // second part nor the trailer is read.
    if (!((StreamDecoder)sender).Pending)
    {
      return offset;
    }

    offset = receiver.ReadHeader(buffer, offset);
    if (receiver.Pending)
    {
      // The trailer is read only when the second part is still pending after its header.
      offset = ReadTrailer(buffer, offset);
    }

    return offset;
  }
  /// <summary>
  /// Runs the shared initialization once, before any member of this type is first used.
  /// </summary>
  static ChannelHandler() {
    nsoftware.ZenviRio.EditUser.EnsureInitialized();
  }

  [StructLayout(LayoutKind.Auto)]
  internal struct NameHolder
  {
    internal string Name;
  }

  internal static Encoding ResolveCharset(char seedA, char seedB)
  {
    return Encoding.ASCII;
  }

  internal static bool IsInteractive(short seedA, short seedB)
  {
    return Application.MessageLoop;
  }
}
}
