using System;

namespace rqo240H
{		internal class DeleteInventoryAdjustment : InventoryAdjustmentExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			InventoryAdjustmentWrapper request = new InventoryAdjustmentWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, InventoryAdjustmentWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"InventoryAdjustment"});
			}
			LogRequest(context, "InventoryAdjustmentQuery", null);
			try {
				N(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "InventoryAdjustmentQuery", request.HX());
			LogRequest(context, "TxnDel", null);
			try {
				b(context, request);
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
		
		public DeleteInventoryAdjustment() {}
	}	}
