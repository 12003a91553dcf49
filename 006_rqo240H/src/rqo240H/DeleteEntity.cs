using System;

namespace rqo240H
{	internal class DeleteEntity : ObjectExecutorBase, Operation {
		
		/// <summary>
		/// p runs before the request object is built. When F(request) returns true, the non-batch
		/// path is skipped entirely. Any exception is wrapped in a new iG, including an iG already
		/// thrown by InvokeNonBatch.
		/// </summary>
		public void Run(OperationContext context) {
			p(context);
			RawRequestWrapper request = new RawRequestWrapper(context);
			try {
				if(!F(request)) {
					InvokeNonBatch(context, request);
				}
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
		}
		
		/// <summary>
		/// Every command returns an empty display name.
		/// </summary>
		public string mj() {
			string name = "";
			return name;
		}
		
		private void InvokeNonBatch(OperationContext context, RawRequestWrapper request) {
			string id = context.GetInput("id");
			if(TextHelper.IsEmpty(id)) {
				throw CodedErrors.Create("500", "The id must be specified.", new object[0]);
			}
			// Step names come from the request. If M() returns "Invoice", this step is
			// "InvoiceQuery", and the delete step joins O() with "Del" the same way.
			LogRequest(context, request.M() + "Query", null);
			// The lookup must return before the delete call is reached, and if it throws, the
			// delete call never runs. The finally records request.Hq() even on failure. G after
			// the block runs only on success.
			try {
				V(context, request, id);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			G(context, request, false, "Query");
			LogRequest(context, request.O() + "Del", null);
			try {
				u(context, request);
			}
			catch(System.Exception ex) {
				throw new rqo240H.OperationFailedException(ex);
			}
			finally{ LogRequest(context, null, request.Hq()); }
			G(context, request, false, "Del");
		}
		
		public DeleteEntity() {}
	}	}
