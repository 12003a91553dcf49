/*
 * Reads a native interface table into a list of string handles. The constructor calls
 * GetInterfaceInfo on the buffer and retries once on result 122. It then reads an entry count at
 * HeaderOffset and wraps each fixed-size entry that follows from DataOffset.
 */
using System;
using System.ComponentModel;
using nsoftware.ZenviRio;

#nullable disable
namespace Codec;

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class BufferLoader : NativeStructBase {
	internal static int HeaderOffset;

	internal static int DataOffset;

	internal static int TotalSize;

	private RecordBufferWriter.EntryList entryList;

	protected override int Size
	{
		get
		{
			int result = TotalSize;
			return result;
		}
	}

	internal BufferLoader()
	{
		entryList = new RecordBufferWriter.EntryList();
		entryList.Entries = new NativeStringHandle[0];
		int value = TotalSize;
		// GetInterfaceInfo writes the size it needs back into value, so on 122 the code calls ႣႷ
		// with that size before the second call.
		int num = NetworkInterop.GetInterfaceInfo(Ⴓ, ref value);
		if (num == 122)
		{
			ႣႷ(value);
			num = NetworkInterop.GetInterfaceInfo(Ⴓ, ref value);
		}
		if (num != 0)
		{
			throw new ProtocolException(num);
		}
		entryList.Entries = new NativeStringHandle[ReadInt32(HeaderOffset)];
		long num2 = SystemInfo.GetHandleValue(ref Ⴓ, 469, 'ǃ') + DataOffset;
		// Entry i sits at the handle value plus DataOffset plus i * NativeStringHandle.Offset03,
		// so entry 2 lies two entry widths past the first.
		for (int i = 0; i < entryList.Entries.Length; i++)
		{
			IntPtr address = new IntPtr(num2 + i * NativeStringHandle.Offset03);
			entryList.Entries[i] = new NativeStringHandle(false, address);
			entryList.Entries[i].ReadStringValue();
		}
	}

	static BufferLoader()
	{
		EditUser.EnsureInitialized();
		HeaderOffset = 0;
		// The count takes 4 bytes at offset 0 and the first entry starts at 4, so TotalSize covers
		// the count and exactly one entry.
		DataOffset = HeaderOffset + 4;
		TotalSize = DataOffset + NativeStringHandle.Offset03;
	}
}
