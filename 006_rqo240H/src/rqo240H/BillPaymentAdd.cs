/*
 * Builds and sends bill payment add requests for check and credit card payments, then writes the
 * returned payment as output rows. lSq and lSM follow the same path with their own payment method:
 * s copies the header inputs onto a BillPaymentWrapper and calls h for the applied-to lines, T
 * sends the add, x sets custom fields, and A, D and F write rows through WritePaymentFields and
 * WriteAppliedToLines. EditMode decides how h treats applied-to lines; both subclasses return 0,
 * so h clears the lines and adds one per input. A batch flag and a write-to-file input change what
 * is produced after the request is built. F() and the static field i describe the accepted inputs
 * and the produced outputs as XML fragments.
 */
using System;


namespace rqo240H {
	/// <summary>
	/// Shared base for the check and credit card add operations: holds the input and output
	/// schemas, the request-building steps and the row-writing steps, with EditMode supplied by
	/// each subclass.
	/// </summary>
	internal class lSF : OperationBase {
		protected internal virtual string F() {

			// Returns the input schema as concatenated input elements; names ending in # repeat
			// per applied-to line, and appliedto_behavior is listed only when EditMode() is 1, the
			// only mode in which h reads a per-line behavior.
			return "" +
			"<input name='accountspayableid'          desc='A reference to the Accounts Payable account where the money received from this transaction will go.' />" +
			"<input name='accountspayable'                 desc='A reference to the Accounts Payable account where the money received from this transaction will go.' />" +
			"<input name='appliedtorefid#'                 desc='The ref id to be applied. In a ReceivePayment message, each AppliedTo aggregate represents the transaction that this part of the payment is being applied to.' />" +
			"<input name='appliedtocreditamount#'          desc='The credit applied amount to be applied.' />" +
			"<input name='appliedtocreditmemoid#'          desc='The credit memo id to be applied.' />" +
			"<input name='appliedtodiscountaccountid#'     desc='The discount account id to be applied.' />" +
			"<input name='appliedtodiscountaccountname#'   desc='The discount account name to be applied.' />" +
			"<input name='appliedtodiscountamount#'        desc='The discount amount to be applied.' />" +
			"<input name='appliedtoamount#'                desc='The payment amount to be applied.' />" +

			(
				EditMode() == 1
				? "<input name=appliedto_behavior#  desc='The behavior for the appliedto. This is required for updating appliedto. There are three behaviors: Add, Delete and Update.' values='ADD,DELETE,UPDATE'/>"
				: ""
			) +


			"<input name='bankaccountid'                    desc='A refers to the account from which the funds are being drawn for this bill payment. This property is only applicable to the Check PaymentMethod.' />" +
			"<input name='bankaccountname'                  desc='A refers to the account from which the funds are being drawn for this bill payment. This property is only applicable to the Check PaymentMethod.' />" +
			"<input name='creditcardid'                     desc='A refers to the credit card account to which this payment is being charged. This property is only applicable to the CreditCard PaymentMethod' />" +
			"<input name='creditcardname'                   desc='A refers to the credit card account to which this payment is being charged. This property is only applicable to the CreditCard PaymentMethod' />" +
			"<input name='istobeprinted'                    desc='Indicates whether or not the transaction is to be printed. If set to true, the \"To Be Printed\" box in the QuickBooks user interface will be checked.' default='false' />" +
			"<input name='memo'                             desc='A memo to appear on internal reports.' />" +
			"<input name='payeeid'                          desc='A reference to entity from whom merchandise was purchased. Either PayeeId or PayeeName is required.' />" +
			"<input name='payeename'                        desc='A reference to entity from whom merchandise was purchased. Either PayeeId or PayeeName is required.' />" +
			"<input name='referencenumber'                  desc='The reference number assigned to a transaction.'/>" +
			"<input name='date'                           desc='The date of the transaction. The standard formatting for dates is YYYY-MM-DD; i.e., September 2, 2002 is formatted as 2002-09-02.' />";
		}


