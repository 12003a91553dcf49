#region Using directives

using System;
using EvdeFen.ODBCm;
using EvdeFen.ODBCm.QB;
using GenericDriver;

#endregion

namespace EvdeFen.ODBCm.QB
{
	#region VendorDefs
	/// <summary>
	/// Builds the requests and the result columns for the Vendor object.
	/// </summary>
	internal class VendorDefs : VendorDefs334
	{
		/// <summary>
		/// Each entry declares one input column with its description; the address columns are
		/// spliced in for the billing address (empty prefix) and the shipping address ("Shipping"
		/// prefix).
		/// </summary>
		public static string VendorLeadInputParams = "" +
			"<input name=accountnumber             desc='The account number for this vendor.'/>" +
            "<input name=company                 desc='The name of the company.'/>" +
            "<input name=contact                 desc='The name of the contact.'/>" +
            "<input name=creditlimit             desc='The credit limit for this vendor. If it is equal to 0, there is no credit limit.'/>" +
            "<input name=alternatecontact        desc='The name of the alternate contact.'/>" +
            "<input name=phone                   desc='The telephone number of the vendor.'/>" +
			"<input name=fax                     desc='The Fax number of the vendor.'/>" +
            "<input name=isactive                desc='This boolean property indicates whether this vendor is currently enabled for use by QuickBooks.'/>" +
            "<input name=alternatephone          desc='The alternate telephone number of the vendor.'/>" +
            "<input name=firstname               desc='A first name.'/>" +
            "<input name=middleinitial           desc='A middle initial.'/>" +
            "<input name=lastname                desc='A last name.'/>" +
            "<input name=salutation              desc='A saulutation such as Mr, Mrs.'/>" +
            "<input name=email                   desc='The Email address of the vendor.'/>" +
            "<input name=Cc                      desc='An additional email adress for a vendor.'/>" +
            "<input name=notes                   desc='Notes on this vendor.'/>" + 
            BuildAddressInputForQB("", "Vendor") +
            BuildAddressInputForQB("Shipping", "Vendor") +
			"<input name=eligiblefor1099         desc='Boolean indicating whether this vendor is eligible for 1099.'/>" +
			"<input name=currencyname            desc='Name of the currency code used for this vendor. Requires QBXML Version 8.0 or higher.'/>" +
			"<input name=currencyid              desc='Id of the currency code used for this vendor. Requires QBXML Version 8.0 or higher.'/>" +
			"<input name=type                    desc='Type refers to a type of Vendor predefined within QuickBooks.'/>" +
			"<input name=typeid                  desc='Type refers to a type of Vendor predefined within QuickBooks.'/>" +
			"<input name=terms                   desc='A reference to terms of payment for this Customer or Vendor.'/>" +
			"<input name=taxidentity             desc='The Federal Employer Identification Number (EIN); a string that identifies a 1099 recipient to the IRS. This property must be specified for Add operations if EligibleFor1099 is set to true.'/>" +
			"<input name=salestaxcountry           desc='Identifies the country collecting applicable sales taxes. Only available in international editons of QuickBooks.'/>" +
			"<input name=nameoncheck             desc='The name to be printed on checks.'/>" +
			"";

