/*
 * Adds a purchase order after looking up its vendor. Q requires a vendor name or id and queries
 * the vendor. It then copies the name or id, plus an address built from the vendor's company name,
 * onto the order before sending it. Batch requests and writetofile follow the same pattern as the
 * receive-payment Add: they return a request fragment or write the request to a file instead of
 * producing output rows.
 */
using rqo240H;
using System;

namespace rqo240H {
	internal class lqo : PurchaseOrderExecutorBase, Operation {
		// Add
        public void Run(OperationContext c) {
            // Create a new PurchaseOrder request
            PurchaseOrderWrapper t = new PurchaseOrderWrapper(c);
            try {
                Q(c, t);
            } catch (System.Exception e) {
                throw new OperationFailedException(e);
            }
        }
        public string mj() {
            string s = "";
            return s;
        }

        private void Q(OperationContext c, PurchaseOrderWrapper t) {
            // Setup the base message.
            VendorWrapper p = new VendorWrapper(c);
            string name = c.GetInput("vendorname");
            System.String id = c.GetInput("vendorid");
            if (((
            TextHelper.IsEmpty(name) && TextHelper.IsEmpty(id)))) {
                // When both are missing the operation fails with error 500 before any request is
                // built.
                throw CodedErrors.Create("500", "Vendor name or id is missing.", new object[0]);
            }
            if (((
            TextHelper.EqualsIgnoreCase(c.GetInput("isBatchRequest"), "true")))) {
                this.UseLookupResponse(p, c, TextHelper.OrFallback(id, name));
            }
            LogRequest(c, "VendorQuery", null);
            try {
                // The name wins when both are given, and the id is then neither looked up nor set
                // on the order.
                if (((!TextHelper.IsEmpty(name)))) {
                    this.oS(c, p, name);
                    t.SetVendorName(name);
                } else {
                    // Lookup the vendor
                    this.ow(c, p, id);
                    t.SetVendorId(id);
                }
            } catch (System.Exception ex) {
                throw new OperationFailedException(ex);
            } finally {
                LogRequest(c, null, p.Hq());
            }
            //Check the response
            LogResponse(c, "VendorQuery", p.HX());
            // This must follow the vendor lookup, because the address takes the company name from
            // p.
            t.SetVendorAddress(BuildAddress(c, "vendor", p.GetCompanyName()));
            this.x(c, t, "add");
            b(c, t);
            h(c, t);
            if (((TextHelper.EqualsIgnoreCase(c.GetInput("isBatchRequest"), "true")))) {
                t.Sd(1);
            }
            LogRequest(c, "PurchaseOrderAdd", null);
            if (((
            TextHelper.IsEmpty(c.GetInput("writetofile"))))) {
                try {
                    this.D(c, t);
                } catch (System.Exception ex) {
                    throw new OperationFailedException(ex);
                } finally {
                    LogRequest(c, null, t.Hq());
                }
                LogResponse(c, "PurchaseOrderAdd", null);
                this.x(c, t);
                if (((
                TextHelper.EqualsIgnoreCase(c.GetInput("isBatchRequest"), "true")))) {
                    System.String e_ = t.Hq();
                    // Keeps the request text from the PurchaseOrderAdd element up to the closing
                    // messages tag as the batch fragment.
                    e_ = StringParts.Between(e_, e_.IndexOf("<PurchaseOrderAddRq>"), e_.IndexOf("</QBXMLMsgsRq>"));
                    c.SetValue("QBBatchRequestAggregate", e_);
                    c.EndRow();
                } else {
                    this.e(c, t);
                }
            } else {
                // When writetofile is set, nothing is sent. The request is built unsent (Sd(1)) and
                // its full text is written to that file instead.
                t.Sk("FullRequest=True");
                t.Sd(1);
                this.D(c, t);
                this.WriteRequestToFile(c, t.Hq());
            }
        }
        protected internal override int EditMode() {
            int ret = 0;
            return ret;
        }
	}
}
