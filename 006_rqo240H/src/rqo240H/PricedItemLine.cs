/*
 * Extends the item line with rate, rate percent, price level, an OverrideUOMSet reference, a
 * taxable flag, a service date and two free text fields. It builds its own 22-entry field array in
 * place of the base one. Rate, rate percent and price level exclude each other: each setter
 * unmarks and empties the other two. The class declares its own inventorySiteRef and overrides the
 * virtual site getters and setters to use it. RenderFields cuts a subtotal line down to its line
 * ID and item reference when renderMode is 1.
 */
namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: StandardItem component.
	/// </summary>
	internal class PricedItemLine: ItemLine
	{
		//user-accessible variables		
        protected internal ReferenceField      priceLevelRef;          //ref     0 PriceLevelRef
        /// <summary>
        /// inventorySiteRef hides ItemLine.inventorySiteRef. overrideUOMSetRef is the OverrideUOMSet reference, while
        /// base.inventorySiteLocationRef is still the site location reference used in the array.
        /// </summary>
        protected internal ReferenceField      inventorySiteRef;          //ref     0 InventorySiteRef
        protected internal ReferenceField      overrideUOMSetRef;          //ref     0 OverrideUOMSetRef
        protected internal BoolFlagField		isTaxable;          //bool    0 IsTaxable
		protected internal AmountField	    rate;          //double  0 Rate
        protected internal DecimalField      ratePercent;          //double  0 RatePercent        
		protected internal DateField	    far;        //time    0 ServiceDate
		protected internal StringField      other1;        //string  0 OtherField1
		protected internal StringField      other2;          //string  0 OtherField2
		
		public PricedItemLine() 
		    : base() 
		{ 
			// ItemLine's constructor has already called V with "StandardItem"; this second call
			// runs after it.
			V("Items Undefined", 1, 1, 2); 
		}		

		/// <summary>
		/// This chains to ItemLine's parameterless constructor, not to its text constructor, so the
		/// text is parsed once, here, after V.
		/// </summary>
		public PricedItemLine(string text): base()
		{
			V("Items Undefined", 1, 1, 2); 
			SetText(text);
			((QbAggregateField)this).W = text;
		}

		//Internal functions

		protected internal override void InitializeFields()
		{
			// base.InitializeFields runs first and creates the 18-entry array. This method then
			// replaces that array with its own. customerRef, cost, billableStatus, linkToTxn and
			// ItemLine's inventorySiteRef are still created but are not entries of the new array.
			base.InitializeFields();			
    	
			overrideUOMSetRef  = new ReferenceField(null, "", "OverrideUOMSet", "OverrideUOMSetRef", 1, 1, 2);			
			priceLevelRef  = new ReferenceField(null, "", "PriceLevel"		, "PriceLevelRef"  , 1, 1, 2);
			inventorySiteRef  = new ReferenceField(null, "", "InventorySite", "InventorySiteRef"  , 1, 1, 2);
			isTaxable = new BoolFlagField(null, 0, "IsTaxable", "IsTaxable", 1, 1, 2);
			rate = new AmountField(null, "", "Rate"					, "Rate"         , 1, 1, 2);
            ratePercent = new DecimalField(null, "", "RatePercent"				, "RatePercent"  , 1, 1, 2);
			far = new DateField(null, "", "ServiceDate"			, "ServiceDate"  , 1, 1, 2);
			other1 = new StringField(null, "", "Other1"				, "Other1"       , 1, 1, 2);
			other2 = new StringField(null, "", "Other2"					, "Other2"       , 1, 1, 2);
			// serialNumber and lotNumber are created again, so they replace the base instances.
			serialNumber = new StringField(null, "", "SerialNumber"			, "SerialNumber" , 1, 1, 2);
			lotNumber = new StringField(null, "", "LotNumber"				, "LotNumber"    , 1, 1, 2);

            overrideUOMSetRef.h("7.0");
            priceLevelRef.h("4.0");
            inventorySiteRef.h("10.0");
            isTaxable.h("4.0");
            other1.h("6.0");
            other2.h("6.0");
            // salesTaxCodeRef, already tagged 6.0 by the base, is tagged again with 1.0. It also
            // gets TaxCodeRef as both its alternate and its secondary name.
            salesTaxCodeRef.h("1.0");
            serialNumber.h("11.0");
            lotNumber.h("11.0");
			
			salesTaxCodeRef.SetAlternateName("TaxCodeRef");
            salesTaxCodeRef.SetSecondaryName("TaxCodeRef");
			// fieldCount ends at 22, the array length.
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[22];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = base.itemRef;
			((QbFieldGroup)this).o[fieldCount++] = ((QbRefAggregateField)this).o;
			((QbFieldGroup)this).o[fieldCount++] = desc;
			((QbFieldGroup)this).o[fieldCount++] = quantity;
			((QbFieldGroup)this).o[fieldCount++] = ((QbRefAggregateField)this).W;
			((QbFieldGroup)this).o[fieldCount++] = overrideUOMSetRef;
			((QbFieldGroup)this).o[fieldCount++] = rate;
			((QbFieldGroup)this).o[fieldCount++] = ratePercent;			
			((QbFieldGroup)this).o[fieldCount++] = priceLevelRef;
			((QbFieldGroup)this).o[fieldCount++] = classRef;
			((QbFieldGroup)this).o[fieldCount++] = amount;
			((QbFieldGroup)this).o[fieldCount++] = inventorySiteRef;
			((QbFieldGroup)this).o[fieldCount++] = base.inventorySiteLocationRef;
            ((QbFieldGroup)this).o[fieldCount++] = serialNumber;
            ((QbFieldGroup)this).o[fieldCount++] = lotNumber;
			((QbFieldGroup)this).o[fieldCount++] = far;
			((QbFieldGroup)this).o[fieldCount++] = salesTaxCodeRef;
			((QbFieldGroup)this).o[fieldCount++] = isTaxable;
			((QbFieldGroup)this).o[fieldCount++] = overrideItemAccountRef;
			((QbFieldGroup)this).o[fieldCount++] = other1;
			((QbFieldGroup)this).o[fieldCount++] = other2;
		}

        public string GetRate()						//get item rate
        {
            string retS = this.rate.GetValue();
            return retS;
        }
        public string GetRatePercent()						//get item rate percent
        {
            string retS = this.ratePercent.GetValue();
            return retS;
        }
		public string GetServiceDate()						//get date of service
		{
			string retS = this.far.GetValue();
			return retS;
		}
		public string GetOther1()						//get other1 string
		{
			string retS = this.other1.GetValue();
			return retS;
		}
		public string GetOther2()						//get other2 string
		{
			string retS = this.other2.GetValue();
			return retS;
		}
        /// <summary>
        /// These read PricedItemLine.inventorySiteRef; the base methods read the hidden ItemLine.W.
        /// </summary>
        public override string Ufa()
        {
            string retS = this.inventorySiteRef.GetFullName();
            return retS;
        }
        public override string Ufo()
        {
            string retS = this.inventorySiteRef.GetListId();
            return retS;
        }
		public string GetOverrideUOMSetName()
		{
			string retS = this.overrideUOMSetRef.GetFullName();
			return retS;
		}
		public string GetOverrideUOMSetId()
		{
			string retS = this.overrideUOMSetRef.GetListId();
			return retS;
		}

		public void SetServiceDate(string value)				//set date of service
		{
			io();
			this.far.V(value);
		}
		public void SetOther1(string value)				//set other1 string
		{
			io();
			this.other1.V(value);
		}
		public void SetOther2(string value)				//set other2 string
		{
			io();
			this.other2.V(value);
		}
        /// <summary>
        /// Because XH and XE override the virtual setters, a PricedItemLine handled as an ItemLine
        /// still writes the site to this class's field, the one listed in its array.
        /// </summary>
        public override void XH(string value)
        {
            io();     
            this.inventorySiteRef.SetFullName(value);
            
        }
        public override void XE(string value)
        {
            io();
            this.inventorySiteRef.SetListId(value);
        }
		public void SetOverrideUOMSetName(string value)
		{
			io();     
			this.overrideUOMSetRef.SetFullName(value);			
		}
		public void SetOverrideUOMSetId(string value)
		{
			io();
			this.overrideUOMSetRef.SetListId(value);
		}
		/// <summary>
		/// SetRateModified and SetRatePercentModified only change the modified mark. They skip io
		/// and leave the other pricing fields alone.
		/// </summary>
		public void SetRateModified(bool value)
		{		
		    this.rate.SetModified(value);
		}
		public void SetRatePercentModified(bool value)
		{		
		    this.ratePercent.SetModified(value);
        }	
        /// <summary>
        /// For example, SetRate("10.00") after a price level was chosen unmarks and empties both
        /// rate percent and the price level, leaving Rate as the only pricing field set.
        /// </summary>
        public virtual void SetRate(string value)                    //set item rate
        {
            io();
            rate.ChangeValue(value);
            ratePercent.SetModified(false);        
            this.ratePercent.h("");
            priceLevelRef.SetModified(false);        
            priceLevelRef.SetText("");
        }            
        public virtual void SetRatePercent(string value)                    //set item rate percent
        {
            io();
            this.ratePercent.ChangeValue(value);       
            rate.SetModified(false);
            rate.A("");
            priceLevelRef.SetModified(false);        
            priceLevelRef.SetText("");
        } 
        /// <summary>
        /// The price level setters keep the new reference and unmark and empty both rate and rate
        /// percent.
        /// </summary>
        public virtual void SetPriceLevelName(string value) {//set item price level

			io();
			this.priceLevelRef.SetFullName(value);
            rate.SetModified(false);
            rate.A("");
			this.ratePercent.SetModified(false);
			this.ratePercent.h("");
		}
        public virtual void SetPriceLevelId(string value) {//set item price level

			io();
			this.priceLevelRef.SetListId(value);
            rate.SetModified(false);
            rate.A("");
			this.ratePercent.SetModified(false);
			this.ratePercent.h("");
		}        
        /// <summary>
        /// ClearRate and ClearRatePercent empty only their own field. They leave the price level
        /// and the other rate untouched.
        /// </summary>
        public void ClearRate()
        {
            io();
            rate.SetModified(false);
            rate.A("");        
        }

        public void ClearRatePercent()
        {
            io();
            ratePercent.SetModified(false);        
            this.ratePercent.h("");        
        }		
		//  utility functions
		protected internal override string RenderFields()
		{
			string retS;
			// When renderMode is 1 and the item reference matches "subtotal", only the line ID and the
			// item group fields are written; every other case uses the full base output.
			bool useBase = renderMode != 1 || !StringHelpers.EqualsIgnoreCase(base.i(), "subtotal");
			if(!useBase)
				retS = lineId.e(renderMode) + base.itemRef.e(renderMode);
			else
				retS = base.RenderFields();
			return retS; 
		}
		 		
	}
}
