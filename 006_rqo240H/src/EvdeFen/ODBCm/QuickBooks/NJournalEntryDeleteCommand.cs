/*
 * Deletes one journal entry by id, in this order: check the id, build and run a JournalEntryQuery
 * request, then build and run a TxnDel request through the base class. Only if both succeed does
 * it echo the id with success=true. Any exception from the private overload is wrapped in
 * NException by the public Delete, and the success result is then never written.
 */
using System;
using System.IO;

namespace EvdeFen.ODBCm.quickbooks {
	internal class NJournalEntryDeleteCommand : NJournalEntryDeleteCommandBase, INCommand {
		#region 'Methods
		public void Delete(NCommandContext yaml) {
			NJournalEntryDeleteCommandHelper helper = new NJournalEntryDeleteCommandHelper(yaml);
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
		private void Delete(NCommandContext yaml, NJournalEntryDeleteCommandHelper helper) {
			string id = yaml.GetNodeValue("id");
			if (NString.IsEmpty(id)) {
				string msgCode = "500";
				string defaultMessage = "Please enter the ID of the {0} you want to delete.";
				object[] args = {
					"JournalEntry"
				};
				throw NExceptionFactory.Create(msgCode, defaultMessage, args);
			}
			WriteXmlRq(yaml, "JournalEntryQuery", null);
			try {
				try {
					EditJournalEntryQueryRq(yaml, helper, id);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				// Runs whether or not the query edit threw, so the request text built so far is
				// always written for this round.
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "JournalEntryQuery", helper.GetXmlRs());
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
			// Reached only when neither request round threw; the id echoed is the one read at the
			// start.
			yaml.AddNodeAndValue("id", id);
			yaml.AddNodeAndValue("success", "true");
			yaml.OutputResult();
		}
		#endregion
	}
}
