namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: StandardItem component.
	/// </summary>
	internal class GqG: ItemLine
	{
		//user-accessible variables		
        protected internal ReferenceField      o;          //ref     0 PriceLevelRef
        /// <summary>
        /// W hides ItemLine.W, and j hides ItemLine.j. In this class j is the OverrideUOMSet reference, while
        /// base.j is still the site location reference used in the array.
        /// </summary>
        protected internal ReferenceField      W;          //ref     0 InventorySiteRef
        protected internal ReferenceField      j;          //ref     0 OverrideUOMSetRef
        protected internal BoolFlagField		q;          //bool    0 IsTaxable
		protected internal AmountField	    P;          //double  0 Rate
        protected internal DecimalField      T;          //double  0 RatePercent        
		protected internal DateField	    far;        //time    0 ServiceDate
		protected internal StringField      fas;        //string  0 OtherField1
		protected internal StringField      H;          //string  0 OtherField2
		
		public GqG() 
		    : base() 
		{ 
			V("Items Undefined", 1, 1, 2); 
		}		

		public GqG(string text): base()
		{
			V("Items Undefined", 1, 1, 2); 
			SetText(text);
			((QbAggregateField)this).W = text;
		}

		//Internal functions

		protected internal override void InitializeFields()
		{
			// The base fields are built first, and then the array is replaced with this class's
			// 22-entry layout.
			base.InitializeFields();			
    	
			j  = new ReferenceField(null, "", "OverrideUOMSet", "OverrideUOMSetRef", 1, 1, 2);			
			o  = new ReferenceField(null, "", "PriceLevel"		, "PriceLevelRef"  , 1, 1, 2);
			W  = new ReferenceField(null, "", "InventorySite", "InventorySiteRef"  , 1, 1, 2);
			q = new BoolFlagField(null, 0, "IsTaxable", "IsTaxable", 1, 1, 2);
			P = new AmountField(null, "", "Rate"					, "Rate"         , 1, 1, 2);
            T = new DecimalField(null, "", "RatePercent"				, "RatePercent"  , 1, 1, 2);
			far = new DateField(null, "", "ServiceDate"			, "ServiceDate"  , 1, 1, 2);
			fas = new StringField(null, "", "Other1"				, "Other1"       , 1, 1, 2);
			H = new StringField(null, "", "Other2"					, "Other2"       , 1, 1, 2);
			// fal and fam are created again, so they replace the base instances.
			fal = new StringField(null, "", "SerialNumber"			, "SerialNumber" , 1, 1, 2);
			fam = new StringField(null, "", "LotNumber"				, "LotNumber"    , 1, 1, 2);

            j.h("7.0");
            o.h("4.0");
            W.h("10.0");
            q.h("4.0");
            fas.h("6.0");
            H.h("6.0");
            // The sales tax code field drops to version 1.0 and is renamed to TaxCodeRef in both
            // name slots.
            faj.h("1.0");
            fal.h("11.0");
            fam.h("11.0");
			
			faj.T("TaxCodeRef");
            faj.V("TaxCodeRef");
			// fieldCount ends at 22, the array length.
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[22];
			((QbFieldGroup)this).o[fieldCount++] = lineId;
			((QbFieldGroup)this).o[fieldCount++] = base.o;
			((QbFieldGroup)this).o[fieldCount++] = ((QbRefAggregateField)this).o;
			((QbFieldGroup)this).o[fieldCount++] = fak;
			((QbFieldGroup)this).o[fieldCount++] = quantity;
			((QbFieldGroup)this).o[fieldCount++] = ((QbRefAggregateField)this).W;
			((QbFieldGroup)this).o[fieldCount++] = j;
			((QbFieldGroup)this).o[fieldCount++] = P;
			((QbFieldGroup)this).o[fieldCount++] = T;			
			((QbFieldGroup)this).o[fieldCount++] = o;
			((QbFieldGroup)this).o[fieldCount++] = fai;
			((QbFieldGroup)this).o[fieldCount++] = fan;
			((QbFieldGroup)this).o[fieldCount++] = W;
			((QbFieldGroup)this).o[fieldCount++] = base.j;
            ((QbFieldGroup)this).o[fieldCount++] = fal;
            ((QbFieldGroup)this).o[fieldCount++] = fam;
			((QbFieldGroup)this).o[fieldCount++] = far;
			((QbFieldGroup)this).o[fieldCount++] = faj;
			((QbFieldGroup)this).o[fieldCount++] = q;
			((QbFieldGroup)this).o[fieldCount++] = B;
			((QbFieldGroup)this).o[fieldCount++] = fas;
			((QbFieldGroup)this).o[fieldCount++] = H;
		}

        public string i()						//get item rate
        {
            string retS = this.P.T();
            return retS;
        }
        public string b()						//get item rate percent
        {
            string retS = this.T.C();
            return retS;
        }
		public string M()						//get date of service
		{
			string retS = this.far.r();
			return retS;
		}
		public string h()						//get other1 string
		{
			string retS = this.fas.r();
			return retS;
		}
		public string y()						//get other2 string
		{
			string retS = this.H.r();
			return retS;
		}
        /// <summary>
        /// These read GqG.W; the base methods read the hidden ItemLine.W.
        /// </summary>
        public override string Ufa()
        {
            string retS = this.W.A();
            return retS;
        }
        public override string Ufo()
        {
            string retS = this.W.F();
            return retS;
        }
		public string K()
		{
			string retS = this.j.A();
			return retS;
		}
		public string J()
		{
			string retS = this.j.F();
			return retS;
		}

		public void D(string value)				//set date of service
		{
			io();
			this.far.V(value);
		}
		public void y(string value)				//set other1 string
		{
			io();
			this.fas.V(value);
		}
		public void A(string value)				//set other2 string
		{
			io();
			this.H.V(value);
		}
        public override void XH(string value)
        {
            io();     
            this.W.M(value);
            
        }
        public override void XE(string value)
        {
            io();
            this.W.i(value);
        }
		public void s(string value)
		{
			io();     
			this.j.M(value);			
		}
		public void Q(string value)
		{
			io();
			this.j.i(value);
		}
		public void l(bool value)
		{		
		    this.P.u(value);
		}
		public void F(bool value)
		{		
		    this.T.u(value);
        }	
        /// <summary>
        /// Rate, rate percent and price level exclude each other, so setting any one of them clears
        /// and disables the other two.
        /// </summary>
        public virtual void Xg(string value)                    //set item rate
        {
            io();
            P.x(value);
            T.u(false);        
            this.T.h("");
            o.u(false);        
            o.SetText("");
        }            
        public virtual void XZ(string value)                    //set item rate percent
        {
            io();
            this.T.b(value);       
            P.u(false);
            P.A("");
            o.u(false);        
            o.SetText("");
        } 
        public virtual void gf(string value) {//set item price level

			io();
			this.o.M(value);
            P.u(false);
            P.A("");
			this.T.u(false);
			this.T.h("");
		}
        public virtual void gU(string value) {//set item price level

			io();
			this.o.i(value);
            P.u(false);
            P.A("");
			this.T.u(false);
			this.T.h("");
		}        
        public void F()
        {
            io();
            P.u(false);
            P.A("");        
        }

        public void G()
        {
            io();
            T.u(false);        
            this.T.h("");        
        }		
		//  utility functions
		protected internal override string RenderFields()
		{
			string retS;
			// When renderMode is 1 and the item reference matches "subtotal", only the line ID and the
			// item group fields are written; every other case uses the full base output.
			bool useBase = renderMode != 1 || !StringHelpers.EqualsIgnoreCase(base.i(), "subtotal");
			if(!useBase)
				retS = lineId.e(renderMode) + base.o.e(renderMode);
			else
				retS = base.RenderFields();
			return retS; 
		}
		 		
	}
}
