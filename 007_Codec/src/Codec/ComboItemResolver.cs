/*
 * Encodes two nested fields, a SocketPacket and then a TabDecoder, into a fresh ByteCursor that is
 * tagged with Level and written to the caller's cursor as one element. Decoding reads the fields
 * back in the same order and stops at the first one that is no longer Pending. Static helpers
 * forward a reflection lookup and a ComboBox item read only when their key and salt XOR to a fixed
 * value.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace Codec
{
	internal sealed class ComboItemResolver : StreamDecoder
	{
		internal SocketPacket Primary = new SocketPacket();
		internal TabDecoder Secondary = new TabDecoder();
		public ComboItemResolver()
		{
			// The tag that WriteTo passes to SetTag on the nested cursor.
			Level = 48;
		}
		public override void WriteTo(ByteCursor e)
		{
			ByteCursor cursor = new ByteCursor();
			Primary.WriteTo(cursor);
			Secondary.WriteTo(cursor);
			cursor.SetTag(Level);
			e.WriteElement(cursor.BuildEncoded());
		}
		protected internal override int ReadBody(byte[] e, int p)
		{
			p = Primary.ReadHeader(e, p);
			if (!Primary.Pending)
			{
				return p;
			}
			p = Secondary.ReadHeader(e, p);
			if (!Secondary.Pending)
			{
				return p;
			}
			// The trailer is read only when both fields are still Pending after their headers.
			return ReadTrailer(e, p);
		}
		static ComboItemResolver()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static MethodInfo ResolveMethod<T0, T1>(T1 e, T0 p, Type[] types, char key, int salt) where T0 : class where T1 : Type
		{
			if ((key ^ salt) == 123)
			{
				return e.GetMethod((string)(object)p, types);
			}
			return null;
		}
		internal static ComboBox.ObjectCollection GetComboItems<T0>(T0 e, short key, char salt) where T0 : ComboBox
		{
			if ((key ^ salt) == 57)
			{
				return e.Items;
			}
			return null;
		}
		[StructLayout(LayoutKind.Auto)]
		internal struct ConnectionInfo
		{
			internal string Host;

			internal string User;

			internal string Password;
		}
	}
}
