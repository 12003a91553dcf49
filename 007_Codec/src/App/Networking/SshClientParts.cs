using System;
using System.Runtime.InteropServices;

namespace App.Networking
{
	/// <summary>The events SshClient raises to its owner (connection, errors, channels).</summary>
	internal interface SessionEvents
	{
		void v(int code, string description);
		void M(string target, int count, string data);
		void M(int code, string description);
		void t(int code, string description);
		void w(string channelId);
		void M(string channelId);
		void i(string channelId);
		void f(string channelType, byte[] data);
		void w(string channelType, string requestType, byte[] packet, bool[] accept);
		void w(string channelType, string requestType, byte[] packet);
		void c(string channelType);
		void M(string channelType, string origin, byte[] data, bool[] accept);
	}

	/// <summary>The secure stream IConnectionOptions hands on (SecureChannel implements it).</summary>
	internal interface ISecureChannel
	{
	}

	/// <summary>WM_COPYDATA's COPYDATASTRUCT as SshClient sends it to Pageant: T the data id, h the length, n the data.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PageantCopyData
	{
		internal IntPtr T;
		internal int h;
		internal IntPtr n;
	}

	/// <summary>The settings record SshClient keeps (Rc2Cipher.cs, where it stands, is out of the build: its CAST5 core stands nowhere).</summary>
	internal class Rc2Cipher
	{
		[StructLayout(LayoutKind.Auto)]
		internal struct ParseState
		{
			internal Certificate source;
			internal bool flagY;
			internal string textQ;
			internal string textN;
			internal string textV;
			internal string textK;
			internal bool flagJ;
			internal bool flagU;
			internal int count;
			internal long position;
			internal int height;
			internal bool flagM;
			internal bool flagG;
			internal bool flagW;
		}
	}
}
