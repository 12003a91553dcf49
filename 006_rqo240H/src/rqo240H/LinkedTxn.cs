using System;

namespace rqo240H
{
	/// <summary>
	/// Class for field LinkedTxn
	/// </summary>
	internal sealed class LinkedTxn : QbRefAggregateField, ICloneable
	{
		// LinkedTxn.TxnId(TxnID)
		internal StringField fiv;
		// LinkedTxn.TxnType(TxnType)
		internal StringField c;
		// LinkedTxn.TxnDate(TxnDate)
		internal DateField b;
		// LinkedTxn.RefNumber(RefNumber)
		internal StringField l;
		// LinkedTxn.LinkType(LinkType)
		internal StringField A;
		// LinkedTxn.Amount(Amount)
		internal AmountField k;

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

			fiv = new StringField( null, "", "TxnId", "TxnID",
				2, 2, 0 );
			c = new StringField( null, "", "TxnType", "TxnType",
				2, 2, 0 );
			b = new DateField( null, "", "TxnDate", "TxnDate",
				2, 2, 0 );
			l = new StringField( null, "", "RefNumber", "RefNumber",
				2, 2, 0 );
			A = new StringField( null, "", "LinkType", "LinkType",
				2, 2, 0 );
			k = new AmountField( null, "", "Amount", "Amount",
				2, 2, 0 );

			// add nodes into array
			this.fieldCount = 0;
			( ( QbFieldGroup )this ).o = new QbField[ 6 ];

			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = fiv;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = c;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = b;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = l;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = A;
			( ( QbFieldGroup )this ).o[ this.fieldCount++ ] = k;
		}	//InitializeFields


		//--------------- Functions

		public string T()
		{
			string value = fiv.r();
			return value;
		}	//T
		public string x()
		{
			string value = c.r();
			return value;
		}	//x
		public string F()
		{
			string value = b.r();
			return value;
		}	//F
		public string r()
		{
			string value = l.r();
			return value;
		}	//r
		public string p()
		{
			string value = A.r();
			return value;
		}	//p
		/// <summary>
		/// The amount is read through AmountField's T() rather than r(), which the other accessors use.
		/// </summary>
		public string e()
		{
			string value = k.T();
			return value;
		}	//e
	}//LinkedTxn
}
