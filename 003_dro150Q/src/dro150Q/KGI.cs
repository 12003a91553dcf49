/*
 * Stored-procedure entry point whose xP text declares free-form inputs and an id output. dR stores
 * the command in e and its Operation input in L, then throws KQp: one message when Operation is
 * empty, another naming it as not mapped. dt runs the virtual hook r and then e.NJ(), so it
 * depends on e having been set by an earlier dR call.
 */
namespace dro150Q;

using System;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using dro153j;
using dro155a;
using dro1682;
using dro72.r61;
using dro72.u6;
using Microsoft.Win32;

/*
	Utility procedure that calls the apporopriate mapped procedure.
	*/
internal class KGI : SG, wy
{
	protected internal KQB e;
	protected internal string L;

	public string xP()
	{
		KNp ColumnName = new KNp();
		ColumnName.YK("<rsb:info                     desc='Performs the desired stored procedure, setting up the connection first.'>");
		ColumnName.YK("<input name='*'               desc='Inputs may vary for various operations.' />");
		ColumnName.YK("<output name='id'             desc='Id of the returned entity.' />");
		ColumnName.YK("<output name='*'              desc='Entities may be returned with many values.' />");
		ColumnName.YK("</rsb:info>");
		string ColumnName1 = ColumnName.ToString();
		return ColumnName1;
	}

	public void dR(KQB StoredProcCommand)
	{
		this.L = "";
		this.e = StoredProcCommand;
		Kmp ColumnName = StoredProcCommand.NV();
		ColumnName.YB(StoredProcCommand.mL());
		this.L = StoredProcCommand.Nm("Operation");
		if (this.L.Equals(""))
		{
			throw new KQp("QBPOSAdoStoredProcedures", "Please specify an operation.");
		}
		throw new KQp("QBPOSAdoStoredProcedures", "The operation [" + this.L + "] has not been mapped.");
	}

	public void dt(Kmp KmpColumns)
	{
		this.r(KmpColumns);
		this.e.NJ();
	}

	/// <summary>
	/// Empty virtual hooks for subclasses to override; dt calls r, while y has no caller in this
	/// class.
	/// </summary>
	protected internal virtual void r(Kmp KmpColumns)
	{
	}

	protected internal virtual void y(Kmp KmpColumns)
	{
	}
}
