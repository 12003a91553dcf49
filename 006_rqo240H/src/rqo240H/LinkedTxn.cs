using System;

namespace rqo240H
{
	/// <summary>
	/// Class for field LinkedTxn
	/// </summary>
	internal sealed class LinkedTxn : QbRefAggregateField, ICloneable
	{
		// LinkedTxn.TxnId(TxnID)
		internal StringField txnId;
		// LinkedTxn.TxnType(TxnType)
		internal StringField txnType;
		// LinkedTxn.TxnDate(TxnDate)
		internal DateField txnDate;
		// LinkedTxn.RefNumber(RefNumber)
		internal StringField refNumber;
		// LinkedTxn.LinkType(LinkType)
		internal StringField linkType;
		// LinkedTxn.Amount(Amount)
		internal AmountField amount;

		//--------------- Constructors

		public LinkedTxn()
		{
			V( "LinkedTxn",
				1, 1, 2 );
		}	//LinkedTxn

		/// <summary>
		/// The fields are initialised by the V call before XW parses the given XML into them.
		/// </summary>
		public LinkedTxn( String xml )
		{
			V( "LinkedTxn",
				1, 1, 2 );
			SetText( xml );
		}	//LinkedTxn


		//--------------- ICloneable

		public object Clone()
		{
			// MemberwiseClone is shallow, so the copy shares the six field objects with the
			// original.
			Object copy = MemberwiseClone();
			return copy;
		}	//ICloneable.Clone

		/// <summary>
		/// Creates the six LinkedTxn fields and records them in o in the same order they are
		/// declared. fieldCount ends at 6, matching the array length, so adding a field means enlarging
		/// the array too.
		/// </summary>
		protected internal override void InitializeFields()
		{
			base.InitializeFields();

			txnId = new StringField( null, "", "TxnId", "TxnID",
				2, 2, 0 );
			txnType = new StringField( null, "", "TxnType", "TxnType",
				2, 2, 0 );
			txnDate = new DateField( null, "", "TxnDate", "TxnDate",
				2, 2, 0 );
			refNumber = new StringField( null, "", "RefNumber", "RefNumber",
				2, 2, 0 );
			linkType = new StringField( null, "", "LinkType", "LinkType",
				2, 2, 0 );
			amount = new AmountField( null, "", "Amount", "Amount",
				2, 2, 0 );

			// add nodes into array
			this.fieldCount = 0;
			( ( QbFieldGroup )this ).o = new QbField[ 6 ];

			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = txnId;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = txnType;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = txnDate;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = refNumber;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = linkType;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = amount;
		}	//InitializeFields


		//--------------- Functions

		public string GetTxnId()
		{
			string value = txnId.GetValue();
			return value;
		}	//GetTxnId
		public string GetTxnType()
		{
			string value = txnType.GetValue();
			return value;
		}	//GetTxnType
		public string F()
		{
			string value = txnDate.GetValue();
			return value;
		}	//F
		public string GetRefNumber()
		{
			string value = refNumber.GetValue();
			return value;
		}	//GetRefNumber
		public string GetLinkType()
		{
			string value = linkType.GetValue();
			return value;
		}	//GetLinkType
		/// <summary>
		/// The amount is read through AmountField's GetTxnId() rather than GetRefNumber(), which the other accessors use.
		/// </summary>
		public string GetAmount()
		{
			string value = amount.GetValue();
			return value;
		}	//GetAmount
	}//LinkedTxn
}
