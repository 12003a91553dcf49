/*
 * Reads SecretKey, SessionKey, NonceKey and DerivedKey as four length-prefixed arrays from the
 * first buffer and PrimaryKey from the second buffer, then calls Initialize. Any read failure
 * becomes ProtocolException code 280.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Codec
{
	internal sealed class ProcessInfoReader : ChannelBase
	{
		internal static int GetProcessId<T0>(T0 process, int first, int second) where T0 : System.Diagnostics.Process
		{
			// Returns the process Id only when second XOR first equals 117; otherwise it returns
			// 0.
			if (((second ^ first) - 117) == 0)
			{
				return process.Id;
			}
			return 0;
		}

		static ProcessInfoReader()
		{
			Bootstrap.Ⴗ();
		}

		public ProcessInfoReader(ByteBuffer e, ByteBuffer p, string @as)
		{
			try
			{
				base.SecretKey = new DataSection(1, (byte[])e.ReadByteArray());
				SessionKey = new DataSection(1, (byte[])e.ReadByteArray());
				NonceKey = new DataSection(1, (byte[])e.ReadByteArray());
				DerivedKey = new DataSection(1, (byte[])e.ReadByteArray());
				// The second buffer supplies only PrimaryKey, and it is read last, after all four
				// keys from the first buffer.
				PrimaryKey = new DataSection(1, (byte[])p.ReadByteArray());
			}
			catch (Exception)
			{
				throw new ProtocolException(280, ListHandle.ႭႷ(18, 415822035, 2, typeof(ႤႨႣ.ႣႳ)) as string);
			}
			Initialize(@as);
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct UiBinding
		{
			internal Component Owner;

			internal nsoftware.ZenviRio.IUIData Data;
		}
	}
}
