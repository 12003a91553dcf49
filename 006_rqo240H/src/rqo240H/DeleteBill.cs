using System;

namespace rqo240H
{		internal class DeleteBill : BillExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			BillWrapper request = new BillWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, BillWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"Bill"});
			}
			LogRequest(context, "BillQuery", null);
			try {
				G(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "BillQuery", request.HX());
			LogRequest(context, "TxnDel", null);
			try {
				w(context, request);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "TxnDel", request.HX());
			context.SetValue("id", id);
			context.SetValue("success", "true");
			context.EndRow();
		}
		
		public DeleteBill() {}
	}	}
