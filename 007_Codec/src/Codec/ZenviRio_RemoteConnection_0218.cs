using System.Windows.Forms;


using nsoftware.ZenviRio;

using System.Drawing;



using System.ServiceProcess;



using System.Linq;




using Task = System.Threading.Tasks.Task;

using Microsoft.Win32;

namespace Codec {
/// <summary>
/// Wraps a single Next stage behind its own header, which is decoded first.
/// </summary>
internal sealed class MessageEncoder : DecoderBase {
internal DecoderBase Next = null;
public MessageEncoder() {
mode = 0xA0;
}
public MessageEncoder(int e) {
mode = e;
}
public override void WriteBuffer(ByteWriter e) {
ByteWriter writer = new ByteWriter();
Next.WriteBuffer(writer);
writer.WriteTag(mode);
e.WriteBytes(writer.ToArray());
}

/// <summary>
/// The header is decoded only on a fresh pass; when already partial, decoding resumes directly in
/// Next. A default DecoderBase is created if no Next was set.
/// </summary>
public override int DecodeChunk(byte[] buffer, int offset) {
if (!isPartial) {
offset = base.DecodeChunk(buffer, offset);
if (Next == null) {
Next = new DecoderBase();
}
}
offset = Next.DecodeChunk(buffer, offset);
if (Next.isPartial) {
offset = DecodeSegment(buffer, offset);
}
return offset;
}

/// <summary>
/// Always decodes the header; the supplied stage is used only if Next is still null.
/// </summary>
public int Chain(byte[] buffer, int offset, DecoderBase next) {
offset = base.DecodeChunk(buffer, offset);
if (Next == null) {
Next = next;
}
offset = Next.DecodeChunk(buffer, offset);
if (Next.isPartial) {
offset = DecodeSegment(buffer, offset);
}
return offset;
}

/// <summary>
/// No own payload: the offset passes through unchanged.
/// </summary>
protected internal override int ReadChunk(byte[] buffer, int offset) {
return offset;
}

[System.Security.SecuritySafeCritical]
static MessageEncoder() {
ResourceDecoder.RegisterResourceResolver();
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
internal struct ValueBuffer {
internal uint[] Table;
internal int Size;
}

}
}