		/// <summary>
		/// Adds, updates or deletes the applied-to lines of the bill payment.
		/// </summary>
		/// <param name="domQuery"></param>
		/// <param name="icRequest"></param>
		protected internal void h(OperationContext domQuery, BillPaymentWrapper icRequest) {

			// Stays null unless EditMode() is 1; only that mode fills it and later reads it for
			// pruning.
			string[] existingRefIds = null;
			// The line count comes from the appliedtorefid inputs alone; the other per-line inputs
			// are read at the same indices, so their values beyond this count are ignored.
			int lineCount = domQuery.InputCount("appliedtorefid");
			int i;
			string updatedRefIds, refId, creditAmount, creditMemoId, discountAccountId, discountAccountName, discountAmount, amount, behavior;
			int lineIndex, existingIndex;
			string existingRefId, deleteAbsentLines;

			// In update mode (Hg() == 1), the ref ids already on the request are copied first, so
			// absent lines can be pruned later. In add mode
			// (Hg() == 0), the existing lines are cleared, so only the given lines are sent.
			if (EditMode() == 1) {

				// The snapshot is taken before any line is added or removed. It is used to prune
				// absent lines later.
				existingRefIds = new string[icRequest.AppliedToTxnCount()];
				i = 0;
				while (i < icRequest.AppliedToTxnCount()) {
					existingRefIds[i] = icRequest.GetAppliedToTxnId(i);
					i++;
				}
			}
			else if (EditMode() == 0) {
				// Clearing first makes line i of the request match input line i, which is why
				// lineIndex can stay equal to i in this mode.
				icRequest.ClearAppliedToTxns();
			}

			// Collects the ref id of every non-ADD line, each followed by a comma, e.g. UPDATE A
			// then DELETE B gives "A,B,"; the pruning step below keeps any line named here.
			updatedRefIds = "";
			for (i = 0; i < lineCount; i++) {
				refId = domQuery.GetInputAt("appliedtorefid", i);
				creditAmount = domQuery.GetInputAt("appliedtocreditamount", i);
				creditMemoId = domQuery.GetInputAt("appliedtocreditmemoid", i);
				discountAccountId = domQuery.GetInputAt("appliedtodiscountaccountid", i);
				discountAccountName = domQuery.GetInputAt("appliedtodiscountaccountname", i);
				discountAmount = domQuery.GetInputAt("appliedtodiscountamount", i);
				amount = domQuery.GetInputAt("appliedtoamount", i);
				behavior = domQuery.GetInputAt("appliedto_behavior", i);


				// Default target line is the input index; in update mode the ADD and lookup
				// branches replace it, and in any mode other than 0 or 1 the values are written
				// onto the existing line at this index.
				lineIndex = i;

				if (EditMode() == 1) {

					// Update mode requires a behavior on every line; a missing one stops the
					// operation, while lines handled earlier in the loop have already been changed
					// on the request.
					if (TextHelper.IsEmpty(behavior)) {
					
						throw CodedErrors.Create("500", "The {0} must be specified for Update items.",  "appliedto_behavior");
					}


					// Behavior is compared case-insensitively; ADD appends a new line and targets
					// it, e.g. with 3 existing lines the new one gets index 3.
					if (behavior.ToUpper().Equals("ADD")) {
						icRequest.AddAppliedToTxn();
						lineIndex = icRequest.AppliedToTxnCount() - 1;
					}
					else
					{
						// Any behavior other than ADD, including DELETE and UPDATE, must name an
						// existing line by ref id; the first line with an equal id becomes the
						// target.
						updatedRefIds = updatedRefIds + refId + ",";
						existingIndex = 0;
						while (existingIndex < icRequest.AppliedToTxnCount()) {
							if (string.Equals(refId, icRequest.GetAppliedToTxnId(existingIndex))) {
								lineIndex = existingIndex;
								break;
							}
							existingIndex++;
						}
						// The search reaches the count only when no line matched, so an unknown
						// ref id throws instead of editing some other line.
						if (existingIndex == icRequest.AppliedToTxnCount()) {

							throw CodedErrors.Create("500", "The appliedto item of refid {0} can not be found.", refId);
						}
					}
					// DELETE removes the matched line and skips the field setters, so values given
					// for a deleted line are ignored.
					if (behavior.ToUpper().Equals("DELETE")) {
						icRequest.RemoveAppliedToTxn(lineIndex);
						continue;
					}
				}
				else if (EditMode() == 0) {
					//add request
					icRequest.AddAppliedToTxn();
				}


				///*** Apply To Ref ID
				if (IsGiven(refId))  {
					// Each setter runs only when IsGiven accepts the input, so an omitted field
					// keeps what the line already holds: the existing value in update mode,
					// nothing on a freshly added line.
					icRequest.SetAppliedToTxnId(lineIndex, refId);
				}


				///*** Apply To Credit Amount
				if (IsGiven(creditAmount))  {
					// Credit, discount and payment amounts all pass through TrimDecimals with 2
					// before being set.
					icRequest.SetAppliedToTxnCreditMemoAppliedAmount(lineIndex, TrimDecimals(creditAmount, 2));
				}

				///*** Apply To Credit Memo ID
				if (IsGiven(creditMemoId))  {
					icRequest.SetAppliedToTxnCreditMemoId(lineIndex, creditMemoId);
				}

				///*** Apply To Discount Account ID
				if (IsGiven(discountAccountId))  {
					icRequest.SetAppliedToTxnDiscountAccountId(lineIndex, discountAccountId);
				}

				///*** Apply To Discount Account Name
				if (IsGiven(discountAccountName))  {
					icRequest.SetAppliedToTxnDiscountAccountName(lineIndex, discountAccountName);
				}

				///*** Apply To Discount Amount
				if (IsGiven(discountAmount))  {
					icRequest.SetAppliedToTxnDiscountAmount(lineIndex, TrimDecimals(discountAmount, 2));
				}

				///*** Apply To Amount
				if (IsGiven(amount))  {
					icRequest.SetAppliedToTxnPaymentAmount(lineIndex, TrimDecimals(amount, 2));
				}
			}

			// Pruning runs only in update mode and only when deleteabsentlines mentions one of the
			// two applied-to aggregate names; the value is lowercased first, so the match ignores
			// case.
			if (EditMode() == 1) {
				if (!TextHelper.IsEmpty(domQuery.GetInput("deleteabsentlines"))) {

					deleteAbsentLines = domQuery.GetInput("deleteabsentlines").ToLower();
					if (deleteAbsentLines.Contains("billpaymentchecksappliedto") || deleteAbsentLines.Contains("" + "billpaymentcreditcardsappliedto")) {
						// For each ref id present before this call but missing from updatedRefIds,
						// the first line still carrying it is removed. Example: snapshot A,B,C
						// with inputs UPDATE A and DELETE B gives "A,B,", so only C is removed
						// here; B was removed earlier. Lines added with ADD are not in the
						// snapshot and stay.
						for (i = 0; i < existingRefIds.Length; i++) {
							existingRefId = existingRefIds[i];
							if ((updatedRefIds.IndexOf(existingRefId) == -1)) {
								for (lineIndex = 0; lineIndex < icRequest.AppliedToTxnCount(); lineIndex++) {
									// Removing shifts later indices down, so the inner loop stops
									// at the first match rather than continuing over shifted
									// lines.
									if (existingRefId.Equals(icRequest.GetAppliedToTxnId(lineIndex))) {
										icRequest.RemoveAppliedToTxn(lineIndex);
										break;
									}
								}
							}
						}
					}
				}
			}
		}