		/// <summary>
		/// Output columns mirror the inputs, plus values only QuickBooks fills in: id, name,
		/// balance, timecreated, timemodified and editsequence.
		/// </summary>
		public static string VendorLeadOutputParams = "" +
			"<output name=accountnumber            desc='The account number for this vendor.'/>" +
			"<output name=id                       desc='The vendor ID.'/>" +
			"<output name=name                     desc='The name of the vendor.'/>" +
			"<output name=company                  desc='The company name of the vendor.'/>" +
			"<output name=contact                  desc='The name of the contact.'/>" +
			"<output name=creditlimit              desc='The credit limit for this vendor. If it is equal to 0, there is no credit limit.'/>" +
			"<output name=alternatecontact               desc='The name of the alternate contact.'/>" +
			"<output name=phone                    desc='The telephone number of the vendor.'/>" +
			"<output name=fax                      desc='The Fax number of the vendor.'/>" +
			"<output name=isactive                 desc='This property indicates whether this vendor is currently enabled for use by QuickBooks.'/>" +
			"<output name=alternatephone                 desc='The alternate telephone number of the vendor.'/>" +
			"<output name=firstname                desc='A first name.'/>" +
			"<output name=middleinitial            desc='A middle initial.'/>" +
			"<output name=lastname                 desc='A last name.'/>" +
			"<output name=salutation               desc='A saulutation such as Mr, Mrs.'/>" +
			"<output name=email                    desc='The Email address of the vendor.'/>" +
			"<output name=Cc                       desc='An additional email adress for a vendor.'/>" +
			"<output name=notes                    desc='Notes on this vendor.'/>" +
			BuildAddressOutputForQB("", "Vendor") +
			BuildAddressOutputForQB("Shipping", "Vendor") +
			"<output name=balance                  desc='Open balance for this vendor.'/>" +
			"<output name=eligiblefor1099          desc='Whether this vendor is eligible for 1099.'/>" +
			"<output name=currencyname             desc='Name of the currency code used for this vendor. Requires QBXML Version 8.0 or higher.'/>" +
			"<output name=currencyid               desc='Id of the currency code used for this vendor. Requires QBXML Version 8.0 or higher.'/>" +
			"<output name=vendortype               desc='VendorType refers to a type of Vendor predefined within QuickBooks.'/>" +
			"<output name=terms                    desc='A reference to terms of payment for this Customer or Vendor.'/>" +
			"<output name=taxidentity              desc='The Federal Employer Identification Number (EIN); a string that identifies a 1099 recipient to the IRS. This property must be specified for Add operations if EligibleFor1099 is set to true.'/>" +
			"<output name=salestaxcountry             desc='Identifies the country collecting applicable sales taxes. Only available in international editons of QuickBooks.'/>" +
			"<output name=nameoncheck              desc='The name to be printed on checks.'/>" +
			"<output name=timecreated              desc='The time the vendor was created.'/>" +
			"<output name=timemodified             desc='The time the vendor was modified.'/>" +
			"<output name=editsequence             desc='An identifier for this copy of the object, used for versioning.'/>" +
			Debug_PostOutputParams;

		#region Handling Vendor parameters

