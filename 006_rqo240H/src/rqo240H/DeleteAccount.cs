using System;

namespace rqo240H
{		internal class DeleteAccount : AccountExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			AccountWrapper request = new AccountWrapper(context);
			try {
				InvokeNonBatch(context, request);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
		}
		
		public string mj() {
			string name = "";
			return name;
		}
		
		/// <summary>
		/// There are two exchanges in fixed order, a lookup by id and then the delete. Each is
		/// bracketed by r with the step name before, r with request.Hq() in finally, and b with
		/// request.HX() only when the call returned.
		/// </summary>
		private void InvokeNonBatch(OperationContext context, AccountWrapper request) {
			string id = context.GetInput("id");
			// The id check comes before any exchange, so a missing id leaves no recorded traffic.
			// The error carries code "500", and {0} is filled with the entity name.
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"Account"});
			}
			LogRequest(context, "AccountQuery", null);
			try {
				oF(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "AccountQuery", request.HX());
			// Account, Customer, Employee and Item use the "ListDel" step name. The transaction
			// commands use "TxnDel".
			LogRequest(context, "ListDel", null);
			try {
				T(context, request);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "ListDel", request.HX());
			// id and success are written only after both steps returned. A caller therefore never
			// sees success "true" after a failed lookup or delete.
			context.SetValue("id", id);
			context.SetValue("success", "true");
			context.EndRow();
		}
		
		public DeleteAccount() {}
	}	}
