/*
 * Describes the byte layout of native records for classes derived from RasBase. Each sealed layout
 * class computes its field offsets once, in its static constructor, by chaining every offset from
 * the one before it. A step adds a fixed 4 bytes, a pointer size, or a length constant plus TERM.
 * Each class then hands its total to RasBase through Size and its offset-0 header through
 * posStructSize. Several totals depend on StructBase.osPlatform or StructBase.osVersion, so sizes
 * vary by host. The sequential structs at the end mirror native records field for field, and some
 * link to each other through raw pointers.
 */
namespace Ciphers {
    using nsoftware.Sys.Internal.Public;
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Security;

    /// <summary>
    /// Layout with a 4-byte field at 0, a 4-byte field, then three string regions. Each region's
    /// width is a length constant plus TERM.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasCredentialsLayout :  RasBase {
        /// <summary>
        /// Offset 0, and the value reported as posStructSize, so RasBase is given the header
        /// position from this field.
        /// </summary>
        internal static int FlagsOffset;
        internal static int EntryHandleOffset;
        internal static int CallbackOffset;
        /// <summary>
        /// The region here spans PWLEN + TERM bytes, because the next offset adds PWLEN rather than
        /// UNLEN.
        /// </summary>
        internal static int UserNameOffset;
        /// <summary>
        /// The region here spans DNLEN + TERM bytes, and TotalSize is measured from its end.
        /// </summary>
        internal static int PasswordOffset;
        /// <summary>
        /// Byte count of the whole layout, with no platform branch, so it is the same on every
        /// host.
        /// </summary>
        internal static int TotalSize;
        /// <summary>
        /// Overridden so RasBase works with this layout's total instead of its own.
        /// </summary>
        protected override int Size {
            get {
                return TotalSize;
            }
        }
        protected override int posStructSize {
            get {
                return FlagsOffset;
            }
        }
        public RasCredentialsLayout() : base() {}
        /// <summary>
        /// Adds no behaviour beyond base.dwSize; RasBase decides the value.
        /// </summary>
        public override int dwSize {
            get {
                return base.dwSize;
            }
        }
        /// <summary>
        /// Runs once, before the first instance or static member access. Every offset reads the one
        /// computed just above it, so the order of these assignments is required: swapping two
        /// lines would shift every later field.
        /// </summary>
        [SecuritySafeCritical]
        static RasCredentialsLayout() {
            FlagsOffset = 0;
            EntryHandleOffset = FlagsOffset + 4;
            CallbackOffset = EntryHandleOffset + 4;
            // For example, with CallbackOffset at 8, the user-name region starts at 8 + UNLEN +
            // TERM, so the callback region is UNLEN + TERM bytes wide.
            UserNameOffset = CallbackOffset + nsoftware.Sys.Internal.Public.RasBase.UNLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
            PasswordOffset = UserNameOffset + nsoftware.Sys.Internal.Public.RasBase.PWLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
            TotalSize = PasswordOffset + nsoftware.Sys.Internal.Public.RasBase.DNLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
        }
    }

    /// <summary>
    /// Layout of a 4-byte header, then a device-type string and a device-name string, each sized as
    /// its maximum length plus TERM.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasDeviceInfoLayout :  RasBase {
        internal static int DeviceInfoFlagsOffset;
        internal static int DeviceTypeOffset;
        internal static int DeviceNameOffset;
        /// <summary>
        /// Total is DeviceNameOffset + RAS_MaxDeviceName + TERM, with no platform branch.
        /// </summary>
        internal static int DeviceInfoTotalSize;
        protected override int Size {
            get {
                return DeviceInfoTotalSize;
            }
        }
        /// <summary>
        /// The header sits at offset 0, and that is what posStructSize reports.
        /// </summary>
        protected override int posStructSize {
            get {
                return DeviceInfoFlagsOffset;
            }
        }
        public RasDeviceInfoLayout() : base() {}
        /// <summary>
        /// Same chaining rule as the other layouts, so DeviceTypeOffset is fixed at 4 and
        /// DeviceNameOffset depends on RAS_MaxDeviceType.
        /// </summary>
        [SecuritySafeCritical]
        static RasDeviceInfoLayout() {
            DeviceInfoFlagsOffset = 0;
            DeviceTypeOffset = DeviceInfoFlagsOffset + 4;
            DeviceNameOffset = DeviceTypeOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxDeviceType + nsoftware.Sys.Internal.Public.RasBase.TERM;
            DeviceInfoTotalSize = DeviceNameOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxDeviceName + nsoftware.Sys.Internal.Public.RasBase.TERM;
        }
    }

    /// <summary>
    /// Layout mixing 4-byte fields and pointer-size fields, whose total depends on
    /// StructBase.osPlatform.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasSessionLayout :  RasBase {
        internal static int SessionHeaderOffset;
        internal static int SessionSizeOffset;
        internal static int SessionReservedOffset;
        internal static int SessionBufferOffset;
        internal static int SessionLengthOffset;
        /// <summary>
        /// Set equal to SessionLengthOffset, so it marks a position rather than a field with its
        /// own width.
        /// </summary>
        internal static int SessionEndOffset;
        internal static int SessionAlignOffset;
        internal static int SessionHandleOffset;
        internal static int SessionTotalSize;
        protected override int Size {
            get {
                return SessionTotalSize;
            }
        }
        protected override int posStructSize {
            get {
                return SessionHeaderOffset;
            }
        }
        public RasSessionLayout() : base() {}
        public override int dwSize {
            get {
                return base.dwSize;
            }
        }
        /// <summary>
        /// Offsets after SessionReservedOffset scale with PTR_SIZE. With a PTR_SIZE of 8, Buffer is
        /// 16, Length 24 and Align 32. With 4, they are 12, 16 and 20.
        /// </summary>
        [SecuritySafeCritical]
        static RasSessionLayout() {
            SessionHeaderOffset = 0;
            SessionSizeOffset = SessionHeaderOffset + 4;
            SessionReservedOffset = SessionSizeOffset + 4;
            SessionBufferOffset = SessionReservedOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
            SessionLengthOffset = SessionBufferOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
            SessionEndOffset = SessionLengthOffset;
            SessionAlignOffset = SessionEndOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
            // NativeOffsetBase.Ⴅ is added here, so SessionHandleOffset is not a plain multiple of
            // PTR_SIZE.
            SessionHandleOffset = SessionAlignOffset + NativeOffsetBase.Ⴅ;
            // On Win32NT the total runs up to SessionHandleOffset, taking in the Align region.
            // Other platforms stop at SessionLengthOffset, e.g. 24 with a PTR_SIZE of 8, and drop
            // every field from there on.
            if (nsoftware.Sys.Internal.Public.StructBase.osPlatform == System.PlatformID.Win32NT) {
                SessionTotalSize = SessionHandleOffset;
            } else {
                SessionTotalSize = SessionLengthOffset;
            }
        }
    }

    /// <summary>
    /// Entry layout of a 4-byte header, six string regions, a 4-byte field and a pointer-size
    /// field. The last two are counted only on Win32NT.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasEntryLayout :  RasBase {
        internal static int EntryHeaderOffset;
        internal static int EntryOptionsOffset;
        internal static int EntryNameOffset;
        internal static int PhoneNumberOffset;
        internal static int CallbackNumberOffset;
        internal static int EntryUserNameOffset;
        internal static int EntryPasswordOffset;
        internal static int EntryDomainOffset;
        /// <summary>
        /// Computed with the same expression as EntryDomainOffset, so both hold the same value, and
        /// EntryExtraOffset follows it by 4.
        /// </summary>
        internal static int EntryDomainEndOffset;
        internal static int EntryExtraOffset;
        internal static int EntryExtraEndOffset;
        /// <summary>
        /// Despite its name, this holds the total byte count that Size returns, not the offset of a
        /// field.
        /// </summary>
        internal static int EntrySizeOffset;
        protected override int Size {
            get {
                return EntrySizeOffset;
            }
        }
        protected override int posStructSize {
            get {
                return EntryHeaderOffset;
            }
        }
        public RasEntryLayout() : base() {}
        public override int dwSize {
            get {
                return base.dwSize;
            }
        }
        /// <summary>
        /// Each string region's width is the length constant added at the next step plus TERM. For
        /// example, the region at EntryOptionsOffset spans RAS_MaxEntryName + TERM bytes.
        /// </summary>
        [SecuritySafeCritical]
        static RasEntryLayout () {
            EntryHeaderOffset = 0;
            EntryOptionsOffset = EntryHeaderOffset + 4;
            EntryNameOffset =  EntryOptionsOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxEntryName + nsoftware.Sys.Internal.Public.RasBase.TERM;
            PhoneNumberOffset =  EntryNameOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPhoneNumber + nsoftware.Sys.Internal.Public.RasBase.TERM;
            CallbackNumberOffset =  PhoneNumberOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxCallbackNumber + nsoftware.Sys.Internal.Public.RasBase.TERM;
            EntryUserNameOffset =  CallbackNumberOffset + nsoftware.Sys.Internal.Public.RasBase.UNLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
            EntryPasswordOffset =  EntryUserNameOffset + nsoftware.Sys.Internal.Public.RasBase.PWLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
            EntryDomainOffset =  EntryPasswordOffset + nsoftware.Sys.Internal.Public.RasBase.DNLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
            EntryDomainEndOffset =  EntryPasswordOffset + nsoftware.Sys.Internal.Public.RasBase.DNLEN + nsoftware.Sys.Internal.Public.RasBase.TERM;
            EntryExtraOffset =  EntryDomainEndOffset + 4;
            EntryExtraEndOffset =  EntryExtraOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
            // On Win32NT the size covers the 4-byte field and the PTR_SIZE field after
            // EntryDomainEndOffset. Elsewhere it ends at EntryDomainOffset, so those trailing
            // fields are left out.
            if (nsoftware.Sys.Internal.Public.StructBase.osPlatform == System.PlatformID.Win32NT) {
                EntrySizeOffset = EntryExtraEndOffset;
            } else {
                EntrySizeOffset = EntryDomainOffset;
            }
        }
    }

    /// <summary>
    /// Extended entry layout, with many fields chained from offset 0. The reported size is chosen
    /// at type initialization from StructBase.osVersion, so older hosts are given a shorter prefix
    /// of the same layout.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasEntryExtendedLayout :  RasBase {
        internal static int ExtendedHeaderOffset;
        internal static int ExtendedOptionsOffset;
        internal static int ExtendedNameOffset;
        internal static int ExtendedPhoneOffset;
        internal static int ExtendedCallbackOffset;
        internal static int ExtendedUserOffset;
        internal static int ExtendedPasswordOffset;
        internal static int ExtendedDomainOffset;
        internal static int ExtendedDeviceOffset;
        internal static int ExtendedDeviceTypeOffset;
        internal static int ExtendedIpOffset;
        internal static int ExtendedIpMaskOffset;
        internal static int ExtendedGatewayOffset;
        internal static int ExtendedDnsOffset;
        internal static int ExtendedDnsAltOffset;
        internal static int ExtendedWinsOffset;
        internal static int ExtendedWinsAltOffset;
        internal static int ExtendedScriptOffset;
        internal static int ExtendedAutoLogonOffset;
        internal static int ExtendedCustomDialOffset;
        internal static int ExtendedVpnOffset;
        internal static int ExtendedPadOffset;
        internal static int ExtendedX25Offset;
        internal static int ExtendedX25FacilitiesOffset;
        internal static int ExtendedUserDataOffset;
        internal static int ExtendedIdleOffset;
        internal static int ExtendedRedialOffset;
        internal static int ExtendedRedialCountOffset;
        internal static int ExtendedFlagsOffset;
        internal static int ExtendedEncryptionOffset;
        internal static int ExtendedPrefixOffset;
        internal static int ExtendedSuffixOffset;
        internal static int ExtendedProxyOffset;
        internal static int ExtendedProxyPortOffset;
        internal static int ExtendedProxyUserOffset;
        internal static int ExtendedProxyPasswordOffset;
        internal static int ExtendedProxyDomainOffset;
        internal static int ExtendedProxyExtraOffset;
        internal static int ExtendedProxyListOffset;
        internal static int ExtendedProxyBypassOffset;
        internal static int ExtendedCertificateOffset;
        internal static int ExtendedCertificateHashOffset;
        internal static int ExtendedEapOffset;
        internal static int ExtendedEapDataOffset;
        internal static int ExtendedDnsSuffixOffset;
        internal static int ExtendedDnsSuffixListOffset;
        internal static int ExtendedSubnetOffset;
        internal static int ExtendedSubnetMaskOffset;
        internal static int ExtendedRouteOffset;
        internal static int ExtendedRouteEndOffset;
        internal static int ExtendedTimeoutOffset;
        internal static int ExtendedRetryOffset;
        internal static int ExtendedRetryDelayOffset;
        internal static int ExtendedTunnelOffset;
        internal static int ExtendedTunnelDataOffset;
        internal static int ExtendedTunnelEndOffset;
        /// <summary>
        /// Size of the longest prefix, ending 4 bytes after ExtendedTunnelEndOffset.
        /// </summary>
        internal static int ExtendedTotalSizeA;
        /// <summary>
        /// The size actually returned by Size, one of several prefix ends set in the static
        /// constructor.
        /// </summary>
        internal static int ExtendedTotalSize;
        [SecuritySafeCritical]
        static RasEntryExtendedLayout() {
            ExtendedHeaderOffset = 0;
            ExtendedOptionsOffset = ExtendedHeaderOffset + 4;
            ExtendedNameOffset = ExtendedOptionsOffset + 4;
            ExtendedPhoneOffset = ExtendedNameOffset + 4;
            ExtendedCallbackOffset = ExtendedPhoneOffset + 4;
            // From here on, some regions are RAS_Max constants plus TERM. For example, the region
            // at ExtendedCallbackOffset spans RAS_MaxAreaCode + TERM bytes.
            ExtendedUserOffset = ExtendedCallbackOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxAreaCode + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedPasswordOffset = ExtendedUserOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPhoneNumber + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedDomainOffset = ExtendedPasswordOffset + 4;
            // These five steps add the results of the NativeSizeOf.Ⴈ calls rather than literal
            // widths. Their values, and all later offsets, are known only once this constructor
            // runs.
            ExtendedDeviceOffset = ExtendedDomainOffset + NativeSizeOf.Ⴈ<System.Type>(typeof(NativeSizeTarget), 240, 201);
            ExtendedDeviceTypeOffset = ExtendedDeviceOffset + NativeSizeOf.Ⴈ<System.Type>(typeof(NativeSizeTarget), 878, 855);
            ExtendedIpOffset = ExtendedDeviceTypeOffset + NativeSizeOf.Ⴈ<System.Type>(typeof(NativeSizeTarget), 764, 709);
            ExtendedIpMaskOffset = ExtendedIpOffset + NativeSizeOf.Ⴈ<System.Type>(typeof(NativeSizeTarget), 626, 587);
            ExtendedGatewayOffset = ExtendedIpMaskOffset + NativeSizeOf.Ⴈ<System.Type>(typeof(NativeSizeTarget), 175, 150);
            ExtendedDnsOffset = ExtendedGatewayOffset + 4;
            ExtendedDnsAltOffset = ExtendedDnsOffset + 4;
            ExtendedWinsOffset = ExtendedDnsAltOffset + 4;
            // Three regions of RAS_MaxPath bytes each follow, with no TERM added.
            ExtendedWinsAltOffset = ExtendedWinsOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPath;
            ExtendedScriptOffset = ExtendedWinsAltOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPath;
            ExtendedAutoLogonOffset = ExtendedScriptOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPath;
            ExtendedCustomDialOffset = ExtendedAutoLogonOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxDeviceType + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedVpnOffset = ExtendedCustomDialOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxDeviceName + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedPadOffset = ExtendedVpnOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPadType + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedX25Offset = ExtendedPadOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxX25Address + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedX25FacilitiesOffset = ExtendedX25Offset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxFacilities + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedUserDataOffset = ExtendedX25FacilitiesOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxUserData + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedIdleOffset = ExtendedUserDataOffset + 4;
            ExtendedRedialOffset = ExtendedIdleOffset + 4;
            ExtendedRedialCountOffset = ExtendedRedialOffset + 4;
            // Aliases ExtendedRedialCountOffset, so the region at ExtendedRedialOffset is 4 bytes
            // and Flags adds no width of its own.
            ExtendedFlagsOffset =  ExtendedRedialCountOffset;
            ExtendedEncryptionOffset = ExtendedFlagsOffset + 4;
            ExtendedPrefixOffset = ExtendedEncryptionOffset + 4;
            ExtendedSuffixOffset = ExtendedPrefixOffset + 4;
            ExtendedProxyOffset = ExtendedSuffixOffset + 4;
            ExtendedProxyPortOffset = ExtendedProxyOffset + 4;
            ExtendedProxyUserOffset = ExtendedProxyPortOffset + 4;
            ExtendedProxyPasswordOffset = ExtendedProxyUserOffset + 4;
            // Aliases ExtendedProxyPasswordOffset. The minor-version branch below uses this point
            // as a prefix end.
            ExtendedProxyDomainOffset =  ExtendedProxyPasswordOffset;
            ExtendedProxyExtraOffset = ExtendedProxyDomainOffset + 4;
            ExtendedProxyListOffset = ExtendedProxyExtraOffset + 4;
            ExtendedProxyBypassOffset = ExtendedProxyListOffset + 4;
            // A 16-byte step, unlike the 4-byte steps around it.
            ExtendedCertificateOffset = ExtendedProxyBypassOffset + 16;
            ExtendedCertificateHashOffset = ExtendedCertificateOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPath;
            ExtendedEapOffset = ExtendedCertificateHashOffset + 4;
            // Aliases ExtendedEapOffset, which is also one of the prefix ends chosen below.
            ExtendedEapDataOffset =  ExtendedEapOffset;
            ExtendedDnsSuffixOffset = ExtendedEapDataOffset + 4;
            ExtendedDnsSuffixListOffset = ExtendedDnsSuffixOffset + 4;
            // RAS_MaxDnsSuffix bytes with no TERM, so the next offset is exactly that far on.
            ExtendedSubnetOffset = ExtendedDnsSuffixListOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxDnsSuffix;
            ExtendedSubnetMaskOffset = ExtendedSubnetOffset + 4;
            ExtendedRouteOffset = ExtendedSubnetMaskOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxPath;
            ExtendedRouteEndOffset = ExtendedRouteOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxEntryName + nsoftware.Sys.Internal.Public.RasBase.TERM;
            ExtendedTimeoutOffset = ExtendedRouteEndOffset + 4;
            ExtendedRetryOffset = ExtendedTimeoutOffset + 4;
            // ExtendedRetryDelayOffset equals ExtendedRetryOffset, so the later tunnel offsets are
            // measured from the end of the size used on major version 5.
            ExtendedRetryDelayOffset =  ExtendedRetryOffset;
            ExtendedTunnelOffset = ExtendedRetryDelayOffset + 16;
            ExtendedTunnelDataOffset = ExtendedTunnelOffset + 16;
            ExtendedTunnelEndOffset = ExtendedTunnelDataOffset + 4;
            ExtendedTotalSizeA =  ExtendedTunnelEndOffset + 4;
            // Default size, kept when none of the branches below match.
            ExtendedTotalSize =  ExtendedRedialCountOffset;
            // The size handed to the OS must match what the running Windows version expects, so it
            // is chosen by major version: 6 and later use the prefix ending after the field at
            // ExtendedTunnelEndOffset; 5 picks between ExtendedRetryOffset and ExtendedEapOffset; 4
            // picks by minor version. Any other version keeps the ExtendedRedialCountOffset prefix
            // set just above.
            if (ControlHelper.Ⴜ<System.Version>(nsoftware.Sys.Internal.Public.StructBase.osVersion, '\u03E3', '\u0383') >= 6) {
                ExtendedTotalSize = ExtendedTotalSizeA;
            } else if (ControlHelper.Ⴜ<System.Version>(nsoftware.Sys.Internal.Public.StructBase.osVersion, '\u008A', '\u00EA') >= 5) {
                // A nonzero result selects the prefix ending at ExtendedRetryOffset. Zero selects
                // the shorter one ending at ExtendedEapOffset.
                if (global::Ciphers.ႰႭ.Ⴜ<System.Version>(nsoftware.Sys.Internal.Public.StructBase.osVersion, 424, '\u01FF') != 0) {
                    ExtendedTotalSize = ExtendedRetryOffset;
                } else {
                    ExtendedTotalSize = ExtendedEapOffset;
                }
            } else if (ControlHelper.Ⴜ<System.Version>(nsoftware.Sys.Internal.Public.StructBase.osVersion, '\u037B', '\u031B') >= 4) {
                // A nonzero minor version extends the size to ExtendedProxyPasswordOffset. Minor
                // version 0 gives the same result as the default.
                if (nsoftware.Sys.Internal.Public.StructBase.osVersion.Minor != 0) {
                    ExtendedTotalSize = ExtendedProxyPasswordOffset;
                } else {
                    ExtendedTotalSize = ExtendedRedialCountOffset;
                }
            }
        }
        /// <summary>
        /// Reads ExtendedTotalSize, which is fixed after the static constructor has run.
        /// </summary>
        protected override int Size {
            get {
                return ExtendedTotalSize;
            }
        }
        protected override int posStructSize {
            get {
                return ExtendedHeaderOffset;
            }
        }
        public RasEntryExtendedLayout() : base() {}
        public override int dwSize {
            get {
                return base.dwSize;
            }
        }
    }

    /// <summary>
    /// Smallest layout: a 4-byte header followed by one entry-name string.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RasEntryNameLayout :  RasBase {
        internal static int NameHeaderOffset;
        internal static int NameOffset;
        internal static int NameTotalSize;
        protected override int Size {
            get {
                return NameTotalSize;
            }
        }
        protected override int posStructSize {
            get {
                return NameHeaderOffset;
            }
        }
        public RasEntryNameLayout() : base() {}
        public override int dwSize {
            get {
                return base.dwSize;
            }
        }
        [SecuritySafeCritical]
        static RasEntryNameLayout() {
            NameHeaderOffset = 0;
            NameOffset = NameHeaderOffset + 4;
            // Total is 4 + RAS_MaxEntryName + TERM, with no platform branch.
            NameTotalSize = NameOffset + nsoftware.Sys.Internal.Public.RasBase.RAS_MaxEntryName + nsoftware.Sys.Internal.Public.RasBase.TERM;
        }
    }

    /// <summary>
    /// Fifteen consecutive ints, 60 bytes in sequential layout with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeCounters {
        public int CounterA;
        public int CounterB;
        public int CounterC;
        public int CounterD;
        public int CounterE;
        public int CounterF;
        public int CounterG;
        public int CounterH;
        public int CounterI;
        public int CounterJ;
        public int CounterK;
        public int CounterL;
        public int CounterM;
        public int CounterN;
        public int CounterO;
    }

    /// <summary>
    /// A 4-byte size followed by seven array references in declared order. Sequential layout keeps
    /// that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeBuffers {
        public uint BufferSize;
        public byte[] BufferData;
        public byte[] BufferExtra;
        public byte[] BufferReserved;
        public byte[] BufferAux;
        public byte[] BufferMask;
        public byte[] BufferTail;
        public byte[] BufferEnd;
    }

    /// <summary>
    /// Three ints, 12 bytes in sequential layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeInfo {
        public int InfoKind;
        public int InfoFlags;
        public int InfoValue;
    }

    /// <summary>
    /// Holds a raw byte pointer, so code reading BlockData needs an unsafe context. The two 4-byte
    /// fields fill 8 bytes before the pointer, giving 16 bytes with 8-byte pointers or 12 with
    /// 4-byte pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativePointerBlock {
        public int BlockKind;
        public uint BlockSize;
        public unsafe byte* BlockData;
    }

    /// <summary>
    /// Links to a RasNativePointerBlock through a raw pointer after two 4-byte fields. That makes
    /// 16 bytes with 8-byte pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeListNode {
        public uint ListCount;
        public uint ListFlags;
        public unsafe RasNativePointerBlock* ListHead;
    }

    /// <summary>
    /// Three unsigned ints, 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeVersion {
        public uint VersionMajor;
        public uint VersionMinor;
        public uint VersionBuild;
    }

    /// <summary>
    /// Eight unsigned ints, 32 bytes, referenced from RasNativeDeviceNode.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeFlags {
        public uint FlagA;
        public uint FlagB;
        public uint FlagC;
        public uint FlagD;
        public uint FlagE;
        public uint FlagF;
        public uint FlagG;
        public uint FlagH;
    }

    /// <summary>
    /// A 4-byte id followed by a pointer. With 8-byte pointers, sequential layout pads the id to 8,
    /// for 16 bytes in total; with 4-byte pointers it is 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), EditorBrowsable(EditorBrowsableState.Never)]
    internal struct RasNativeDeviceNode {
        public uint DeviceNodeId;
        public unsafe RasNativeFlags* DeviceNodeNext;
    }
}
