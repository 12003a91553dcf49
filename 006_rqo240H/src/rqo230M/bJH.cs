/*
 * Declares delegate types and field-only structs nested in a partial class; nothing here invokes
 * the delegates or fills the structs, so they only fix the shapes callers and handlers must match.
 */
namespace rqo230M
{
    internal partial class bJH
    {
        public delegate int mj(object instance);

        /// <summary>
        /// Takes the instance by ref, so a handler can replace the caller's variable, not just
        /// change the object.
        /// </summary>
        public delegate void nm(ref object instance);

        public delegate void ns(object instance);

        public delegate void ly(object instance, PPc item, int code, string text);

        public delegate int mv(object instance, int code, string text, int detailCode, string detailText);

        public delegate void no(object instance, string text, long size);

        public delegate void ny(object instance, int code, string name, string text, long size);

        public delegate void ux(object instance, int code, string first, string second, string third, string fourth);

        public delegate void uh(object instance, long size, int code);

        public delegate void ui(object instance, int code, string text);

        public delegate void uk(PFT table, int count, PFr[] rows);

        public delegate void uu(object instance, string text);

        /// <summary>
        /// Same signature as uk but a separate type: a method group converts to either, yet a uk
        /// instance cannot be assigned to an oc variable.
        /// </summary>
        public delegate void oc(PFT table, int count, PFr[] rows);

        public delegate void uz(PFT table);

        public delegate int ur(object instance, int code);

        public struct zG
        {
            public int s;

            public Pjc J;
        }
        public struct zb
        {
            public PPz S;

            public PPz c;
        }
        public struct zw
        {
            public PPG k;

            public bool D;
        }

        public struct ln
        {
            public int W;

            /// <summary>
            /// Copying an ln copies this array reference, so copies share one byte buffer while the
            /// numeric fields stay independent.
            /// </summary>
            public byte[] d;
            public long M;
            public uint h;
            public uint b;
            public ushort I;
            public ushort r;
            public ushort c;
            public ushort w;
        }
    }
}
