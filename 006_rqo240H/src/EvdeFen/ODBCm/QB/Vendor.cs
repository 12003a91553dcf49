using rqo240H;

namespace EvdeFen.ODBCm.QB
{
	/// <summary>
	/// The Vendor list entity (qbXML VendorAdd/VendorMod/VendorQuery, ListDel) that QBXMLMsgsRq wraps: the fields
	/// VendorDefs reads and writes by name (through the entity's config), in qbXML order.
	/// </summary>
	internal sealed class Vendor : GFM
	{
		internal GZx isActiveField;

		internal GZx eligibleFor1099Field;

		internal override string Zo()
		{
			return "Vendor";
		}

		public Vendor(object owner, object parent) : base(parent)
		{
			if (owner is lMD)
			{
				exq = (lMD) owner;
			}
			ZP();
		}

		protected internal override void ZP()
		{
			isActiveField = new GZx(this, true, "IsActive", "IsActive", 1, 1, 2);
			eligibleFor1099Field = new GZx(this, false, "EligibleFor1099", "IsVendorEligibleFor1099", 1, 1, 2);
			base.o = new GFZ[] {
				new GZu(this, "", "Id", "ListID", 2, 0, 2),
				new GZu(this, "", "TimeCreated", "TimeCreated", 2, 2, 0),
				new GZu(this, "", "TimeModified", "TimeModified", 2, 2, 0),
				new GZu(this, "", "EditSequence", "EditSequence", 2, 0, 2),
				new GZu(this, "", "Name", "Name", 0, 1, 2, 41),
				isActiveField,
				new GZu(this, "", "CompanyName", "CompanyName", 1, 1, 2, 41),
				new GZu(this, "", "Salutation", "Salutation", 1, 1, 2, 15),
				new GZu(this, "", "FirstName", "FirstName", 1, 1, 2, 25),
				new GZu(this, "", "MiddleInitial", "MiddleName", 1, 1, 2, 5),
				new GZu(this, "", "LastName", "LastName", 1, 1, 2, 25),
				new Gqu(this, "", "VendorAddress", "VendorAddress", 1, 1, 2),
				new Gqu(this, "", "ShipAddress", "ShipAddress", 1, 1, 2),
				new GZu(this, "", "Phone", "Phone", 1, 1, 2, 21),
				new GZu(this, "", "AltPhone", "AltPhone", 1, 1, 2, 21),
				new GZu(this, "", "Fax", "Fax", 1, 1, 2, 21),
				new GZu(this, "", "Email", "Email", 1, 1, 2, 1023),
				new GZu(this, "", "Cc", "Cc", 1, 1, 2, 1023),
				new GZu(this, "", "Contact", "Contact", 1, 1, 2, 41),
				new GZu(this, "", "AltContact", "AltContact", 1, 1, 2, 41),
				new GZu(this, "", "NameOnCheck", "NameOnCheck", 1, 1, 2, 41),
				new GZu(this, "", "Note", "Notes", 1, 1, 2, 4095),
				new GZu(this, "", "AccountNumber", "AccountNumber", 1, 1, 2, 99),
				new GZn(this, "", "VendorType", "VendorTypeRef", 1, 1, 2),
				new GZn(this, "", "Terms", "TermsRef", 1, 1, 2),
				new GPF(this, "", "CreditLimit", "CreditLimit", 1, 1, 2),
				new GZu(this, "", "VendorTaxIdent", "VendorTaxIdent", 1, 1, 2, 15),
				eligibleFor1099Field,
				new GPF(this, "", "Balance", "Balance", 2, 2, 0),
				new GZn(this, "", "Currency", "CurrencyRef", 1, 1, 2),
				new GZu(this, "", "SalesTaxCountry", "SalesTaxCountry", 1, 1, 2),
				new GZn(this, "", "PrefillAccount", "PrefillAccountRef", 1, 1, 2) };
			eyx = base.o.Length;
		}
	}
}
