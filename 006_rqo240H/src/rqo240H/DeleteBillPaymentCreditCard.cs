using System;

namespace rqo240H
{		internal class DeleteBillPaymentCreditCard : lSF, Operation {
		
		public void Run(OperationContext context) {
			BillPaymentWrapper request = new BillPaymentWrapper(context);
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
		
		private void InvokeNonBatch(OperationContext context, BillPaymentWrapper request) {
			// The flow matches DeleteBillPayment except for pn(1) and the lookup step name. The
			// error message still names "BillPayment".
			request.SetPaymentMethod(1);
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to delete.", new object[]{"BillPayment"});
			}
			LogRequest(context, "BillPaymentCreditCardQuery", null);
			try {
				Q(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			LogResponse(context, "BillPaymentCreditCardQuery", request.HX());
			LogRequest(context, "TxnDel", null);
			try {
				F(context, request);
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
		
		public DeleteBillPaymentCreditCard() {}
	}	}
