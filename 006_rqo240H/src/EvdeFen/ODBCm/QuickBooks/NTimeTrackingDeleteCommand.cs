/*
 * Deletes one time-tracking record by id. It rejects an empty id, builds and runs a
 * TimeTrackingQuery request, and then builds and runs a TxnDel request through the base class.
 * After each build, the helper's request XML is written even if the build threw. Success output
 * carries the original id and success=true and is reached only when nothing threw along the way.
 */
using System;
using System.IO;

namespace EvdeFen.ODBCm.quickbooks {
	internal class NTimeTrackingDeleteCommand : NTimeTrackingDeleteCommandBase, INCommand {
		#region 'Methods
		public void Delete(NCommandContext yaml) {
			NTimeTrackingDeleteCommandHelper helper = new NTimeTrackingDeleteCommandHelper(yaml);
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
		private void Delete(NCommandContext yaml, NTimeTrackingDeleteCommandHelper helper) {
			string id = yaml.GetNodeValue("id");
			// An empty id stops the command before any request is built; code 500 and
			// "TimeTracking" fill the message.
			if (NString.IsEmpty(id)) {
				string msgCode = "500";
				string defaultMessage = "Please enter the ID of the {0} you want to delete.";
				object[] args = {
					"TimeTracking"
				};
				throw NExceptionFactory.Create(msgCode, defaultMessage, args);
			}
			WriteXmlRq(yaml, "TimeTrackingQuery", null);
			try {
				try {
					EditTimeTrackingQueryRq(yaml, helper, id);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				// Runs whether or not the query edit threw, so the request text is always written
				// for this round.
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "TimeTrackingQuery", helper.GetXmlRs());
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
			yaml.AddNodeAndValue("id", id);
			yaml.AddNodeAndValue("success", "true");
			yaml.OutputResult();
		}
		#endregion
	}
}
