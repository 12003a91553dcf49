namespace rqo240H
{
	/// <summary>
	/// The LinkToTxn aggregate of a line: the TxnID of the transaction linked to and, optionally,
	/// its TxnLineID.
	/// </summary>
	internal sealed class LinkToTxnField : QbFieldGroup
	{
		private StringField txnId;
		private StringField txnLineId;

		internal LinkToTxnField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
			txnId = new StringField(owner, "", "TxnID", "TxnID", 0, 2, 2);
			txnLineId = new StringField(owner, "", "TxnLineID", "TxnLineID", 1, 2, 2);
			o = new QbField[] { txnId, txnLineId };
			fieldCount = 2;
		}

		internal string D()
		{
			return txnId.GetValue();
		}

		internal new string M()
		{
			return txnLineId.GetValue();
		}

		internal new void x(string value)
		{
			txnId.ChangeValue(value);
		}

		internal void s(string value)
		{
			txnLineId.ChangeValue(value);
		}
	}
}
