/*
 * Computes offsets for a large packed record by chaining slots, each ExtendedSlot value being the
 * previous one plus the width of the field before it: 4 for int-sized fields, 16 for two wider
 * blocks, length constants with or without TERM for text, and GetMarshalSize of ႳႥႷ for five
 * fields. ExtendedSlot58 is not a field offset but the reported Size, picked at the end from
 * version checks so that lower results get a shorter prefix of the same layout. Several slots
 * equal their predecessor and so take no bytes.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Hashing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class ExtendedDialLayout : RasBase
    {
        internal static int ExtendedSlot01;

        internal static int ExtendedSlot02;

        internal static int ExtendedSlot03;

        internal static int ExtendedSlot04;

        internal static int ExtendedSlot05;

        internal static int ExtendedSlot06;

        internal static int ExtendedSlot07;

        internal static int ExtendedSlot08;

        internal static int ExtendedSlot09;

        internal static int ExtendedSlot10;

        internal static int ExtendedSlot11;

        internal static int ExtendedSlot12;

        internal static int ExtendedSlot13;

        internal static int ExtendedSlot14;

        internal static int ExtendedSlot15;

        internal static int ExtendedSlot16;

        internal static int ExtendedSlot17;

        internal static int ExtendedSlot18;

        internal static int ExtendedSlot19;

        internal static int ExtendedSlot20;

        internal static int ExtendedSlot21;

        internal static int ExtendedSlot22;

        internal static int ExtendedSlot23;

        internal static int ExtendedSlot24;

        internal static int ExtendedSlot25;

        internal static int ExtendedSlot26;

        internal static int ExtendedSlot27;

        internal static int ExtendedSlot28;

        internal static int ExtendedSlot29;

        internal static int ExtendedSlot30;

        internal static int ExtendedSlot31;

        internal static int ExtendedSlot32;

        internal static int ExtendedSlot33;

        internal static int ExtendedSlot34;

        internal static int ExtendedSlot35;

        internal static int ExtendedSlot36;

        internal static int ExtendedSlot37;

        internal static int ExtendedSlot38;

        internal static int ExtendedSlot39;

        internal static int ExtendedSlot40;

        internal static int ExtendedSlot41;

        internal static int ExtendedSlot42;

        internal static int ExtendedSlot43;

        internal static int ExtendedSlot44;

        internal static int ExtendedSlot45;

        internal static int ExtendedSlot46;

        internal static int ExtendedSlot47;

        internal static int ExtendedSlot48;

        internal static int ExtendedSlot49;

        internal static int ExtendedSlot50;

        internal static int ExtendedSlot51;

        internal static int ExtendedSlot52;

        internal static int ExtendedSlot53;

        internal static int ExtendedSlot54;

        internal static int ExtendedSlot55;

        internal static int ExtendedSlot56;

        internal static int ExtendedSlot57;

        internal static int ExtendedSlot58;

        /// <summary>
        /// Size returns ExtendedSlot58, which only the version checks at the end of the static
        /// constructor set.
        /// </summary>
        protected override int Size => ExtendedSlot58;

        protected override int posStructSize => ExtendedSlot01;

        public override int dwSize => base.dwSize;

        static ExtendedDialLayout()
        {
            // Slot 01 is offset 0, the same value posStructSize returns.
            ExtendedSlot01 = 0;
            ExtendedSlot02 = ExtendedSlot01 + 4;
            ExtendedSlot03 = ExtendedSlot02 + 4;
            ExtendedSlot04 = ExtendedSlot03 + 4;
            ExtendedSlot05 = ExtendedSlot04 + 4;
            ExtendedSlot06 = ExtendedSlot05 + RAS_MaxAreaCode + TERM;
            ExtendedSlot07 = ExtendedSlot06 + RAS_MaxPhoneNumber + TERM;
            ExtendedSlot08 = ExtendedSlot07 + 4;
            // Slots 09 to 13 each add GetMarshalSize of ႳႥႷ, so their widths come from that call's
            // result and not from a constant here.
            ExtendedSlot09 = ExtendedSlot08 + KeyStreamGenerator.GetMarshalSize<Type>(typeof(ႳႥႷ), 'ɱ', 'ɧ');
            ExtendedSlot10 = ExtendedSlot09 + KeyStreamGenerator.GetMarshalSize<Type>(typeof(ႳႥႷ), 'I', '_');
            ExtendedSlot11 = ExtendedSlot10 + KeyStreamGenerator.GetMarshalSize<Type>(typeof(ႳႥႷ), '\u007f', 'i');
            ExtendedSlot12 = ExtendedSlot11 + KeyStreamGenerator.GetMarshalSize<Type>(typeof(ႳႥႷ), 't', 'b');
            ExtendedSlot13 = ExtendedSlot12 + KeyStreamGenerator.GetMarshalSize<Type>(typeof(ႳႥႷ), 'ʯ', 'ʹ');
            ExtendedSlot14 = ExtendedSlot13 + 4;
            ExtendedSlot15 = ExtendedSlot14 + 4;
            ExtendedSlot16 = ExtendedSlot15 + 4;
            // Three RAS_MaxPath blocks follow in a row, none with TERM added.
            ExtendedSlot17 = ExtendedSlot16 + RAS_MaxPath;
            ExtendedSlot18 = ExtendedSlot17 + RAS_MaxPath;
            ExtendedSlot19 = ExtendedSlot18 + RAS_MaxPath;
            ExtendedSlot20 = ExtendedSlot19 + RAS_MaxDeviceType + TERM;
            ExtendedSlot21 = ExtendedSlot20 + RAS_MaxDeviceName + TERM;
            ExtendedSlot22 = ExtendedSlot21 + RAS_MaxPadType + TERM;
            ExtendedSlot23 = ExtendedSlot22 + RAS_MaxX25Address + TERM;
            ExtendedSlot24 = ExtendedSlot23 + RAS_MaxFacilities + TERM;
            ExtendedSlot25 = ExtendedSlot24 + RAS_MaxUserData + TERM;
            ExtendedSlot26 = ExtendedSlot25 + 4;
            ExtendedSlot27 = ExtendedSlot26 + 4;
            ExtendedSlot28 = ExtendedSlot27 + 4;
            // Slot 29 starts where slot 28 does, so it occupies no bytes; slot 28 is also the size
            // chosen for the lowest version branch.
            ExtendedSlot29 = ExtendedSlot28;
            ExtendedSlot30 = ExtendedSlot29 + 4;
            ExtendedSlot31 = ExtendedSlot30 + 4;
            ExtendedSlot32 = ExtendedSlot31 + 4;
            ExtendedSlot33 = ExtendedSlot32 + 4;
            ExtendedSlot34 = ExtendedSlot33 + 4;
            ExtendedSlot35 = ExtendedSlot34 + 4;
            ExtendedSlot36 = ExtendedSlot35 + 4;
            // Zero width again: slot 37 starts at slot 36, which is the size taken when the third
            // check returns 4 or more.
            ExtendedSlot37 = ExtendedSlot36;
            ExtendedSlot38 = ExtendedSlot37 + 4;
            ExtendedSlot39 = ExtendedSlot38 + 4;
            ExtendedSlot40 = ExtendedSlot39 + 4;
            // The field starting at slot 40 is 16 bytes wide, so slot 41 sits 16 past it.
            ExtendedSlot41 = ExtendedSlot40 + 16;
            ExtendedSlot42 = ExtendedSlot41 + RAS_MaxPath;
            ExtendedSlot43 = ExtendedSlot42 + 4;
            // Slot 44 shares slot 43's offset; slot 43 is the cut-off when the second check passes
            // and LimitedFileWriter.Ⴍ returns zero.
            ExtendedSlot44 = ExtendedSlot43;
            ExtendedSlot45 = ExtendedSlot44 + 4;
            ExtendedSlot46 = ExtendedSlot45 + 4;
            // RAS_MaxDnsSuffix is added without TERM, like the RAS_MaxPath blocks.
            ExtendedSlot47 = ExtendedSlot46 + RAS_MaxDnsSuffix;
            ExtendedSlot48 = ExtendedSlot47 + 4;
            ExtendedSlot49 = ExtendedSlot48 + RAS_MaxPath;
            ExtendedSlot50 = ExtendedSlot49 + RAS_MaxEntryName + TERM;
            ExtendedSlot51 = ExtendedSlot50 + 4;
            ExtendedSlot52 = ExtendedSlot51 + 4;
            // Slot 53 shares slot 52's offset, the size used when the second check passes and
            // LimitedFileWriter.Ⴍ returns nonzero.
            ExtendedSlot53 = ExtendedSlot52;
            ExtendedSlot54 = ExtendedSlot53 + 16;
            ExtendedSlot55 = ExtendedSlot54 + 16;
            ExtendedSlot56 = ExtendedSlot55 + 4;
            // Slot 57 ends after slot 56, so the bytes laid out for slots 53 to 56 count toward
            // the largest size chosen below.
            ExtendedSlot57 = ExtendedSlot56 + 4;
            // Tests run with falling thresholds of 6, 5, then 4, and each taken branch ends the
            // constructor, so ExtendedSlot58 is set exactly once. Example: if the first result is
            // 5 and the second 5, the first branch is skipped and the size becomes slot 52 or slot
            // 43, depending on LimitedFileWriter.Ⴍ.
            if (ModuleRecord.Ⴗ(osVersion, 192, '×') >= 6)
            {
                // A version of 6 or more takes the size ending at slot 57, past the fields of
                // slots 53 to 56.
                ExtendedSlot58 = ExtendedSlot57;
                return;
            }
            if (ModuleRecord.Ⴗ(osVersion, 934, 'α') >= 5)
            {
                // A nonzero result extends the size to slot 52, covering the fields from slot 43
                // up to slot 52; zero stops the size at slot 43.
                if (LimitedFileWriter.Ⴍ(osVersion, '¹', 143) != 0)
                {
                    ExtendedSlot58 = ExtendedSlot52;
                }
                else
                {
                    ExtendedSlot58 = ExtendedSlot43;
                }
                return;
            }
            // Reached only when the first two checks fail: a result of 4 or more stops at slot 36,
            // anything lower at slot 28, the shortest prefix.
            if (ModuleRecord.Ⴗ(osVersion, 681, 'ʾ') >= 4)
            {
                ExtendedSlot58 = ExtendedSlot36;
            }
            else
            {
                ExtendedSlot58 = ExtendedSlot28;
            }
        }
    }
}
