/*
 * Names the transaction type "CreditCardCredit"; the constructor ignores context and passes only
 * parent to CardTxnBase.
 */
using Microsoft.VisualBasic;
using System.Configuration.Install;
using System.ServiceProcess;

internal class CreditCardCredit : CardTxnBase {
	internal override string TxnTypeName()
	{
		return "CreditCardCredit";
	}

	public CreditCardCredit(object context, object parent) : base(parent)
	{
	}
}