		/// <summary>
		/// Copies the header inputs onto the request, each set only when IsGiven accepts it; the
		/// payment method comes from the caller rather than the inputs, and h builds the applied-to
		/// lines at the end.
		/// </summary>
		protected internal void s(OperationContext domQuery, BillPaymentWrapper icRequest, string paymentMethod) {

			string accountsPayableId = domQuery.GetInput("accountspayableid");
			string accountsPayable, bankAccountId, bankAccountName, creditCardId, creditCardName, memo, payeeId, payeeName, referenceNumber, isToBePrinted, date, exchangeRate;
			///*** Accounts Payable ID
			if (IsGiven(accountsPayableId))  {
				icRequest.SetApAccountId(accountsPayableId);
			}
			///*** Accounts Payable
			accountsPayable = domQuery.GetInput("accountspayable");
			if (IsGiven(accountsPayable))  {
				icRequest.SetApAccountName(accountsPayable);
			}

			///*** Bank Account ID
			bankAccountId = domQuery.GetInput("bankaccountid");
			if (IsGiven(bankAccountId))  {
				icRequest.SetBankAccountId(bankAccountId);
			}
			///*** Bank Account Name
			bankAccountName = domQuery.GetInput("bankaccountname");
			if (IsGiven(bankAccountName))  {
				icRequest.SetBankAccountName(bankAccountName);
			}
			///*** Credit Card ID
			creditCardId = domQuery.GetInput("creditcardid");
			if (IsGiven(creditCardId))  {
				icRequest.SetCreditCardAccountId(creditCardId);
			}
			///*** Credit Card Name
			creditCardName = domQuery.GetInput("creditcardname");
			if (IsGiven(creditCardName))  {
				icRequest.SetCreditCardAccountName(creditCardName);
			}
			///*** Memo
			memo = domQuery.GetInput("memo");
			if (IsGiven(memo))  {
				icRequest.SetMemo(memo);
			}
			///*** Payee ID
			payeeId = domQuery.GetInput("payeeid");
			if (IsGiven(payeeId))  {
				icRequest.SetPayeeId(payeeId);
			}
			///*** Payee Name
			payeeName = domQuery.GetInput("payeename");
			if (IsGiven(payeeName))  {
				icRequest.SetPayeeName(payeeName);
			}
			///*** Payment Method ID


			if (IsGiven(paymentMethod))  {
				// The method name is matched case-insensitively: check maps to 0 and creditcard to
				// 1, the same numbers WritePaymentFields turns back into Check and CreditCard; any
				// other value leaves the method unset.
				if (paymentMethod.ToLower().Equals("check"))  {
					icRequest.SetPaymentMethod(0);
				}
				else if (paymentMethod.ToLower().Equals("creditcard"))  {
					icRequest.SetPaymentMethod(1);
				}
			}
			///*** To Be Printed
			referenceNumber = domQuery.GetInput("referencenumber");
			isToBePrinted = domQuery.GetInput("istobeprinted");
			// A check payment (method 0) cannot carry both a reference number and istobeprinted
			// true; istobeprinted counts as false when ToBoolean falls back to its default.
			if (icRequest.GetPaymentMethod() == 0 && TextHelper.ToBoolean(isToBePrinted, false) && !TextHelper.IsEmpty(referenceNumber)) {
				throw CodedErrors.Create("500", "Can not specify the referencenumber and set the istobeprinted to true for check payment at same time.");
			}

			// A reference number takes precedence over printing: when one is given, istobeprinted
			// is not set at all; otherwise it is set, false unless the input reads as true.
			if (!TextHelper.IsEmpty(referenceNumber)) {
				icRequest.SetRefNumber(referenceNumber);
			}
			else {
				icRequest.SetIsToBePrinted(TextHelper.ToBoolean(isToBePrinted, false));
			}

			///*** Date
			date = domQuery.GetInput("date");
			if (IsGiven(date))  {
				icRequest.SetTxnDate(OperationBase.FormatDate(date));
			}
			///*** Exchange Rate
			exchangeRate = domQuery.GetInput("exchangerate");
			if (IsGiven(exchangeRate))  {
				icRequest.Sk("ExchangeRate=" + exchangeRate);
			}
			// h reads its per-line inputs from the same context, so one call to s builds the whole
			// request before it is sent.
			h(domQuery, icRequest);
		}

