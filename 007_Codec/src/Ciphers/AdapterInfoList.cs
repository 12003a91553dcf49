/*
 * Reads the table returned by GetInterfaceInfo into managed AdapterInfo objects. The constructor
 * first calls the native function with the initial StructSize. If the buffer is too small, it
 * grows the buffer once and calls again. It then reads the entry count at CountOffset and walks
 * entries packed back to back from DataOffset, each AdapterInfo.StructSize bytes apart. The static
 * constructor sets these offsets before any instance is built.
 */
using System;
using System.ComponentModel;

namespace Ciphers
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class AdapterInfoList : BufferBase
    {
        internal static int CountOffset; internal static int DataOffset;

        internal static int StructSize;
        private ByteWriter.AdapterBuffer buffer;

        internal AdapterInfoList()
        {
            buffer = new ByteWriter.AdapterBuffer();
            var empty = new AdapterInfo[0];
            buffer.Adapters = (AdapterInfo[])empty;
            var size = StructSize;
            var result = NativeMethods.GetInterfaceInfo(Pointer, ref size);
            // 122 is the Win32 insufficient-buffer code, and size now holds the required byte
            // count, so the retry uses a buffer of that size. Any other nonzero result, including
            // a second failure, throws.
            if (result == 122)
            {
                this.Allocate(size);
                result = NativeMethods.GetInterfaceInfo(Pointer, ref size);
            }
            if (result != 0)
            {
                throw new InteropException(result);
            }

            var adapters = new AdapterInfo[this.ReadInt32(CountOffset)];
            buffer.Adapters = (AdapterInfo[])adapters;

            var address = Pointers.ToInt64(ref Pointer, 1017, 'ϰ') + DataOffset;

            for (var element = 0; element < buffer.Adapters.Length; element++)
            {
                var file = new IntPtr(address + element * AdapterInfo.StructSize);
                buffer.Adapters[element] = new AdapterInfo(false, file);
                buffer.Adapters[element].Load();
            }
        }

        protected override int Size
        {
            get
            {
                var size = StructSize;
                return size;
            }
        }

        static AdapterInfoList()
        {
            Session.RegisterResourceResolver();
            CountOffset = 0; DataOffset = CountOffset + sizeof(Int32);
            StructSize = DataOffset + AdapterInfo.StructSize;
        }
    }
}
