/*
 * Turns command inputs into a receive-payment record and turns the record back into output values,
 * for the operations that derive from this class. K copies header inputs onto a
 * ReceivePaymentWrapper and ends by calling T. T rebuilds or edits the applied-to lines according
 * to EditMode(). C then handles custom fields by fetching the transaction by id through r. F
 * passes control through A and h to the writers: private A writes the header values and e writes
 * the applied-to lines. M and OutputParams list the input and output names that these methods read
 * with GetInput/GetInputAt and write with SetValue/SetValueAt.
 */
using rqo240H;
using System;

namespace rqo240H {
	/// <summary>
	/// Derived operations choose insert or edit handling by overriding EditMode(). Both M and T
	/// consult it, so one override changes the advertised inputs and the way lines are merged.
	/// </summary>
	internal class ReceivePaymentExecutorBase : OperationBase {
        /// <summary>
        /// Returns the input schema as a chain of input elements. Names ending in # are repeated
        /// inputs that T reads by index. The appliedto_behavior entry appears only when EditMode()
        /// returns 1, which is the mode in which T can require a behavior for each line.
        /// </summary>
        protected internal virtual string M() {
            string ret = "<input name='customername'" +
                              " desc='The name of the customer. Either id or name must be provided.' />" +
                              "<input name='customerid'" +
                              " desc='The id of the customer. Either id or name must be provided.' />" +
                              "<input name='autoapply'" +
                              " desc='How the payment should be applied.'" +
                              " value='ExistingTransactions,FutureTransactions,Custom' />" +
                              "<input name='appliedtorefid#'" +
                              " desc='The ref id to be applied. In a ReceivePayment message, each " +
                                    "AppliedTo aggregate represents the transaction that this " +
                                    "part of the payment is being applied to.' />" +
                              "<input name='appliedtocreditappliedamount#'" +
                              " desc='The credit applied amount to be applied.' />" +
                              "<input name='appliedtocreditmemoid#'" +
                              " desc='The credit memo id to be applied.' />" +
                              "<input name='appliedtodiscountaccountid#'" +
                              " desc='The discount account id to be applied.' />" +
                              "<input name='appliedtodiscountaccountname#'" +
                              " desc='The discount account name to be applied.' />" +
                              "<input name='appliedtodiscountamount#'" +
                              " desc='The discount amount to be applied.' />" +
                              "<input name='appliedtopaymentamount#'" +
                              " desc='The payment amount to be applied.' />" +
                              (
                                (this.EditMode() == 1) ? 
                              "<input name='appliedto_behavior#'" + 
                              " desc='The behavior for the appliedto. This is required for updating appliedto. There are three behaviors: Add, Delete and Update.'"+
                              " values='ADD,DELETE,UPDATE'/>" : "" )+
                              "<input name='accountsreceivableid'" +
                              " desc='A reference to the Accounts Receivable account where the money received " +
                                     "from this transaction will go. This may be done with its Id or its full " +
                                     "Name.' />" +
                              "<input name='accountsreceivablename'" +
                              " desc='A reference to the Accounts Receivable account where the money received " +
                                     "from this transaction will go. This may be done with its Id or its full " +
                                     "Name.' />" + 
                              "<input name='deposittoaccountid'" +
                              " desc='The account id that the payment should be deposited to.' />" +
                              "<input name='deposittoaccountname'" +
                              " desc='The account name that the payment should be deposited to.' />" +
                              "<input name='memo'" +
                              " desc='A memo to appear on internal reports.' />" +
                              "<input name='exchangerate'" +
                              " desc='The exachange rate of the payment currency to the home currency.' />" +
                              "<input name='totalamountinhomecurrency'" +
                              " desc='The total amount in home currency.' />" +
                              "<input name='referencenumber'" +
                              " desc='The number of the ReceivePayment' />" +
                              "<input name='paymentmethodid'" +
                              " desc='The id of the paymentmethod to update.' />" +
                              "<input name='paymentmethodname'" +
                              " desc='A reference to the method of payment used. e.g. Cash.' />" +
                              "<input name='date'" +
                              " desc='The date of the transaction. The standard formatting for dates is " +
                                    "YYYY-MM-DD; i.e., September 2, 2002 is formatted as 2002-09-02.' />";

            return ret;
        }
        /// <summary>
        /// Applies the indexed appliedto* inputs to jobj's applied-to lines. In insert handling the
        /// existing lines are cleared and one line is appended per input index. In edit handling
        /// each input carries a behavior that adds a line or updates or deletes a line matched by
        /// ref id. The count of appliedtorefid inputs drives the loop, so appliedto* values at
        /// indexes beyond that count are never read.
        /// </summary>
        protected internal void T(OperationContext c, ReceivePaymentWrapper jobj) {
            // Holds the ref ids present before any edit. It stays null in insert handling, and the
            // final last-line check depends on that.
            string[] i = null;
            // Sets how many line inputs are processed.
            int u = c.InputCount("appliedtorefid");
            //0 add
            //1 update
            int any = 0;
            // EditMode 0 always gives insert handling. EditMode 1 gives edit handling only when
            // the record already has lines, so editing a payment with no lines behaves like an
            // insert: lines are cleared, new ones are appended and autoapply is checked. Any other
            // EditMode value gives edit handling.
            if (!(EditMode() == 0)) {
                any = EditMode() == 1 && jobj.AppliedToTxnCount() == 0 ? 0 : 1;
            }
            //store origin
            if (any == 1) {
                // A snapshot of the existing ref ids is taken before any edits, so deleteabsentlines
                // can tell which original lines were not named.
                i = new System.String[jobj.AppliedToTxnCount()];
                for (int z = 0; z < jobj.AppliedToTxnCount(); z++)
                    i[z] = jobj.GetAppliedToTxnId(z);
            }else if (any == 0) {
                // Insert handling starts from an empty line list, so the line appended for input z
                // ends up at position z and the default index = z below stays valid.
                jobj.ClearAppliedToTxns();
            }
            System.String details = "";
            for (int z = 0; z < u; z++) {
                System.String appliedtorefid = c.GetInputAt("appliedtorefid", z);
                System.String appliedtocreditappliedamount = c.GetInputAt("appliedtocreditappliedamount", z);
                System.String appliedtocreditmemoid = c.GetInputAt("appliedtocreditmemoid", z);
                System.String appliedtodiscountaccountid = c.GetInputAt("appliedtodiscountaccountid", z);
                System.String appliedtodiscountaccountname = c.GetInputAt("appliedtodiscountaccountname", z);
                System.String appliedtodiscountamount = c.GetInputAt("appliedtodiscountamount", z);
                System.String appliedtopaymentamount = c.GetInputAt("appliedtopaymentamount", z);
                System.String appliedtobehavior = c.GetInputAt("appliedto_behavior", z);

                int index = z;
                if (any == 1) {
                    // In edit handling every line input must name a behavior, even for a plain
                    // update; a missing one aborts the whole operation with error 500.
                    if (TextHelper.IsEmpty(appliedtobehavior)) {
                        throw CodedErrors.Create("500", "The {0} must be specified for Update items.", "appliedto_behavior");
                    }
                    // The behavior is compared upper-cased, so add, Add and ADD all append. Any
                    // value other than ADD, including an unknown word, goes to the ref-id branch
                    // and ends up treated as an update.
                    if (appliedtobehavior.ToUpper().Equals("ADD")) {
                        // The new line goes at the end, so its index is the count taken before
                        // appending.
                        index = jobj.AppliedToTxnCount();
                        jobj.AddAppliedToTxn();
                    } else {
                        // For UPDATE and DELETE the ref id is noted, and deleteabsentlines later
                        // uses this list to decide which lines were mentioned. A line is matched
                        // by ref id against the current lines. If there is no match, a new line is
                        // appended at the end.
                        details = details + appliedtorefid + ",";
                        // The first current line whose ref id equals the input exactly is used,
                        // and lines appended earlier in this same loop are searched too.
                        int u2 = 0;
                        for (; u2 < jobj.AppliedToTxnCount(); u2++) {
                            if (System.String.Equals(jobj.GetAppliedToTxnId(u2), appliedtorefid)) {
                                index = u2;
                                break;
                            }
                        }
                        // u2 equals the count only when the search ran to the end without finding
                        // a match.
                        if (u2 == jobj.AppliedToTxnCount()) {
                            index = u2;
                            jobj.AddAppliedToTxn();
                        }
                    }
                    // A DELETE whose ref id matched removes that line. A DELETE with no match
                    // removes the line that was just appended, so the count is unchanged. The
                    // continue skips the setters because the line is gone.
                    if (appliedtobehavior.ToUpper().Equals("DELETE")) {
                        jobj.RemoveAppliedToTxn(index);
                        continue;
                    }
                } else if (any == 0) {
                    // This check runs inside the loop, so it fires only when at least one
                    // appliedtorefid input exists. An empty autoapply passes, and so does exactly
                    // Custom, which is compared case-sensitively.
                    if (!TextHelper.IsEmpty(c.GetInput("autoapply")) && !c.GetInput("autoapply").Equals("Custom")) {
                        throw CodedErrors.Create("500", "AutoApply must be set to Custom if ApplyTo level details are specified when inserting a ReceivePayment!");
                    }
                    jobj.AddAppliedToTxn();
                }
                // Each field is set only when given, so an update keeps any value that the input
                // omits.
                if (this.IsGiven(appliedtorefid)) {
                    jobj.SetAppliedToTxnId(index, appliedtorefid);
                }
                if (this.IsGiven(appliedtocreditappliedamount)) {
                    // Amounts go through OperationBase.TrimDecimals with a precision of 2 before they are set.
                    jobj.SetAppliedToTxnCreditMemoAppliedAmount(index, OperationBase.TrimDecimals(appliedtocreditappliedamount, 2));
                }
                if (this.IsGiven(appliedtocreditmemoid)) {
                    jobj.SetAppliedToTxnCreditMemoId(index, appliedtocreditmemoid);
                }
                if (this.IsGiven(appliedtodiscountaccountid)) {
                    jobj.SetAppliedToTxnDiscountAccountId(index, appliedtodiscountaccountid);
                }
                if (this.IsGiven(appliedtodiscountaccountname)) {
                    jobj.SetAppliedToTxnDiscountAccountName(index, appliedtodiscountaccountname);
                }
                if (this.IsGiven(appliedtodiscountamount)) {
                    jobj.SetAppliedToTxnDiscountAmount(index, OperationBase.TrimDecimals(appliedtodiscountamount, 2));
                }
                if (this.IsGiven(appliedtopaymentamount)) {
                    jobj.SetAppliedToTxnPaymentAmount(index, OperationBase.TrimDecimals(appliedtopaymentamount, 2));
                }
            }
            // This step runs only in edit handling, where the snapshot in i exists.
            if (any == 1 && !(TextHelper.IsEmpty(c.GetInput("deleteabsentlines")))) {
                System.String deleteLines = c.GetInput("deleteabsentlines").ToLower();

                // The option is lower-cased and searched as a substring, so any value containing
                // ReceivePaymentLineItems in any letter case enables removal of the lines that
                // were not mentioned.
                if (deleteLines.Contains("receivepaymentlineitems")) {
                    for (int i1 = 0; i1 < i.Length; i1++) {
                        System.String s = i[i1];
                        // Worked example: original lines A, B, C and one input with ref id B and
                        // behavior UPDATE give details equal to B followed by a comma. A and C are
                        // absent from it, so the first current line carrying each of those ids is
                        // removed and only B stays.
                        if (details.IndexOf(s) == -1) {
                            int u2 = 0;
                            for (; u2 < jobj.AppliedToTxnCount(); u2++) {
                                if (s.Equals(jobj.GetAppliedToTxnId(u2))) {
                                    jobj.RemoveAppliedToTxn(u2);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // In edit handling a payment that started with lines may not end with none, whether
            // the lines went through DELETE behaviors or through deleteabsentlines. The i != null
            // test excludes insert handling, which includes EditMode 1 on a payment that had no
            // lines.
            if (EditMode() == 1 && jobj.AppliedToTxnCount() == 0 && i != null && i.Length > 0) {
                throw CodedErrors.Create("500", "You may not delete the last Line Item in a Transaction. If you need to delete the transaction, perform a delete using the Transaction Id.");
            }

        }
        /// <summary>
        /// Copies the header inputs onto jobj, skipping any that are not given, and calls T last
        /// for the lines. lqj runs this before the request is sent.
        /// </summary>
        protected internal void K(OperationContext c, ReceivePaymentWrapper jobj) {
            System.String v = c.GetInput("customername");
            if (this.IsGiven(v)) {
                jobj.SetCustomerName(v);
            }
            System.String w = c.GetInput("customerid");
            if (this.IsGiven(w)) {
                jobj.SetCustomerId(w);
            }
            // The total comes from the input amount and is trimmed with the same precision of 2 as
            // the line amounts.
            System.String formattedAmount = c.GetInput("amount");
            if (this.IsGiven(formattedAmount)) {
                jobj.SetTotalAmount(OperationBase.TrimDecimals(formattedAmount, 2));
            }
            System.String autoapply = c.GetInput("autoapply");
            // The three names map to codes 2, 1 and 3, compared case-sensitively. Any other
            // non-empty value sets nothing and leaves the wrapper's autoapply unchanged.
            if (!TextHelper.IsEmpty(autoapply)) {
                if (autoapply.Equals("ExistingTransactions")) {
                    jobj.SetAutoApply(2);
                }
                else {
                    if (autoapply.Equals("FutureTransactions")) {
                        jobj.SetAutoApply(1);
                    }
                    else {
                        if (autoapply.Equals("Custom")) {
                            jobj.SetAutoApply(3);
                        }
                    }
                }
            }
            System.String ar_acc_id = c.GetInput("accountsreceivableid");
            if (this.IsGiven(ar_acc_id)) {
                jobj.SetArAccountId(ar_acc_id);
            }

            // This reads the input accountsreceivablename, as the schema lists, and falls back
            // to accountsreceivable.
            System.String ar_acc_name = c.GetInput("accountsreceivablename");
            if (!this.IsGiven(ar_acc_name)) {
                ar_acc_name = c.GetInput("accountsreceivable");
            }
            if (this.IsGiven(ar_acc_name)) {
                jobj.SetArAccountName(ar_acc_name);
            }
            System.String dt_acc_id = c.GetInput("deposittoaccountid");
            if (this.IsGiven(dt_acc_id)) {
                jobj.SetDepositToAccountId(dt_acc_id);
            }
            System.String dt_acc_name = c.GetInput("deposittoaccountname");
            if (this.IsGiven(dt_acc_name)) {
                jobj.SetDepositToAccountName(dt_acc_name);
            }
            System.String memo = c.GetInput("memo");
            if (this.IsGiven(memo)) {
                jobj.SetMemo(memo);
            }
            System.String referencenumber = c.GetInput("referencenumber");
            if (this.IsGiven(referencenumber)) {
                jobj.SetRefNumber(referencenumber);
            }
            System.String paymentmethodname = c.GetInput("paymentmethodname");
            if (this.IsGiven(paymentmethodname)) {
                jobj.SetPaymentMethodName(paymentmethodname);
            }
            System.String paymentmethodid = c.GetInput("paymentmethodid");
            if (this.IsGiven(paymentmethodid)) {
                jobj.SetPaymentMethodId(paymentmethodid);
            }
            System.String txndate = c.GetInput("date");
            if (this.IsGiven(txndate)) {
                jobj.SetTxnDate(OperationBase.FormatDate(txndate));
            }

            // Lineitem is an optional input property o add or override lineitems.
            this.T(c, jobj);
        }
        /// <summary>
        /// Handles custom fields once the record exists. When customfield_name inputs are present,
        /// the transaction is fetched by its id through r. Each non-empty name is then set with its
        /// value, and a null value becomes an empty string. The fetch runs a second time only if at
        /// least one field was set. Example: the names X and an empty string give one
        /// SetCustomField call and two fetches, and no names give no fetch at all.
        /// </summary>
        protected internal void C(OperationContext c, ReceivePaymentWrapper jobj) {
            // Lastly, the custom field name/value pairs as an aggregate.
            int v = c.InputCount("customfield_name");
            bool add = false;
            jobj.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
            // The id is read once, so both r calls use the same id.
            System.String txnId = jobj.GetTxnId();
            if (v > 0) {
                this.r(c, jobj, txnId);
            }
            for (int i = 0; i < v; i++) {
                System.String name = c.GetInputAt("customfield_name", i);
                if (!TextHelper.IsEmpty(name)) {
                    System.String value = c.GetInputAt("customfield_value", i);
                    value = ((value != null)) ? value : "";
                    jobj.SetCustomField(name, value);
                    add = true;
                }
            }
            if (add) {
                this.r(c, jobj, txnId);
            }
        }
        /// <summary>
        /// This is the entry point for writing results. It passes an empty message and an empty
        /// element list down through A to h, and the empty list makes private A write every header
        /// field.
        /// </summary>
        protected internal void F(OperationContext c, ReceivePaymentWrapper jobj, System.String name) {
            this.A(c, jobj, "", new SimpleList<string>());
        }
        protected internal void A(OperationContext c, ReceivePaymentWrapper jobj, System.String value, SimpleList<System.String> key) {
            this.h(c, jobj, "", "", key);
        }
        /// <summary>
        /// Logs the response text and then writes output in one of two shapes. When outputitem
        /// equals applyto (case-sensitive), e emits one row per applied-to line, each row also
        /// carrying the header fields; a payment with no lines then produces no row at all.
        /// Otherwise a single row holds the header fields and the lines as indexed values, and
        /// EndRowWithMessage closes it.
        /// </summary>
        protected internal void h(OperationContext c, ReceivePaymentWrapper jobj, System.String value, System.String output, SimpleList<System.String> key) {
            LogResponse(c, null, jobj.HX());
            this.djn = true;

            System.String outputaggregate = c.GetInput("outputitem");
            if (!TextHelper.IsEmpty(outputaggregate) && outputaggregate.Equals("applyto")) {
                this.e(c, jobj, true, output, key);
            }
            else {
                this.A(c, jobj, key);
                this.e(c, jobj, false, output, key);
                WriteRecord(c, jobj.HX());
                c.SetValue("rows@next", output);
                c.EndRowWithMessage(value, null);
            }
        }
        /// <summary>
        /// Writes the header fields filtered by vs. An empty list writes all of them; otherwise
        /// only the fields whose element names appear in vs are written. The autoapply output
        /// ignores the filter. The currency and time fields and the date are skipped when empty
        /// instead of being written blank.
        /// </summary>
        private void A(OperationContext c, ReceivePaymentWrapper jobj, SimpleList<System.String> vs) {
            int size = vs.Size();
            if (size == 0 || vs.Contains("TxnID")) {
                c.SetValue("id", jobj.GetTxnId());
            }
            if (size == 0 || vs.Contains("RefNumber")) {
                c.SetValue("referencenumber", jobj.GetRefNumber());
            }
            if (size == 0 || vs.Contains("UnusedPayment")) {
                c.SetValue("unusedpayment", jobj.GetUnusedPayment());
            }
            if (size == 0 || vs.Contains("TotalAmount")) {
                c.SetValue("amount", jobj.GetTotalAmount());
            }
            if (size == 0 || vs.Contains("TxnNumber")) {
                c.SetValue("txnnumber", jobj.Sk("TransactionNumber"));
            }
            if (size == 0 || vs.Contains("Memo")) {
                c.SetValue("memo", jobj.GetMemo());
            }
            // The codes 2, 1 and 3 are the ones that K passes to SetAutoApply, mapped back to the
            // same names. Any other value writes no autoapply.
            if (jobj.V() == 2) {
                c.SetValue("autoapply", "ExistingTransactions");
            } else {
                if (jobj.V() == 1) {
                    c.SetValue("autoapply", "FutureTransactions");
                }
                else {
                    if (jobj.V() == 3) {
                        c.SetValue("autoapply", "Custom");
                    }
                }
            }
            if (size == 0 || vs.Contains("ARAccountRef")) {
                c.SetValue("accountsreceivablename", jobj.GetArAccountName());
                c.SetValue("accountsreceivableid", jobj.GetArAccountId());
            }
            if (size == 0 || vs.Contains("CustomerRef")) {
                c.SetValue("customername", jobj.GetCustomerName());
                c.SetValue("customerid", jobj.GetCustomerId());
            }
            if (size == 0 || vs.Contains("DepositToAccountRef")) {
                c.SetValue("deposittoaccountname", jobj.GetDepositToAccountName());
                c.SetValue("deposittoaccountid", jobj.GetDepositToAccountId());
            }
            if (size == 0 || vs.Contains("PaymentMethodRef")) {
                c.SetValue("paymentmethodname", jobj.GetPaymentMethodName());
                c.SetValue("paymentmethodid", jobj.GetPaymentMethodId());
            }
            if ((size == 0 || vs.Contains("ExchangeRate")) && !TextHelper.IsEmpty(jobj.Sk("ExchangeRate"))) {
                c.SetValue("exchangerate", jobj.Sk("ExchangeRate"));
            }
            if ((size == 0 || vs.Contains("TotalAmountInHomeCurrency")) && !TextHelper.IsEmpty(jobj.Sk("TotalAmountInHomeCurrency"))) {
                c.SetValue("totalamountinhomecurrency", jobj.Sk("TotalAmountInHomeCurrency"));
            }
            if ((size == 0 || vs.Contains("TimeCreated")) && !TextHelper.IsEmpty(jobj.Sk("TimeCreated"))) {
                c.SetValue("timecreated", jobj.Sk("TimeCreated"));
            }
            if ((size == 0 || vs.Contains("TimeModified")) && !TextHelper.IsEmpty(jobj.Sk("TimeModified"))) {
                c.SetValue("timemodified", jobj.Sk("TimeModified"));
            }
            if ((size == 0 || vs.Contains("TxnDate")) && !TextHelper.IsEmpty(jobj.GetTxnDate())) {
                c.SetValue("date", jobj.GetTxnDate());
            }

            this.WriteCustomFields(c, jobj.HX());
        }
        /// <summary>
        /// Writes each applied-to line as indexed output values. With b false the index counts up
        /// from 0, so three lines go to indexes 0, 1 and 2 of one row. With b true every line uses
        /// index 0 and is finished as its own row together with the header fields. Amounts, balance
        /// and date are written only when non-empty, while the ids, names, reference number and
        /// type are written as returned.
        /// </summary>
        private void e(OperationContext c, ReceivePaymentWrapper jobj, bool b, System.String output, SimpleList<System.String> key) {
            // The index starts at -1 so that the first increment gives 0.
            int size = -1;
            int count = jobj.AppliedToTxnCount();

            for (int i = 0; i < count; i++) {
                if (b) {
                    size = 0;
                }
                else {
                    size++;
                }
                if (!(TextHelper.IsEmpty(jobj.GetAppliedToTxnAmount(i)))) {
                    c.SetValueAt("appliedtoamount", jobj.GetAppliedToTxnAmount(i), size);
                }
                if (!(TextHelper.IsEmpty(jobj.GetAppliedToTxnBalanceRemaining(i)))) {
                    c.SetValueAt("appliedtobalanceremaining", jobj.GetAppliedToTxnBalanceRemaining(i), size);
                }
                if (!(TextHelper.IsEmpty(jobj.GetAppliedToTxnCreditMemoAppliedAmount(i)))) {
                    c.SetValueAt("appliedtocreditappliedamount", jobj.GetAppliedToTxnCreditMemoAppliedAmount(i), size);
                }
                c.SetValueAt("appliedtocreditmemoid", jobj.GetAppliedToTxnCreditMemoId(i), size);
                c.SetValueAt("appliedtodiscountaccountid", jobj.GetAppliedToTxnDiscountAccountId(i), size);
                c.SetValueAt("appliedtodiscountaccountname", jobj.GetAppliedToTxnDiscountAccountName(i), size);
                if (!(TextHelper.IsEmpty(jobj.GetAppliedToTxnDiscountAmount(i)))) {
                    c.SetValueAt("appliedtodiscountamount", jobj.GetAppliedToTxnDiscountAmount(i), size);
                }
                if (!(TextHelper.IsEmpty(jobj.GetAppliedToTxnPaymentAmount(i)))) {
                    c.SetValueAt("appliedtopaymentamount", jobj.GetAppliedToTxnPaymentAmount(i), size);
                }
                c.SetValueAt("appliedtorefid", jobj.GetAppliedToTxnId(i), size);
                c.SetValueAt("appliedtoreferencenumber", jobj.GetAppliedToTxnRefNumber(i), size);
                if (!(TextHelper.IsEmpty(jobj.GetAppliedToTxnDate(i)))) {
                    c.SetValueAt("appliedtotxndate", jobj.GetAppliedToTxnDate(i), size);
                }
                c.SetValueAt("appliedtotxntype", jobj.GetAppliedToTxnType(i), size);
                // For a per-line row, the header fields from A are added before the row ends, and
                // rows@next is set to output on each row.
                if (b) {
                    this.A(c, jobj, key);
                    c.SetValue("rows@next", output);
                    c.EndRow();
                }
            }
        }
        /// <summary>
        /// O, r, G and w each make one wrapper call (add, get by id, delete, update) and then run
        /// ExchangeSteps.AfterExchange on the same wrapper and context.
        /// </summary>
        protected internal void O(OperationContext c, ReceivePaymentWrapper jobj) {
            jobj.Add();
            ExchangeSteps.AfterExchange(jobj, c, null);
        }
        protected internal void r(OperationContext c, ReceivePaymentWrapper jobj, System.String u) {
            jobj.Get(u);
            ExchangeSteps.AfterExchange(jobj, c, null);
        }
        protected internal void G(OperationContext c, ReceivePaymentWrapper jobj) {
            jobj.Delete();
            ExchangeSteps.AfterExchange(jobj, c, null);
        }
        protected internal void w(OperationContext c, ReceivePaymentWrapper jobj) {
            jobj.Update();
            ExchangeSteps.AfterExchange(jobj, c, null);
        }
        
        /// <summary>
        /// This is the output schema. Its names match the keys written by private A and e, and #
        /// marks the indexed line values that come from e. The custom field outputs from
        /// OperationBase are appended at the end.
        /// </summary>
        public static System.String OutputParams = "<output name='unusedpayment'" +
            " desc='This property will contain the amount of the payment that was not applied to existing " +
            "invoices.' /><output name='amount'" +
            " desc='The amount of the payment received from the Customer.' />" +
            "<output name='autoapply'" +
            " desc='How the payment should be applied.' />" +
            "<output name='appliedtoamount#'" +
            " desc='The amount to be applied.'/>" +
            "<output name='appliedtobalanceremaining#'" +
            " desc='The balance remaining to be applied.'/>" +
            "<output name='appliedtocreditappliedamount#'" +
            " desc='The credit applied amount to be applied.'/>" +
            "<output name='appliedtocreditmemoid#'" +
            " desc='The credit memo id to be applied.'/>" +
            "<output name='appliedtodiscountaccountid#'" +
            " desc='The discount account id to be applied.'/>" +
            "<output name='appliedtodiscountaccountname#'" +
            " desc='The discount account name to be applied.'/>" +
            "<output name='appliedtodiscountamount#'" +
            " desc='The discount amount to be applied.'/>" +
            "<output name='appliedtopaymentamount#'" +
            " desc='The credit memo id to be applied.'/>" +
            "<output name='appliedtorefid#'" +
            " desc='The ref id to be applied.'/>" +
            "<output name='appliedtoreferencenumber#'" +
            " desc='The ref number to be applied.'/>" +
            "<output name='appliedtotxndate#'" +
            " desc='The txn date to be applied.'/>" +
            "<output name='appliedtotxntype#'" +
            " desc='The txn type to be applied.'/>" +
            "<output name='accountsreceivableid'" +
            " desc='A reference to the Accounts Receivable account where the money received from this " +
                   "transaction will go.'/>" +
            "<output name='accountsreceivablename'" +
            " desc='A reference to the Accounts Receivable account where the money received from this " +
                   "transaction will go.'/>" +
            "<output name='customerid'" +
            " desc='The Customer id property indicates the Customer who has purchased goods or services from " +
                   "the company.'/>" +
            "<output name='customername'" +
            " desc='The Customer name property indicates the Customer who has purchased goods or services from " +
                   "the company.'/>" +
            "<output name='deposittoaccountid'" +
            " desc='The account that the payment should be deposited to.'/>" +
            "<output name='deposittoaccountname'" +
            " desc='The account that the payment should be deposited to.'/>" +
            "<output name='paymentmethodid'" +
            " desc='This property is used to reference an object that is already done within QuickBooks. '/>" +
            "<output name='paymentmethodname'" +
            " desc='This property is used to reference an object that is already done within QuickBooks. '/>" +
            "<output name='memo'" +
            " desc='A memo to appear on internal reports.'/>" +
            "<output name='exchangerate'" +
            " desc='The exachange rate of the payment currency to the home currency.' />" +
            "<output name='totalamountinhomecurrency'" +
            " desc='The total amount in home currency.' />" +
            "<output name='id'" +
            " desc='An Id is an alphanumerical identifier assigned by the server whenever an object is added " +
                   "to QuickBooks. '/>" +
            "<output name='txnnumber'" +
            " desc='The transaction number.' />" +
            "<output name='referencenumber'" +
            " desc='This is the reference number assigned to a transaction. '/>" +
            "<output name='timecreated'" +
            " desc='The time the payment was created.'/>" +
            "<output name='timemodified'" +
            " desc='The time the payment was modified.'/>" +
            "<output name='date'" +
            " desc='The date of the transaction.'/>" +
            OperationBase.CustomFieldOutputs;

	}
}
