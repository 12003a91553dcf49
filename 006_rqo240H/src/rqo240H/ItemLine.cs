/*
 * Represents one transaction item line as a fixed set of typed fields, each tied to its qbxml
 * element name. The base field group renders and parses them through the array that
 * InitializeFields fills. InitializeFields creates the fields, tags many with a version string
 * through h, defines the BillableStatus choices and lists the fields in output order. Getters read
 * straight from the field objects. Most setters first call io, which throws for a line that
 * belongs to a group, and only then write through the field's own setter.
 */
using System;

namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: StandardItem component.
	/// </summary>
	internal class ItemLine : QbRefAggregateField, ICloneable
	{
		/// <summary>
		/// These fields are not the base class's o and W: itemRef is the item reference and inventorySiteRef the
		/// inventory site, while base.o is the item group and base.W the unit of measure.
		/// </summary>
		protected internal ReferenceField      itemRef;          //ref    0 ItemRef
		protected internal StringField	    desc;        //string 0 Desc
		protected internal StringField	    serialNumber;        //string 0 SerialNumber
		protected internal StringField	    lotNumber;        //string 0 LotNumber
		protected internal ReferenceField      inventorySiteRef;          //ref    0 InventorySiteRef
		protected internal ReferenceField      inventorySiteLocationRef;          //ref    0 InventorySiteLocationRef
		protected internal ReferenceField		customerRef;          //ref    0 CustomerRef
		protected internal ReferenceField		classRef;        //ref    0 ClassRef
		protected internal ReferenceField	    salesTaxCodeRef;        //ref    0 SalesTaxCodeRef
		protected internal ReferenceField		overrideItemAccountRef;          //ref    0 OverrideItemAccountRef
		/// <summary>
		/// amount and cost are AmountField, while quantity from the base is created as a
		/// DecimalField. Every getter returns these values as strings.
		/// </summary>
		protected internal AmountField	    amount;        //double 0 Amount
		protected internal AmountField		cost;        //double 0 Cost
		/// <summary>
		/// The choices 1 to 3 are defined in InitializeFields; z returns the int code and Ao sets
		/// it through gc.
		/// </summary>
		protected internal EnumField	    billableStatus;        //enum   0 BillableStatus
		protected internal LinkToTxnField		linkToTxn;        //complex 0 LinkToTxn
	
		public ItemLine() 
			: base() 
		{ 
			// Both constructors make the same V call first, so the text constructor's SetText runs
			// on a line configured the same way as an empty one.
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
			// MemberwiseClone is shallow. The copy shares every field object with the original, so
			// a setter on the copy also changes the original.
			object oCopy = base.MemberwiseClone();
			return(oCopy);
		}

		protected internal override void InitializeFields()
		{
			// Every field starts with a null parent and an empty value. lineId and linkToTxn take
			// different trailing numbers from the others.
			lineId  = new StringField  (null, "", "LineId"					, "TxnLineID"     , 2, 0, 2);
			itemRef    = new ReferenceField    (null, "", "Item"						, "ItemRef"       , 1, 1, 2);
			base.o	= new ReferenceField    (null, "", "ItemGroup"				, "ItemGroupRef"  , 1, 1, 2);
			inventorySiteRef    = new ReferenceField    (null, "", "InventorySiteRef"     , "InventorySiteRef"    , 1, 1, 2);
			inventorySiteLocationRef    = new ReferenceField    (null, "", "InventorySiteLocationRef" , "InventorySiteLocationRef"      , 1, 1, 2);
			serialNumber   = new StringField (null, "", "SerialNumber"				, "SerialNumber"  , 1, 1, 2);
			lotNumber   = new StringField (null, "", "LotNumber"				, "LotNumber"     , 1, 1, 2);
			desc   = new StringField (null, "", "Desc"						, "Desc"          , 1, 1, 2);
			quantity   = new DecimalField (null, "", "Quantity"					, "Quantity"      , 1, 1, 2);		
			base.W	= new StringField (null, "", "UnitOfMeasure"            , "UnitOfMeasure" , 1, 1, 2);
			cost	 = new AmountField (null, "", "Cost"					, "Cost"          , 1, 1, 2);
			amount	 = new AmountField (null, "", "Amount"				, "Amount"        , 1, 1, 2);
			customerRef	 = new ReferenceField    (null, "", "Customer"				, "CustomerRef"   , 1, 1, 2);
			classRef	 = new ReferenceField    (null, "", "Class"					, "ClassRef"      , 1, 1, 2);
			salesTaxCodeRef	 = new ReferenceField    (null, "", "SalesTaxCode"			, "SalesTaxCodeRef" , 1, 1, 2);
			billableStatus	 = new EnumField  (null, 0, "BillableStatus"			, "BillableStatus", 1, 1, 2, 3);
            this.overrideItemAccountRef = new ReferenceField(null, "", "OverrideItemAccount"			, "OverrideItemAccountRef" , 1, 1, 2);
            linkToTxn  = new LinkToTxnField(null, "LinkToTxn", "LinkToTxn"		, 1, 2, 2);
			
			// Each h call tags one field with a version string. lineId, itemRef, the item group,
			// desc, quantity, cost, amount, customerRef, classRef and inventorySiteRef's base-less
			// neighbours get no tag here.
			base.W.h("7.0");
			salesTaxCodeRef.h("6.0");
			billableStatus.h("2.0");
			this.overrideItemAccountRef.h("2.0");
			linkToTxn.h("4.0");
            inventorySiteRef.h("10.0");
            serialNumber.h("11.0");
            lotNumber.h("11.0");
            inventorySiteLocationRef.h("12.0");
			
			// After e(false), the three F calls map each name to a code; for example, code 2 is
			// "NotBillable".
			billableStatus.e(false);
			billableStatus.F("Billable", 1);
			billableStatus.F("NotBillable", 2);
			billableStatus.F("HasBeenBilled", 3);

			// fieldCount counts the entries as they are added and ends at 18, the array length; a new
			// field needs a larger array as well as a new entry.
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[18];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = itemRef;
			((QbFieldGroup)this).o[fieldCount++] = base.o;
			((QbFieldGroup)this).o[fieldCount++] = inventorySiteRef;
			((QbFieldGroup)this).o[fieldCount++] = inventorySiteLocationRef;
            ((QbFieldGroup)this).o[fieldCount++] = serialNumber;
            ((QbFieldGroup)this).o[fieldCount++] = lotNumber;
			((QbFieldGroup)this).o[fieldCount++] = desc;
			((QbFieldGroup)this).o[fieldCount++] = quantity;
			((QbFieldGroup)this).o[fieldCount++] = base.W;
            ((QbFieldGroup)this).o[fieldCount++] = cost;
            ((QbFieldGroup)this).o[fieldCount++] = amount;
			((QbFieldGroup)this).o[fieldCount++] = customerRef;
			((QbFieldGroup)this).o[fieldCount++] = classRef;
			((QbFieldGroup)this).o[fieldCount++] = salesTaxCodeRef;
			((QbFieldGroup)this).o[fieldCount++] = billableStatus;
            ((QbFieldGroup)this).o[fieldCount++] = this.overrideItemAccountRef;
			((QbFieldGroup)this).o[fieldCount++] = linkToTxn;
		}

		/// <summary>
		/// Each reference has two getters: the full name or the list ID of one ReferenceField. G
		/// and p read the item group in base.o.
		/// </summary>
		public string i()
		{
			string retS = this.itemRef.GetFullName();
			return retS;
		}
		public string GetItemId()
		{
			string retS = this.itemRef.GetListId();
			return retS;
		}

        /// <summary>
        /// Ufa, Ufo, XH and XE are virtual so that PricedItemLine can point them at its own
        /// inventorySiteRef.
        /// </summary>
        public virtual string Ufa()
        {
            string retS = this.inventorySiteRef.GetFullName();
            return retS;
        }
        public virtual string Ufo()
        {
            string retS = this.inventorySiteRef.GetListId();
            return retS;
        }
		public string GetInventorySiteLocationName()
		{
			string retS = this.inventorySiteLocationRef.GetFullName();
			return retS;
		}
		public string GetInventorySiteLocationId()
		{
			string retS = this.inventorySiteLocationRef.GetListId();
			return retS;
		}
		public string A()						//get item desc
		{
			string retS = this.desc.GetValue();
			return retS;
		}
		public string y()						//get item quantity
		{
		    string retS = this.quantity.GetValue();
			return retS;
		}
		public string b()						//get item unit of measure name
		{
			string retS = base.W.GetValue();
			return retS;
		}
		public string GetClassName()
		{
			string retS = this.classRef.GetFullName();
			return retS;
		}
		public string J()
		{
			string retS = this.classRef.GetListId();
			return retS;
		}
		public string Q()						//get line item amount
		{
			string retS = this.amount.GetValue();
			return retS;
		}
		public string GetSalesTaxCodeName()
		{
			string retS = this.salesTaxCodeRef.GetFullName();
			return retS;
		}
		public string GetSalesTaxCodeId()
		{
			string retS = this.salesTaxCodeRef.GetListId();
			return retS;
		}
		public string GetOverrideItemAccountName()
		{
			string retS = this.overrideItemAccountRef.GetFullName();
			return retS;
		}
		public string GetOverrideItemAccountId()
		{
			string retS = this.overrideItemAccountRef.GetListId();
			return retS;
		}
		public string G()
		{
			string retS = base.o.GetFullName();
			return retS;
		}
        public string p()
		{
			string retS = base.o.GetListId();
			return retS;
		}
        public int z()	                    //get line item billable status
        {
            int retI = this.billableStatus.GetValue();
            return retI;
        }                    

        public string iH()						//get line item cost
        {
            string retS = this.cost.GetValue();
            return retS;
        } 
        
		public string GetCustomerId()
		{
			string retS = this.customerRef.GetListId();
			return retS;
		}
		public string GetCustomerName()
		{
			string retS = this.customerRef.GetFullName();
			return retS;
		}
        public virtual string Uft()
        {
            string retS = this.linkToTxn.D();
            return retS; 
        }
        public virtual string Ufv()
        {
            string retS = this.linkToTxn.M();
            return retS; 
        }
		public string iE()						//get line item serial number
		{
			string retS = this.serialNumber.GetValue();
			return retS;
		}
		public string iW()						//get line item lot number
		{
			string retS = this.lotNumber.GetValue();
			return retS;
		}

		/// <summary>
		/// Reference setters call io first, so on a group line they throw 818 before anything
		/// changes. h, b, V, AF, AA, Xq and XX skip io and change the field even on a group line.
		/// </summary>
		public void F(string value)
		{
			io();
			this.itemRef.SetFullName(value);

		}
		public void A(string value)
		{
			io();
			this.itemRef.SetListId(value);
		}

        public virtual void XH(string value)
        {
            io();     
            this.inventorySiteRef.SetFullName(value);
            
        }
        public virtual void XE(string value)
        {
            io();
            this.inventorySiteRef.SetListId(value);
        }
		public void p(string value)
		{
			io();     
			this.inventorySiteLocationRef.SetFullName(value);
			
		}
		public void D(string value)
		{
			io();
			this.inventorySiteLocationRef.SetListId(value);
		}
		public void h(string value)				//set item desc
		{
			this.desc.V(value);
		}
		public void b(string value)				//set item quantity
		{
		    this.quantity.ChangeValue(value);
		}
		public void V(string value)				//set item unit of measure name
		{
			base.W.V(value);
		}
		public void i(string value)
		{
			io();
			this.classRef.SetFullName(value);
		}
		public void G(string value)
		{
			io();
			this.classRef.SetListId(value);
		}
		public void y(string value)				//set line item amount
		{
			io();
			this.amount.ChangeValue(value);
		}
		public void e(string value)
		{
			io();
			this.salesTaxCodeRef.SetFullName(value);
		}
		public void r(string value)
		{
			io();
			this.salesTaxCodeRef.SetListId(value);
		}
		public void T(string value)
		{
			io();
			this.overrideItemAccountRef.SetFullName(value);
		}
		public void z(string value)
		{
			io();
			this.overrideItemAccountRef.SetListId(value);
		}
        public void AF(string value) {
			base.o.SetFullName(value);
		}
        public void AA(string value) {
			base.o.SetListId(value);
		}
        public void Ao(int value)				//set line item billable status
        {
            io();
            this.billableStatus.gc(value);
        }            

		public void AS(string value)				//set line item cost
		{
			io();
		    this.cost.ChangeValue(value);
		}
		public void Ak(string value)
		{
			io();
			this.customerRef.SetListId(value);
		}
		public void Aq(string value)
		{
			io();
			this.customerRef.SetFullName(value);
		}
        public virtual void Xq(string value)
        {
            this.linkToTxn.x(value);
        }
        public virtual void XX(string value)
        {
            this.linkToTxn.s(value);
        }
		/// <summary>
		/// Serial and lot numbers exclude each other. Setting one unmarks and empties the other
		/// before storing the new value, so only the last one set keeps a value.
		/// </summary>
		public void An(string value)				//set line item serial number
		{
			io();
			this.lotNumber.SetModified(false);
			this.lotNumber.ChangeValue("");
			this.serialNumber.V(value);
		}
		public void Ap(string value) 		//set line item lot number
		{
			io();
			this.serialNumber.SetModified(false);
			this.serialNumber.ChangeValue("");
			this.lotNumber.V(value);
		}

		//Internal functions

		protected internal void io()
		{   
			// Group lines must be edited through the group component, so this throws QbxmlException 818
			// instead.
			bool isGroupLine = base.HasReference();
			// HasReference on the base decides whether this line is a group line. The check runs
			// before the guarded setters touch any field.
			if(isGroupLine)
				throw new QbxmlException(818, "You must use the LineItemGroups component to edit group lines.");		
		}   	
	}
}
