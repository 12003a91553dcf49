/*
 * Represents one of twelve simple list kinds, numbered 1 through 12 in listType, with 0 meaning
 * unset. BuildFields creates a superset of nineteen fields, and w sets each field's add and modify
 * modes from the list type before requests are built. The list type must be set, through z,
 * IsObjectElement or LoadResponse, before a request or query is made; Get, GetByName and
 * BuildRequestBody throw code 999 while it is 0, and Reset returns it to 0.
 */
namespace rqo240H {
	using System;
	
	
	sealed class SimpleListEntity : QbListEntity {
		/// <summary>
		/// z keeps this between 0 and 12, and wd turns it into the element name used when building
		/// queries and reading responses.
		/// </summary>
		private int listType = 0;
		
		private StringField listIdField;
		
		private StringField timeCreatedField;
		
		private StringField timeModifiedField;
		
		private StringField editSequenceField;
		
		private StringField nameField;
		
		private StringField fullNameField;
		
		private BoolField isActiveField;
		
		private NumberField sublevelField;
		
		private ReferenceField parentField;
		
		private BoolField isTaxableField;
		
		private StringField descriptionField;
		
		private ReferenceField salesRepEntityField;
		
		private StringField initialField;
		
		private StringField wageTypeField;
		
		private ReferenceField expenseAccountField;
		
		private NumberField dueDayField;
		
		private NumberField dueNextMonthDaysField;
		
		private NumberField discountDayField;
		
		private DecimalField discountPercentField;
		
		// Constructor
		public SimpleListEntity(object owner, object context)  : 
				base(context) {
			// The owner is optional: any object that is not a SimpleListEvents, including null, is
			// ignored, and events is left untouched.
			bool isOwner = (owner is SimpleListEvents);
			if (isOwner) {
				this.events = ((SimpleListEvents)(owner));
			}
			this.BuildFields();
		}
		
		protected internal override void BuildFields() {
			// The array size of 19 must equal the number of assignments below, and fieldCount
			// counts up from 0 to 19. Fields are stored in slot order rather than declaration
			// order; for example, Initial follows FullName directly.
			this.fields = new QbField[19];
			this.listIdField = new StringField(this, "", "Id", "ListID", 2, 0, 2);
			this.timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			this.timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			this.editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			this.nameField = new StringField(this, "", "Name", "Name", 0, 2, 2);
			this.fullNameField = new StringField(this, "", "FullName", "FullName", 2, 2, 0);
			this.isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			this.parentField = new ReferenceField(this, "", "Parent", "ParentRef", 2, 2, 2);
			this.sublevelField = new NumberField(this, 0, "Sublevel", "Sublevel", 2, 2, 0);
			this.isTaxableField = new BoolField(this, false, "IsTaxable", "IsTaxable", 2, 2, 2);
			this.descriptionField = new StringField(this, "", "Description", "Desc", 2, 2, 2);
			this.salesRepEntityField = new ReferenceField(this, "", "SalesRepEntity", "SalesRepEntityRef", 2, 1, 2);
			this.initialField = new StringField(this, "", "Initial", "Initial", 2, 1, 2);
			this.wageTypeField = new StringField(this, "", "WageType", "WageType", 2, 2, 2);
			this.expenseAccountField = new ReferenceField(this, "", "ExpenseAccount", "ExpenseAccountRef", 2, 2, 2);
			this.dueNextMonthDaysField = new NumberField(this, 0, "DueNextMonthDays", "DueNextMonthDays", 2, 2, 2);
			this.discountPercentField = new DecimalField(this, "", "DiscountPercent", "DiscountPct", 2, 2, 2);
			// dueDay starts at -1 rather than 0. w passes other strings to F for this field and
			// discountDay only in the terms cases, 11 and 12.
			this.dueDayField = new NumberField(this, -1, "DueDay ", "not set yet", 2, 2, 2);
			this.discountDayField = new NumberField(this, 0, "DiscountDay", "not set yet", 2, 2, 2);
			this.fieldCount = 0;
			this.fields[this.fieldCount++] = this.listIdField;
			this.fields[this.fieldCount++] = this.timeCreatedField;
			this.fields[this.fieldCount++] = this.timeModifiedField;
			this.fields[this.fieldCount++] = this.editSequenceField;
			this.fields[this.fieldCount++] = this.nameField;
			this.fields[this.fieldCount++] = this.fullNameField;
			this.fields[this.fieldCount++] = this.initialField;
			this.fields[this.fieldCount++] = this.isActiveField;
			this.fields[this.fieldCount++] = this.parentField;
			this.fields[this.fieldCount++] = this.wageTypeField;
			this.fields[this.fieldCount++] = this.expenseAccountField;
			this.fields[this.fieldCount++] = this.isTaxableField;
			this.fields[this.fieldCount++] = this.descriptionField;
			this.fields[this.fieldCount++] = this.salesRepEntityField;
			this.fields[this.fieldCount++] = this.sublevelField;
			this.fields[this.fieldCount++] = this.dueDayField;
			this.fields[this.fieldCount++] = this.dueNextMonthDaysField;
			this.fields[this.fieldCount++] = this.discountDayField;
			this.fields[this.fieldCount++] = this.discountPercentField;
		}
		
