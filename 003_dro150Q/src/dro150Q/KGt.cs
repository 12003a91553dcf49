/*
 * Stored procedure that xP describes as a connection test with one success output. dR takes the
 * command's input row and passes it with the command to KGL.b. It then sets qbposxmlversion from
 * the command, passing "1.0" as Kty.rr's second argument, and hands a new KGU and the row to wA.
 */
namespace dro150Q;

using System.Resources;
using System.Security.Cryptography.X509Certificates;
using dro153j;
using dro155a;
using dro1682;
using dro72.r61;
using dro72.u6;
using Microsoft.Win32;

/*
    Utility procedure to test the connection to QuickBooks Point Of Sale.
    */
internal class KGt : SG
{
	public string xP()
	{
		KNp ColumnName = new KNp();
		ColumnName.YK("<rsb:info                     desc='Test the connection to see if we can communicate with QuickBooks.'>");
		ColumnName.YK("<output name='success'        desc='Whether the test was successful or not.' />");
		ColumnName.YK("</rsb:info>");
		string ColumnName1 = ColumnName.ToString();
		return ColumnName1;
	}

	public void dR(KQB StoredProcCommand)
	{
		Kmp ColumnsRowColumns = StoredProcCommand.NV();
		KGL.b(StoredProcCommand, ColumnsRowColumns);
		ColumnsRowColumns.xY("qbposxmlversion", Kty.rr(StoredProcCommand.Nm("qbposxmlversion"), "1.0"));
		StoredProcCommand.wA(new KGU(), ColumnsRowColumns);
	}
}