		/// <summary>
		/// add bill payment.
		/// </summary>
		/// <param name="domQuery"></param>
		/// <param name="icRequest"></param>
		/// <param name="attr"></param>
		protected internal void A(OperationContext domQuery, BillPaymentWrapper icRequest, string attr) {

			// Writes results with an empty field filter, which makes WritePaymentFields write
			// every field group.
			D(domQuery, icRequest, attr, new SimpleList<string>());

		}

		protected internal void D(OperationContext domQuery, BillPaymentWrapper icRequest, string attr, SimpleList<string> outputFields) {
			// Forwards with an empty rows@next value and the given field filter.
			this.F(domQuery, icRequest, attr, "", outputFields);
		}

		/// <summary>
		/// add BillPayment, outputitem:
		/// 
		///    applyto, return one row for each applied-to line of the bill payment.
		///    otherwise, return the bill payment with its applied-to lines.
		/// 
		/// </summary>
		/// <param name="domQuery"></param>
		/// <param name="icRequest"></param>
		/// <param name="attr"></param>
		/// <param name="rowsNext"></param>
		/// <param name="outputFields"></param>
		protected internal void F(OperationContext domQuery, BillPaymentWrapper icRequest, string attr, string rowsNext, SimpleList<string> outputFields) {
			// The returned data is logged before any row is written.
			LogResponse(domQuery, null, icRequest.HX());

			djn = true;

			string outputItem = domQuery.GetInput("outputitem");

			// Per-line output is chosen only when outputitem equals applyto exactly,
			// case-sensitive; an empty or different value produces a single row holding the
			// payment and all its lines.
			if (!(TextHelper.IsEmpty(outputItem) || !outputItem.Equals("applyto"))) {
				// Each applied-to line becomes its own row, repeating the payment fields in every
				// row.
				WriteAppliedToLines(domQuery, icRequest, true, rowsNext, outputFields);   // only extract each applyto
			}
			else {

				WritePaymentFields(domQuery, icRequest, outputFields);
				// All lines go into the same row at indices 0, 1, 2 and so on, then the row is
				// closed once.
				WriteAppliedToLines(domQuery, icRequest, false, rowsNext, outputFields);  // extract both payment and each part

				domQuery.SetValue("rows@next", rowsNext);
				domQuery.EndRow();

			}

		}