		// **********************************
		// *  function: arrange
		// *
		// * Sets up the fields in the right
		// * order based on what kind of
		// * TermsType it is.  The XML stream
		// * requires a specific order based
		// * on the kind of terms.
		// **********************************
		internal void w() {
			// Initially require the name and omit everything else
			nameField.addMode = 0;
			// Name
			initialField.addMode = 2;
			// Initial
			parentField.addMode = 2;
			// Parent
			isTaxableField.addMode = 2;
			// IsTaxable
			descriptionField.addMode = 2;
			// Desc
			salesRepEntityField.addMode = 2;
			// SalesRepEntity
			wageTypeField.addMode = 2;
			// WageType
			expenseAccountField.addMode = 2;
			// ExpenseAccountRef
			dueDayField.addMode = 2;
			// DueDay
			dueNextMonthDaysField.addMode = 2;
			// DueNextMonthDays
			discountDayField.addMode = 2;
			// DiscountDayOfMonth
			discountPercentField.addMode = 2;
			// Discount %
			// Set one ordering
			nameField.modMode = 1;
			// Name
			initialField.modMode = 2;
			// Initial
			parentField.modMode = 2;
			// Parent
			isTaxableField.modMode = 2;
			// IsTaxable
			descriptionField.modMode = 2;
			// Desc
			salesRepEntityField.modMode = 2;
			// SalesRepEntity
			wageTypeField.modMode = 2;
			// WageType
			expenseAccountField.modMode = 2;
			// ExpenseAccountRef
			// Set the ordering based on the list type
			switch (this.G()) {
				// No use, ignore
				case 0:
				// Every mode that w changes is first reset to the baseline above, so w can run
				// again after the list type changes without keeping the previous type's overrides.
				// Types 0, 4 and 7 keep that baseline.
				break;
				// Payment method, Shipment method
				case 4:  
				case 7:  
				break;
				// Class, CustomerType, JobType, VendorType
				case 1:  
				case 2:  
				case 3:  
				case 9:  
				// Types 1, 2, 3 and 9 change only Parent's add mode, from 2 to 1; its modify mode
				// stays 2.
				parentField.addMode = 1;
				// Parent is optional
				break;
				// Payroll Item (wage only)
				case 5:
				// Type 5 gives WageType and ExpenseAccountRef add mode 0, the same as Name;
				// BuildRequestBody also rejects this type below version 2.0.
				this.wageTypeField.addMode = 0;
				// WageType
				this.expenseAccountField.addMode = 0;
				// ExpenseAccountRef
				break;
				// SalesTaxCode
				case 6:
				// Type 6 sets IsTaxable to add mode 0 and Desc to add mode 1, and both keep modify
				// mode 2.
				this.isTaxableField.addMode = 0;
				// IsTaxable
				this.descriptionField.addMode = 1;
				// Desc
				break;
				// SalesRep
				case 8:
				// Type 8 swaps the roles: Name goes to 2 for add and modify, while Initial and
				// SalesRepEntityRef take over Name's baseline modes, 0 on add and 1 on modify.
				this.nameField.addMode = 2;
				// No name
				this.initialField.addMode = 0;
				// Initial required
				this.salesRepEntityField.addMode = 0;
				// SalesRepEntity required
				this.nameField.modMode = 2;
				this.initialField.modMode = 1;
				this.salesRepEntityField.modMode = 1;
				break;
				// Vehicle
				case 10:
				// Type 10 sets Desc to mode 1 for both add and modify. This type and 8 are the
				// only ones CheckUpdateSupported accepts.
				this.descriptionField.addMode = 1;
				// Desc
				this.descriptionField.modMode = 1;
				break;
				// Date Driven Terms
				case 12:
				// Type 12 sets the due day to add mode 0 and the next-month days, discount day and
				// discount percent to 1. Type 11 below does the same except that DueNextMonthDays
				// stays at 2. Each case passes its own pair of strings to F.
				this.dueDayField.addMode = 0;
				this.dueNextMonthDaysField.addMode = 1;
				this.discountDayField.addMode = 1;
				this.discountPercentField.addMode = 1;
				this.dueDayField.F("DayOfMonthDue");
				this.discountDayField.F("DiscountDayOfMonth");
				break;
				// Standard Terms
				case 11:
				this.dueDayField.addMode = 0;
				this.discountDayField.addMode = 1;
				this.discountPercentField.addMode = 1;
				this.dueDayField.F("StdDueDays");
				this.discountDayField.F("StdDiscountDays");
				break;
			}
		}
		
