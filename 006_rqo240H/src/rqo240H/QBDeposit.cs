/*
 * Shared deposit logic for the deposit commands. h copies header inputs onto a DepositWrapper and
 * then calls SetLineItems, whose behavior depends on EditMode. Mode 0 discards the existing lines
 * and rebuilds them from the item* inputs; mode 1 adds, updates or deletes the lines named by
 * item_behavior and itemlineid. T and OutputDeposit turn a returned deposit into output rows
 * through WriteDepositFields and WriteLineItems, and F applies custom fields. ExecuteAdd, u, C and
 * K each make one wrapper call followed by ExchangeSteps.AfterExchange.
 */
namespace rqo240H {
    internal class DepositExecutorBase : OperationBase {
        /// <summary>
        /// Lists the header inputs that h reads. Each account appears twice, once by name and once
        /// by id, and h sets whichever of the pair is supplied.
        /// </summary>
        protected internal virtual string GetInputDescription() {
            string inputs = "<input name=cashbackaccount           \t  desc='Account reference to the bank or credit card company.'/>";
            inputs += "<input name=cashbackaccountid           \t   desc='Account reference to the bank or credit card company.'/>";
            inputs += "<input name=cashbackamount           \t     desc='Cash Back Amount.'/>";
            inputs += "<input name=cashbackmemo           \t       desc='Additional info for the cash back transaction'/>";
            inputs += "<input name=deposittoaccount           \t   desc='Account to deposit funds to'/>";
            inputs += "<input name=deposittoaccountid          \t   desc='Account to deposit funds to'/>";
            inputs += "<input name=memo           \t               desc='Memo to appear on internal reports only.'/>";
            inputs += "<input name=date                  \t         desc='Date of transaction.'/>";
            inputs += "<input name=currencyname                    desc='The name of the type of currency being used.'/>";
            inputs += "<input name=currencyid                      desc='The unique id of the type of currency being used.'/>";
            inputs += "<input name=exchangerate                    desc='Indicates the exchange rate for the transaction.' />";
            return inputs;
        }
        /// <summary>
        /// Each entry names an input that SetLineItems reads with GetInputAt for every line index.
        /// item_behavior and itemlineid are listed only in edit mode 1, the only mode in which
        /// SetLineItems uses them to choose and locate lines.
        /// </summary>
        protected internal virtual string GetLineItemInputDescription() {
            string inputs = "<input name=itemaccount#     \t\t\t desc='A reference to the account funds are being deposited to.' />";
            inputs += "<input name=itemaccountid#     \t\t\t\t  desc='A reference to the account funds are being deposited to.' />";
            inputs += "<input name=itemamount#     \t\t\t\t      desc='The total amount of this deposit line item. This should be a positive number.' />";
            inputs += "<input name=itemchecknumber#     \t\t\t\tdesc='The check number for this deposit line item.' />";
            inputs += "<input name=itemclass#     \t\t\t\t      desc='Specifies the class of the deposit line item.' />";
            inputs += "<input name=itemclassid#     \t\t\t\t    desc='Specifies the class of the deposit line item.' />";
            inputs += "<input name=itementityname#     \t\t\t  \tdesc='An entity name for this deposit line item.' />";
            inputs += "<input name=itementityid#     \t\t\t\t    desc='An entity name for this deposit line item.' />";
            inputs += "<input name=itemmemo#     \t\t\t\t        desc='A memo for this deposit line.' />";
            inputs += "<input name=itempaymentid#     \t\t\t\t  desc='The PaymentTxnId for this deposit line item.' />";
            inputs += "<input name=itempaymentlineid#     \t\t\tdesc='The PaymentTxnLineId for this deposit line item.' />";
            inputs += "<input name=itempaymentmethod#         \tdesc='The payment method (funding source) for this deposit line item. For example: \"cash\", \"check\", or \"Master Card\".' />";
            inputs += "<input name=itempaymentmethodid#     \t\tdesc='The payment method (funding source) for this deposit line item.' />";
            if (EditMode() == 1) {
                inputs += "<input name=item_behavior#    desc='The behavior for the item. This is required for updating items. There are three behaviors: Add, Delete and Update.' values='ADD,DELETE,UPDATE'/>";
            }
            if (EditMode() == 1) {
                inputs = inputs + "<input name=itemlineid#      desc='The line id of the item. This lineId used to update this item.' />";
            }
            return inputs;
        }
        /// <summary>
        /// Each header input is copied only when IsGiven accepts it, so an absent input leaves the
        /// wrapper's current value untouched. Line items are handled last, by SetLineItems.
        /// </summary>
        protected internal void h(OperationContext request, DepositWrapper deposit) {
            string cashBackAccount = request.GetInput("cashbackaccount");
            if (this.IsGiven(cashBackAccount)) {
                deposit.SetCashBackAccountName(cashBackAccount);
            }
            string cashBackAccountId = request.GetInput("cashbackaccountid");
            if (this.IsGiven(cashBackAccountId)) {
                deposit.SetCashBackAccountId(cashBackAccountId);
            }
            string cashBackAmount = request.GetInput("cashbackamount");
            if (this.IsGiven(cashBackAmount)) {
                // The cash back amount passes through TrimDecimals with 2 before it is set, the
                // same treatment line amounts get.
                deposit.SetCashBackAmount(OperationBase.TrimDecimals(cashBackAmount, 2));
            }
            string cashBackMemo = request.GetInput("cashbackmemo");
            if (this.IsGiven(cashBackMemo)) {
                deposit.SetCashBackMemo(cashBackMemo);
            }
            string depositToAccount = request.GetInput("deposittoaccount");
            if (this.IsGiven(depositToAccount)) {
                deposit.SetDepositToAccountName(depositToAccount);
            }
            string depositToAccountId = request.GetInput("deposittoaccountid");
            if (this.IsGiven(depositToAccountId)) {
                deposit.SetDepositToAccountId(depositToAccountId);
            }
            string memo = request.GetInput("memo");
            if (this.IsGiven(memo)) {
                deposit.SetMemo(memo);
            }
            string date = request.GetInput("date");
            if (this.IsGiven(date)) {
                // The date is passed through FormatDate rather than set exactly as given.
                deposit.SetTxnDate(OperationBase.FormatDate(date));
            }
            string currencyName = request.GetInput("currencyname");
            if (this.IsGiven(currencyName)) {
                deposit.Sk("CurrencyName=" + currencyName);
            }
            string currencyId = request.GetInput("currencyid");
            if (this.IsGiven(currencyId)) {
                deposit.Sk("CurrencyId=" + currencyId);
            }
            string exchangeRate = request.GetInput("exchangerate");
            if (this.IsGiven(exchangeRate)) {
                deposit.Sk("ExchangeRate=" + exchangeRate);
            }
            this.SetLineItems(request, deposit);
        }
        /// <summary>
        /// Builds or edits the deposit lines from the per-index item inputs. originalCount is taken
        /// before any change; it feeds the final check that an edit may not remove every line.
        /// </summary>
        private void SetLineItems(OperationContext request, DepositWrapper deposit) {
            string[] existingLineIds = null;
            int itemCount = 0;
            int originalCount = deposit.LineCount();
            if (EditMode() == 1) {
                // Snapshot of the current line ids, used to tell which ids existed before this
                // call. Positions are looked up in the live list.
                existingLineIds = new string[deposit.LineCount()];
                for (int i = 0; i < deposit.LineCount(); i++) {
                    existingLineIds[i] = deposit.GetLineId(i);
                }
                // In edit mode the number of item_behavior values alone decides how many items are
                // processed. Every item therefore needs a behavior, and extra values of other item
                // inputs are ignored.
                itemCount = request.InputCount("item_behavior");
            } else if (EditMode() == 0) {
                AttributeBag inputs = request.Inputs();
                // The count is the largest value count among inputs whose names start with "item".
                // For example, 3 itemamount values and 2 itemmemo values give 3 lines.
                string[] itemInputs = inputs.FindNames("item*");
                itemCount = 0;
                for (int i = 0; i < itemInputs.Length; i++) {
                    if (inputs.ValueCount(itemInputs[i]) > itemCount) {
                        itemCount = inputs.ValueCount(itemInputs[i]);
                    }
                }
                // The existing lines are dropped, so in this mode the inputs fully replace the
                // deposit's lines. Index i then addresses the line appended in pass i, which is
                // the same append-at-end rule the ADD branch relies on.
                deposit.ClearLines();
            }
            // Collects, comma-separated, the ids of lines named for update or delete. The
            // deleteabsentlines step below spares these lines.
            string updatedLineIds = "";
            for (int i = 0; i < itemCount; i++) {
                string account = request.GetInputAt("itemaccount", i);
                string accountId = request.GetInputAt("itemaccountid", i);
                string amount = request.GetInputAt("itemamount", i);
                string checkNumber = request.GetInputAt("itemchecknumber", i);
                string itemClass = request.GetInputAt("itemclass", i);
                string itemClassId = request.GetInputAt("itemclassid", i);
                string entityName = request.GetInputAt("itementityname", i);
                string entityId = request.GetInputAt("itementityid", i);
                string memo = request.GetInputAt("itemmemo", i);
                string paymentId = request.GetInputAt("itempaymentid", i);
                string paymentLineId = request.GetInputAt("itempaymentlineid", i);
                string paymentMethod = request.GetInputAt("itempaymentmethod", i);
                string paymentMethodId = request.GetInputAt("itempaymentmethodid", i);
                string lineId = request.GetInputAt("itemlineid", i);
                string behavior = request.GetInputAt("item_behavior", i);
                // index starts as the input position i. Edit mode replaces it with the position of
                // the matched line or the new line.
                int index = i;
                if (EditMode() == 1) {
                    if (TextHelper.IsEmpty(behavior)) {
                        // In edit mode an empty behavior stops all processing with an error, even
                        // if earlier items were already applied to the wrapper.
                        throw CodedErrors.Create("500", "The {0} must be specified for Update items.", new object[] {
                            "item_behavior"
                        });
                    }
                    // ADD appends a new line, marked with line id -1, and needs no itemlineid. Any
                    // other behavior value, not only UPDATE, is treated as pointing at an existing
                    // line.
                    if (behavior.ToUpper().Equals("ADD")) {
                        lineId = "-1";
                        index = deposit.LineCount();
                        deposit.AddLine();
                    } else {
                        if (!TextHelper.IsEmpty(lineId)) {
                            // The id is recorded before the lookup, so a line deleted in this call
                            // is also left out of the deleteabsentlines pass.
                            updatedLineIds = updatedLineIds + lineId + ",";
                            int j;
                            // The id must belong to a line that existed at the start of this call.
                            // An unknown id, or the id of a line added earlier in the same call,
                            // raises the not-found error.
                            for (j = 0; j < existingLineIds.Length; j++) {
                                if (existingLineIds[j].Equals(lineId)) {
                                    index = j;
                                    break;
                                }
                            }
                            if (j == existingLineIds.Length) {
                                throw CodedErrors.Create("500", "The line item of lineid {0} can not be found.", new object[] {
                                    lineId
                                });
                            }
                            // Example: with lines A, B and C, and items "DELETE A" then "UPDATE
                            // C", C sits at snapshot position 2 but at live position 1 after the
                            // delete; this loop yields 1.
                            for (int k = 0; k < deposit.LineCount(); k++) {
                                if (lineId.Equals(deposit.GetLineId(k))) {
                                    index = k;
                                    break;
                                }
                            }
                        } else {
                            // Update and delete both need itemlineid; only ADD may omit it.
                            throw CodedErrors.Create("500", "The {0} must be specified for update or delete line items.", new object[] {
                                "itemlineid"
                            });
                        }
                    }
                    if (behavior.ToUpper().Equals("DELETE")) {
                        // Removing a line shifts later positions, so index is taken from the
                        // live list by line id.
                        deposit.RemoveLine(index);
                        continue;
                    } else {
                        // For ADD this stores -1; for an update it writes the same id back.
                        deposit.SetLineId(index, lineId);
                    }
                } else if (EditMode() == 0) {
                    deposit.AddLine();
                }
                // Fields are set only when a value is supplied, so an update leaves the line's
                // unspecified fields as they were.
                if (!TextHelper.IsEmpty(account)) {
                    deposit.SetLineAccountName(index, account);
                }
                if (!TextHelper.IsEmpty(accountId)) {
                    deposit.SetLineAccountId(index, accountId);
                }
                if (!TextHelper.IsEmpty(amount)) {
                    deposit.SetLineAmount(index, OperationBase.TrimDecimals(amount, 2));
                }
                if (!TextHelper.IsEmpty(entityName)) {
                    deposit.SetLineEntityName(index, entityName);
                }
                if (!TextHelper.IsEmpty(entityId)) {
                    deposit.SetLineEntityId(index, entityId);
                }
                if (this.IsGiven(checkNumber)) {
                    deposit.SetLineCheckNumber(index, checkNumber);
                }
                if (this.IsGiven(itemClass)) {
                    deposit.SetLineClassName(index, itemClass);
                }
                if (this.IsGiven(itemClassId)) {
                    deposit.SetLineClassId(index, itemClassId);
                }
                if (this.IsGiven(memo)) {
                    deposit.SetLineMemo(index, memo);
                }
                if (this.IsGiven(paymentId)) {
                    deposit.SetLinePaymentTxnId(index, paymentId);
                }
                if (this.IsGiven(paymentLineId)) {
                    deposit.SetLinePaymentTxnLineId(index, paymentLineId);
                }
                if (this.IsGiven(paymentMethod)) {
                    deposit.SetLinePaymentMethodName(index, paymentMethod);
                }
                if (this.IsGiven(paymentMethodId)) {
                    deposit.SetLinePaymentMethodId(index, paymentMethodId);
                }
            }
            // This step runs only in edit mode, when the lower-cased deleteabsentlines input
            // contains depositlineitems. Every line from the start-of-call snapshot whose id was
            // not named by an update or delete item is removed. Lines added in this call are not
            // in the snapshot, so they are kept.
            if (EditMode() == 1 && !TextHelper.IsEmpty(request.GetInput("deleteabsentlines"))) {
                string deleteAbsentLines = request.GetInput("deleteabsentlines").ToLower();
                if (deleteAbsentLines.Contains("depositlineitems")) {
                    for (int i = 0; i < existingLineIds.Length; i++) {
                        string existingLineId = existingLineIds[i];
                        // Example: with snapshot A, B and C, and only B updated, updatedLineIds is
                        // "B,", so A and C are removed.
                        if (updatedLineIds.IndexOf(existingLineId) == -1) {
                            int j;
                            // Each removal is found by id in the live list, because earlier
                            // removals shift positions.
                            for (j = 0; j < deposit.LineCount(); j++) {
                                if (existingLineId.Equals(deposit.GetLineId(j))) {
                                    deposit.RemoveLine(j);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // This check runs after all removals. An edit that leaves zero lines on a deposit that
            // had some fails, while a deposit that started with none may stay empty. Example: a
            // deposit with one line and a single DELETE item raises this error.
            if (EditMode() == 1 && deposit.LineCount() == 0 && originalCount != 0) {
                throw CodedErrors.Create("500", "You may not delete the last Line Item in a Transaction. If you need to delete the transaction, perform a delete using the Transaction Id.", new object[0]);
            }
        }
        /// <summary>
        /// Outputs the whole deposit with an empty element list, which WriteDepositFields treats as
        /// "all fields", and with an empty rows@next.
        /// </summary>
        protected internal void T(OperationContext request, DepositWrapper deposit) {
            OutputDeposit(request, deposit, new SimpleList<string>());
        }
        protected internal void OutputDeposit(OperationContext request, DepositWrapper deposit, SimpleList<string> elements) {
            OutputDeposit(request, deposit, "", elements);
        }
        /// <summary>
        /// Logs the response text first. If outputitem is anything other than exactly "lineitem",
        /// it emits one row holding the header fields, the line items at positions 1 to n, the
        /// record and rows@next. With "lineitem" it emits one row per line instead, each repeating
        /// the header fields.
        /// </summary>
        protected internal void OutputDeposit(OperationContext request, DepositWrapper deposit, string rowsNext, SimpleList<string> elements) {
            LogResponse(request, null, deposit.HX());
            string outputItem = request.GetInput("outputitem");
            if (TextHelper.IsEmpty(outputItem) || !outputItem.Equals("lineitem")) {
                WriteDepositFields(request, deposit, elements);
                this.WriteLineItems(request, deposit, false, rowsNext, elements);
                WriteRecord(request, deposit.HX());
                request.SetValue("rows@next", rowsNext);
                request.EndRow();
            } else {
                this.WriteLineItems(request, deposit, true, rowsNext, elements);
            }
        }
        /// <summary>
        /// An empty elements list writes every group; otherwise only the groups whose element name
        /// is listed are written. Because &amp;&amp; binds tighter than ||, the non-empty tests for
        /// totaldeposit and exchangerate apply only when elements are listed. The tests for date,
        /// timecreated and timemodified apply in both cases.
        /// </summary>
        private void WriteDepositFields(OperationContext request, DepositWrapper deposit, SimpleList<string> elements) {
            if (elements.Size() == 0 || elements.Contains("CashBackInfoRet")) {
                request.SetValue("cashbackaccount", deposit.GetCashBackAccountName());
                request.SetValue("cashbackaccountid", deposit.GetCashBackAccountId());
                // cashbackamount is skipped when empty, while the other cash back outputs are set
                // even if empty.
                if (!TextHelper.IsEmpty(deposit.GetCashBackAmount())) {
                    request.SetValue("cashbackamount", deposit.GetCashBackAmount());
                }
                request.SetValue("cashbackid", deposit.T());
                request.SetValue("cashbackmemo", deposit.GetCashBackMemo());
            }
            if (elements.Size() == 0 || elements.Contains("DepositToAccountRef")) {
                request.SetValue("deposittoaccountid", deposit.GetDepositToAccountId());
                request.SetValue("deposittoaccount", deposit.GetDepositToAccountName());
            }
            if (elements.Size() == 0 || elements.Contains("CurrencyRef")) {
                request.SetValue("currencyid", deposit.Sk("CurrencyId"));
                request.SetValue("currencyname", deposit.Sk("CurrencyName"));
            }
            if (elements.Size() == 0 || elements.Contains("TxnID")) {
                request.SetValue("id", deposit.GetTxnId());
            }
            if (elements.Size() == 0 || elements.Contains("Memo")) {
                request.SetValue("memo", deposit.GetMemo());
            }
            if (elements.Size() == 0 || elements.Contains("DepositTotal") && !TextHelper.IsEmpty(deposit.GetDepositTotal())) {
                request.SetValue("totaldeposit", deposit.GetDepositTotal());
            }
            if (elements.Size() == 0 || elements.Contains("TxnNumber")) {
                request.SetValue("txnnumber", deposit.Sk("TransactionNumber"));
            }
            if (elements.Size() == 0 || elements.Contains("ExchangeRate") && !TextHelper.IsEmpty(deposit.Sk("ExchangeRate"))) {
                // The null fallback matters when elements is empty, because the value is then
                // written without the emptiness test.
                request.SetValue("exchangerate", deposit.Sk("ExchangeRate") ?? "");
            }
            if (elements.Size() == 0 || elements.Contains("DepositLineRet")) {
                // itemcount is the number of lines on the wrapper, turned into text by
                // string.Concat.
                request.SetValue("itemcount", string.Concat(deposit.LineCount()));
            }
            if ((elements.Size() == 0 || elements.Contains("TxnDate")) && !TextHelper.IsEmpty(deposit.GetTxnDate())) {
                request.SetValue("date", deposit.GetTxnDate());
            }
            if ((elements.Size() == 0 || elements.Contains("TimeCreated")) && !TextHelper.IsEmpty(deposit.Sk("TimeCreated"))) {
                request.SetValue("timecreated", deposit.Sk("TimeCreated"));
            }
            if ((elements.Size() == 0 || elements.Contains("TimeModified")) && !TextHelper.IsEmpty(deposit.Sk("TimeModified"))) {
                request.SetValue("timemodified", deposit.Sk("TimeModified"));
            }
            // The raw DepositLineRet elements are copied only when IncludeLineItems is true (it
            // defaults to false) and the deposit has at least one line.
            if ((elements.Size() == 0 || elements.Contains("DepositLineRet")) && TextHelper.ToBoolean(request.GetInput("IncludeLineItems"), false) && deposit.LineCount() > 0) {
                request.SetValue("ItemAggregate", ExtractElements(deposit.HX(), "DepositLineRet"));
            }
            // Custom fields are written whatever the elements list holds.
            this.WriteCustomFields(request, deposit.HX());
        }
        /// <summary>
        /// For a single row, outputIndex runs 1, 2, 3 and so on, because it is incremented before
        /// the first write; three lines fill itemamount at 1, 2 and 3. With rowPerLineItem,
        /// outputIndex stays 0 and each line ends its own row after the header fields are added.
        /// </summary>
        private void WriteLineItems(OperationContext request, DepositWrapper deposit, bool rowPerLineItem, string rowsNext, SimpleList<string> elements) {
            int outputIndex = 0;
            for (int i = 0; i < deposit.LineCount(); i++) {
                if (rowPerLineItem) {
                    outputIndex = 0;
                } else {
                    outputIndex++;
                }
                request.SetValueAt("itemaccount", deposit.GetLineAccountName(i), outputIndex);
                request.SetValueAt("itemaccountid", deposit.GetLineAccountId(i), outputIndex);
                request.SetValueAt("itemlineid", deposit.GetLineId(i), outputIndex);
                // itemamount is left unset for a line with no amount, while the other line fields
                // are set even when empty.
                if (!TextHelper.IsEmpty(deposit.GetLineAmount(i))) {
                    request.SetValueAt("itemamount", deposit.GetLineAmount(i), outputIndex);
                }
                request.SetValueAt("itemchecknumber", deposit.GetLineCheckNumber(i), outputIndex);
                request.SetValueAt("itemclass", deposit.GetLineClassName(i), outputIndex);
                request.SetValueAt("itemclassid", deposit.GetLineClassId(i), outputIndex);
                request.SetValueAt("itementityname", deposit.GetLineEntityName(i), outputIndex);
                request.SetValueAt("itementityid", deposit.GetLineEntityId(i), outputIndex);
                request.SetValueAt("itemmemo", deposit.GetLineMemo(i), outputIndex);
                request.SetValueAt("itempaymentid", deposit.GetLinePaymentTxnId(i), outputIndex);
                request.SetValueAt("itempaymentlineid", deposit.GetLinePaymentTxnLineId(i), outputIndex);
                request.SetValueAt("itempaymentmethod", deposit.GetLinePaymentMethodName(i), outputIndex);
                request.SetValueAt("itempaymentmethodid", deposit.GetLinePaymentMethodId(i), outputIndex);
                request.SetValueAt("itemrefid", deposit.GetLineRefTxnId(i), outputIndex);
                request.SetValueAt("itemtxntype", deposit.Sk(string.Concat("TxnType[", i, "]")), outputIndex);
                if (rowPerLineItem) {
                    WriteDepositFields(request, deposit, elements);
                    request.SetValue("rows@next", rowsNext);
                    request.EndRow();
                }
            }
        }
        /// <summary>
        /// Applies customfield_name and customfield_value pairs.
        /// IncludeRetElements=TxnID,EditSequence,DataExtRet is passed to Sk first. When any names
        /// are given, the deposit is fetched by its transaction id. Each non-empty name then gets
        /// its value, and a missing value becomes "". If at least one field was set, u runs again
        /// with the same id. With zero names, u is never called.
        /// </summary>
        protected internal void F(OperationContext request, DepositWrapper deposit) {
            int count = request.InputCount("customfield_name");
            bool changed = false;
            deposit.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
            // The id is read once, before any fetch, and reused for both calls to u.
            string txnId = deposit.GetTxnId();
            if (count > 0) {
                u(request, deposit, txnId);
            }
            for (int i = 0; i < count; i++) {
                string name = request.GetInputAt("customfield_name", i);
                if (!TextHelper.IsEmpty(name)) {
                    string value = request.GetInputAt("customfield_value", i);
                    value = value != null ? value : "";
                    deposit.SetCustomField(name, value);
                    changed = true;
                }
            }
            if (changed) {
                u(request, deposit, txnId);
            }
        }
        protected internal void ExecuteAdd(OperationContext request, DepositWrapper deposit) {
            deposit.Add();
            ExchangeSteps.AfterExchange(deposit, request, null);
        }
        /// <summary>
        /// Fetches the deposit by the given id. F calls this with the id read before its first
        /// fetch.
        /// </summary>
        protected internal void u(OperationContext request, DepositWrapper deposit, string id) {
            deposit.Get(id);
            ExchangeSteps.AfterExchange(deposit, request, null);
        }
        protected internal void C(OperationContext request, DepositWrapper deposit) {
            deposit.Update();
            ExchangeSteps.AfterExchange(deposit, request, null);
        }
        protected internal void K(OperationContext request, DepositWrapper deposit) {
            deposit.Delete();
            ExchangeSteps.AfterExchange(deposit, request, null);
        }
        /// <summary>
        /// Lists the output names that WriteDepositFields writes, followed by the shared custom
        /// field outputs. id, cashbackid, totaldeposit, txnnumber, timecreated and timemodified
        /// have no counterpart among the inputs.
        /// </summary>
        public static readonly string OutputDescription = "<output name=id           \t                 desc='ID of the Deposit.'/>" + "<output name=cashbackaccount           \t   desc='Account reference to the bank or credit card company.'/>" + "<output name=cashbackaccountid          \t   desc='Account reference to the bank or credit card company.'/>" + "<output name=cashbackamount           \t     desc='Cash Back Amount.'/>" + "<output name=cashbackid           \t         desc='Id of the cash back transaction.'/>" + "<output name=cashbackmemo           \t       desc='Additional info for the cash back transaction'/>" + "<output name=deposittoaccount           \t   desc='Account to deposit funds to'/>" + "<output name=deposittoaccountid          \t desc='Account to deposit funds to'/>" + "<output name=memo           \t               desc='Memo to appear on internal reports only.'/>" + "<output name=totaldeposit           \t       desc='The total of the deposit.'/>" + "<output name=date           \t               desc='Date of transaction.'/>" + "<output name=txnnumber                      desc='The transaction number.'/>" + "<output name=currencyname                   desc='The name of the type of currency being used.'/>" + "<output name=currencyid                     desc='The unique id of the type of currency being used.'/>" + "<output name=exchangerate                   desc='Indicates the exchange rate for the transaction.' />" + "<output name=timecreated                    desc='The time the vendor was created.'/>" + "<output name=timemodified                   desc='The time the vendor was modified.'/>" + OperationBase.CustomFieldOutputs;
        /// <summary>
        /// Lists the names that WriteLineItems writes for each line, plus itemcount from
        /// WriteDepositFields. itemrefid and itemtxntype are output only.
        /// </summary>
        public static readonly string LineItemOutputDescription = "<output name=itemcount                     desc='The count of line items.'/>" + "<output name=itemaccount#                  desc='A reference to the account funds are being deposited to.'/>" + "<output name=itemaccountid#                desc='A reference to the account funds are being deposited to.'/>" + "<output name=itemamount#                   desc='The total amount of this deposit line item. This should be a positive number.'/>" + "<output name=itemchecknumber#              desc='The check number for this deposit line item.'/>" + "<output name=itemclass#                    desc='Specifies the class of the deposit line item.'/>" + "<output name=itemclassid#                  desc='Specifies the class of the deposit line item.'/>" + "<output name=itementityname#               desc='An entity name for this deposit line item.'/>" + "<output name=itementityid#                 desc='An entity name for this deposit line item.'/>" + "<output name=itemmemo#                     desc='A memo for this deposit line.'/>" + "<output name=itempaymentid#                desc='The PaymentTxnId for this deposit line item.'/>" + "<output name=itempaymentlineid#            desc='The PaymentTxnLineId for this deposit line item.'/>" + "<output name=itempaymentmethod#            desc='The payment method (funding source) for this deposit line item. For example: \"cash\", \"check\", or \"Master Card\".'/>" + "<output name=itempaymentmethodid#          desc='The payment method (funding source) for this deposit line item.'/>" + "<output name=itemlineid#                   desc='The line id of the item. This lineId can be used to update this item.'/>" + "<output name=itemrefid#                    desc='Identification number of the transaction associated with this deposit line.'/>" + "<output name=itemtxntype#                  desc='Type of a linked transaction.'/>";
    }
}