		private void WritePaymentFields(OperationContext domQuery, BillPaymentWrapper icRequest, SimpleList<string> outputFields) {

			// An empty filter means all groups; otherwise each group is written only when its name
			// is in the list.
			int fieldCount = outputFields.Size();

			if (fieldCount == 0 || outputFields.Contains("TxnID") ) {
				domQuery.SetValue("id", icRequest.GetTxnId());
			}

			if (fieldCount == 0 || outputFields.Contains("RefNumber") ) {
				domQuery.SetValue("referencenumber", icRequest.GetRefNumber());
			}

			if (fieldCount == 0 || outputFields.Contains("TxnNumber") ) {
				domQuery.SetValue("txnnumber", icRequest.Sk("TransactionNumber"));
			}


			if (fieldCount == 0 || outputFields.Contains("BillAddress") ) {
				WriteAddress(domQuery, "", icRequest.GetAddress());
			}

			// Amount, exchange rate and home-currency amount are written even when empty if there
			// is no filter, but only when non-empty if the filter lists them; the date and time
			// fields require a value in both cases.
			if (fieldCount == 0 || (outputFields.Contains("Amount") && !TextHelper.IsEmpty(icRequest.GetAmount()))) {
				domQuery.SetValue("amount", icRequest.GetAmount());
			}

			if (fieldCount == 0 || outputFields.Contains("Memo") ) {
				domQuery.SetValue("memo", icRequest.GetMemo());
			}

			if (fieldCount == 0 || outputFields.Contains("APAccountRef") ) {
				domQuery.SetValue("accountspayableid", icRequest.GetApAccountId());
				domQuery.SetValue("accountspayable", icRequest.GetApAccountName());
			}

			if (fieldCount == 0 || outputFields.Contains("BankAccountRef") ) {
				domQuery.SetValue("bankaccountid", icRequest.GetBankAccountId());
				domQuery.SetValue("bankaccountname", icRequest.GetBankAccountName());
			}

			if (fieldCount == 0 || outputFields.Contains("CreditCardAccountRef") ) {
				domQuery.SetValue("creditcardid", icRequest.GetCreditCardAccountId());
				domQuery.SetValue("creditcardname", icRequest.GetCreditCardAccountName());
			}

			if (fieldCount == 0 || outputFields.Contains("PayeeEntityRef") ) {
				domQuery.SetValue("payeeid", icRequest.GetPayeeId());
				domQuery.SetValue("payeename", icRequest.GetPayeeName());
			}

			// istobeprinted and paymentmethod ignore the filter and are written on every call; a
			// payment method other than 0 or 1 writes no paymentmethod.
			domQuery.SetValue("istobeprinted", icRequest.IsToBePrinted() ? "true" : "false");


			if (icRequest.GetPaymentMethod() == 0) {
				// Check
				domQuery.SetValue("paymentmethod", "Check");
			}
			else if (icRequest.GetPaymentMethod() == 1) {
				// CC
				domQuery.SetValue("paymentmethod", "CreditCard");
			}

			if ((fieldCount == 0 || outputFields.Contains("TxnDate")) && !TextHelper.IsEmpty(icRequest.GetTxnDate())) {
				domQuery.SetValue("date", icRequest.GetTxnDate());
			}

			if ((fieldCount == 0 || outputFields.Contains("TimeCreated")) && !TextHelper.IsEmpty(icRequest.Sk("TimeCreated"))) {
				domQuery.SetValue("timecreated", icRequest.Sk("TimeCreated"));
			}

			if ((fieldCount == 0 || outputFields.Contains("TimeModified")) && !TextHelper.IsEmpty(icRequest.Sk("TimeModified"))) {
				domQuery.SetValue("timemodified", icRequest.Sk("TimeModified"));
			}

			if (fieldCount == 0 || (outputFields.Contains("ExchangeRate") && !TextHelper.IsEmpty(icRequest.Sk("ExchangeRate")))) {
				domQuery.SetValue("exchangerate", icRequest.Sk("ExchangeRate"));
			}

			if (fieldCount == 0 || (outputFields.Contains("AmountInHomeCurrency") && !TextHelper.IsEmpty(icRequest.Sk("AmountInHomeCurrency")))) {
				domQuery.SetValue("amountinhomecurrency", icRequest.Sk("AmountInHomeCurrency"));
			}
		
			// The applied-to aggregate is added only when IncludeLineItems reads as true and the
			// payment has at least one line.
			if ((fieldCount == 0 || outputFields.Contains("AppliedToTxnRet")) && TextHelper.ToBoolean(domQuery.GetInput("IncludeLineItems"), false) && icRequest.AppliedToTxnCount() > 0) {
				domQuery.SetValue("AppliedToAggregate", ExtractElements(icRequest.HX(), "AppliedToTxnRet"));
			}

			// Custom fields are written on every call, whatever the filter holds.
			WriteCustomFields(domQuery, icRequest.HX());
		}

