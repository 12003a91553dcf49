using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Media;

namespace MelmeTro
{
	public class Program
	{
		[DllImport("ODBCCP32.dll")]
		static extern bool SQLConfigDataSource(IntPtr parent, int request, string driver, byte[] attributes);
		public static void Main(string[] args) {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			try
			{
				// Request 4 is ODBC_ADD_SYS_DSN; attribute pairs are separated by a null
				// character and the list ends with two, as the ODBC attribute list format requires.
				SQLConfigDataSource(IntPtr.Zero, 4, "EvdeFen ODBC Driver For QuickBooks 2015", System.Text.Encoding.ASCII.GetBytes(String.Format("DSN={0}\0PLAT=AUTO\0\0", "EvdeFen QuickBooks Source")));
			}
			catch(Exception ex)
			{
				// A false return from SQLConfigDataSource raises no exception, so only load or
				// marshaling errors reach this box.
				MessageBox.Show(ex.Message);
				return;
			}
		}
	}
}
