/*
 * Deletes one received payment by id. It validates the id, runs a ReceivePaymentQuery request, and
 * then runs a TxnDel request built by the base class. Each round first labels the XML with
 * WriteXmlRq, then edits the request on the helper, writes the built request in a finally block,
 * and executes using the helper's response XML. The id and success=true are output only after both
 * rounds finish without throwing.
 */
using System;
using System.IO;

namespace EvdeFen.ODBCm.quickbooks {
	internal class NPaymentDeleteCommand : NPaymentDeleteCommandBase, INCommand {
		#region 'Methods
		public void Delete(NCommandContext yaml) {
			NPaymentDeleteCommandHelper helper = new NPaymentDeleteCommandHelper(yaml);
			try {
				Delete(yaml, helper);
			} catch (Exception e) {
				throw new NException(e);
			}
		}
		public string GetVersionList() {
			string list = "";
            return list;
		}
		private void Delete(NCommandContext yaml, NPaymentDeleteCommandHelper helper) {
			string id = yaml.GetNodeValue("id");
			// An empty id stops the command before any request is built; code 500 and
			// "ReceivePayment" fill the message.
			if (NString.IsEmpty(id)) {
				string msgCode = "500";
				string defaultMessage = "Please enter the ID of the {0} you want to delete.";
				object[] args = {
					"ReceivePayment"
				};
				throw NExceptionFactory.Create(msgCode, defaultMessage, args);
			}
			WriteXmlRq(yaml, "ReceivePaymentQuery", null);
			try {
				try {
					EditReceivePaymentQueryRq(yaml, helper, id);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "ReceivePaymentQuery", helper.GetXmlRs());
			WriteXmlRq(yaml, "TxnDel", null);
			try {
				try {
                    base.Delete(yaml, helper);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				// Written even when base.Delete threw, so the partial TxnDel request is still
				// recorded before the NException propagates.
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "TxnDel", helper.GetXmlRs());
			yaml.AddNodeAndValue("id", id);
			yaml.AddNodeAndValue("success", "true");
			yaml.OutputResult();
		}
		#endregion
	}
}
