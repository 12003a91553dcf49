namespace rqo240H
{
	/// <summary>
	/// The Vendor list entity (qbXML VendorAdd/VendorMod/VendorQuery, ListDel): the fields the vendor wrapper GuV reads
	/// and writes, in qbXML order (name, active flag, company and person, address, phones, e-mail, contacts, name on
	/// check, account number, notes, vendor type and terms, credit limit, tax id, 1099 flag, balance).
	/// </summary>
	internal sealed class GPK : GFM
	{
		private GZu idField;

		private GZu timeCreatedField;

		private GZu timeModifiedField;

		private GZu editSequenceField;

		private GZu nameField;

		private GZx isActiveField;

		private GZu companyNameField;

		private GZu firstNameField;

		private GZu lastNameField;

		private Gqu addressField;

		private GZu phoneField;

		private GZu altPhoneField;

		private GZu faxField;

		private GZu emailField;

		private GZu contactField;

		private GZu altContactField;

		private GZu nameOnCheckField;

		private GZu accountNumberField;

		private GZu notesField;

		private GZn vendorTypeField;

		private GZn termsField;

		private GPF creditLimitField;

		private GZu taxIdentField;

		private GZx eligibleFor1099Field;

		private GPF balanceField;

		internal override string GetObjectName()
		{
			return "Vendor";
		}

		public GPK(object owner, object parent) : base(parent)
		{
			if (owner is GuT)
			{
				events = (GuT) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			idField = new GZu(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new GZu(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new GZu(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new GZu(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new GZu(this, "", "Name", "Name", 0, 1, 2, 41);
			isActiveField = new GZx(this, true, "IsActive", "IsActive", 1, 1, 2);
			companyNameField = new GZu(this, "", "CompanyName", "CompanyName", 1, 1, 2, 41);
			firstNameField = new GZu(this, "", "FirstName", "FirstName", 1, 1, 2, 25);
			lastNameField = new GZu(this, "", "LastName", "LastName", 1, 1, 2, 25);
			addressField = new Gqu(this, "", "Address", "VendorAddress", 1, 1, 2);
			phoneField = new GZu(this, "", "Phone", "Phone", 1, 1, 2, 21);
			altPhoneField = new GZu(this, "", "AltPhone", "AltPhone", 1, 1, 2, 21);
			faxField = new GZu(this, "", "Fax", "Fax", 1, 1, 2, 21);
			emailField = new GZu(this, "", "Email", "Email", 1, 1, 2, 1023);
			contactField = new GZu(this, "", "Contact", "Contact", 1, 1, 2, 41);
			altContactField = new GZu(this, "", "AltContact", "AltContact", 1, 1, 2, 41);
			nameOnCheckField = new GZu(this, "", "NameOnCheck", "NameOnCheck", 1, 1, 2, 41);
			accountNumberField = new GZu(this, "", "AccountNumber", "AccountNumber", 1, 1, 2, 99);
			notesField = new GZu(this, "", "Notes", "Notes", 1, 1, 2, 4095);
			vendorTypeField = new GZn(this, "", "VendorType", "VendorTypeRef", 1, 1, 2);
			termsField = new GZn(this, "", "Terms", "TermsRef", 1, 1, 2);
			creditLimitField = new GPF(this, "0", "CreditLimit", "CreditLimit", 1, 1, 2);
			taxIdentField = new GZu(this, "", "VendorTaxIdent", "VendorTaxIdent", 1, 1, 2, 15);
			eligibleFor1099Field = new GZx(this, false, "IsVendorEligibleFor1099", "IsVendorEligibleFor1099", 1, 1, 2);
			balanceField = new GPF(this, "", "Balance", "Balance", 2, 2, 0);
			// Salutation, MiddleInitial, ShipAddress, Cc, SalesTaxCountry, PrefillAccount and Currency are read and written by
			// name only (VendorDefs, through QBXMLMsgsRq's config).
			base.fields = new QbField[] { idField, timeCreatedField, timeModifiedField, editSequenceField, nameField, isActiveField,
				companyNameField, new GZu(this, "", "Salutation", "Salutation", 1, 1, 2, 15), firstNameField,
				new GZu(this, "", "MiddleInitial", "MiddleName", 1, 1, 2, 5), lastNameField, addressField,
				new Gqu(this, "", "ShipAddress", "ShipAddress", 1, 1, 2), phoneField, altPhoneField, faxField, emailField,
				new GZu(this, "", "Cc", "Cc", 1, 1, 2, 1023), contactField, altContactField, nameOnCheckField, accountNumberField,
				notesField, vendorTypeField, termsField, creditLimitField, taxIdentField, eligibleFor1099Field, balanceField,
				new GZu(this, "", "SalesTaxCountry", "SalesTaxCountry", 1, 1, 2), new GZn(this, "", "PrefillAccount", "PrefillAccountRef", 1, 1, 2),
				new GZn(this, "", "Currency", "CurrencyRef", 1, 1, 2) };
			fieldCount = base.fields.Length;
		}

		public new string i() { return idField.r(); }

		public string gu() { return nameField.r(); }

		public void vs(string value) { nameField.gW(value); }

		public new bool T() { return isActiveField.F(); }

		public void D(bool value) { isActiveField.F(value); }

		public string N() { return companyNameField.r(); }

		public void vK(string value) { companyNameField.gW(value); }

		public new string e() { return firstNameField.r(); }

		public void y(string value) { firstNameField.gW(value); }

		public new string D() { return lastNameField.r(); }

		public void vQ(string value) { lastNameField.gW(value); }

		public new string V() { return addressField.h(); }

		public void vA(string value) { addressField.z(value); }

		public string p() { return phoneField.r(); }

		public new void T(string value) { phoneField.gW(value); }

		public string gT() { return altPhoneField.r(); }

		public void vC(string value) { altPhoneField.gW(value); }

		public new string u() { return faxField.r(); }

		public void C(string value) { faxField.gW(value); }

		public string gi() { return emailField.r(); }

		public void vT(string value) { emailField.gW(value); }

		public string z() { return contactField.r(); }

		public void vD(string value) { contactField.gW(value); }

		public string gr() { return altContactField.r(); }

		public void Hw(string value) { altContactField.gW(value); }

		public string gV() { return nameOnCheckField.r(); }

		public void HD(string value) { nameOnCheckField.gW(value); }

		public new string r() { return accountNumberField.r(); }

		public void s(string value) { accountNumberField.gW(value); }

		public string gD() { return notesField.r(); }

		public void HT(string value) { notesField.gW(value); }

		public string J() { return vendorTypeField.A(); }

		public void Q(string value) { vendorTypeField.M(value); }

		public string gy() { return termsField.A(); }

		public void HQ(string value) { termsField.M(value); }

		public string ge() { return creditLimitField.T(); }

		public void HK(string value) { creditLimitField.x(value); }

		public string gN() { return taxIdentField.r(); }

		public void HA(string value) { taxIdentField.gW(value); }

		public bool gp() { return eligibleFor1099Field.F(); }

		public void vy(bool value) { eligibleFor1099Field.F(value); }

		public string gJ() { return balanceField.T(); }
	}
}
