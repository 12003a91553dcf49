namespace rqo240H
{
	/// <summary>
	/// The Vendor list entity (qbXML VendorAdd/VendorMod/VendorQuery, ListDel): the fields the vendor wrapper VendorWrapperBase reads
	/// and writes, in qbXML order (name, active flag, company and person, address, phones, e-mail, contacts, name on
	/// check, account number, notes, vendor type and terms, credit limit, tax id, 1099 flag, balance).
	/// </summary>
	internal sealed class Vendor : QbListEntity
	{
		private StringField idField;

		private StringField timeCreatedField;

		private StringField timeModifiedField;

		private StringField editSequenceField;

		private StringField nameField;

		private BoolField isActiveField;

		private StringField companyNameField;

		private StringField firstNameField;

		private StringField lastNameField;

		private AddressField addressField;

		private StringField phoneField;

		private StringField altPhoneField;

		private StringField faxField;

		private StringField emailField;

		private StringField contactField;

		private StringField altContactField;

		private StringField nameOnCheckField;

		private StringField accountNumberField;

		private StringField notesField;

		private ReferenceField vendorTypeField;

		private ReferenceField termsField;

		private AmountField creditLimitField;

		private StringField taxIdentField;

		private BoolField eligibleFor1099Field;

		private AmountField balanceField;

		internal override string GetObjectName()
		{
			return "Vendor";
		}

		public Vendor(object owner, object parent) : base(parent)
		{
			if (owner is VendorEvents)
			{
				events = (VendorEvents) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			idField = new StringField(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new StringField(this, "", "Name", "Name", 0, 1, 2, 41);
			isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			companyNameField = new StringField(this, "", "CompanyName", "CompanyName", 1, 1, 2, 41);
			firstNameField = new StringField(this, "", "FirstName", "FirstName", 1, 1, 2, 25);
			lastNameField = new StringField(this, "", "LastName", "LastName", 1, 1, 2, 25);
			addressField = new AddressField(this, "", "Address", "VendorAddress", 1, 1, 2);
			phoneField = new StringField(this, "", "Phone", "Phone", 1, 1, 2, 21);
			altPhoneField = new StringField(this, "", "AltPhone", "AltPhone", 1, 1, 2, 21);
			faxField = new StringField(this, "", "Fax", "Fax", 1, 1, 2, 21);
			emailField = new StringField(this, "", "Email", "Email", 1, 1, 2, 1023);
			contactField = new StringField(this, "", "Contact", "Contact", 1, 1, 2, 41);
			altContactField = new StringField(this, "", "AltContact", "AltContact", 1, 1, 2, 41);
			nameOnCheckField = new StringField(this, "", "NameOnCheck", "NameOnCheck", 1, 1, 2, 41);
			accountNumberField = new StringField(this, "", "AccountNumber", "AccountNumber", 1, 1, 2, 99);
			notesField = new StringField(this, "", "Notes", "Notes", 1, 1, 2, 4095);
			vendorTypeField = new ReferenceField(this, "", "VendorType", "VendorTypeRef", 1, 1, 2);
			termsField = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
			creditLimitField = new AmountField(this, "0", "CreditLimit", "CreditLimit", 1, 1, 2);
			taxIdentField = new StringField(this, "", "VendorTaxIdent", "VendorTaxIdent", 1, 1, 2, 15);
			eligibleFor1099Field = new BoolField(this, false, "IsVendorEligibleFor1099", "IsVendorEligibleFor1099", 1, 1, 2);
			balanceField = new AmountField(this, "", "Balance", "Balance", 2, 2, 0);
			// Salutation, MiddleInitial, ShipAddress, Cc, SalesTaxCountry, PrefillAccount and Currency are read and written by
			// name only (VendorDefs, through QBXMLMsgsRq's config).
			base.fields = new QbField[] { idField, timeCreatedField, timeModifiedField, editSequenceField, nameField, isActiveField,
				companyNameField, new StringField(this, "", "Salutation", "Salutation", 1, 1, 2, 15), firstNameField,
				new StringField(this, "", "MiddleInitial", "MiddleName", 1, 1, 2, 5), lastNameField, addressField,
				new AddressField(this, "", "ShipAddress", "ShipAddress", 1, 1, 2), phoneField, altPhoneField, faxField, emailField,
				new StringField(this, "", "Cc", "Cc", 1, 1, 2, 1023), contactField, altContactField, nameOnCheckField, accountNumberField,
				notesField, vendorTypeField, termsField, creditLimitField, taxIdentField, eligibleFor1099Field, balanceField,
				new StringField(this, "", "SalesTaxCountry", "SalesTaxCountry", 1, 1, 2), new ReferenceField(this, "", "PrefillAccount", "PrefillAccountRef", 1, 1, 2),
				new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2) };
			fieldCount = base.fields.Length;
		}

		public new string i() { return idField.GetValue(); }

		public string GetName() { return nameField.GetValue(); }

		public void SetName(string value) { nameField.ChangeValue(value); }

		public new bool T() { return isActiveField.GetValue(); }

		public void SetActive(bool value) { isActiveField.ChangeValue(value); }

		public string GetCompanyName() { return companyNameField.GetValue(); }

		public void SetCompanyName(string value) { companyNameField.ChangeValue(value); }

		public new string e() { return firstNameField.GetValue(); }

		public void SetFirstName(string value) { firstNameField.ChangeValue(value); }

		public new string D() { return lastNameField.GetValue(); }

		public void SetLastName(string value) { lastNameField.ChangeValue(value); }

		public new string V() { return addressField.h(); }

		public void vA(string value) { addressField.z(value); }

		public string GetPhone() { return phoneField.GetValue(); }

		public new void T(string value) { phoneField.ChangeValue(value); }

		public string GetAltPhone() { return altPhoneField.GetValue(); }

		public void SetAltPhone(string value) { altPhoneField.ChangeValue(value); }

		public new string u() { return faxField.GetValue(); }

		public void SetFax(string value) { faxField.ChangeValue(value); }

		public string GetEmail() { return emailField.GetValue(); }

		public void SetEmail(string value) { emailField.ChangeValue(value); }

		public string GetContact() { return contactField.GetValue(); }

		public void SetContact(string value) { contactField.ChangeValue(value); }

		public string GetAltContact() { return altContactField.GetValue(); }

		public void SetAltContact(string value) { altContactField.ChangeValue(value); }

		public string GetNameOnCheck() { return nameOnCheckField.GetValue(); }

		public void SetNameOnCheck(string value) { nameOnCheckField.ChangeValue(value); }

		public new string r() { return accountNumberField.GetValue(); }

		public void SetAccountNumber(string value) { accountNumberField.ChangeValue(value); }

		public string GetNotes() { return notesField.GetValue(); }

		public void SetNotes(string value) { notesField.ChangeValue(value); }

		public string J() { return vendorTypeField.GetFullName(); }

		public void Q(string value) { vendorTypeField.SetFullName(value); }

		public string gy() { return termsField.GetFullName(); }

		public void HQ(string value) { termsField.SetFullName(value); }

		public string GetCreditLimit() { return creditLimitField.GetValue(); }

		public void SetCreditLimit(string value) { creditLimitField.ChangeValue(value); }

		public string GetTaxIdent() { return taxIdentField.GetValue(); }

		public void SetTaxIdent(string value) { taxIdentField.ChangeValue(value); }

		public bool GetEligibleFor1099() { return eligibleFor1099Field.GetValue(); }

		public void SetEligibleFor1099(bool value) { eligibleFor1099Field.ChangeValue(value); }

		public string GetBalance() { return balanceField.GetValue(); }
	}
}