		/// <summary>
		/// Writes the fields of each applied-to line; eachLine chooses between one closed row per
		/// line and indexed values inside the caller's open row.
		/// </summary>
		private void WriteAppliedToLines(OperationContext domQuery, BillPaymentWrapper icRequest, bool eachLine, string attr, SimpleList<string> outputFields) {
			int row = -1;

			for (int i = 0; i < icRequest.AppliedToTxnCount(); i++) {
				if (eachLine) {
					// Per-line mode writes every line at index 0 of a fresh row; otherwise row
					// counts up from 0, so three lines land at 0, 1 and 2.
					row = 0; // output current
				}
				else {
					row++;
				}

				// Amount, balance, credit amount, discount amount and date are skipped when empty,
				// while ids, names, reference number and type are written even when empty.
				if (!TextHelper.IsEmpty(icRequest.GetAppliedToTxnPaymentAmount(i))) {
					domQuery.SetValueAt("appliedtoamount", icRequest.GetAppliedToTxnPaymentAmount(i), row);
				}

				if (!TextHelper.IsEmpty(icRequest.GetAppliedToTxnBalanceRemaining(i))) {
					domQuery.SetValueAt("appliedtobalanceremaining", icRequest.GetAppliedToTxnBalanceRemaining(i), row);
				}

				if (!TextHelper.IsEmpty(icRequest.GetAppliedToTxnCreditMemoAppliedAmount(i))) {
					domQuery.SetValueAt("appliedtocreditamount", icRequest.GetAppliedToTxnCreditMemoAppliedAmount(i), row);
				}

				domQuery.SetValueAt("appliedtocreditmemoid", icRequest.GetAppliedToTxnCreditMemoId(i), row);
				domQuery.SetValueAt("appliedtodiscountaccountid", icRequest.GetAppliedToTxnDiscountAccountId(i), row);
				domQuery.SetValueAt("appliedtodiscountaccountname", icRequest.GetAppliedToTxnDiscountAccountName(i), row);

				if (!TextHelper.IsEmpty(icRequest.GetAppliedToTxnDiscountAmount(i))) {
					domQuery.SetValueAt("appliedtodiscountamount", icRequest.GetAppliedToTxnDiscountAmount(i), row);
				}

				domQuery.SetValueAt("appliedtorefid", icRequest.GetAppliedToTxnId(i), row);
				domQuery.SetValueAt("appliedtoreferencenumber", icRequest.GetAppliedToTxnRefNumber(i), row);

				if (!TextHelper.IsEmpty(icRequest.GetAppliedToTxnDate(i))) {
					domQuery.SetValueAt("appliedtotxndate", icRequest.GetAppliedToTxnDate(i), row);
				}

				domQuery.SetValueAt("appliedtotxntype", icRequest.GetAppliedToTxnType(i), row);

				if (eachLine) {
					// Each per-line row also gets the payment fields and attr as its rows@next
					// value before it is closed.
					WritePaymentFields(domQuery, icRequest, outputFields);
					domQuery.SetValue("rows@next", attr);
					domQuery.EndRow();
				}
			} // end of for
			
		}
		/// <summary>
		/// add custom columns.
		/// </summary>
		/// <param name="domQuery"></param>
		/// <param name="icRequest"></param>
		protected internal void x(OperationContext domQuery, BillPaymentWrapper icRequest) {

			// Custom fields pair customfield_name i with customfield_value i by index.
			int fieldCount = domQuery.InputCount("customfield_name");
			bool hasCustomFields = false;


			icRequest.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");

			string id = icRequest.GetTxnId();

			if (fieldCount > 0) {
				// When any custom field input exists, Q runs Get for the id and AfterExchange
				// before any field is set.
				Q(domQuery, icRequest, id);
			}

			for (int i = 0; i < fieldCount; i++) {
				string name = domQuery.GetInputAt("customfield_name", i);
				// Blank names are skipped; a missing value is sent as an empty string.
				if (!TextHelper.IsEmpty(name)) {
					string value = domQuery.GetInputAt("customfield_value", i);
					value = (value != null ? value : "");
					icRequest.SetCustomField(name, value);
					hasCustomFields = true;
				}
			}

			if (hasCustomFields) {
				// Q runs a second time only when at least one field was set, so inputs with only
				// blank names cause no second call.
				Q(domQuery, icRequest, id);
			}

		}

		/// <summary>
		/// T, Q, F and M each make one call on the wrapper and then pass it to
		/// ExchangeSteps.AfterExchange; the add path uses T.
		/// </summary>
		protected internal void T(OperationContext domQuery, BillPaymentWrapper icRequest) {
			icRequest.Add();
			ExchangeSteps.AfterExchange(icRequest, domQuery, null);

		}
		protected internal void Q(OperationContext domQuery, BillPaymentWrapper icRequest, string id) {
			icRequest.Get(id);
			ExchangeSteps.AfterExchange(icRequest, domQuery, null);
		}
		protected internal void F(OperationContext domQuery, BillPaymentWrapper icRequest) {
			icRequest.Delete();
			ExchangeSteps.AfterExchange(icRequest, domQuery, null);


		}

		protected internal void M(OperationContext domQuery, BillPaymentWrapper icRequest) {
			icRequest.Update();
			ExchangeSteps.AfterExchange(icRequest, domQuery, null);

		}


