/*
 * Fills a handler with vendor fields taken from the operation's inputs, and writes vendor fields
 * from a handler back out as one row of result columns. BuildVendorLead clears the handler and
 * then sets each supplied field, so it has to run before a request is created. The Build...Request
 * methods then create an add, modify or query request and pass the handler to
 * ExchangeSteps.AfterExchange. In VendorAdd70, BuildCustomFields and BuildVendorLeadOutput run
 * after that exchange and read the same handler. The two static strings list the input and output
 * columns with their descriptions.
 */
#region Using directives

using System;
using EvdeFen.ODBCm;
using EvdeFen.ODBCm.QB;
using rqo240H;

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
		/// Input columns, as &lt;input name=... desc=...&gt; entries joined into one string;
		/// AddressInputs adds the address fields under the "address" and "Shipping" prefixes, the
		/// same prefixes BuildVendorLead passes to BuildAddress.
		/// </summary>
		public static string VendorLeadInputParams = "" +
			"<input name=accountnumber             desc='The account number for this vendor.'/>" +
            "<input name=companyname             desc='The name of the company.'/>" +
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
            AddressInputs("address", "Vendor") +
            AddressInputs("Shipping", "Vendor") +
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
		/// Output columns in the same layout; beyond the inputs they add id, name, balance,
		/// timecreated, timemodified and editsequence, use the same address prefixes that
		/// WriteAddress gets in BuildVendorLeadOutput, and end with Debug_PostOutputParams.
		/// </summary>
		public static string VendorLeadOutputParams = "" +
			"<output name=accountnumber            desc='The account number for this vendor.'/>" +
			"<output name=id                       desc='The vendor ID.'/>" +
			"<output name=name                     desc='The name of the vendor.'/>" +
			"<output name=companyname              desc='The company name of the vendor.'/>" +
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
			AddressOutputs("address", "Vendor") +
			AddressOutputs("Shipping", "Vendor") +
			"<output name=balance                  desc='Open balance for this vendor.'/>" +
			"<output name=eligiblefor1099          desc='Whether this vendor is eligible for 1099.'/>" +
			"<output name=currencyname             desc='Name of the currency code used for this vendor. Requires QBXML Version 8.0 or higher.'/>" +
			"<output name=currencyid               desc='Id of the currency code used for this vendor. Requires QBXML Version 8.0 or higher.'/>" +
			"<output name=type                     desc='VendorType refers to a type of Vendor predefined within QuickBooks.'/>" +
			"<output name=typeid                   desc='VendorType refers to a type of Vendor predefined within QuickBooks.'/>" +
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
		/// Copies the vendor inputs onto the handler. Most fields are set whenever their input is
		/// not null, so an empty string is still passed on. Only isactive, eligiblefor1099,
		/// currencyname and currencyid are also skipped when empty, and the first two of these are
		/// parsed with InputParser.ToBoolean.
		/// </summary>
		protected internal void BuildVendorLead(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
		{
            try
            {
				string id = qbxmlMsgHandler.Sk("Id");
				string editSeq = qbxmlMsgHandler.Sk("EditSequence");
				string prefillAccount = qbxmlMsgHandler.Sk("PrefillAccount");
				// Id, EditSequence and PrefillAccount are read through Sk before ClearValues, and
				// Id and EditSequence are passed back to Sk as name=value strings after it. The
				// old prefill text goes to BuildPrefillAccountRef as the fallback for slots given
				// no new input. These reads must stay ahead of ClearValues.
				qbxmlMsgHandler.ClearValues();
				qbxmlMsgHandler.Sk("Id=" + id);
				qbxmlMsgHandler.Sk("EditSequence=" + editSeq);
				BuildPrefillAccountRef(w, qbxmlMsgHandler, prefillAccount);

				if (w.GetInput("name") != null)
				{
					// The name goes to SetElementName and comes back in the name column through
					// GetElementName.
					qbxmlMsgHandler.SetElementName(w.GetInput("name"));
				}
				if (w.GetInput("accountnumber") != null)
				{
					qbxmlMsgHandler.SetAccountNumber(w.GetInput("accountnumber"));
				}
				if (w.GetInput("companyname") != null)
				{
					qbxmlMsgHandler.SetCompanyName(w.GetInput("companyname"));
				}
				if (w.GetInput("contact") != null)
				{
					qbxmlMsgHandler.SetContact(w.GetInput("contact"));
				}
				if (w.GetInput("creditlimit") != null)
				{
					qbxmlMsgHandler.SetCreditLimit(TrimDecimals(w.GetInput("creditlimit"), 2));
				}
				if (w.GetInput("alternatecontact") != null)
				{
					qbxmlMsgHandler.SetAltContact(w.GetInput("alternatecontact"));
				}
				if (w.GetInput("phone") != null)
				{
					qbxmlMsgHandler.SetPhone(w.GetInput("phone"));
				}
				if (w.GetInput("alternatephone") != null)
				{
					qbxmlMsgHandler.SetAltPhone(w.GetInput("alternatephone"));
				}
				if (w.GetInput("firstname") != null)
				{
					// FirstName, MiddleInitial, LastName, Salutation, Cc, SalesTaxCountry,
					// CurrencyName and CurrencyId have no Set method here and go to Sk as
					// "Name=value" strings; BuildVendorLeadOutput reads them back through Sk by
					// the same names.
					qbxmlMsgHandler.Sk("FirstName=" + w.GetInput("firstname"));
				}
				if (w.GetInput("middleinitial") != null)
				{
					qbxmlMsgHandler.Sk("MiddleInitial=" + w.GetInput("middleinitial"));
				}
				if (w.GetInput("lastname") != null)
				{
					qbxmlMsgHandler.Sk("LastName=" + w.GetInput("lastname"));
				}
				if (w.GetInput("salutation") != null)
				{
					qbxmlMsgHandler.Sk("Salutation=" + w.GetInput("salutation"));
				}
				if (w.GetInput("fax") != null)
				{
					qbxmlMsgHandler.SetFax(w.GetInput("fax"));
				}
				// Empty, not just null, is skipped here, so an empty isactive leaves the flag
				// unset instead of reaching InputParser.ToBoolean.
				if (!TextHelper.IsEmpty(w.GetInput("isactive")))
				{
					qbxmlMsgHandler.SetIsActive(InputParser.ToBoolean(w.GetInput("isactive")));
				}
				if (w.GetInput("email") != null)
				{
					qbxmlMsgHandler.SetEmail(w.GetInput("email"));
				}
				if (w.GetInput("Cc") != null)
				{
					qbxmlMsgHandler.Sk("Cc=" + w.GetInput("Cc"));
				}
				if (w.GetInput("notes") != null)
				{
					qbxmlMsgHandler.SetNote(w.GetInput("notes"));
				}
				if (!TextHelper.IsEmpty(w.GetInput("eligiblefor1099")))
				{
					qbxmlMsgHandler.SetEligibleFor1099(InputParser.ToBoolean(w.GetInput("eligiblefor1099")));
				}
				if (w.GetInput("type") != null)
				{
					qbxmlMsgHandler.SetVendorType(w.GetInput("type"));
				}
				if (w.GetInput("typeid") != null)
				{
					qbxmlMsgHandler.SetVendorTypeId(w.GetInput("typeid"));
				}
				if (w.GetInput("taxidentity") != null)
				{
					qbxmlMsgHandler.SetVendorTaxIdent(w.GetInput("taxidentity"));
				}
				if (w.GetInput("salestaxcountry") != null)
				{
					qbxmlMsgHandler.Sk("SalesTaxCountry=" + w.GetInput("salestaxcountry"));
				}
				if (w.GetInput("terms") != null)
				{
					qbxmlMsgHandler.SetTerms(w.GetInput("terms"));
				}
				if (w.GetInput("termsid") != null)
				{
					qbxmlMsgHandler.SetTermsId(w.GetInput("termsid"));
				}
				if (w.GetInput("nameoncheck") != null)
				{
					qbxmlMsgHandler.SetNameOnCheck(w.GetInput("nameoncheck"));
				}
                if (!TextHelper.IsEmpty(w.GetInput("currencyname")))
                {
					qbxmlMsgHandler.Sk("CurrencyName=" + w.GetInput("currencyname"));
                }
                if (!TextHelper.IsEmpty(w.GetInput("currencyid")))
                {
					qbxmlMsgHandler.Sk("CurrencyId=" + w.GetInput("currencyid"));
                }

				// The vendor address uses the typed getter and setter, the ship address goes
				// through Sk by name; in both cases BuildAddress gets the input prefix together
				// with the handler's current value.
				qbxmlMsgHandler.SetVendorAddress(BuildAddress(w, "address", qbxmlMsgHandler.GetVendorAddress()));
				qbxmlMsgHandler.Sk("ShipAddress=" + BuildAddress(w, "Shipping", qbxmlMsgHandler.Sk("ShipAddress")));
            }
			catch (Exception e)
            {
				// Any failure while building is wrapped, so callers only have to catch
				// iG.
				throw new OperationFailedException(e);
			}
		}

		/// <summary>
		/// For prefill slots 1 to 3, an input prefillAccountId{i} wins, then prefillAccountName{i},
		/// then piece i of the earlier &lt;PrefillAccountRef&gt; text; a slot with none of these
		/// adds nothing. Each chosen value is passed to Sk as PrefillAccount=..., at most once per
		/// slot. A ValueNotFoundException anywhere ends the loop quietly, and slots already passed
		/// stay passed. Example: with prefillAccountId1=A and prefillAccountName2=B, slot 1 gets
		/// &lt;ListID&gt;A&lt;/ListID&gt;, slot 2 gets &lt;FullName&gt;B&lt;/FullName&gt;, and slot
		/// 3 uses piece 3 of the old text if there is one.
		/// </summary>
		private void BuildPrefillAccountRef(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler, string prefillAccount)
        {
			//prefillaccountid1, prefillaccountid2, prefillaccountid3, prefillaccountname1, prefillaccountname2, prefillaccountname3
			try
			{
				// Piece i pairs with slot i, and piece 0 is never read since the loop starts at 1.
				// The Length check lets old text with fewer refs fall through to nothing, and a
				// reused piece has its closing tag stripped before it is passed on.
				string[] tmpList = TextHelper.Split(prefillAccount, "<PrefillAccountRef>");
				for (int i = 1; i <= 3; i++)
				{
					if (!TextHelper.IsEmpty(w.GetInput("prefillAccountId" + i)))
					{
						qbxmlMsgHandler.Sk("PrefillAccount=<ListID>" + w.GetInput("prefillAccountId" + i) + "</ListID>");
					}
					else if (!TextHelper.IsEmpty(w.GetInput("prefillAccountName" + i)))
					{
						qbxmlMsgHandler.Sk("PrefillAccount=<FullName>" + w.GetInput("prefillAccountName" + i) + "</FullName>");
					}
					else if (tmpList.Length > i && !TextHelper.IsEmpty(tmpList[i]))
					{
						tmpList[i] = TextHelper.ReplaceAll(tmpList[i], "</PrefillAccountRef>", "");
						qbxmlMsgHandler.Sk("PrefillAccount=" + tmpList[i]);
					}
				}
			}
			catch (ValueNotFoundException)
			{ 
			}
		}

        /// <summary>
        /// Applies customfield_name/customfield_value input pairs, matched by position, to the
        /// handler's vendor. IncludeRetElements is passed first, and the id is captured once in
        /// prevVal before any update. UpdateDataExt runs once before the loop whenever any names
        /// were given, and again after it if at least one name was non-empty. Example: names
        /// [Region, ""] with values [West, null] give one SetDataExtValue("Region","West") and two
        /// UpdateDataExt calls; with no names, neither call happens.
        /// </summary>
        protected internal void BuildCustomFields( OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
        {
            int cfCols = w.InputCount("customfield_name");
            bool useHandler = false;

            qbxmlMsgHandler.Sk("IncludeRetElements=ListID,EditSequence,DataExtRet");
            string prevVal = qbxmlMsgHandler.GetId();

            if (cfCols > 0)
                UpdateDataExt(w, qbxmlMsgHandler, prevVal);

            for (int i = 0; i < cfCols; i++)
            {
                string varName = w.GetInputAt("customfield_name", i);
                // A pair with an empty name is skipped together with its value, and a null value
                // for a named field is sent as "".
                if (!TextHelper.IsEmpty(varName))
                {
                    // Set value on handler object
                    String varvalue = w.GetInputAt("customfield_value", i);
                    varvalue = (varvalue != null) ? varvalue : "";
                    qbxmlMsgHandler.SetDataExtValue(varName, varvalue);

                    useHandler = true;
                }
            }

            if ( useHandler )
                UpdateDataExt(w, qbxmlMsgHandler, prevVal);
        }

		/// <summary>
		/// Passes an empty select list, which the overload below treats as "write every column".
		/// </summary>
		protected internal void BuildVendorLeadOutput(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
        {
			BuildVendorLeadOutput(w, qbxmlMsgHandler, new SimpleList<string>());
        }

		/// <summary>
		/// Writes one result row from the handler, with the base class output written first from
		/// HX()'s result. An empty selectFields means every column. Otherwise a column is written
		/// only if the list holds its element name, such as ListID for id or MiddleName for
		/// middleinitial.
		/// </summary>
		protected internal void BuildVendorLeadOutput(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler, SimpleList<string> selectFields)
        {
			base.BuildVendorLeadOutput(w, null, qbxmlMsgHandler.HX());
			int selectFieldsCount = selectFields.Size();
			if (selectFieldsCount == 0 || selectFields.Contains("ListID"))
				w.SetValue("id", qbxmlMsgHandler.GetId());
			if (selectFieldsCount == 0 || selectFields.Contains("AccountNumber"))
				w.SetValue("accountnumber", qbxmlMsgHandler.GetAccountNumber());
			if (selectFieldsCount == 0 || selectFields.Contains("CompanyName"))
				w.SetValue("companyname", qbxmlMsgHandler.GetCompanyName());
            if (selectFieldsCount == 0 || selectFields.Contains("Contact"))
				w.SetValue("contact", qbxmlMsgHandler.GetContact());
			// With a list given, creditlimit and balance must be both listed and non-empty. With
			// an empty list they are written even when empty, and a null balance becomes "".
			if (selectFieldsCount == 0 || (selectFields.Contains("CreditLimit") && !TextHelper.IsEmpty(qbxmlMsgHandler.GetCreditLimit())))
				w.SetValue("creditlimit", qbxmlMsgHandler.GetCreditLimit());
            if (selectFieldsCount == 0 || selectFields.Contains("AltContact"))
				w.SetValue("alternatecontact", qbxmlMsgHandler.GetAltContact());
            if (selectFieldsCount == 0 || selectFields.Contains("Phone"))
				w.SetValue("phone", qbxmlMsgHandler.GetPhone());
            if (selectFieldsCount == 0 || selectFields.Contains("Fax"))
				w.SetValue("fax", qbxmlMsgHandler.GetFax());
            if (selectFieldsCount == 0 || selectFields.Contains("IsActive"))
				w.SetValue("isactive", TextHelper.ToText(qbxmlMsgHandler.GetIsActive()));
            if (selectFieldsCount == 0 || selectFields.Contains("AltPhone"))
				w.SetValue("alternatephone", qbxmlMsgHandler.GetAltPhone());
            if (selectFieldsCount == 0 || selectFields.Contains("FirstName"))	//no generated functions for FirstName, MiddleName, LastName, Salutation
				w.SetValue("firstname", qbxmlMsgHandler.Sk("FirstName"));
            if (selectFieldsCount == 0 || selectFields.Contains("MiddleName"))
				w.SetValue("middleinitial", qbxmlMsgHandler.Sk("MiddleInitial"));
            if (selectFieldsCount == 0 || selectFields.Contains("LastName"))
				w.SetValue("lastname", qbxmlMsgHandler.Sk("LastName"));
            if (selectFieldsCount == 0 || selectFields.Contains("Salutation"))
				w.SetValue("salutation", qbxmlMsgHandler.Sk("Salutation"));
			if (selectFieldsCount == 0 || selectFields.Contains("Note"))
				w.SetValue("notes", qbxmlMsgHandler.GetNote());
            if (selectFieldsCount == 0 || selectFields.Contains("Email"))
				w.SetValue("email", qbxmlMsgHandler.GetEmail());
            if (selectFieldsCount == 0 || selectFields.Contains("Cc"))
				w.SetValue("cc", qbxmlMsgHandler.Sk("Cc"));
            if (selectFieldsCount == 0 || (selectFields.Contains("Balance") && !TextHelper.IsEmpty(qbxmlMsgHandler.GetBalance())))
				w.SetValue("balance", qbxmlMsgHandler.GetBalance() ?? "");
            if (selectFieldsCount == 0 || selectFields.Contains("NameOnCheck"))
				w.SetValue("nameoncheck", qbxmlMsgHandler.GetNameOnCheck());
            if (selectFieldsCount == 0 || selectFields.Contains("VendorTaxIdent"))
				w.SetValue("taxidentity", qbxmlMsgHandler.GetVendorTaxIdent());
            if (selectFieldsCount == 0 || selectFields.Contains("SalesTaxCountry"))
				w.SetValue("salestaxcountry", qbxmlMsgHandler.Sk("SalesTaxCountry"));
			if (selectFieldsCount == 0 || selectFields.Contains("VendorAddress"))
				WriteAddress(w, "address", qbxmlMsgHandler.GetVendorAddress());
			if (selectFieldsCount == 0 || selectFields.Contains("ShipAddress"))
				WriteAddress(w, "Shipping", qbxmlMsgHandler.Sk("ShipAddress"));
			if (selectFieldsCount == 0 || selectFields.Contains("Name"))
				w.SetValue("name", qbxmlMsgHandler.GetElementName());
            if (selectFieldsCount == 0 || selectFields.Contains("EditSequence"))
				w.SetValue("editsequence", qbxmlMsgHandler.Sk("EditSequence"));
			// eligiblefor1099 ignores selectFields and is written on every row as the text True or
			// False.
			if (qbxmlMsgHandler.GetEligibleFor1099())
			{
				w.SetValue("eligiblefor1099", "True");
			}
			else
			{
				w.SetValue("eligiblefor1099", "False");
			}
            // Type, terms and currency each write a name column and an id column from one select
            // name.
            if (selectFieldsCount == 0 || selectFields.Contains("VendorTypeRef"))
            {
				w.SetValue("type", qbxmlMsgHandler.GetVendorType());
				w.SetValue("typeid", qbxmlMsgHandler.GetVendorTypeId());
			}
            if (selectFieldsCount == 0 || selectFields.Contains("TermsRef"))
            {
				w.SetValue("terms", qbxmlMsgHandler.GetTerms());
				w.SetValue("termsid", qbxmlMsgHandler.GetTermsId());
			}
            if (selectFieldsCount == 0 || selectFields.Contains("CurrencyRef"))
            {
				w.SetValue("currencyname", qbxmlMsgHandler.Sk("CurrencyName"));
				w.SetValue("currencyid", qbxmlMsgHandler.Sk("CurrencyId"));
			}
            // The three prefill slots come back as id/name pairs read through Sk with indexes 0 to
            // 2, so prefillaccountid1 comes from PrefillAccountId[0].
            if (selectFieldsCount == 0 || selectFields.Contains("PrefillAccountRef"))
            {
				//NOTE: No getter methods for PrefillAccountId and PrefillAccountName, they both get 3 values.
				w.SetValue("prefillaccountid1", qbxmlMsgHandler.Sk("PrefillAccountId[0]"));
				w.SetValue("prefillaccountname1", qbxmlMsgHandler.Sk("PrefillAccountName[0]"));
				w.SetValue("prefillaccountid2", qbxmlMsgHandler.Sk("PrefillAccountId[1]"));
				w.SetValue("prefillaccountname2", qbxmlMsgHandler.Sk("PrefillAccountName[1]"));
				w.SetValue("prefillaccountid3", qbxmlMsgHandler.Sk("PrefillAccountId[2]"));
				w.SetValue("prefillaccountname3", qbxmlMsgHandler.Sk("PrefillAccountName[2]"));
			}
			// The two time columns need a non-empty value whether or not a list was given, so an
			// empty time leaves its column unset.
			if ((selectFieldsCount == 0 || selectFields.Contains("TimeCreated")) && !TextHelper.IsEmpty(qbxmlMsgHandler.Sk("TimeCreated")))
				w.SetValue("timecreated", qbxmlMsgHandler.Sk("TimeCreated"));
			if ((selectFieldsCount == 0 || selectFields.Contains("TimeModified")) && !TextHelper.IsEmpty(qbxmlMsgHandler.Sk("TimeModified")))
				w.SetValue("timemodified", qbxmlMsgHandler.Sk("TimeModified"));

			// Custom fields from HX()'s result follow all standard columns, and EndRow closes the
			// row, so each call yields exactly one row.
			WriteCustomFields(w, qbxmlMsgHandler.HX());
			w.EndRow();
        }

		/// <summary>
		/// Builds the add request on the handler, then has ExchangeSteps.AfterExchange record it.
		/// </summary>
		protected internal void BuildVendorAddRequest(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			qbxmlMsgHandler.CreateVendorAddRq();
			ExchangeSteps.AfterExchange(qbxmlMsgHandler, w, null);
		}

		/// <summary>
		/// Same two steps as BuildVendorAddRequest, with a modify request; the Id and EditSequence
		/// that BuildVendorLead passes back are on the handler when it has run first.
		/// </summary>
		protected internal void BuildVendorModRequest(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			qbxmlMsgHandler.CreateVendorModRq();
			ExchangeSteps.AfterExchange(qbxmlMsgHandler, w, null);
		}

		/// <summary>
		/// Same two steps again, with a query request.
		/// </summary>
		protected internal void BuildVendorQueryRequest(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			qbxmlMsgHandler.CreateVendorQueryRq();
			ExchangeSteps.AfterExchange(qbxmlMsgHandler, w, null);
		}
		#endregion
	}
	#endregion
}
