using System;
using System.Runtime.InteropServices;

namespace Hashing
{
	/// <summary>
	/// The RASDIALDLG structure RasNative.RasDialDlg passes to rasdlg.dll: its size, owner window, flags, position,
	/// sub-entry, the error it returns and two reserved words.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RasDialDlgInfo
	{
		public int Size;
		public IntPtr OwnerWindow;
		public int Flags;
		public int X;
		public int Y;
		public int SubEntry;
		public int Error;
		public IntPtr Reserved;
		public IntPtr Reserved2;
	}
}
