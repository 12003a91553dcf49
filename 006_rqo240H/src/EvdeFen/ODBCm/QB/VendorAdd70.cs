/*
 * Adds one vendor. Run wraps any failure in OperationFailedException. AddVendor requires a name,
 * fills the handler from the inputs through BuildVendorLead, then takes one of three paths. With
 * writetofile set, the add request is only written to that file. Otherwise the request is
 * exchanged and logged, custom fields are applied, and the result becomes either a batch fragment
 * or an output row.
 */
namespace EvdeFen.ODBCm.QB
{
    using System;
    using EvdeFen.ODBCm;
    using EvdeFen.ODBCm.QB;
    using rqo240H;

    internal class VendorAdd70 : VendorDefs, Operation
    {
        public void Run( OperationContext w )
        {
            QBXMLMsgsRq qbxmlMsgHandler = new QBXMLMsgsRq(w);
            qbxmlMsgHandler.SetCreditLimit(null);

            try
            {
                AddVendor(w, qbxmlMsgHandler);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
		}

		public string mj()
		{
			string aliases = "";
			return aliases;
		}

		private void AddVendor(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler)
		{
			// An empty name stops the add with code 500 before the handler is touched.
			if (TextHelper.IsEmpty(w.GetInput("name")))
			{
				throw CodedErrors.Create("500", "Vendor name is missing.", new object[0]);
			}

			BuildVendorLead(w, qbxmlMsgHandler);

			if (TextHelper.EqualsIgnoreCase(w.GetInput("isBatchRequest"), "true"))
			{
				qbxmlMsgHandler.Sd(1);
			}

			LogRequest(w, "VendorAdd", null);

			if (TextHelper.IsEmpty(w.GetInput("writetofile")))
			{
				try
				{
					BuildVendorAddRequest(w, qbxmlMsgHandler);
				}
				catch (Exception e)
				{
					throw new OperationFailedException(e);
				}
				finally
				{
					// The finally logs Hq()'s result even when the exchange threw, so a failed add
					// still has its request logged.
					LogRequest(w, null, qbxmlMsgHandler.Hq());
				}

				LogResponse(w, "VendorAdd", null);
				BuildCustomFields(w, qbxmlMsgHandler);

				if (TextHelper.EqualsIgnoreCase(w.GetInput("isBatchRequest"), "true"))
				{
					string sRq = qbxmlMsgHandler.Hq();
					// In a batch, only the text from <VendorAddRq> up to </QBXMLMsgsRq> is kept,
					// one row per vendor, under QBBatchRequestAggregate.
					sRq = StringParts.Between(sRq, sRq.IndexOf("<VendorAddRq>"), sRq.IndexOf("</QBXMLMsgsRq>"));
					w.SetValue("QBBatchRequestAggregate", sRq);
					w.EndRow();
				}
				else
				{
					BuildVendorLeadOutput(w, qbxmlMsgHandler);
				}
			}
			else
			{
				// When writetofile is set, nothing is sent: the add is built in async mode (Sd(1)) and
				// the full request is written to that file instead.
				qbxmlMsgHandler.Sk("FullRequest=True");
				qbxmlMsgHandler.Sd(1);
				qbxmlMsgHandler.CreateVendorAddRq();
				WriteRequestToFile(w, qbxmlMsgHandler.Hq());
			}
		}

		protected internal override int EditMode()
		{
			int error = 0;

			return error;
		}
    }
}
