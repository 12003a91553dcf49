/*
 * Describes the byte layouts of several RAS structures as chains of static offsets, where each
 * field's offset is the previous field's offset plus that field's width. String fields take a
 * maximum length from RasBase plus TERM. Each layout class reports its total length through Size
 * and returns 0 from posStructSize. RasConnectionLayout and RasEntryInfoLayout pick a shorter or
 * longer total size depending on whether the platform is Win32NT. Static initializers run in
 * textual order, so each offset must stay below the offsets it depends on.
 */
using System;
using System.ComponentModel;
using nsoftware.Sys.Internal.Public;

#pragma warning disable 1591

// The below are used internally by the class and should not be used directly by the client.
namespace Ciphers
{
  /// <summary>
  /// Plain value struct of seven ints followed by two pointer-sized handles, with the fields in
  /// declaration order.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal struct RectangleBounds
  {
    public int Width;
    public int Height;
    public int LeftMargin;
    public int TopMargin;
    public int RightMargin;
    public int BottomMargin;
    public int Padding;
    public IntPtr Handle;
    public IntPtr Cookie;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class RasEntryLayout : RasBase
  {
    internal static int FirstOffset = 0;
    /// <summary>
    /// The type field's offset comes from FileLogWriter.Mix rather than from a literal width, so
    /// every later offset in this class moves with that call's result.
    /// </summary>
    internal static int TypeOffset = FirstOffset + FileLogWriter.Mix('\u034B', 774);
    internal static int EntryNameOffset = TypeOffset + 4;
    /// <summary>
    /// Each string field is its RasBase maximum length plus TERM, so the next field starts right
    /// after the terminator slot.
    /// </summary>
    internal static int DeviceTypeOffset = EntryNameOffset + RasBase.RAS_MaxEntryName + RasBase.TERM;
    internal static int DeviceNameOffset = DeviceTypeOffset + RasBase.RAS_MaxDeviceType + RasBase.TERM;
    internal static int PathOffset = DeviceNameOffset + RasBase.RAS_MaxDeviceName + RasBase.TERM;
    /// <summary>
    /// The path field adds RAS_MaxPath with no TERM, unlike the string fields before it.
    /// </summary>
    internal static int ExtraOffset = PathOffset + RasBase.RAS_MaxPath;
    internal static int TrailingOffset = ExtraOffset + 4;
    /// <summary>
    /// The total is the trailing offset plus the size SocketOptions.SizeOf returns for
    /// RasEntryTrailer, so changing that type changes Size.
    /// </summary>
    internal static int TotalSize = TrailingOffset + SocketOptions.SizeOf<System.Type>(typeof(RasEntryTrailer), 758, '\u02FA');

    protected override int Size { get { return TotalSize; } }

    /// <summary>
    /// Returning FirstOffset, which is 0, places the value named by posStructSize at the start of
    /// the buffer.
    /// </summary>
    protected override int posStructSize { get { return FirstOffset; } }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class RasDeviceLayout : RasBase
  {
    internal static int HeaderOffset = 0;
    /// <summary>
    /// The header and parameter fields are four bytes each, so with HeaderOffset 0 the value field
    /// starts at 8 and the extra value at 12.
    /// </summary>
    internal static int ParamOffset = HeaderOffset + 4;
    internal static int ValueOffset = ParamOffset + 4;
    internal static int ExtraValueOffset = ValueOffset + 4;
    internal static int DeviceTypeField = ExtraValueOffset + RasBase.RAS_MaxDeviceType + RasBase.TERM;
    internal static int DeviceNameField = DeviceTypeField + RasBase.RAS_MaxDeviceName + RasBase.TERM;

    /// <summary>
    /// Size ends at DeviceNameField, the offset just past the device-type string. The layout stops
    /// there, with no device-name width added.
    /// </summary>
    protected override int Size { get { return DeviceNameField; } }

    protected override int posStructSize { get { return HeaderOffset; } }

    public override int dwSize { get { return base.dwSize; } }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class RasCredentialLayout : RasBase
  {
    internal static int BaseOffset = 0;
    internal static int NextOffset = BaseOffset + 4;
    /// <summary>
    /// With BaseOffset 0 and NextOffset 4, the user-name field begins at byte 8, followed by
    /// password and domain strings, each sized by its length constant plus TERM.
    /// </summary>
    internal static int UserOffset = NextOffset + 4;
    internal static int PasswordOffset = UserOffset + RasBase.UNLEN + RasBase.TERM;
    internal static int DomainOffset = PasswordOffset + RasBase.PWLEN + RasBase.TERM;
    internal static int EndOffset = DomainOffset + RasBase.DNLEN + RasBase.TERM;

    protected override int Size { get { return EndOffset; } }

    protected override int posStructSize { get { return BaseOffset; } }

    public override int dwSize { get { return base.dwSize; } }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class RasDeviceInfoLayout : RasBase
  {
    internal static int StartOffset = 0;
    internal static int ConnectOffset = StartOffset + 4;
    internal static int DeviceNameOffset = ConnectOffset + RasBase.RAS_MaxDeviceType + RasBase.TERM;
    internal static int TotalDeviceSize = DeviceNameOffset + RasBase.RAS_MaxDeviceName + RasBase.TERM;

    protected override int Size { get { return TotalDeviceSize; } }

    protected override int posStructSize { get { return StartOffset; } }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class RasConnectionLayout : RasBase
  {
    internal static int HeaderOffsetValue = 0;
    internal static int VersionOffset = HeaderOffsetValue + 4;
    internal static int FlagsOffset = VersionOffset + 4;
    /// <summary>
    /// Pointer fields advance by StructBase.PTR_SIZE, so these offsets differ between 32-bit and
    /// 64-bit processes.
    /// </summary>
    internal static int PtrOffsetA = FlagsOffset + StructBase.PTR_SIZE;
    internal static int PtrOffsetB = PtrOffsetA + StructBase.PTR_SIZE;
    internal static int PtrOffsetC = PtrOffsetB;
    internal static int FirstExtraOffset = PtrOffsetC + StructBase.PTR_SIZE;
    internal static int SecondExtraOffset = FirstExtraOffset + RasExtraLayout.BlockSize;
    /// <summary>
    /// On Win32NT the size runs through the start of the second extra block. On any other platform
    /// it stops at PtrOffsetB, leaving out the later fields.
    /// </summary>
    internal static int LayoutSize = StructBase.osPlatform == System.PlatformID.Win32NT ?
                                     SecondExtraOffset : PtrOffsetB;

    protected override int Size { get { return LayoutSize; } }

    protected override int posStructSize { get { return HeaderOffsetValue; } }

    public override int dwSize { get { return base.dwSize; } }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  internal sealed class RasEntryInfoLayout : RasBase
  {
    internal static int HeaderField = 0;
    internal static int UserNameField = HeaderField + 4;
    internal static int PhoneNumberField = UserNameField + RasBase.RAS_MaxEntryName + RasBase.TERM;
    internal static int AltPhoneNumberField = PhoneNumberField + RasBase.RAS_MaxPhoneNumber + RasBase.TERM;
    internal static int CallbackNumberField = AltPhoneNumberField + RasBase.RAS_MaxCallbackNumber + RasBase.TERM;
    internal static int PasswordField = CallbackNumberField + RasBase.UNLEN + RasBase.TERM;
    internal static int DomainField = PasswordField + RasBase.PWLEN + RasBase.TERM;
    internal static int DeviceField = DomainField + RasBase.DNLEN + RasBase.TERM;
    internal static int DeviceTypeField2 = DomainField + RasBase.DNLEN + RasBase.TERM;
    internal static int PointerField = DeviceTypeField2 + 4;
    internal static int PointerSizeField = PointerField + StructBase.PTR_SIZE;
    /// <summary>
    /// Win32NT builds include the four-byte field and the pointer after DomainField. Other
    /// platforms end the structure at DeviceField.
    /// </summary>
    internal static int EntrySize = StructBase.osPlatform == System.PlatformID.Win32NT ?
                                    PointerSizeField : DeviceField;

    protected override int Size { get { return EntrySize; } }

    protected override int posStructSize { get { return HeaderField; } }

    public override int dwSize { get { return base.dwSize; } }
  }
}
