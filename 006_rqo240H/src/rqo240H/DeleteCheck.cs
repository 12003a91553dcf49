using System;

namespace rqo240H
{		internal class DeleteCheck : CheckExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			CheckWrapper request = new CheckWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, CheckWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"Check"});
			}
			LogRequest(context, "CheckQuery", null);
			try {
				D(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "CheckQuery", request.HX());
			LogRequest(context, "TxnDel", null);
			try {
				i(context, request);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, "Check Delete Request:", request.Hq()); }
			LogResponse(context, "TxnDel", request.HX());
			context.SetValue("id", id);
			context.SetValue("success", "true");
			context.EndRow();
		}
		
		public DeleteCheck() {}
	}	}
