/*
 * Deletes one vendor credit by id in two rounds: a VendorCreditQuery request built for that id,
 * and then a TxnDel request built by the base class. Each round labels its XML, builds the request
 * on the shared helper, writes the request text in a finally block, and executes using the
 * helper's response XML. The public Delete wraps every failure in NException; only a fully
 * successful run outputs the id with success=true.
 */
using System;
using System.IO;

namespace EvdeFen.ODBCm.quickbooks {
	internal class NVendorCreditDeleteCommand : NVendorCreditDeleteCommandBase, INCommand {
		#region 'Methods
		public void Delete(NCommandContext yaml) {
			NVendorCreditDeleteCommandHelper helper = new NVendorCreditDeleteCommandHelper(yaml);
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
		private void Delete(NCommandContext yaml, NVendorCreditDeleteCommandHelper helper) {
			string id = yaml.GetNodeValue("id");
			// An empty id stops the command before any request is built; code 500 and
			// "VendorCredit" fill the message.
			if (NString.IsEmpty(id)) {
				string msgCode = "500";
				string defaultMessage = "Please enter the ID of the {0} you want to delete.";
				object[] args = {
					"VendorCredit"
				};
				throw NExceptionFactory.Create(msgCode, defaultMessage, args);
			}
			WriteXmlRq(yaml, "VendorCreditQuery", null);
			try {
				try {
					EditVendorCreditQueryRq(yaml, helper, id);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "VendorCreditQuery", helper.GetXmlRs());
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