		/// <summary>
		/// Output schema: address outputs, then the payment and per-line fields (names ending in #
		/// repeat per line), then the custom field outputs.
		/// </summary>
		public static string i = OperationBase.AddressOutputs("", "BillPayment") +
								"<output name='amount'                          desc='The amount of the payment received from the Customer.' />" +
								"<output name='accountspayableid'               desc='A reference to the Accounts Payable account where the money received from this transaction will go.' />" +
								"<output name='accountspayable'                 desc='A reference to the Accounts Payable account where the money received from this transaction will go.' />" +
								"<output name='appliedtoamount#'                desc='The amount to be applied.'/>" +
								"<output name='appliedtobalanceremaining#'      desc='The balance remaining to be applied.'/>" +
								"<output name='appliedtocreditamount#'          desc='The credit applied amount to be applied.'/>" +
								"<output name='appliedtocreditmemoid#'          desc='The credit memo id to be applied.'/>" +
								"<output name='appliedtodiscountaccountid#'     desc='The discount account id to be applied.'/>" +
								"<output name='appliedtodiscountaccountname#'   desc='The discount account name to be applied.'/>" +
								"<output name='appliedtodiscountamount#'        desc='The discount amount to be applied.'/>" +
								"<output name='appliedtorefid#'                 desc='The ref id to be applied.'/>" +
								"<output name='appliedtoreferencenumber#'       desc='The ref number to be applied.'/>" +
								"<output name='appliedtotxndate#'               desc='The txn date to be applied.'/>" +
								"<output name='appliedtotxntype#'               desc='The txn type to be applied.'/>" +
								"<output name='bankaccountid'                   desc='A refers to the account from which the funds are being drawn for this bill payment. This property is only applicable to the Check PaymentMethod.' />" +
								"<output name='bankaccountname'                 desc='A refers to the account from which the funds are being drawn for this bill payment. This property is only applicable to the Check PaymentMethod.' />" +
								"<output name='creditcardid'                    desc='A refers to the credit card account to which this payment is being charged. This property is only applicable to the CreditCard PaymentMethod' />" +
								"<output name='creditcardname'                  desc='A refers to the credit card account to which this payment is being charged. This property is only applicable to the CreditCard PaymentMethod' />" +
								"<output name='istobeprinted'                   desc='Indicates whether or not the transaction is to be printed. If set to true, the \"To Be Printed\" box in the QuickBooks user interface will be checked. This only works for check payment.' />" +
								"<output name='memo'                            desc='A memo to appear on internal reports.'/>" +
								"<output name='payeeid'                         desc='A reference to entity from whom merchandise was purchased.' />" +
								"<output name='payeename'                       desc='A reference to entity from whom merchandise was purchased.' />" +
								"<output name='paymentmethod'                   desc='Indicates whether the Bill Payment is being made with a check or a credit card.' />" +
								"<output name='id'                              desc='An Id is an alphanumerical identifier assigned by the server whenever an object is added to QuickBooks. '/>" +
								"<output name='referencenumber'                 desc='The reference number assigned to a transaction.'/>" +
								"<output name='date'                            desc='The date of the transaction.'/>" +
								"<output name='timecreated'                     desc='The time the invoice was created.'/>" +
								"<output name='timemodified'                    desc='The time the invoice was modified.'/>" +
								OperationBase.CustomFieldOutputs;
	}
}








namespace rqo240H {

	/// <summary>
	/// for check payment.
	/// </summary>
	class lSq : lSF, Operation {
		#region ~ GetResults - Generate ResultSet
		/// <summary>
		/// Any failure while building, sending or writing is rethrown wrapped in
		/// OperationFailedException.
		/// </summary>
		public void Run(OperationContext domQuery) {

			BillPaymentWrapper icRequest = new BillPaymentWrapper(domQuery);

			try {
				//Build QBXML for Query
				AddCheckPayment(domQuery, icRequest);


			} catch (Exception e) {
				throw new OperationFailedException(e);
			}
		}


		public string mj() {
			string returnValue = "";
			return returnValue;

		}
		#endregion

