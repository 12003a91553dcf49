using System;

namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: StandardItem component.
	/// </summary>
	internal class ItemLine : QbRefAggregateField, ICloneable
	{
		/// <summary>
		/// These fields hide the base class's o and W. Here o is the item reference and W the
		/// inventory site, while base.o is the item group and base.W the unit of measure; pick the
		/// qualifier with care.
		/// </summary>
		protected internal ReferenceField      o;          //ref    0 ItemRef
		protected internal StringField	    fak;        //string 0 Desc
		protected internal StringField	    fal;        //string 0 SerialNumber
		protected internal StringField	    fam;        //string 0 LotNumber
		protected internal ReferenceField      W;          //ref    0 InventorySiteRef
		protected internal ReferenceField      j;          //ref    0 InventorySiteLocationRef
		protected internal ReferenceField		l;          //ref    0 CustomerRef
		protected internal ReferenceField		fai;        //ref    0 ClassRef
		protected internal ReferenceField	    faj;        //ref    0 SalesTaxCodeRef
		protected internal ReferenceField		B;          //ref    0 OverrideItemAccountRef
		protected internal AmountField	    fan;        //double 0 Amount
		protected internal AmountField		fao;        //double 0 Cost
		protected internal EnumField	    fap;        //enum   0 BillableStatus
		protected internal LinkToTxnField		faq;        //complex 0 LinkToTxn
	
		public ItemLine() 
			: base() 
		{ 
			// This runs in both constructors before anything else, so the text constructor parses
			// only after the component is configured.
			V("StandardItem", 1, 1, 2); 
		}		

		public ItemLine(string text): base()
		{
			V("StandardItem", 1, 1, 2); 
			// The text is parsed first, and only then is the raw text kept in QbAggregateField.W.
			SetText(text);
			((QbAggregateField)this).W = text;
		}

		public object Clone()
		{
			// MemberwiseClone is shallow, so the clone and the original share every field object;
			// a setter called on one is seen by the other.
			object oCopy = base.MemberwiseClone();
			return(oCopy);
		}

		/// <summary>
		/// Builds every field, attaches its request version, and lists the fields in the array that
		/// the base class walks.
		/// </summary>
		protected internal override void InitializeFields()
		{
			lineId  = new StringField  (null, "", "LineId"					, "TxnLineID"     , 2, 0, 2);
			o    = new ReferenceField    (null, "", "Item"						, "ItemRef"       , 1, 1, 2);
			base.o	= new ReferenceField    (null, "", "ItemGroup"				, "ItemGroupRef"  , 1, 1, 2);
			W    = new ReferenceField    (null, "", "InventorySiteRef"     , "InventorySiteRef"    , 1, 1, 2);
			j    = new ReferenceField    (null, "", "InventorySiteLocationRef" , "InventorySiteLocationRef"      , 1, 1, 2);
			fal   = new StringField (null, "", "SerialNumber"				, "SerialNumber"  , 1, 1, 2);
			fam   = new StringField (null, "", "LotNumber"				, "LotNumber"     , 1, 1, 2);
			fak   = new StringField (null, "", "Desc"						, "Desc"          , 1, 1, 2);
			quantity   = new DecimalField (null, "", "Quantity"					, "Quantity"      , 1, 1, 2);		
			base.W	= new StringField (null, "", "UnitOfMeasure"            , "UnitOfMeasure" , 1, 1, 2);
			fao	 = new AmountField (null, "", "Cost"					, "Cost"          , 1, 1, 2);
			fan	 = new AmountField (null, "", "Amount"				, "Amount"        , 1, 1, 2);
			l	 = new ReferenceField    (null, "", "Customer"				, "CustomerRef"   , 1, 1, 2);
			fai	 = new ReferenceField    (null, "", "Class"					, "ClassRef"      , 1, 1, 2);
			faj	 = new ReferenceField    (null, "", "SalesTaxCode"			, "SalesTaxCodeRef" , 1, 1, 2);
			fap	 = new EnumField  (null, 0, "BillableStatus"			, "BillableStatus", 1, 1, 2, 3);
            this.B = new ReferenceField(null, "", "OverrideItemAccount"			, "OverrideItemAccountRef" , 1, 1, 2);
            faq  = new LinkToTxnField(null, "LinkToTxn", "LinkToTxn"		, 1, 2, 2);
			
			// A field with no h call keeps its constructor default; these lines attach the version
			// tag each field is checked against for the request version.
			base.W.h("7.0");
			faj.h("6.0");
			fap.h("2.0");
			this.B.h("2.0");
			faq.h("4.0");
            W.h("10.0");
            fal.h("11.0");
            fam.h("11.0");
            j.h("12.0");
			
			// BillableStatus accepts only the three values defined below: 1, 2 and 3.
			fap.e(false);
			fap.F("Billable", 1);
			fap.F("NotBillable", 2);
			fap.F("HasBeenBilled", 3);

			// fieldCount counts the entries as they are added and ends at 18, the array length; a new
			// field needs a larger array as well as a new entry.
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[18];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = o;
			((QbFieldGroup)this).o[fieldCount++] = base.o;
			((QbFieldGroup)this).o[fieldCount++] = W;
			((QbFieldGroup)this).o[fieldCount++] = j;
            ((QbFieldGroup)this).o[fieldCount++] = fal;
            ((QbFieldGroup)this).o[fieldCount++] = fam;
			((QbFieldGroup)this).o[fieldCount++] = fak;
			((QbFieldGroup)this).o[fieldCount++] = quantity;
			((QbFieldGroup)this).o[fieldCount++] = base.W;
            ((QbFieldGroup)this).o[fieldCount++] = fao;
            ((QbFieldGroup)this).o[fieldCount++] = fan;
			((QbFieldGroup)this).o[fieldCount++] = l;
			((QbFieldGroup)this).o[fieldCount++] = fai;
			((QbFieldGroup)this).o[fieldCount++] = faj;
			((QbFieldGroup)this).o[fieldCount++] = fap;
            ((QbFieldGroup)this).o[fieldCount++] = this.B;
			((QbFieldGroup)this).o[fieldCount++] = faq;
		}

		public string i()
		{
			string retS = this.o.A();
			return retS;
		}
		public string N()
		{
			string retS = this.o.F();
			return retS;
		}

        public virtual string Ufa()
        {
            string retS = this.W.A();
            return retS;
        }
        public virtual string Ufo()
        {
            string retS = this.W.F();
            return retS;
        }
		public string C()
		{
			string retS = this.j.A();
			return retS;
		}
		public string u()
		{
			string retS = this.j.F();
			return retS;
		}
		public string A()						//get item desc
		{
			string retS = this.fak.r();
			return retS;
		}
		public string y()						//get item quantity
		{
		    string retS = this.quantity.C();
			return retS;
		}
		public string b()						//get item unit of measure name
		{
			string retS = base.W.r();
			return retS;
		}
		public string K()
		{
			string retS = this.fai.A();
			return retS;
		}
		public string J()
		{
			string retS = this.fai.F();
			return retS;
		}
		public string Q()						//get line item amount
		{
			string retS = this.fan.T();
			return retS;
		}
		public string D()
		{
			string retS = this.faj.A();
			return retS;
		}
		public string s()
		{
			string retS = this.faj.F();
			return retS;
		}
		public string V()
		{
			string retS = this.B.A();
			return retS;
		}
		public string M()
		{
			string retS = this.B.F();
			return retS;
		}
		public string G()
		{
			string retS = base.o.A();
			return retS;
		}
        public string p()
		{
			string retS = base.o.F();
			return retS;
		}
        public int z()	                    //get line item billable status
        {
            int retI = this.fap.Q();
            return retI;
        }                    

        public string iH()						//get line item cost
        {
            string retS = this.fao.T();
            return retS;
        } 
        
		public string ii()
		{
			string retS = this.l.F();
			return retS;
		}
		public string iR()
		{
			string retS = this.l.A();
			return retS;
		}
        public virtual string Uft()
        {
            string retS = this.faq.D();
            return retS; 
        }
        public virtual string Ufv()
        {
            string retS = this.faq.M();
            return retS; 
        }
		public string iE()						//get line item serial number
		{
			string retS = this.fal.r();
			return retS;
		}
		public string iW()						//get line item lot number
		{
			string retS = this.fam.r();
			return retS;
		}

		/// <summary>
		/// Setters that call io() throw on a group line before changing anything. The description,
		/// quantity, unit of measure, item group and LinkToTxn setters skip this check.
		/// </summary>
		public void F(string value)
		{
			io();
			this.o.M(value);

		}
		public void A(string value)
		{
			io();
			this.o.i(value);
		}

        public virtual void XH(string value)
        {
            io();     
            this.W.M(value);
            
        }
        public virtual void XE(string value)
        {
            io();
            this.W.i(value);
        }
		public void p(string value)
		{
			io();     
			this.j.M(value);
			
		}
		public void D(string value)
		{
			io();
			this.j.i(value);
		}
		public void h(string value)				//set item desc
		{
			this.fak.V(value);
		}
		public void b(string value)				//set item quantity
		{
		    this.quantity.b(value);
		}
		public void V(string value)				//set item unit of measure name
		{
			base.W.V(value);
		}
		public void i(string value)
		{
			io();
			this.fai.M(value);
		}
		public void G(string value)
		{
			io();
			this.fai.i(value);
		}
		public void y(string value)				//set line item amount
		{
			io();
			this.fan.x(value);
		}
		public void e(string value)
		{
			io();
			this.faj.M(value);
		}
		public void r(string value)
		{
			io();
			this.faj.i(value);
		}
		public void T(string value)
		{
			io();
			this.B.M(value);
		}
		public void z(string value)
		{
			io();
			this.B.i(value);
		}
        public void AF(string value) {
			base.o.M(value);
		}
        public void AA(string value) {
			base.o.i(value);
		}
        public void Ao(int value)				//set line item billable status
        {
            io();
            this.fap.gc(value);
        }            

		public void AS(string value)				//set line item cost
		{
			io();
		    this.fao.x(value);
		}
		public void Ak(string value)
		{
			io();
			this.l.i(value);
		}
		public void Aq(string value)
		{
			io();
			this.l.M(value);
		}
        public virtual void Xq(string value)
        {
            this.faq.x(value);
        }
        public virtual void XX(string value)
        {
            this.faq.s(value);
        }
		/// <summary>
		/// Serial and lot number exclude each other, so setting the serial number first clears and
		/// disables the lot number.
		/// </summary>
		public void An(string value)				//set line item serial number
		{
			io();
			this.fam.u(false);
			this.fam.ChangeValue("");
			this.fal.V(value);
		}
		/// <summary>
		/// This mirrors An: setting the lot number clears and disables the serial number.
		/// </summary>
		public void Ap(string value) 		//set line item lot number
		{
			io();
			this.fal.u(false);
			this.fal.ChangeValue("");
			this.fam.V(value);
		}

		//Internal functions

		protected internal void io()
		{   
			// Group lines must be edited through the group component, so this throws QbxmlException 818
			// instead.
			bool isGroupLine = base.C();
			if(isGroupLine)
				throw new QbxmlException(818, "You must use the LineItemGroups component to edit group lines.");		
		}   	
	}
}
