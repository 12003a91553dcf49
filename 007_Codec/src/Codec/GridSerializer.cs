/*
 * Writes a ServiceConfigurator and then a SocketPacket into a nested cursor tagged with Level.
 * Reading follows the same order and returns at the first field that is no longer Pending. The
 * trailer is read only when both fields stay Pending.
 */
using System.Windows.Forms;
namespace Codec
{
	internal class GridSerializer : StreamDecoder
	{
		internal ServiceConfigurator Primary = new ServiceConfigurator();
		internal SocketPacket Secondary = new SocketPacket();
		public GridSerializer()
		{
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
			if (!((StreamDecoder)Primary).Pending)
			{
				return p;
			}
			p = Secondary.ReadHeader(e, p);
			if (!Secondary.Pending)
			{
				return p;
			}
			return ReadTrailer(e, p);
		}
		static GridSerializer()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		/// <summary>
		/// Sets the column auto-size mode only if key XOR salt is 117; any other pair leaves the
		/// grid as it was.
		/// </summary>
		internal static void SetAutoSizeColumns<T0>(T0 e, DataGridViewAutoSizeColumnsMode p, int key, short salt) where T0 : DataGridView
		{
			if ((key ^ salt) == 117)
			{
				e.AutoSizeColumnsMode = p;
			}
		}
	}
}
