using System;

namespace rqo240H
{
	internal sealed class GZM : Gqo
	{
		private GZu txnId;
		private GZu txnLineId;
		public GZM(Object owner, String prefix, String xmlName,
							  int type, int mode, int flags)
		: base(owner, prefix, xmlName, type, mode, flags)
		{
			// Either ID alone is enough to make the link count as having a value, per ZX.
			txnId = new GZu(owner, "", "TxnId", "TxnID", 0, 2, 1);
			txnLineId = new GZu(owner, "", "TxnLineId", "TxnLineID", 0, 2, 1);
			fad = 2;
			// fad and o must stay in step: two child fields, in this order.
			o = new GFZ[2];
			o[0] = txnId;
			o[1] = txnLineId;
		}

		internal override bool ZX()
		{
			bool hasValue = txnId.ZX() || txnLineId.ZX();
			return hasValue;
		}

		public override String UfU()
		{
			String tag = "<LinkToTxn>";
			return tag;
		}

		public override String UfR()
		{
			String tag = "</LinkToTxn>";
			return tag;
		}

		public String D()
		{
			String value = txnId.r();
			return value;
		}

		public String M()
		{
			String value = txnLineId.r();
			return value;
		}

		public void x(String value)
		{
			txnId.V(value);
		}

		public void s(String value)
		{
			txnLineId.V(value);
		}


	}
}
