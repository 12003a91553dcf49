/*
 * Describes a sequential record: a 32-bit token, then 16-bit major and minor numbers, then an
 * embedded RasHeaderInfo value.
 */
using System;
using System.ComponentModel.Design;
using Sys = nsoftware.Sys;
using System.Runtime.InteropServices;

namespace Codec
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [StructLayout(LayoutKind.Sequential)]
    internal struct RasHeader
    {
        public Int32 Token;
        public Int16 Major;
        public Int16 Minor;
        /// <summary>
        /// Four bytes of Token plus two each of Major and Minor put Info at byte offset 8.
        /// </summary>
        public RasHeaderInfo Info;

        static RasHeader()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
    }
}
