using System;

namespace rqo240H
{		internal class DeleteCreditCardCredit : CreditCardCreditExecutorBase, Operation {
		
		public void Run(OperationContext context) {
			CreditCardCreditWrapper request = new CreditCardCreditWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, CreditCardCreditWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"CreditCardCredit"});
			}
			LogRequest(context, "CreditCardCreditQuery", null);
			try {
				w(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "CreditCardCreditQuery", request.HX());
			LogRequest(context, "TxnDel", null);
			try {
				// base.F binds to the F inherited from CreditCardCreditExecutorBase, even if this class later declares its
				// own F.
				base.F(context, request);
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
		
		public DeleteCreditCardCredit() {}
	}	}
