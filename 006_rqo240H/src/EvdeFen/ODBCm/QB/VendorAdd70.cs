namespace EvdeFen.ODBCm.QB
{
    using System;
    using EvdeFen.ODBCm;
    using EvdeFen.ODBCm.QB;
    using GenericDriver;

    internal class VendorAdd70 : VendorDefs, HandleMV
    {
        public void ManageVariableFields( RequestWrapper w )
        {
            QBXMLMsgsRq qbxmlMsgHandler = new QBXMLMsgsRq(w);
            // The credit limit is cleared on this new handler before the vendor columns are
            // applied.
            qbxmlMsgHandler.SetCreditLimit((string)null);

            try
            {
                AddVendor(w, qbxmlMsgHandler);
            }
            catch (Exception e)
            {
                throw new BuildRequestException(e);
            }
		}

		public string GetAliasList()
		{
			string aliases = "";
			return aliases;
		}

		private void AddVendor(RequestWrapper w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			// A vendor name is required for an add, so the request fails before anything is built
			// when it is missing.
			if (Utility.IsBlankOrNull(w.GetParameter("name")))
			{
				throw DriverError.Create("500", "Vendor name is missing.", new object[0]);
			}

			BuildVendorLead(w, qbxmlMsgHandler);

			// Batch mode is only turned on when isBatchRequest equals "true", ignoring case.
			if (Utility.EqualsIgnoreCase(w.GetParameter("isBatchRequest"), "true"))
			{
				qbxmlMsgHandler.SetBatchAction(1);
			}

			CreateQBXMLMsgs(w, "VendorAdd", null);

			if (Utility.IsBlankOrNull(w.GetParameter("writetofile")))
			{
				try
				{
					BuildVendorAddRequest(w, qbxmlMsgHandler);
				}
				catch (Exception e)
				{
					throw new BuildRequestException(e);
				}
				finally
				{
					// The finally block records the request text even when building it throws.
					CreateQBXMLMsgs(w, null, qbxmlMsgHandler.GetRequest());
				}

				ExecVendorQbWrapper(w, "VendorAdd", null);
				BuildCustomFields(w, qbxmlMsgHandler);

				if (Utility.EqualsIgnoreCase(w.GetParameter("isBatchRequest"), "true"))
				{
					string sRq = qbxmlMsgHandler.GetRequest();
					// In batch mode the result row holds the text from <VendorAddRq> up to, but
					// not including, </QBXMLMsgsRq>, so that requests can be combined later.
					sRq = TextUtil.Substring(sRq, sRq.IndexOf("<VendorAddRq>"), sRq.IndexOf("</QBXMLMsgsRq>"));
					w.SetParameter("QBBatchRequestAggregate", sRq);
					w.SendToResults();
				}
				else
				{
					BuildVendorLeadOutput(w, qbxmlMsgHandler);
				}
			}
			else
			{
				// When writetofile is set, nothing is executed; the full request is handed to
				// GetResults_Close instead.
				qbxmlMsgHandler.SetValue("FullRequest=True");
				GetResults_Close(w, qbxmlMsgHandler.GetRequest());
			}
		}

		protected internal override int GenerateQbXmlAndSendRequest()
		{
			int error = 0;

			return error;
		}
    }
}
