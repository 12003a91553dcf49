/*
 * Reads a key blob through ByteBuffer: two leading 32-bit values are skipped, then five
 * bit-counted arrays fill SecretKey, NonceKey, SessionKey, DerivedKey and PrimaryKey in that order
 * before Initialize runs. The static helpers act only when their code arguments XOR to a fixed
 * value.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Codec
{
	internal sealed class SignedDataReader : ChannelBase
	{
		internal static int ComputeHash<T0>(T0 target, short first, short second) where T0 : class
		{
			// Returns target's string length only when second XOR first equals 105; otherwise it
			// returns 12.
			if (((second ^ first) - 105) == 0)
			{
				return ((string)(object)target).Length;
			}
			return 12;
		}

		static SignedDataReader()
		{
			Bootstrap.Ⴗ();
		}

		public SignedDataReader(byte[] e, string p)
		{
			object obj = new ByteBuffer(e);
			// The two header integers are read only to move the cursor to the key fields.
			try
			{
				(obj as ByteBuffer).ReadInt32();
				(obj as ByteBuffer).ReadInt32();
				// Each prefix counts bits, so 1024 gives 128 bytes.
				base.SecretKey = new DataSection(1, (obj as ByteBuffer).ReadBitBytes());
				// NonceKey comes before SessionKey here, unlike the other readers; this order must
				// match the stored layout.
				NonceKey = new DataSection(1, (obj as ByteBuffer).ReadBitBytes());
				SessionKey = new DataSection(1, (obj as ByteBuffer).ReadBitBytes());
				base.DerivedKey = new DataSection(1, (obj as ByteBuffer).ReadBitBytes());
				PrimaryKey = new DataSection(1, (obj as ByteBuffer).ReadBitBytes());
			}
			catch (Exception)
			{
				throw new ProtocolException(280, (string)ListHandle.ႭႷ(26, 415822032, 1, typeof(ႤႨႼ.ႣႭ)));
			}
			Initialize(p);
		}

		internal static void ApplyAutoSize<T0>(T0 control, bool value, int first, int second) where T0 : System.Windows.Forms.Control
		{
			// Sets AutoSize only when second XOR first equals 83.
			if (((second ^ first) - 83) == 0)
			{
				control.AutoSize = value;
			}
		}

		internal static void ApplyName<T0, T1>(T0 item, T1 name, short first, int second) where T0 : System.Windows.Forms.ToolStripItem where T1 : class
		{
			// Sets Name only when first XOR second equals 24.
			if (((first ^ second) - 24) == 0)
			{
				item.Name = (string)(object)name;
			}
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct ImpersonationState
		{
			internal IntPtr Token;

			internal WindowsImpersonationContext Impersonation;
		}
	}
}
