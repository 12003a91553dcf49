using System;

namespace rqo240H
{		internal class DeleteCustomer : CustomerExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			CustomerWrapper request = new CustomerWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, CustomerWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"Customer"});
			}
			LogRequest(context, "CustomerQuery", null);
			try {
				oQ(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "CustomerQuery", request.HX());
			LogRequest(context, "ListDel", null);
			try {
				// This two-argument r is the delete call. The three-argument r around it records
				// the exchange, and overload resolution keeps the two apart.
				r(context, request);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "ListDel", request.HX());
			context.SetValue("id", id);
			context.SetValue("success", "true");
			context.EndRow();
		}
		
		public DeleteCustomer() {}
	}	}
