using System;
using rqo240H;

namespace EvdeFen.ODBCm.QB
{
	/// <summary>
	/// The readable Vendor wrapper (entity Vendor, as VendorWrapperBase's) bound to an operation context, in the form of the other wrappers (CustomerWrapper):
	/// the named accessors VendorDefs uses go through the entity's config by field name (Sk); ComponentException becomes ComponentWrapperException.
	/// CreateVendorAddRq/ModRq/QueryRq send; SetDataExtValue keeps custom field values until VendorDefs334.UpdateDataExt.
	/// </summary>
	internal class QBXMLMsgsRq : VendorEvents, ComponentWrapper, IDisposable
	{
		private Vendor client = null;

		internal SimpleList<string[]> dataExt = new SimpleList<string[]>();

		public QBXMLMsgsRq()
		{
			client = new Vendor(this, this);
		}

		public QBXMLMsgsRq(OperationContext settings) : this()
		{
			OperationBase.ApplyConnectionSettings(settings, this);
		}

		public void Dispose()
		{
			if (client != null)
			{
				client.Dispose();
				client = null;
			}
		}

		private void Set(string name, string value) { Sk(name + "=" + value); }

		public void ClearValues() { client.Reset(); }
		public string GetId() { return Sk("Id"); }
		public string GetElementName() { return Sk("Name"); }
		public void SetElementName(string value) { Set("Name", value); }
		public string GetAccountNumber() { return Sk("AccountNumber"); }
		public void SetAccountNumber(string value) { Set("AccountNumber", value); }
		public string GetCompanyName() { return Sk("CompanyName"); }
		public void SetCompanyName(string value) { Set("CompanyName", value); }
		public string GetContact() { return Sk("Contact"); }
		public void SetContact(string value) { Set("Contact", value); }
		public string GetCreditLimit() { return Sk("CreditLimit"); }
		public void SetCreditLimit(string value) { Set("CreditLimit", value); }
		public string GetAltContact() { return Sk("AltContact"); }
		public void SetAltContact(string value) { Set("AltContact", value); }
		public string GetPhone() { return Sk("Phone"); }
		public void SetPhone(string value) { Set("Phone", value); }
		public string GetAltPhone() { return Sk("AltPhone"); }
		public void SetAltPhone(string value) { Set("AltPhone", value); }
		public string GetFax() { return Sk("Fax"); }
		public void SetFax(string value) { Set("Fax", value); }
		public string GetEmail() { return Sk("Email"); }
		public void SetEmail(string value) { Set("Email", value); }
		public string GetNote() { return Sk("Notes"); }
		public void SetNote(string value) { Set("Notes", value); }
		public string GetNameOnCheck() { return Sk("NameOnCheck"); }
		public void SetNameOnCheck(string value) { Set("NameOnCheck", value); }
		public string GetVendorTaxIdent() { return Sk("VendorTaxIdent"); }
		public void SetVendorTaxIdent(string value) { Set("VendorTaxIdent", value); }
		public string GetVendorType() { return Sk("VendorTypeName"); }
		public void SetVendorType(string value) { Set("VendorTypeName", value); }
		public string GetVendorTypeId() { return Sk("VendorTypeId"); }
		public void SetVendorTypeId(string value) { Set("VendorTypeId", value); }
		public string GetTerms() { return Sk("TermsName"); }
		public void SetTerms(string value) { Set("TermsName", value); }
		public string GetTermsId() { return Sk("TermsId"); }
		public void SetTermsId(string value) { Set("TermsId", value); }
		public string GetVendorAddress() { return Sk("Address"); }
		public void SetVendorAddress(string value) { Set("Address", value); }
		public string GetBalance() { return Sk("Balance"); }
		public bool GetIsActive() { return client.T(); }
		public void SetIsActive(bool value) { client.SetActive(value); }
		public bool GetEligibleFor1099() { return client.GetEligibleFor1099(); }
		public void SetEligibleFor1099(bool value) { client.SetEligibleFor1099(value); }
		public void SetDataExtValue(string name, string value) { dataExt.Add(new string[] { name, value }); }

		/// <summary>Writes one custom field of the vendor whose Id is set (QbxmlComponent.SetCustomField).</summary>
		internal void WriteDataExt(string name, string value)
		{
			try
			{
				client.SetCustomField(name, value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void CreateVendorAddRq()
		{
			try
			{
				client.Add();
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void CreateVendorModRq()
		{
			try
			{
				client.Update();
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void CreateVendorQueryRq()
		{
			try
			{
				client.Get(GetId());
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public String Sk(String value)
		{
			try
			{
				return client.Config(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public String Hq() { return client.GetLastRequest(); }
		public String HX() { return client.GetLastResponse(); }

		public void SB(String value)
		{
			try
			{
				client.LoadResponse(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void Sd(Int32 value)
		{
			try
			{
				client.SetRequestMode(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void SP(String value)
		{
			try
			{
				client.SetQbxmlVersion(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		public void Sv(String value)
		{
			try
			{
				client.SetConnectionString(value);
			}
			catch (ComponentException ex)
			{
				throw new ComponentWrapperException(ex);
			}
		}

		// No listener: the component's events end here.
		public virtual void OnLog(Int32 level, String message) { }
		public virtual void OnWarning(Int32 code, String message) { }
		public virtual void OnRequestText(String text) { }
		public virtual void OnStatus(String text) { }
		public virtual void OnServerCertificate(Byte[] certificate, String subject, String issuer, String status, bool[] accept) { }
	}
}
