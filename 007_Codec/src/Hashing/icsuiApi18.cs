/*
 * Describes the byte layouts of native structures as tables of static offsets, with one class per
 * structure, each deriving from NativeHandle and reporting its byte length through Size. Every
 * static constructor calls ControlPropertySetters.HookResourceResolve first. Most of them then
 * build each offset by adding a field's width, either a fixed byte count or StructBase.PTR_SIZE,
 * to the previous offset. Several layouts embed another layout by adding its total, so their
 * static constructors depend on one another. Four classes also have instance constructors that
 * fill their buffer through a NetworkInterop call. When the call returns the grow code, they
 * resize the buffer and retry once, and they throw AssemblyLoadException on any final nonzero
 * result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime;

namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class PointerSlotLayout : NativeHandle
	{
		/// <summary>
		/// Reports ExtentSize as the layout length, which is the 16 bytes set in the static
		/// constructor.
		/// </summary>
		protected override int Size
		{

			get
			{
				return ExtentSize;
			}

		}


		/// <summary>
		/// Acts only as the base that ExtentSize is computed from.
		/// </summary>
		internal static int ZeroOffset;


		internal static int ExtentSize;


		[System.Security.SecuritySafeCritical()]
		static PointerSlotLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			ZeroOffset = 0;
			// StringSlotLayout reads ExtentSize twice, so changing it moves TailOffset, EndOffset
			// and TotalSize there. Through TotalSize, it also moves every layout that embeds a
			// string slot.
			ExtentSize = ZeroOffset + 16;



		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class StringSlotLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				{
					return TotalSize;
				}
			}

		}


		internal static int BaseOffset;


		internal static int MiddleOffset;


		internal static int TailOffset;


		internal static int EndOffset;


		/// <summary>
		/// NativeBufferLayout and NativeHandleLayout read this value to step over an embedded
		/// string slot.
		/// </summary>
		internal static int TotalSize;


		[System.Security.SecuritySafeCritical()]
		static StringSlotLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			BaseOffset = 0;
			// The layout is a pointer, then two 16-byte PointerSlotLayout extents, then another
			// pointer. With PTR_SIZE 8 this gives Middle 8, Tail 24, End 40 and Total 48. With
			// PTR_SIZE 4 it gives 4, 20, 36 and 40.
			MiddleOffset = BaseOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// PointerSlotLayout has an explicit static constructor, and the runtime runs it before
			// this field is first read. ExtentSize is therefore already 16 here, not its default
			// of 0.
			TailOffset = MiddleOffset + PointerSlotLayout.ExtentSize;
			EndOffset = TailOffset + PointerSlotLayout.ExtentSize;
			TotalSize = EndOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class NativeBufferLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				{
					// LengthOffset is the end of the last field, so it serves as the starting
					// buffer length. That is 704 bytes when PTR_SIZE is 8.
					return LengthOffset;
				}
			}

		}


		internal static int HeaderOffset;


		internal static int PayloadOffset;


		internal static int CountOffset;


		internal static int IndexOffset;


		internal static int MarkerOffset;


		internal static int FlagsOffset;


		internal static int StampOffset;


		internal static int ChecksumOffset;


		internal static int ReservedOffset;


		internal static int PaddingOffset;


		internal static int CookieOffset;


		internal static int NonceOffset;


		internal static int SaltOffset;


		internal static int DigestOffset;


		internal static int FooterOffset;


		internal static int TrailerOffset;


		internal static int GuardOffset;


		internal static int SealOffset;


		/// <summary>
		/// Marks where the final field ends rather than where a field starts, which is why Size and
		/// the constructor use it as the byte count.
		/// </summary>
		internal static int LengthOffset;


		internal NativeBufferLayout()
		{

			// size is passed by ref so that GetAdaptersInfo can write back the length it needs.
			int size = LengthOffset;
			int result = NetworkInterop.GetAdaptersInfo(((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref size);
			// A result of 111 is the only one that grows the buffer to the written-back size and
			// repeats the call, and the call is repeated just once. Any other first result goes
			// straight to the zero check.
			bool done = !(result == 111);
			if (!done)
			{
				this.Resize(size);
				result = NetworkInterop.GetAdaptersInfo(((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref size);
			}
			// Only 0 counts as success. A second 111 after Resize, or any other code, is thrown as
			// AssemblyLoadException carrying that code.
			done = result == 0;
			if (!done)
			{
				throw new AssemblyLoadException(result);
			}

		}


		[System.Security.SecuritySafeCritical()]
		static NativeBufferLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			HeaderOffset = 0;
			// Fixed widths of 4, 256+4, 128+4 and 8 are mixed with pointer-sized fields. With
			// PTR_SIZE 8, the offsets are Payload 8, Count 12, Index 272, Marker 404, Flags 408,
			// Stamp 416, Checksum 420, Reserved 424, Padding 432 and Cookie 440.
			PayloadOffset = HeaderOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			CountOffset = PayloadOffset + 4;
			IndexOffset = CountOffset + 256 + 4;
			MarkerOffset = IndexOffset + 128 + 4;
			FlagsOffset = MarkerOffset + 4;
			StampOffset = FlagsOffset + 8;
			ChecksumOffset = StampOffset + 4;
			ReservedOffset = ChecksumOffset + 4;
			PaddingOffset = ReservedOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			CookieOffset = PaddingOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// The table takes five StringSlotLayout.TotalSize steps: Cookie to Nonce, Nonce to
			// Salt, Salt to Digest, Footer to Trailer and Trailer to Guard. With TotalSize 48 and
			// PTR_SIZE 8 this gives Nonce 488, Salt 536, Digest 584, Footer 592, Trailer 640,
			// Guard 688, Seal 696 and Length 704.
			NonceOffset = CookieOffset + StringSlotLayout.TotalSize;
			SaltOffset = NonceOffset + StringSlotLayout.TotalSize;
			DigestOffset = SaltOffset + StringSlotLayout.TotalSize;
			FooterOffset = DigestOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			TrailerOffset = FooterOffset + StringSlotLayout.TotalSize;
			GuardOffset = TrailerOffset + StringSlotLayout.TotalSize;
			SealOffset = GuardOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			LengthOffset = SealOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class VersionedBufferLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				{
					// Returns PulpOffset, which is 438 bytes when PTR_SIZE is 8.
					return PulpOffset;
				}
			}

		}


		internal static int HeadOffset;


		internal static int BodyOffset;


		internal static int TailOffset;


		internal static int CursorOffset;


		internal static int WindowOffset;


		internal static int FrameOffset;


		internal static int BlockOffset;


		internal static int ChunkOffset;


		internal static int SegmentOffset;


		internal static int SectionOffset;


		internal static int RegionOffset;


		internal static int SpanOffset;


		internal static int BankOffset;


		internal static int PageOffset;


		internal static int RowOffset;


		internal static int ColumnOffset;


		internal static int CellOffset;


		internal static int NodeOffset;


		internal static int LeafOffset;


		internal static int BranchOffset;


		internal static int RootOffset;


		internal static int StemOffset;


		internal static int SproutOffset;


		internal static int BudOffset;


		internal static int PetalOffset;


		internal static int SeedOffset;


		internal static int ShootOffset;


		internal static int TwigOffset;


		internal static int BoughOffset;


		internal static int TrunkOffset;


		internal static int CrownOffset;


		internal static int GrainOffset;


		internal static int HuskOffset;


		internal static int ShellOffset;


		internal static int CoreOffset;


		internal static int PithOffset;


		internal static int RindOffset;


		internal static int SkinOffset;


		internal static int PulpOffset;


		internal VersionedBufferLayout()
		{
			// IsOwned is true only when ModuleRecord.GetMajorVersion yields more than 5 and
			// GenericSelector.GetPlatform is not WinCE. A major version of exactly 5 sets it
			// false. The && short-circuits, so the platform is not queried when the version test
			// fails.
			base.IsOwned = ModuleRecord.GetMajorVersion<System.Version>(KeyBlobReader.GetVersion<System.OperatingSystem>(NodeListBase.GetOsVersion('Ɍ', 'Ȩ'), 'ȭ', 534), 287, 'Ĉ') > 5 && !(GenericSelector.GetPlatform<System.OperatingSystem>(NodeListBase.GetOsVersion('ɔ', 'Ȱ'), 532, 'ɪ') == System.PlatformID.WinCE);
			// The size is a uint because it is passed by ref, which needs the exact parameter
			// type. GetAdaptersAddresses writes the required length back into it.
			uint value = (uint)PulpOffset;
			// IntPtr.Zero fills the reserved argument. The result is cast to int so it can be
			// compared with 111 and 0 and passed to AssemblyLoadException.
			int hresult = (int)NetworkInterop.GetAdaptersAddresses(0u, 208u, IntPtr.Zero, ((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref value);
			// flag has the opposite sense to the other constructors: false here means the call
			// returned 111 and the buffer must grow to value before the single retry.
			bool flag = hresult != 111;
			if (!flag)
			{
				this.Resize((int)value);
				hresult = (int)NetworkInterop.GetAdaptersAddresses(0u, 208u, IntPtr.Zero, ((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref value);
			}
			// Any nonzero final result, including a repeated 111, raises AssemblyLoadException.
			flag = hresult != 0;
			if (flag)
			{
				throw new AssemblyLoadException(hresult);
			}
		}


		[System.Security.SecuritySafeCritical()]
		static VersionedBufferLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			HeadOffset = 0;
			// With PTR_SIZE 8, the offsets are Cursor 16 and Span 80. Leaf is 112, and Branch is
			// 176 after a 64-byte block. Twig is 232, and Bough is 248 after two pointers. Core is
			// 292 after a pointer plus 4, and Pulp is 438.
			BodyOffset = HeadOffset + 4;
			TailOffset = BodyOffset + 4;
			CursorOffset = TailOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			WindowOffset = CursorOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			FrameOffset = WindowOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			BlockOffset = FrameOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			ChunkOffset = BlockOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			SegmentOffset = ChunkOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			SectionOffset = SegmentOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			RegionOffset = SectionOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			SpanOffset = RegionOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			BankOffset = SpanOffset + 8;
			PageOffset = BankOffset + 4;
			RowOffset = PageOffset + 4;
			ColumnOffset = RowOffset + 4;
			CellOffset = ColumnOffset + 4;
			NodeOffset = CellOffset + 4;
			LeafOffset = NodeOffset + 4;
			BranchOffset = LeafOffset + 64;
			RootOffset = BranchOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			StemOffset = RootOffset + 8;
			SproutOffset = StemOffset + 8;
			BudOffset = SproutOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			PetalOffset = BudOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			SeedOffset = PetalOffset + 4;
			ShootOffset = SeedOffset + 4;
			TwigOffset = ShootOffset + 8;
			BoughOffset = TwigOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			TrunkOffset = BoughOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			CrownOffset = TrunkOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			GrainOffset = CrownOffset + 4;
			HuskOffset = GrainOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			ShellOffset = HuskOffset + 4;
			CoreOffset = ShellOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + 4;
			// The 130-byte step is the only width in this table that is not a multiple of 4. Pith,
			// Rind, Skin and Pulp therefore sit 2 bytes past a 4-byte boundary, at 422, 426, 430
			// and 438 when PTR_SIZE is 8.
			PithOffset = CoreOffset + 130;
			RindOffset = PithOffset + 4;
			SkinOffset = RindOffset + 4;
			PulpOffset = SkinOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class ShortBufferLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				// Equals 36 + 3×PTR_SIZE, which is 60 with PTR_SIZE 8 and 48 with PTR_SIZE 4.
				return FelloeOffset;
			}

		}


		internal static int OriginOffset;


		internal static int SpineOffset;


		internal static int RibOffset;


		internal static int JointOffset;


		internal static int HingeOffset;


		internal static int PivotOffset;


		internal static int AxleOffset;


		internal static int SpindleOffset;


		internal static int RimOffset;


		internal static int HubOffset;


		internal static int SpokeOffset;


		internal static int FelloeOffset;


		[System.Security.SecuritySafeCritical()]
		static ShortBufferLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			OriginOffset = 0;
			SpineOffset = OriginOffset + 4;
			RibOffset = SpineOffset + 4;
			JointOffset = RibOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// Hinge skips two pointer widths after Joint. Seven 4-byte steps then follow, from
			// Pivot through Felloe.
			HingeOffset = JointOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			PivotOffset = HingeOffset + 4;
			AxleOffset = PivotOffset + 4;
			SpindleOffset = AxleOffset + 4;
			RimOffset = SpindleOffset + 4;
			HubOffset = RimOffset + 4;
			SpokeOffset = HubOffset + 4;
			FelloeOffset = SpokeOffset + 4;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class CompactLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return FifthOffset;
			}

		}


		internal static int FirstOffset;


		internal static int SecondOffset;


		internal static int ThirdOffset;


		internal static int FourthOffset;


		internal static int FifthOffset;


		[System.Security.SecuritySafeCritical()]
		static CompactLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			FirstOffset = 0;
			SecondOffset = FirstOffset + 4;
			ThirdOffset = SecondOffset + 4;
			FourthOffset = ThirdOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// Widths 4, 4, one pointer and two pointers give FifthOffset = 8 + 3×PTR_SIZE, which
			// is 32 with PTR_SIZE 8 and 20 with PTR_SIZE 4.
			FifthOffset = FourthOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class IntArrayLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return LastOffset;
			}

		}


		internal static int LeadOffset;


		internal static int FollowOffset;


		internal static int NextOffset;


		internal static int AfterOffset;


		internal static int LastOffset;


		[System.Security.SecuritySafeCritical()]
		static IntArrayLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			LeadOffset = 0;
			FollowOffset = LeadOffset + 4;
			NextOffset = FollowOffset + 4;
			AfterOffset = NextOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// Repeats CompactLayout's 4, 4, pointer, two-pointer sequence in its own constructor,
			// so editing one table does not change the other.
			LastOffset = AfterOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class CounterTableLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				{
					return FifthCounter;
				}
			}

		}


		internal static int FirstCounter;


		internal static int SecondCounter;


		internal static int ThirdCounter;


		internal static int FourthCounter;


		internal static int FifthCounter;


		[System.Security.SecuritySafeCritical()]
		static CounterTableLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			FirstCounter = 0;
			SecondCounter = FirstCounter + 4;
			ThirdCounter = SecondCounter + 4;
			FourthCounter = ThirdCounter + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// Computes the same 8 + 3×PTR_SIZE total as CompactLayout and IntArrayLayout, and each
			// of the three is maintained separately.
			FifthCounter = FourthCounter + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class MixedTableLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				{
					return TotalOffset;
				}
			}

		}


		internal static int LeftOffset;


		internal static int MidLeftOffset;


		internal static int MidOffset;


		internal static int MidRightOffset;


		internal static int RightOffset;


		internal static int TotalOffset;


		[System.Security.SecuritySafeCritical()]
		static MixedTableLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			LeftOffset = 0;
			MidLeftOffset = LeftOffset + 4;
			MidOffset = MidLeftOffset + 4;
			MidRightOffset = MidOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			RightOffset = MidRightOffset + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// Adds one more 4-byte field after the CompactLayout-shaped prefix, giving 36 with
			// PTR_SIZE 8 and 24 with PTR_SIZE 4.
			TotalOffset = RightOffset + 4;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class FixedSlotLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return SlotEnd;
			}

		}


		internal static int SlotStart;


		internal static int SlotMiddle;


		internal static int SlotEnd;


		[System.Security.SecuritySafeCritical()]
		static FixedSlotLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			SlotStart = 0;
			SlotMiddle = SlotStart + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			// SlotEnd is PTR_SIZE + 256, which is 264 with PTR_SIZE 8 and 260 with PTR_SIZE 4.
			SlotEnd = SlotMiddle + 256;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class NativeHandleLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return HandleNinth;
			}

		}


		internal static int HandleStart;


		internal static int HandleFirst;


		internal static int HandleSecond;


		internal static int HandleThird;


		internal static int HandleFourth;


		internal static int HandleFifth;


		internal static int HandleSixth;


		internal static int HandleSeventh;


		internal static int HandleEighth;


		internal static int HandleNinth;


		internal NativeHandleLayout()
		{
			// Uses the same grow-and-retry sequence as NativeBufferLayout but calls
			// GetNetworkParams, starting from HandleNinth bytes.
			int size = HandleNinth;
			int result = NetworkInterop.GetNetworkParams(((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref size);
			bool done = !(result == 111);
			if (!done)
			{
				this.Resize(size);
				result = NetworkInterop.GetNetworkParams(((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref size);
			}
			done = result == 0;
			if (!done)
			{
				throw new AssemblyLoadException(result);
			}

		}


		[System.Security.SecuritySafeCritical()]
		static NativeHandleLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			HandleStart = 0;
			// The table is two 128+4 blocks, a pointer, an embedded StringSlotLayout, then 256+4
			// among 4-byte fields. With PTR_SIZE 8 this gives First 132, Second 264, Third 272,
			// Fourth 320, Fifth 324, Sixth 584 and Ninth 596.
			HandleFirst = HandleStart + 128 + 4;
			HandleSecond = HandleFirst + 128 + 4;
			HandleThird = HandleSecond + nsoftware.Sys.Internal.Public.StructBase.PTR_SIZE;
			HandleFourth = HandleThird + StringSlotLayout.TotalSize;
			HandleFifth = HandleFourth + 4;
			HandleSixth = HandleFifth + 256 + 4;
			HandleSeventh = HandleSixth + 4;
			HandleEighth = HandleSeventh + 4;
			HandleNinth = HandleEighth + 4;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class StringEntry : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return EntryEnd;
			}

		}


		internal StringEntry(bool aligned, IntPtr slurp) : base(aligned, slurp)
		{
		}


		[System.Runtime.CompilerServices.SpecialName()]
		internal string ReadText()
		{
			// The read starts at EntryText and is bounded by EntryEnd - EntryText, which is the
			// 256-byte text field. The as-cast yields null instead of throwing when the result is
			// not a string.
			IEnumerable obj = this.ReadCString(EntryText, EntryEnd - EntryText, false);
			return obj as string;
		}


		[System.Security.SecuritySafeCritical()]
		static StringEntry()
		{
			ControlPropertySetters.HookResourceResolve();
			// An entry is a 4-byte field followed by 256 bytes of text, 260 bytes in all.
			// EntryArray steps through its buffer by EntryEnd.
			EntryStart = 0;
			EntryText = EntryStart + 4;
			EntryEnd = EntryText + 256;
			return;
		}


		internal static int EntryStart;


		internal static int EntryText;


		internal static int EntryEnd;
	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class EntryArray : NativeHandle
	{
		internal EntryArray()
		{
			// Starts with room for the count plus one entry, which is 264 bytes.
			int size = EntryLimit;
			// Segments is an empty array before the native call runs.
			this.Segments = new StringEntry[0];
			int result = NetworkInterop.GetInterfaceInfo(((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref size);
			// In this constructor, 122 is the result that triggers Resize and the single retry.
			bool done = !(result == 122);
			if (!done)
			{
				this.Resize(size);
				result = NetworkInterop.GetInterfaceInfo(((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, ref size);
			}
			done = result == 0;
			if (!done)
			{
				throw new AssemblyLoadException(result);
			}
			// The entry count is read as a 32-bit value at offset 0 of the filled buffer. A count
			// of 0 leaves Segments empty and skips the loop.
			this.Segments = new StringEntry[this.ReadInt32(EntryCount)];
			// start is the buffer address as a 64-bit number plus EntryBase (4), so the first
			// entry begins just past the count.
			long start = GenericSelector.ToInt64(ref ((nsoftware.Sys.Internal.Public.StructBase)this).Pointer, 244, '\u008A') + EntryBase;
			int index = 0;
			while (index < this.Segments.Length)
			{
				// Entry i begins at start + i × 260. With a count of 3, the entries begin at
				// start, start+260 and start+520.
				IntPtr intPtr = new IntPtr(start + index * StringEntry.EntryEnd);
				this.Segments[index] = new StringEntry(false, intPtr);
				object obj = this.Segments[index].ReadText();
				index++;
			}
		}


		[System.Security.SecuritySafeCritical()]
		static EntryArray()
		{
			ControlPropertySetters.HookResourceResolve();
			EntryCount = 0;
			// EntryLimit is 4 + StringEntry.EntryEnd, or 264. Reading EntryEnd runs StringEntry's
			// static constructor first.
			EntryBase = EntryCount + 4;
			EntryLimit = EntryBase + StringEntry.EntryEnd;
			return;
		}


		protected override int Size
		{

			get
			{
				return EntryLimit;
			}

		}


		internal static int EntryCount;


		internal static int EntryBase;


		internal static int EntryLimit;
	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class ShortPairLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return PairEnd;
			}

		}


		internal static int PairStart;


		internal static int PairLeft;


		internal static int PairRight;


		internal static int PairMiddle;


		internal static int PairEnd;


		[System.Security.SecuritySafeCritical()]
		static ShortPairLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			PairStart = 0;
			PairLeft = PairStart + 2;
			PairRight = PairLeft + 2;
			PairMiddle = PairRight + 4;
			// Widths 2, 2, 4 and 8 give offsets 0, 2, 4 and 8 and a 16-byte total. No field is
			// pointer-sized, so the total does not depend on PTR_SIZE.
			PairEnd = PairMiddle + 8;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class ByteTailLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				return TailSixth;
			}

		}


		internal static int TailStart;


		internal static int TailSecond;


		internal static int TailThird;


		internal static int TailFourth;


		internal static int TailFifth;


		internal static int TailSixth;


		[System.Security.SecuritySafeCritical()]
		static ByteTailLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			TailStart = 0;
			// The offsets are 0, 2, 4, 8 and 24, with a total of 28. The 16-byte step from
			// TailFourth to TailFifth is the only block wider than 4.
			TailSecond = TailStart + 2;
			TailThird = TailSecond + 2;
			TailFourth = TailThird + 4;
			TailFifth = TailFourth + 16;
			TailSixth = TailFifth + 4;
			return;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class ScratchLayout : NativeHandle
	{
		protected override int Size
		{

			get
			{
				{
					return ScratchLength;
				}
			}

		}


		internal static int ScratchStart;


		internal static int ScratchMiddle;


		internal static int ScratchEnd;


		internal static int ScratchLength;


		[System.Security.SecuritySafeCritical()]
		static ScratchLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			ScratchStart = 0;
			// The three offsets are 0, and the length is borrowed from ByteTailLayout.
			// ScratchLayout therefore reports 28 bytes, and that value follows any change to
			// ByteTailLayout.
			ScratchMiddle = 0;
			ScratchEnd = 0;
			ScratchLength = ByteTailLayout.TailSixth;
		}


	}



}



namespace Hashing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class BaseLayout : NativeHandle
	{

		/// <summary>
		/// The empty body leaves all setup to the implicit NativeHandle base constructor call.
		/// </summary>
		public BaseLayout()
		{
		}


		[System.Security.SecuritySafeCritical()]
		static BaseLayout()
		{
			ControlPropertySetters.HookResourceResolve();
			RootStart = 0;
			// RootFirst starts after a 28-byte ScratchLayout prefix. Widths 4, 8, 32, 4, 4, 2 and
			// 4 then give Second 32, Third 40, Fourth 72, Fifth 76, Sixth 80, Seventh 82 and End
			// 86.
			RootFirst = RootStart + ScratchLayout.ScratchLength;
			RootSecond = RootFirst + 4;
			RootThird = RootSecond + 8;
			RootFourth = RootThird + 32;
			RootFifth = RootFourth + 4;
			RootSixth = RootFifth + 4;
			RootSeventh = RootSixth + 2;
			RootEnd = RootSeventh + 4;
			return;
		}


		protected override int Size
		{

			get
			{
				// Size is RootEnd, 86 bytes, which depends on ByteTailLayout through
				// ScratchLayout.
				return RootEnd;
			}

		}


		internal static int RootStart;


		internal static int RootFirst;


		internal static int RootSecond;


		internal static int RootThird;


		internal static int RootFourth;


		internal static int RootFifth;


		internal static int RootSixth;


		internal static int RootSeventh;


		internal static int RootEnd;
	}



}