		/// <summary>
		/// Copies every supplied input column onto the handler. A null column is skipped so the
		/// element stays out of the request, but an empty string is still sent for most fields.
		/// </summary>
		protected internal void BuildVendorLead(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
		{
            try
            {
				// Id, EditSequence and PrefillAccount are read before ClearValues wipes the
				// handler, so they survive the reset.
				string id = qbxmlMsgHandler.GetValue("Id");
				string editSeq = qbxmlMsgHandler.GetValue("EditSequence");
				string prefillAccount = qbxmlMsgHandler.GetValue("PrefillAccount");
				// After the clear, only the values set below reach the request; Id and
				// EditSequence are put back right away.
				qbxmlMsgHandler.ClearValues();
				qbxmlMsgHandler.SetValue("Id=" + id);
				qbxmlMsgHandler.SetValue("EditSequence=" + editSeq);
				// Runs right after the clear so the saved prefill accounts are applied before any
				// other field.
				BuildPrefillAccountRef(w, qbxmlMsgHandler, prefillAccount);

				if (w.GetParameter("name") != null)
				{
					qbxmlMsgHandler.SetElementName(w.GetParameter("name"));
				}
				if (w.GetParameter("accountnumber") != null)
				{
					qbxmlMsgHandler.SetAccountNumber(w.GetParameter("accountnumber"));
				}
				if (w.GetParameter("company") != null)
				{
					qbxmlMsgHandler.SetCompanyName(w.GetParameter("company"));
				}
				if (w.GetParameter("contact") != null)
				{
					qbxmlMsgHandler.SetContact(w.GetParameter("contact"));
				}
				if (w.GetParameter("creditlimit") != null)
				{
					// The credit limit is formatted to two decimal places before it is stored.
					qbxmlMsgHandler.SetCreditLimit(FormatAmount(w.GetParameter("creditlimit"), 2));
				}
				if (w.GetParameter("alternatecontact") != null)
				{
					qbxmlMsgHandler.SetAltContact(w.GetParameter("alternatecontact"));
				}
				if (w.GetParameter("phone") != null)
				{
					qbxmlMsgHandler.SetPhone(w.GetParameter("phone"));
				}
				if (w.GetParameter("alternatephone") != null)
				{
					qbxmlMsgHandler.SetAltPhone(w.GetParameter("alternatephone"));
				}
				if (w.GetParameter("firstname") != null)
				{
					qbxmlMsgHandler.SetValue("FirstName=" + w.GetParameter("firstname"));
				}
				if (w.GetParameter("middleinitial") != null)
				{
					qbxmlMsgHandler.SetValue("MiddleInitial=" + w.GetParameter("middleinitial"));
				}
				if (w.GetParameter("lastname") != null)
				{
					qbxmlMsgHandler.SetValue("LastName=" + w.GetParameter("lastname"));
				}
				if (w.GetParameter("salutation") != null)
				{
					qbxmlMsgHandler.SetValue("Salutation=" + w.GetParameter("salutation"));
				}
				if (w.GetParameter("fax") != null)
				{
					qbxmlMsgHandler.SetFax(w.GetParameter("fax"));
				}
				// Boolean flags use a blank check rather than a null check, because an empty
				// string cannot be parsed as a boolean.
				if (!Utility.IsBlankOrNull(w.GetParameter("isactive")))
				{
					qbxmlMsgHandler.SetIsActive(BoolParser.Parse(w.GetParameter("isactive")));
				}
				if (w.GetParameter("email") != null)
				{
					qbxmlMsgHandler.SetEmail(w.GetParameter("email"));
				}
				if (w.GetParameter("Cc") != null)
				{
					qbxmlMsgHandler.SetValue("Cc=" + w.GetParameter("Cc"));
				}
				if (w.GetParameter("notes") != null)
				{
					qbxmlMsgHandler.SetNote(w.GetParameter("notes"));
				}
				if (!Utility.IsBlankOrNull(w.GetParameter("eligiblefor1099")))
				{
					qbxmlMsgHandler.SetEligibleFor1099(BoolParser.Parse(w.GetParameter("eligiblefor1099")));
				}
				if (w.GetParameter("type") != null)
				{
					qbxmlMsgHandler.SetVendorType(w.GetParameter("type"));
				}
				if (w.GetParameter("typeid") != null)
				{
					qbxmlMsgHandler.SetVendorTypeId(w.GetParameter("typeid"));
				}
				if (w.GetParameter("taxidentity") != null)
				{
					qbxmlMsgHandler.SetVendorTaxIdent(w.GetParameter("taxidentity"));
				}
				if (w.GetParameter("salestaxcountry") != null)
				{
					qbxmlMsgHandler.SetValue("SalesTaxCountry=" + w.GetParameter("salestaxcountry"));
				}
				if (w.GetParameter("terms") != null)
				{
					qbxmlMsgHandler.SetTerms(w.GetParameter("terms"));
				}
				if (w.GetParameter("termsid") != null)
				{
					qbxmlMsgHandler.SetTermsId(w.GetParameter("termsid"));
				}
				if (w.GetParameter("nameoncheck") != null)
				{
					qbxmlMsgHandler.SetNameOnCheck(w.GetParameter("nameoncheck"));
				}
                // Currency is only sent when non-blank, since the package needs qbXML 8.0 or
                // higher for it.
                if (!Utility.IsBlankOrNull(w.GetParameter("currencyname")))
                {
					qbxmlMsgHandler.SetValue("CurrencyName=" + w.GetParameter("currencyname"));
                }
                if (!Utility.IsBlankOrNull(w.GetParameter("currencyid")))
                {
					qbxmlMsgHandler.SetValue("CurrencyId=" + w.GetParameter("currencyid"));
                }

				// Both addresses are merged into the address value the handler already holds, so
				// columns that are not given keep their current parts.
				qbxmlMsgHandler.SetVendorAddress(BuildVendorAddress(w, "", qbxmlMsgHandler.GetVendorAddress()));
				qbxmlMsgHandler.SetValue("ShipAddress=" + BuildVendorAddress(w, "Shipping", qbxmlMsgHandler.GetValue("ShipAddress")));
            }
			catch (Exception e)
            {
				// Any failure while building is wrapped, so callers only have to catch
				// BuildRequestException.
				throw new BuildRequestException(e);
			}
		}

		/// <summary>
		/// Fills up to three prefill account slots. For each slot, a ListID column wins over a name
		/// column, and the saved value is used only when neither column is given.
		/// </summary>
		private void BuildPrefillAccountRef(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler, string prefillAccount)
        {
			//prefillaccountid1, prefillaccountid2, prefillaccountid3, prefillaccountname1, prefillaccountname2, prefillaccountname3
			try
			{
				// Splitting on the opening tag leaves the text before the first account at index
				// 0, so the saved account for slot i sits at index i. For example,
				// "<PrefillAccountRef>A</PrefillAccountRef><PrefillAccountRef>B</PrefillAccountRef>"
				// splits into ["", "A</PrefillAccountRef>", "B</PrefillAccountRef>"].
				string[] tmpList = Utility.SplitString(prefillAccount, "<PrefillAccountRef>");
				for (int i = 1; i <= 3; i++)
				{
					if (!Utility.IsBlankOrNull(w.GetParameter("prefillAccountId" + i)))
					{
						qbxmlMsgHandler.SetValue("PrefillAccount=<ListID>" + w.GetParameter("prefillAccountId" + i) + "</ListID>");
					}
					else if (!Utility.IsBlankOrNull(w.GetParameter("prefillAccountName" + i)))
					{
						qbxmlMsgHandler.SetValue("PrefillAccount=<FullName>" + w.GetParameter("prefillAccountName" + i) + "</FullName>");
					}
					else if (tmpList.Length > i && !Utility.IsBlankOrNull(tmpList[i]))
					{
						// Removes the closing tag so only the inner XML is passed on as the value.
						tmpList[i] = Utility.ReplaceText(tmpList[i], "</PrefillAccountRef>", "");
						qbxmlMsgHandler.SetValue("PrefillAccount=" + tmpList[i]);
					}
				}
			}
			catch (ValueNotFoundException)
			{ 
			}
		}

        /// <summary>
        /// Writes custom field values as data extensions for the vendor whose ListID is in the
        /// handler, and asks the reply to include ListID, EditSequence and DataExtRet.
        /// </summary>
        protected internal void BuildCustomFields( RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
        {
            int cfCols = w.GetArrayCount("customfield_name");
            bool useHandler = false;

            qbxmlMsgHandler.SetValue("IncludeRetElements=ListID,EditSequence,DataExtRet");
            string prevVal = qbxmlMsgHandler.GetId();

            // When any custom field columns exist, UpdateDataExt runs once before the values are
            // set, and again after them if at least one named field was set.
            if (cfCols > 0)
                UpdateDataExt(w, qbxmlMsgHandler, prevVal);

            for (int i = 0; i < cfCols; i++)
            {
                string varName = w.GetArrayParameter("customfield_name", i);
                // Entries with a blank name are skipped, and a null value is sent as an empty
                // string.
                if (!Utility.IsBlankOrNull(varName))
                {
                    // Set value on handler object
                    String varvalue = w.GetArrayParameter("customfield_value", i);
                    varvalue = (varvalue != null) ? varvalue : "";
                    qbxmlMsgHandler.SetDataExtValue(varName, varvalue);

                    useHandler = true;
                }
            }

            if ( useHandler )
                UpdateDataExt(w, qbxmlMsgHandler, prevVal);
        }

		protected internal void BuildVendorLeadOutput(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
        {
			BuildVendorLeadOutput(w, qbxmlMsgHandler, new FieldList<string>());
        }

		/// <summary>
		/// An empty selectFields list means every column is returned; otherwise only the listed
		/// qbXML elements are mapped.
		/// </summary>
		protected internal void BuildVendorLeadOutput(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler, FieldList<string> selectFields)
        {
			base.BuildVendorLeadOutput(w, null, qbxmlMsgHandler.GetResponse());
			int selectFieldsCount = selectFields.GetCount();
			if (selectFieldsCount == 0 || selectFields.Contains("ListID"))
				w.SetParameter("id", qbxmlMsgHandler.GetId());
			if (selectFieldsCount == 0 || selectFields.Contains("AccountNumber"))
				w.SetParameter("accountnumber", qbxmlMsgHandler.GetAccountNumber());
			if (selectFieldsCount == 0 || selectFields.Contains("CompanyName"))
				w.SetParameter("company", qbxmlMsgHandler.GetCompanyName());
            if (selectFieldsCount == 0 || selectFields.Contains("Contact"))
				w.SetParameter("contact", qbxmlMsgHandler.GetContact());
			// When fields are selected, creditlimit and balance are also left out if the reply
			// value is blank.
			if (selectFieldsCount == 0 || (selectFields.Contains("CreditLimit") && !Utility.IsBlankOrNull(qbxmlMsgHandler.GetCreditLimit())))
				w.SetParameter("creditlimit", qbxmlMsgHandler.GetCreditLimit());
            if (selectFieldsCount == 0 || selectFields.Contains("AltContact"))
				w.SetParameter("alternatecontact", qbxmlMsgHandler.GetAltContact());
            if (selectFieldsCount == 0 || selectFields.Contains("Phone"))
				w.SetParameter("phone", qbxmlMsgHandler.GetPhone());
            if (selectFieldsCount == 0 || selectFields.Contains("Fax"))
				w.SetParameter("fax", qbxmlMsgHandler.GetFax());
            if (selectFieldsCount == 0 || selectFields.Contains("IsActive"))
				w.SetParameter("isactive", Utility.ParseBool(qbxmlMsgHandler.GetIsActive()));
            if (selectFieldsCount == 0 || selectFields.Contains("AltPhone"))
				w.SetParameter("alternatephone", qbxmlMsgHandler.GetAltPhone());
            if (selectFieldsCount == 0 || selectFields.Contains("FirstName"))	//no generated functions for FirstName, MiddleName, LastName, Salutation
				w.SetParameter("firstname", qbxmlMsgHandler.GetValue("FirstName"));
            if (selectFieldsCount == 0 || selectFields.Contains("MiddleName"))
				w.SetParameter("middleinitial", qbxmlMsgHandler.GetValue("MiddleInitial"));
            if (selectFieldsCount == 0 || selectFields.Contains("LastName"))
				w.SetParameter("lastname", qbxmlMsgHandler.GetValue("LastName"));
            if (selectFieldsCount == 0 || selectFields.Contains("Salutation"))
				w.SetParameter("salutation", qbxmlMsgHandler.GetValue("Salutation"));
			if (selectFieldsCount == 0 || selectFields.Contains("Note"))
				w.SetParameter("notes", qbxmlMsgHandler.GetNote());
            if (selectFieldsCount == 0 || selectFields.Contains("Email"))
				w.SetParameter("email", qbxmlMsgHandler.GetEmail());
            if (selectFieldsCount == 0 || selectFields.Contains("Cc"))
				w.SetParameter("cc", qbxmlMsgHandler.GetValue("Cc"));
            if (selectFieldsCount == 0 || (selectFields.Contains("Balance") && !Utility.IsBlankOrNull(qbxmlMsgHandler.GetBalance())))
				w.SetParameter("balance", qbxmlMsgHandler.GetBalance() ?? "");
            if (selectFieldsCount == 0 || selectFields.Contains("NameOnCheck"))
				w.SetParameter("nameoncheck", qbxmlMsgHandler.GetNameOnCheck());
            if (selectFieldsCount == 0 || selectFields.Contains("VendorTaxIdent"))
				w.SetParameter("taxidentity", qbxmlMsgHandler.GetVendorTaxIdent());
            if (selectFieldsCount == 0 || selectFields.Contains("SalesTaxCountry"))
				w.SetParameter("salestaxcountry", qbxmlMsgHandler.GetValue("SalesTaxCountry"));
			if (selectFieldsCount == 0 || selectFields.Contains("VendorAddress"))
				BuildVendorAddressOutput(w, "", qbxmlMsgHandler.GetVendorAddress());
			if (selectFieldsCount == 0 || selectFields.Contains("ShipAddress"))
				BuildVendorAddressOutput(w, "Shipping", qbxmlMsgHandler.GetValue("ShipAddress"));
			if (selectFieldsCount == 0 || selectFields.Contains("Name"))
				w.SetParameter("name", qbxmlMsgHandler.GetElementName());
            if (selectFieldsCount == 0 || selectFields.Contains("EditSequence"))
				w.SetParameter("editsequence", qbxmlMsgHandler.GetValue("EditSequence"));
			// eligiblefor1099 is written whatever fields are selected, and defaults to False
			// whenever the getter reports false.
			if (qbxmlMsgHandler.GetEligibleFor1099())
			{
				w.SetParameter("eligiblefor1099", "True");
			}
			else
			{
				w.SetParameter("eligiblefor1099", "False");
			}
            if (selectFieldsCount == 0 || selectFields.Contains("VendorTypeRef"))
            {
				w.SetParameter("type", qbxmlMsgHandler.GetVendorType());
				w.SetParameter("typeid", qbxmlMsgHandler.GetVendorTypeId());
			}
            if (selectFieldsCount == 0 || selectFields.Contains("TermsRef"))
            {
				w.SetParameter("terms", qbxmlMsgHandler.GetTerms());
				w.SetParameter("termsid", qbxmlMsgHandler.GetTermsId());
			}
            if (selectFieldsCount == 0 || selectFields.Contains("CurrencyRef"))
            {
				w.SetParameter("currencyname", qbxmlMsgHandler.GetValue("CurrencyName"));
				w.SetParameter("currencyid", qbxmlMsgHandler.GetValue("CurrencyId"));
			}
            // Each of the three prefill slots is read by index, from 0 to 2, and output as columns
            // 1 to 3.
            if (selectFieldsCount == 0 || selectFields.Contains("PrefillAccountRef"))
            {
				//NOTE: No getter methods for PrefillAccountId and PrefillAccountName, they both get 3 values.
				w.SetParameter("prefillaccountid1", qbxmlMsgHandler.GetValue("PrefillAccountId[0]"));
				w.SetParameter("prefillaccountname1", qbxmlMsgHandler.GetValue("PrefillAccountName[0]"));
				w.SetParameter("prefillaccountid2", qbxmlMsgHandler.GetValue("PrefillAccountId[1]"));
				w.SetParameter("prefillaccountname2", qbxmlMsgHandler.GetValue("PrefillAccountName[1]"));
				w.SetParameter("prefillaccountid3", qbxmlMsgHandler.GetValue("PrefillAccountId[2]"));
				w.SetParameter("prefillaccountname3", qbxmlMsgHandler.GetValue("PrefillAccountName[2]"));
			}
			// Time columns are only written when the reply holds a non-blank value.
			if ((selectFieldsCount == 0 || selectFields.Contains("TimeCreated")) && !Utility.IsBlankOrNull(qbxmlMsgHandler.GetValue("TimeCreated")))
				w.SetParameter("timecreated", qbxmlMsgHandler.GetValue("TimeCreated"));
			if ((selectFieldsCount == 0 || selectFields.Contains("TimeModified")) && !Utility.IsBlankOrNull(qbxmlMsgHandler.GetValue("TimeModified")))
				w.SetParameter("timemodified", qbxmlMsgHandler.GetValue("TimeModified"));

			// Custom fields are added last, just before the row is sent to results.
			BuildCustomFieldsOutput(w, qbxmlMsgHandler.GetResponse());
			w.SendToResults();
        }

		/// <summary>
		/// Builds the add request on the handler, then has RequestWriter write it out.
		/// </summary>
		protected internal void BuildVendorAddRequest(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			qbxmlMsgHandler.CreateVendorAddRq();
			RequestWriter.Write(qbxmlMsgHandler, w, null);
		}

		protected internal void BuildVendorModRequest(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			qbxmlMsgHandler.CreateVendorModRq();
			RequestWriter.Write(qbxmlMsgHandler, w, null);
		}

		protected internal void BuildVendorQueryRequest(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			qbxmlMsgHandler.CreateVendorQueryRq();
			RequestWriter.Write(qbxmlMsgHandler, w, null);
		}
		#endregion
	}
	#endregion
}
