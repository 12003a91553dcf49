using System;
using System.ComponentModel;

namespace Hashing
{
    #region nonpublic
    #endregion nonpublic
    #region public
    /// <summary>
    /// Plain value record with the default sequential layout for structs, so field order and types
    /// fix the in-memory layout. Reordering or retyping any field changes that layout.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct PackedHeader
    {
        public uint TimeLow;
        public ushort TimeMid;
        public uint Value;
        public ushort Version;
        public uint Count;
        public ushort Flags;
        public uint Checksum;
    };

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct IntBlock
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public int Extra;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct StringRecord
    {
        public string Name;
        public int Code;
        public short Level;
        public string Label;
    }

    /// <summary>
    /// All parts are 16-bit fields, so each holds values from -32768 to 32767.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal struct ShortBlock
    {
        public short Year;
        public short Month;
        public short Day;
        public short Hour;
        public short Minute;
        public short Second;
        public short Millisecond;
        public short Offset;
    }
    #endregion public
}
