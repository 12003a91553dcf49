/*
 * Names the transaction type "CreditCardCharge"; the constructor ignores context and passes only
 * parent to CardTxnBase.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal class CreditCardCharge : CardTxnBase {
	internal override string TxnTypeName()
	{
		return "CreditCardCharge";
	}

	public CreditCardCharge(object context, object parent) : base(parent)
	{
	}
}
