/*
 * Defines fixed byte-offset layouts and thin static wrappers over .NET, WinForms and IP Helper
 * calls. The layout classes set their offsets in static constructors by adding field widths to
 * earlier offsets and report the final sum through Size. BufferLayoutC and BufferLayoutD take
 * their totals from BufferLayoutB's, so reading them forces B to initialize first. The wrapper
 * methods forward directly to one framework member, and the nested holders are mutable slots for a
 * hash algorithm or a handle.
 */
namespace Codec {
  using System;
  using System.ComponentModel;
  using System.Net.Sockets;
  using System.Runtime.InteropServices;
  using System.Security.Cryptography;
  using System.Security.Cryptography.X509Certificates;
  using System.Security.Principal;
  using System.Text;
  using System.Threading;
  using System.Windows.Forms;
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class BufferLayoutA : CharTable2 {
    /// <summary>
    /// Offsets run 0, 2, 4, 8 and then 16, so the four fields are 2, 2, 4 and 8 bytes wide and
    /// ChunkTotal, the value Size returns, is 16.
    /// </summary>
    internal static int ChunkStart; internal static int ChunkMid; internal static int ChunkEnd; internal static int ChunkSpan; internal static int ChunkTotal;
    protected override int Size {
      get {
        return ChunkTotal;
      }
    }
    static BufferLayoutA() {
      ChunkStart = 0;
      ChunkMid = ChunkStart + 2;
      ChunkEnd = ChunkMid + 2;
      ChunkSpan = ChunkEnd + 4;
      ChunkTotal = ChunkSpan + 8;
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class BufferLayoutB : CharTable2 {
    /// <summary>
    /// Offsets run 0, 2, 4, 8, 24 and HeaderTotal 28, so HeaderTail covers a 16-byte field and the
    /// last field is 4 bytes.
    /// </summary>
    internal static int HeaderStart; internal static int HeaderLength; internal static int HeaderPad; internal static int HeaderTail; internal static int HeaderEnd; internal static int HeaderTotal;
    protected override int Size {
      get {
        return HeaderTotal;
      }
    }
    static BufferLayoutB() {
      HeaderStart = 0;
      HeaderLength = HeaderStart + 2;
      HeaderPad = HeaderLength + 2;
      HeaderTail = HeaderPad + 4;
      HeaderEnd = HeaderTail + 16;
      HeaderTotal = HeaderEnd + 4;
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class BufferLayoutC : CharTable2 {
    internal static int CounterA; internal static int CounterB; internal static int CounterC; internal static int CounterTotal;
    protected override int Size {
      get {
        return CounterTotal;
      }
    }
    static BufferLayoutC() {
      CounterA = 0;
      CounterB = 0;
      CounterC = 0;
      // Reading BufferLayoutB.HeaderTotal runs B's static constructor first if it has not yet run,
      // so CounterTotal becomes 28 rather than 0.
      CounterTotal = BufferLayoutB.HeaderTotal;
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class BufferLayoutD : CharTable2 {
    internal static int RecordStart; internal static int RecordLength; internal static int RecordFlags; internal static int RecordKind; internal static int RecordCount; internal static int RecordSpan; internal static int RecordLimit; internal static int RecordTail; internal static int RecordTotal;
    protected override int Size {
      get {
        return RecordTotal;
      }
    }
    static BufferLayoutD() {
      RecordStart = 0;
      // Records start after a 28-byte block taken from BufferLayoutC; the chain then gives 28, 32,
      // 40, 72, 76, 80, 82 and RecordTotal 86, with a 32-byte field at RecordKind.
      RecordLength = RecordStart + BufferLayoutC.CounterTotal;
      RecordFlags = RecordLength + 4;
      RecordKind = RecordFlags + 8;
      RecordCount = RecordKind + 32;
      RecordSpan = RecordCount + 4;
      RecordLimit = RecordSpan + 4;
      RecordTail = RecordLimit + 2;
      RecordTotal = RecordTail + 4;
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class NativeNetwork {
    /// <summary>
    /// These IP Helper calls take a buffer and its byte size by reference; when the buffer is too
    /// small the API writes the needed size back, so a caller can allocate that much and call
    /// again.
    /// </summary>
    [DllImport("IPHlpAPI.dll", EntryPoint="GetNetworkParams", CharSet=CharSet.Auto)]
    internal extern static int GetNetworkParams(IntPtr buffer, ref int size);
    [DllImport("IPHlpAPI.dll", EntryPoint="GetAdaptersInfo", CharSet=CharSet.Auto)]
    internal extern static int GetAdaptersInfo(IntPtr buffer, ref int size);
    [DllImport("IPHlpAPI.dll", EntryPoint="GetAdaptersAddresses", CharSet=CharSet.Auto)]
    internal extern static uint GetAdaptersAddresses(uint family, uint flags, IntPtr reserved, IntPtr addresses, ref uint size);
    [DllImport("IPHlpAPI.dll", EntryPoint="GetInterfaceInfo", CharSet=CharSet.Auto)]
    internal extern static int GetInterfaceInfo(IntPtr table, ref int size);
    internal static int AbsoluteOffset(int value, short key, int salt) {
      // Math.Abs throws OverflowException for int.MinValue, because its positive value does not
      // fit in an int.
      return Math.Abs(value);
    }
    internal static DateTime GetExpiryDate<T>(T certificate, char key, short salt) where T : X509Certificate2 {
      return certificate.NotAfter;
    }
    internal static DSAParameters ExportDsaParameters<T>(T dsa, bool includePrivate, short salt, char key) where T : DSA {
      // Passing true requires the DSA object to hold a private key; otherwise a
      // CryptographicException is thrown.
      return dsa.ExportParameters(includePrivate);
    }
    internal static void ApplyWindowState<T>(T form, FormWindowState state, char key, short salt) where T : Form {
      form.WindowState = state;
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class WinFormsHelper {
    internal static DialogResult ShowModal<T>(T dialog, int key, int salt) where T : CommonDialog {
      // Blocks until the dialog closes, then returns how the user closed it.
      return dialog.ShowDialog();
    }
    internal static void AppendTextTo<T, P>(P textBox, T text, short key, short salt) where T : class where P : TextBoxBase {
      // The cast through object throws InvalidCastException unless text is a string or null.
      textBox.AppendText((string)(object)text);
    }
    internal static void SetCellStyle<T, P>(T grid, P style, char key, short salt) where T : DataGridView where P : DataGridViewCellStyle {
      grid.ColumnHeadersDefaultCellStyle = style;
    }
    internal static void SetColumnName<T, P>(P column, T name, char key, char salt) where T : class where P : DataGridViewColumn {
      column.Name = (string)(object)name;
    }
    internal sealed class HashHolder {
      internal HashAlgorithm Hash;
      internal HashHolder() {
      }
    }
    internal sealed class HandleHolder {
      internal IntPtr hc;
      internal HandleHolder() {
      }
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class PlatformGuard : IDisposable {
    protected static bool IsNotWinNt;
    public virtual void Dispose() {
    }
    public PlatformGuard() {
    }
    static PlatformGuard() {
      // Evaluated once, on first use of this class or a subclass, so every helper derived from it
      // reads the same cached answer.
      PlatformGuard.IsNotWinNt = !(Environment.OSVersion.Platform == PlatformID.Win32NT);
    }
  }
  internal class CryptoThreadHelper : PlatformGuard {
    internal static Thread GetCurrentThread(short key, char salt) {
      return Thread.CurrentThread;
    }
    internal static char[] GetChars<T>(T encoding, byte[] bytes, int index, int count, char key, short salt) where T : Encoding {
      return encoding.GetChars(bytes, index, count);
    }
    internal static X509ExtensionCollection GetExtensions<T>(T certificate, short key, char salt) where T : X509Certificate2 {
      return certificate.Extensions;
    }
  }
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class ExtendedHelper : CryptoThreadHelper {
  }
}
