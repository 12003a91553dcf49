/*
 * Copies each listed property whose value is not flagged by Kty.fm from KmpColumns to
 * ColumnsRowColumns. A name matching "limit" through KNB.y instead copies Limit under MaxResults.
 * Example: names {"limit", "Name"} with Limit "10" set MaxResults to "10", and set Name when it
 * has a value.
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
	Utility function that copies property value props, from ows to ns
	*/
internal class KGy
{
	public static void Vs(Kmp KmpColumns, Kmp ColumnsRowColumns, string[] Limit)
	{
		string[] OwnerID = Limit;
		for (int i = 0; i < OwnerID.Length; i++)
		{
			string ColumnName = OwnerID[i];
			if (KNB.y(ColumnName, "limit"))
			{
				if (!Kty.fm(KmpColumns.YN("Limit")))
				{
					ColumnsRowColumns.xY("MaxResults", Kty.rr(KmpColumns.YN("Limit"), "0"));
				}
			}
			else
			{
				string columnValue = KmpColumns.YN(ColumnName);
				if (!Kty.fm(columnValue))
				{
					ColumnsRowColumns.xY(ColumnName, columnValue);
				}
			}
		}
	}
}