		// properties
		public int G() {
			int value = this.listType;
			return value;
		}
		
		public void SetActive(bool value) {
			isActiveField.ChangeValue(value);
		}
		
		public void G(string value) {
			parentField.SetListId(value);
		}
		
		public void A(string value) {
			parentField.SetFullName(value);
		}
		
		public void e(string value) {
			// One value fills both Initial and Name, and w then chooses which one is active by
			// list type: for type 8 Initial gets add mode 0 and Name 2, and for every other type
			// it is the reverse.
			this.initialField.ChangeValue(value);
			this.nameField.ChangeValue(value);
		}
		
		public void i(string value) {
			this.salesRepEntityField.SetFullName(value);
		}
		
		public void l(string value) {
			this.salesRepEntityField.SetListId(value);
		}
		
		public void SetTaxable(bool value) {
			isTaxableField.ChangeValue(value);
		}
		
		public void SetDescription(string value) {
			this.descriptionField.ChangeValue(value);
		}
		
		public void SetWageType(string value) {
			this.wageTypeField.ChangeValue(value);
		}
		
		public void V(string value) {
			this.expenseAccountField.SetListId(value);
		}
		
		public void y(string value) {
			this.expenseAccountField.SetFullName(value);
		}
		
		public void z(int value) {
			// Only 0 through 12 are accepted, the range wd names; any other value throws
			// QbxmlException 104 and leaves listType unchanged.
			bool invalid = ((value < 0) 
						|| (value >= 13));
			if (invalid) {
				throw new QbxmlException(104, "Illegal value for ListType.");
			}
			this.listType = value;
		}
		
		public void SetDueDay(int value) {
			dueDayField.gc(value);
		}
		
		public void SetDiscountDay(int value) {
			discountDayField.gc(value);
		}
		
		public void SetDiscountPercent(string value) {
			this.discountPercentField.ChangeValue(value);
		}
		
		internal override string GetObjectName() {
			// While the list type is unset this returns "ERROR: Not Set", and GetQueryEnd and
			// GetQueryByNameEnd build their closing tags from it.
			string name = wd(this.G());
			return name;
		}
		
		internal string wd(int type) {
			string name;
			int selected = type;
			switch (selected) {
				case 0:
				name = "ERROR: Not Set";
				break;
				case 1:
				name = "Class";
				break;
				case 2:
				name = "CustomerType";
				break;
				case 3:
				name = "JobType";
				break;
				case 4:
				name = "PaymentMethod";
				break;
				case 5:
				name = "PayrollItemWage";
				break;
				case 6:
				name = "SalesTaxCode";
				break;
				case 7:
				name = "ShipMethod";
				break;
				case 8:
				name = "SalesRep";
				break;
				case 9:
				name = "VendorType";
				break;
				case 10:
				name = "Vehicle";
				break;
				case 11:
				name = "StandardTerms";
				break;
				case 12:
				name = "DateDrivenTerms";
				break;
				default:
				name = "ERROR: Not Set";
				break;
			}
			return name;
		}
		
		protected internal override bool IsObjectElement(string name) {
			int type = 1;
			// The name is checked against wd for each type from 1 upward, and the first match is
			// stored through z and ends the search. For example, "Vehicle" matches at 10 and sets
			// listType to 10; a name that matches nothing returns false and leaves listType as it
			// was.
			while ((type <= 13)) {
				bool matches = name.Equals(wd(type));
				if (matches) {
					z(type);
					return true;
				}
				type = (type + 1);
			}
			return false;
		}
		
