/*
 * Declares two internal contracts: IArchive, a wide set of operations, many keyed by strings, that
 * return strings, sessions, settings stores, handles or entry info, and IBuffer, a byte container
 * exposing append, snapshot and length.
 */
namespace Codec {
    internal interface IArchive {
        /// <summary>
        /// Import's nine-parameter signature is identical to Export's, in the same order.
        /// </summary>
        void Import(string p0, int p1, int p2, Session p3, SettingsStore p4, TrackedArrayList p5, string p6, int p7, string p8);
        void Delete(ArchiveOptions p0);
        void Close(string p0);
        SettingsStore Write(string p0, byte[] p1);
        SettingsStore WriteText(string p0, string p1);
        void Copy(string p0, string p1);
        Session[] List(string p0);
        System.IntPtr GetHandle();
        int GetCount();
        string Combine(string p0, string p1);
        bool Exists(string p0);
        string ReadText(string p0);
        Handle Find(string p0, string p1);
        string Hash(string p0, byte[] p1);
        IEntryInfo Wrap(string p0, byte[] p1);
        void Store(string p0, string p1, string p2, int p3);
        void Save(byte[] p0, string p1, string p2, int p3);
        void Export(string p0, int p1, int p2, Session p3, SettingsStore p4, TrackedArrayList p5, string p6, int p7, string p8);
        void Patch(int p0, byte[] p1, string p2);
        void Flush();
        /// <summary>
        /// Release takes an IntPtr, the same type GetHandle returns.
        /// </summary>
        void Release(System.IntPtr p0);
        string ReadChunk(byte[] p0, long p1, int p2, string p3);
    }

    internal interface IBuffer {
        void Append(byte[] p0, int p1, int p2);
        byte[] ToArray();
        /// <summary>
        /// Length is a long, while ToArray returns a single array.
        /// </summary>
        long GetLength();
    }
}