		/// <summary>
		/// Adds a check bill payment: builds the request with payment method check, sends it unless
		/// writetofile is set, then sets custom fields and writes either the batch fragment or the
		/// result rows.
		/// </summary>
		private void AddCheckPayment(OperationContext domQuery, BillPaymentWrapper icRequest) {

			s(domQuery, icRequest, "check");

			// isBatchRequest is compared ignoring case, here and again after the send, where it
			// selects the kind of output.
			if (TextHelper.EqualsIgnoreCase(domQuery.GetInput("isBatchRequest"), "true"))  {
				icRequest.Sd(1);
			}

	
			LogRequest(domQuery, "BillPaymentCheckAdd", null);

			if (TextHelper.IsEmpty(domQuery.GetInput("writetofile")))  {
				try {
					try {
						// The request text is logged in finally, so it is recorded even when the
						// send fails; the failure is wrapped and rethrown.
						T(domQuery, icRequest);

					} catch (Exception e) {
						throw new OperationFailedException(e);
					}
				} finally {
					LogRequest(domQuery, null, icRequest.Hq());
				}

				LogResponse(domQuery, "BillPaymentCheckAdd", null);
				// x reads the id with GetTxnId after the add has run.
				x(domQuery, icRequest);

				if (TextHelper.EqualsIgnoreCase(domQuery.GetInput("isBatchRequest"), "true"))  {
					string batchRequest = icRequest.Hq();
					// Batch mode writes one row holding the request text cut at the positions of
					// the BillPaymentCheckAddRq opening tag and the closing QBXMLMsgsRq tag,
					// instead of the payment rows.
					batchRequest = StringParts.Between(batchRequest, batchRequest.IndexOf("<BillPaymentCheckAddRq>"), batchRequest.IndexOf("</QBXMLMsgsRq>"));
					domQuery.SetValue("QBBatchRequestAggregate", batchRequest);
					domQuery.EndRow();
				}
				else {
					// Normal mode writes the payment rows with no field filter.
					A(domQuery, icRequest, "Add BillPayment Success.");

				}
			}
			else {
				//Write out the query to a file for functional tests
				icRequest.Sk("FullRequest=True");
				// With writetofile, the request still goes through T and its text is written to
				// the file; no custom fields or result rows are produced.
				icRequest.Sd(1);
				T(domQuery, icRequest);
				WriteRequestToFile(domQuery, icRequest.Hq());
			}

		}

		/// <summary>
		/// Mode 0 makes h clear existing lines and add one per input, and keeps appliedto_behavior
		/// out of the input schema.
		/// </summary>
		protected internal override int EditMode() {
			int returnValue = 0;
			return returnValue;
		}
	}





	/// <summary>
	/// for Credit Card payment.
	/// </summary>
	class lSM : lSF, Operation {
		#region ~ GetResults - Generate ResultSet
		/// <summary>
		/// Same failure wrapping as the check operation.
		/// </summary>
		public void Run(OperationContext domQuery) {

			BillPaymentWrapper icRequest = new BillPaymentWrapper(domQuery);

			try {
				//Build QBXML for Query
				AddCreditCardPayment(domQuery, icRequest);

			} catch (Exception e) {
				throw new OperationFailedException(e);
			}
		}


		public string mj() {
			string returnValue = "";
			return returnValue;

		}
		#endregion

		/// <summary>
		/// Same steps as the check path, except for the creditcard method and the
		/// BillPaymentCreditCardAdd names used for logging and for cutting the batch fragment.
		/// </summary>
		private void AddCreditCardPayment(OperationContext domQuery, BillPaymentWrapper icRequest) {

			s(domQuery, icRequest, "creditcard");

			if (TextHelper.EqualsIgnoreCase(domQuery.GetInput("isBatchRequest"), "true"))  {
				icRequest.Sd(1);
			}

	
			LogRequest(domQuery, "BillPaymentCreditCardAdd", null);

			if (TextHelper.IsEmpty(domQuery.GetInput("writetofile")))  {
				try {
					try {
						T(domQuery, icRequest);

					} catch (Exception e) {
						throw new OperationFailedException(e);
					}
				} finally {
					LogRequest(domQuery, null, icRequest.Hq());
				}

				LogResponse(domQuery, "BillPaymentCreditCardAdd", null);
				x(domQuery, icRequest);

				if (TextHelper.EqualsIgnoreCase(domQuery.GetInput("isBatchRequest"), "true"))  {
					string batchRequest = icRequest.Hq();
					// The fragment starts at the BillPaymentCreditCardAddRq opening tag, matching
					// the request name used here.
					batchRequest = StringParts.Between(batchRequest, batchRequest.IndexOf("<BillPaymentCreditCardAddRq>"), batchRequest.IndexOf("</QBXMLMsgsRq>"));
					domQuery.SetValue("QBBatchRequestAggregate", batchRequest);
					domQuery.EndRow();
				}
				else {
					A(domQuery, icRequest, "Add BillPayment Success.");

				}
			}
			else {
				//Write out the query to a file for functional tests
				icRequest.Sk("FullRequest=True");
				icRequest.Sd(1);
				T(domQuery, icRequest);
				WriteRequestToFile(domQuery, icRequest.Hq());
			}

		}
		/// <summary>
		/// Same mode 0 as the check operation, so lines are cleared and re-added.
		/// </summary>
		protected internal override int EditMode() {
			int returnValue = 0;
			return returnValue;
		}


	}

}
