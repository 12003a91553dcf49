/*
 * Deletes one sales receipt by id: it checks the id, queries with a SalesReceiptQuery request, and
 * then deletes with a TxnDel request built by the base class. Both rounds share one helper, whose
 * request and response XML are read after each edit. A failure in either round ends the command
 * with an NException before any success output is written. GetVersionList always returns the empty
 * string.
 */
using System;
using System.IO;

namespace EvdeFen.ODBCm.quickbooks {
	internal class NSalesReceiptDeleteCommand : NSalesReceiptDeleteCommandBase, INCommand {
		#region 'Methods
		public void Delete(NCommandContext yaml) {
			NSalesReceiptDeleteCommandHelper helper = new NSalesReceiptDeleteCommandHelper(yaml);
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
		private void Delete(NCommandContext yaml, NSalesReceiptDeleteCommandHelper helper) {
			string id = yaml.GetNodeValue("id");
			if (NString.IsEmpty(id)) {
				string msgCode = "500";
				string defaultMessage = "Please enter the ID of the {0} you want to delete.";
				object[] args = {
					"SalesReceipt"
				};
				throw NExceptionFactory.Create(msgCode, defaultMessage, args);
			}
			// The query round must run first; the delete round reuses the same helper afterwards.
			WriteXmlRq(yaml, "SalesReceiptQuery", null);
			try {
				try {
					EditSalesReceiptQueryRq(yaml, helper, id);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "SalesReceiptQuery", helper.GetXmlRs());
			WriteXmlRq(yaml, "TxnDel", null);
			try {
				try {
                    base.Delete(yaml, helper);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "TxnDel", helper.GetXmlRs());
			// Reached only when neither round threw; the echoed id is the one read at the start.
			yaml.AddNodeAndValue("id", id);
			yaml.AddNodeAndValue("success", "true");
			yaml.OutputResult();
		}
		#endregion
	}
}
