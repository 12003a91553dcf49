using System;

namespace rqo240H
{		internal class DeleteItem : ItemExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			ItemWrapper request = new ItemWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, ItemWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"Item"});
			}
			LogRequest(context, "ItemQuery", null);
			try {
				II(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "ItemQuery", request.HX());
			LogRequest(context, "ListDel", null);
			try {
				e(context, request);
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
		
		public DeleteItem() {}
	}	}
