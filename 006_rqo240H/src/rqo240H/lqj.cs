/*
 * Adds a receive payment. Run wraps any failure in OperationFailedException. F fills the wrapper
 * through the base K, sends it with O, handles custom fields with C and then writes output. A
 * batch request instead returns the request fragment as QBBatchRequestAggregate. Setting
 * writetofile writes the request to a file without running C or producing output.
 */
using rqo240H;
using System;

namespace rqo240H {
	internal class lqj : ReceivePaymentExecutorBase, Operation {
		// Add
        public void Run(OperationContext c) {
            // Create a new ReceivePayment request.
            ReceivePaymentWrapper jobj = new ReceivePaymentWrapper(c);
            try {
                this.F(c, jobj);
            } catch (System.Exception e) {
                throw new OperationFailedException(e);
            }
        }
        public string mj() {
            string s = "";
            return s;
        }
        private void F(OperationContext c, ReceivePaymentWrapper jobj) {
            this.K(c, jobj);
            if (((
            TextHelper.EqualsIgnoreCase(c.GetInput("isBatchRequest"), "true")))) {
                jobj.Sd(1);
            }
            LogRequest(c, "ReceivePaymentAdd", null);
            if (((
            TextHelper.IsEmpty(c.GetInput("writetofile"))))) {
                try {
                    this.O(c, jobj);
                } catch (System.Exception e) {
                    throw new OperationFailedException(e);
                } finally {
                    LogRequest(c, (string)null, jobj.Hq());
                }

                LogResponse(c, "ReceivePaymentAdd", null);
                this.C(c, jobj);

                if (((TextHelper.EqualsIgnoreCase(c.GetInput("isBatchRequest"), "true")))) {
                    System.String s_ = jobj.Hq();
                    // Keeps the request text from the position of the ReceivePaymentAdd element up
                    // to the closing messages tag, so the caller gets a fragment to combine with
                    // others.
                    s_ = StringParts.Between(s_, s_.IndexOf("<ReceivePaymentAddRq>"), s_.IndexOf("</QBXMLMsgsRq>"));
                    c.SetValue("QBBatchRequestAggregate", s_);
                    c.EndRow();
                } else {
                    // This calls the base three-argument F, which writes the header and line
                    // outputs and ends the row with the given message.
                    this.F(c, jobj, "Add ReceivePayment Success.");
                }
            } else {
                // With writetofile set, nothing is sent: the request is built unsent (Sd(1)) and its
                // full text is written to that file.
                jobj.Sk("FullRequest=True");
                jobj.Sd(1);
                this.O(c, jobj);
                this.WriteRequestToFile(c, jobj.Hq());
            }
        }
        /// <summary>
        /// Returning 0 makes T clear the lines and append one per input, and it leaves
        /// appliedto_behavior out of M's schema.
        /// </summary>
        protected internal override int EditMode() {
            int ret = 0;
            return ret;
        }
	}
}