		protected internal override string BuildRequestBody(int action) {
			// w runs before the checks and before the base body is built, so the field modes
			// always reflect the current list type.
			this.w();
			bool notSet = (this.G() == 0);
			if (notSet) {
				throw new QbxmlException(999, "You must set the ListType before attempting this transaction.");
			}
			// Only type 5 reaches IsVersionAtLeast; for every other type the condition
			// short-circuits to true.
			bool supported = ((this.G() != 5) 
						|| ((QbxmlSession)this).IsVersionAtLeast("2.0"));
			if (!(supported)) {
				throw new QbxmlException(752, "QBXMLVersion must be 2.0 or greater to add a PayrollItemWage.");
			}
			string request = base.BuildRequestBody(action);
			return request;
		}
		
		public override void Get(string value) {
			bool notSet = (this.G() == 0);
			if (notSet) {
				throw new QbxmlException(999, "You must set the ListType before attempting this transaction.");
			}
			bool supported = ((this.G() != 5) 
						|| ((QbxmlSession)this).IsVersionAtLeast("2.0"));
			if (!(supported)) {
				throw new QbxmlException(752, "QBXMLVersion must be 2.0 or greater for PayrollItemWage.");
			}
			base.Get(value);
		}
		
		public override void GetByName(string value) {
			bool notSet = (this.G() == 0);
			if (notSet) {
				throw new QbxmlException(999, "You must set the ListType before attempting this transaction.");
			}
			bool supported = ((this.G() != 5) 
						|| ((QbxmlSession)this).IsVersionAtLeast("2.0"));
			if (!(supported)) {
				throw new QbxmlException(752, "QBXMLVersion must be 2.0 or greater for PayrollItemWage.");
			}
			base.GetByName(value);
		}
		
		protected internal override void CheckUpdateSupported() {
			this.w();
			// Updates are allowed only for types 8 and 10, and the version 3.0 check that follows
			// applies to both of them.
			bool supported = ((this.G() == 8) 
						|| (this.G() == 10));
			if (!(supported)) {
				throw new QbxmlException(999, "Updates only supported for the SalesRep and Vehicle ListTypes.");
			}
			supported = ((QbxmlSession)this).IsVersionAtLeast("3.0");
			if (!(supported)) {
				throw new QbxmlException(752, "QBXMLVersion must be 3.0 or higher to modify SalesReps.");
			}
		}
		
		public override void LoadResponse(string response) {
			// base.Reset is called rather than this.Reset, so listType is not cleared here; z(0)
			// below clears it just before the type is derived.
			base.Reset();
			ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
			// Check if the response string has an outer framing element
			bool framed = (response.IndexOf("<" + this.GetXmlRootName() + ">", StringComparison.Ordinal) != -1);
			if (framed) {
				response = this.CheckResponse(response, 0);
			}
			// Find the name of the returned element; if the response
			// cannot be parsed, let the base class handle it
			string retName = "";
			// If parsing throws ComponentException, the load goes to base.LoadResponse, and this
			// method returns without setting listType or lastResponse.
			try {
				parser.SetBuildDom(true);
				parser.Parse(response);
				parser.SelectPath("/");
				retName = parser.GetElementName();
			}
			catch (ComponentException) {
				base.LoadResponse(response);
				return;
			}
			// Remove the 'Ret' portion from our response type to derive
			// the list type
			int retIndex = retName.LastIndexOf("Ret", StringComparison.Ordinal);
			// The name is cut at the last "Ret". For example, "SalesRepRet" gives index 8 and
			// "SalesRep", which the loop maps to type 8; a name without "Ret" is kept whole.
			if (retIndex != -1) {
				retName = retName.Substring(0, retIndex);
			}
			// Now turn it into our list type
			this.z(0);
			int type = 0;
			// Unlike IsObjectElement, this loop covers 0 through 12 and keeps going after a match.
			while ((type < 13)) {
				bool matches = retName.Equals(this.wd(type));
				if (matches) {
					this.z(type);
				}
				type = (type + 1);
			}
			// Now put us into our normal ordering
			this.w();
			// Record the original response
			lastResponse = response;
			// And parse it if we need to
			bool hasContent = !(response.Equals(""));
			// An empty response is recorded in lastResponse but is not parsed.
			if (hasContent) {
				this.ParseResponse(response, false);
			}
		}
		
		internal override string GetQueryEnd() {
			// For example, list type 6 gives "</ListID></SalesTaxCodeQueryRq>".
			string closing = ("</ListID></" + this.GetObjectName() 
						+ "QueryRq>");
			return closing;
		}
		
		internal override string GetQueryByNameEnd() {
			string closing = ("</FullName></" + this.GetObjectName() 
						+ "QueryRq>");
			return closing;
		}
		
		public override void Reset() {
			// After a reset the list type is 0, so z must be called again before the next request.
			this.z(0);
			base.Reset();
		}
	}
}
