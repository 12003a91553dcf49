using System.ComponentModel;

using System.Windows.Forms;


using nsoftware.ZenviRio;




using System.ServiceProcess;


using System.Reflection;

using System.Linq;




using Task = System.Threading.Tasks.Task;

using Microsoft.Win32;

namespace Codec {
/// <summary>
/// Chains three stages ahead of its own segment: each later stage is decoded only while the one
/// before it stays partial.
/// </summary>
internal sealed class MessageDecoder : DecoderBase {
internal ProtocolSession Events;
internal TabPageStyler PrimaryStage = new TabPageStyler();

internal ProcessorRunner SecondaryStage = new ProcessorRunner();

public MessageDecoder() {
mode = 0x30;
Events = new ProtocolSession();
}
public MessageDecoder(nsoftware.core.IDataEvents e) {
mode = 0x30;
Events = new ProtocolSession(e);
}
/// <summary>
/// Serializes the stages into a scratch writer in decode order, then appends the mode tag, so the
/// combined bytes end with this decoder's tag.
/// </summary>
public override void WriteBuffer(ByteWriter e) {
ByteWriter writer = new ByteWriter();
this.PrimaryStage.WriteBuffer(writer);
SecondaryStage.WriteBuffer(writer);
Events.WriteBuffer(writer);
writer.WriteTag(mode);
e.WriteBytes(writer.ToArray());
}

/// <summary>
/// Returns the offset just past the last stage that finished; a stage that completes stops the
/// chain, and DecodeSegment runs only when all three are partial.
/// </summary>
protected internal override int ReadChunk(byte[] buffer, int offset) {
offset = this.PrimaryStage.DecodeChunk(buffer, offset);
if (!this.PrimaryStage.isPartial) {
return offset;
}
offset = SecondaryStage.DecodeChunk(buffer, offset);
if (!SecondaryStage.isPartial) {
return offset;
}
offset = Events.DecodeChunk(buffer, offset);
if (!Events.isPartial) {
return offset;
}
offset = this.DecodeSegment(buffer, offset);
return offset;
}

[System.Security.SecuritySafeCritical]
static MessageDecoder() {
ResourceDecoder.RegisterResourceResolver();
}
[System.Security.SecuritySafeCritical]
internal static void ApplyCancel<T0>(T0 args, bool cancel, char key, short salt) where T0 : System.ComponentModel.CancelEventArgs {
if (((key ^ salt) - 0xD) == 0) {
args.Cancel = cancel;
}
}
/// <summary>
/// Auto layout lets the runtime order fields, so this struct must not be marshalled or read by
/// field offset.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
internal struct BinderControls {
internal bool IsBusy;
internal nsoftware.ZenviRio.UIBinder Binder;
internal bool IsReady;
internal System.Windows.Forms.Timer RefreshTimer;
internal TabPage MainTab;
internal ToolStrip Toolbar;
internal ToolStripButton RefreshButton;
internal ToolStripDropDownButton ViewMenuButton;
internal ContextMenuStrip RowMenu;
internal ToolStripMenuItem ExportMenuItem;
internal ToolStripSeparator ExportSeparator;
internal ToolStripMenuItem CopyMenuItem;
internal ToolStripMenuItem PasteMenuItem;
internal Button SaveButton;
internal Label StatusLabel;
internal TextBox SearchBox;
internal TextBox FilterBox;
internal ContextMenuStrip EditMenu;
internal GroupBox FilterGroup;
internal RichTextBox NotesBox;
internal GroupBox OptionsGroup;
internal GroupBox ColumnsGroup;
internal Label TitleLabel;
internal Button ApplyButton;
internal ToolStripSeparator ToolSeparator;
internal ToolStripMenuItem DeleteMenuItem;
internal CheckBox EnabledCheck;
internal Label CountLabel;
internal Button CloseButton;
internal Label HintLabel;
internal ComboBox ModeCombo;
internal DataGridView RecordGrid;
internal ToolStripMenuItem HelpMenuItem;
internal DataGridViewTextBoxColumn KeyColumn;
internal DataGridViewTextBoxColumn ValueColumn;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
internal struct OffsetPair {
internal int Start;
internal int Length;
}

}
}
