/*
 * Deletes one item by id in two request rounds. It reads "id" from the command context and rejects
 * an empty value. It then builds and runs an ItemQuery request, and after that builds and runs a
 * ListDel request through the base class. Only if both rounds succeed does it write the id and
 * success=true and output the result. The request XML of each round is written via WriteXmlRq even
 * when building that request throws.
 */
using System;
using System.IO;

namespace EvdeFen.ODBCm.quickbooks {
	internal class NItemGroupDeleteCommand : NItemGroupDeleteCommandBase, INCommand {
		#region 'Methods
		public void Delete(NCommandContext yaml) {
			NItemGroupDeleteCommandHelper helper = new NItemGroupDeleteCommandHelper(yaml);
			try {
				Delete(yaml, helper);
			} catch (Exception e) {
				// Every failure, including the empty-id check, reaches the caller as an NException
				// wrapping the original exception.
				throw new NException(e);
			}
		}
		public string GetVersionList() {
			string list = "";
            return list;
		}
		private void Delete(NCommandContext yaml, NItemGroupDeleteCommandHelper helper) {
			string id = yaml.GetNodeValue("id");
			// An empty id stops the command before any request is built; code 500 and "Item" fill
			// the message.
			if (NString.IsEmpty(id)) {
				string msgCode = "500";
				string defaultMessage = "Please enter the ID of the {0} you want to delete.";
				object[] args = {
					"Item"
				};
				throw NExceptionFactory.Create(msgCode, defaultMessage, args);
			}
			WriteXmlRq(yaml, "ItemQuery", null);
			try {
				try {
					EditItemQueryRq(yaml, helper, id);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "ItemQuery", helper.GetXmlRs());
			WriteXmlRq(yaml, "ListDel", null);
			try {
				try {
                    base.Delete(yaml, helper);
				} catch (Exception e) {
					throw new NException(e);
				}
			} finally {
				WriteXmlRq(yaml, null, helper.GetXmlRq());
			}
			ExecuteRequestAndAddException(yaml, "ListDel", helper.GetXmlRs());
			yaml.AddNodeAndValue("id", id);
			yaml.AddNodeAndValue("success", "true");
			yaml.OutputResult();
		}
		#endregion
	}
}
