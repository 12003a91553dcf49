/*
 * Models a sales receipt on top of the shared sales-transaction fields. BuildFields lets the base
 * run, replaces the customer and template references, adds the receipt-only fields, and places all
 * forty fields by explicit index in a new table. The receipt-only fields are total, deposit
 * account, check number, payment method, pending flag, credit-card info and receipt lines. Getters
 * and setters wrap single fields. Config routes named read and write requests to the credit-card
 * info or to one indexed receipt line, and passes anything else to the base. Updates need at least
 * 5.0.
 */
using System;
using System.ComponentModel;
namespace rqo240H
{
    // ****************************************************
    // class SalesReceipt
    // Description: Describes a SalesReceipt.
    // ****************************************************
    internal sealed class SalesReceipt : SalesTxnBase
    {
        internal AmountField totalAmount;
        internal ReferenceField depositToAccountRef;

        internal StringField checkNumber;

        internal ReferenceField paymentMethodRef;

        internal BoolField isPending;

        /// <summary>
        /// creditCardTxnInfo and salesReceiptLines are created in BuildFields and take table slots
        /// 33 and 36.
        /// </summary>
        internal CreditCardInfoField creditCardTxnInfo;
        internal SalesReceiptLineList salesReceiptLines;

        internal override string GetObjectName()
        {
            return "SalesReceipt";
        }

        internal override int GetItemLinesIndex()
        {
            // 36 must match the slot where BuildFields stores salesReceiptLines; moving that field
            // means changing this value too.
            return 36;
        }

        internal override int GetAccountLinesIndex()
        {
            // -1 lies outside the 0 to 39 table, so no slot is given for account lines.
            return -1;
        }

        protected internal override void BuildFields()
        {
            // The base runs first, so the L and t references created just after it replace
            // whatever base.BuildFields put in them.
            base.BuildFields();

            ((QbxmlComponent)this).fields = new QbField[40];
            // fieldCount is set to 40 at the start instead of being counted, because every slot
            // from 0 to 39 is written by explicit index below; a slot left out would stay null.
            fieldCount = 40;

            //  Initialize these first....
            base.L = new ReferenceField(this, "", "Customer", "CustomerRef", 1, 1, 2);
            // The fields are created before any property is set on them, because creditCardTxnInfo and base.t are
            // configured just below.
            totalAmount = new AmountField(this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
            depositToAccountRef = new ReferenceField(this, "", "DepositToAccount", "DepositToAccountRef", 1, 1, 2);
            checkNumber = new StringField(this, "", "CheckNumber", "CheckNumber", 1, 1, 2, 25);
            paymentMethodRef = new ReferenceField(this, "", "PaymentMethod", "PaymentMethodRef", 1, 1, 2);
            isPending = new BoolField(this, false, "IsPending", "IsPending", 1, 1, 2);
            // The four names given here match the ones SalesReceiptLine.InitializeFields sets on
            // each line.
            salesReceiptLines = new SalesReceiptLineList(this, "SalesReceiptLine", "SalesReceiptLineGroup", "SalesReceiptLineRet", "SalesReceiptLineGroupRet", 1, 1, 2);
            creditCardTxnInfo = new CreditCardInfoField(this, "CreditCardTxnInfo", "CreditCardTxnInfo", 1, 2, 2);
            base.t = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);

            //  ...Then set the properties
            creditCardTxnInfo.h("4.1");
            creditCardTxnInfo.Mark();
            creditCardTxnInfo.SetAlternateName("EXCLUDE");

            base.t.h("3.0");

            ((QbxmlComponent)this).fields[0] = txnId;
            ((QbxmlComponent)this).fields[1] = timeCreated;
            ((QbxmlComponent)this).fields[2] = timeModified;
            ((QbxmlComponent)this).fields[3] = editSequence;
            ((QbxmlComponent)this).fields[4] = txnNumber;
            ((QbxmlComponent)this).fields[5] = base.L;
            ((QbxmlComponent)this).fields[32] = depositToAccountRef;
            ((QbxmlComponent)this).fields[9] = refNumber;
            ((QbxmlComponent)this).fields[8] = txnDate;
            ((QbxmlComponent)this).fields[17] = shipDate;
            ((QbxmlComponent)this).fields[15] = dueDate;
            ((QbxmlComponent)this).fields[36] = salesReceiptLines;
            ((QbxmlComponent)this).fields[11] = shipAddress;
            ((QbxmlComponent)this).fields[10] = billAddress;
            ((QbxmlComponent)this).fields[18] = shipMethodRef;
            ((QbxmlComponent)this).fields[20] = subtotal;
            ((QbxmlComponent)this).fields[21] = itemSalesTaxRef;
            ((QbxmlComponent)this).fields[23] = base.salesTaxTotal;
            ((QbxmlComponent)this).fields[24] = totalAmount;
            ((QbxmlComponent)this).fields[25] = currencyRef;
            ((QbxmlComponent)this).fields[26] = memo;
            ((QbxmlComponent)this).fields[27] = customerMsgRef;
            ((QbxmlComponent)this).fields[28] = isToBePrinted;
            ((QbxmlComponent)this).fields[16] = salesRepRef;
            ((QbxmlComponent)this).fields[12] = isPending;
            ((QbxmlComponent)this).fields[13] = checkNumber;
            ((QbxmlComponent)this).fields[14] = paymentMethodRef;
            ((QbxmlComponent)this).fields[31] = customerSalesTaxCodeRef;
            ((QbxmlComponent)this).fields[22] = salesTaxPercentage;
            ((QbxmlComponent)this).fields[19] = fob;
            ((QbxmlComponent)this).fields[6] = classRef;
            ((QbxmlComponent)this).fields[33] = creditCardTxnInfo;
            ((QbxmlComponent)this).fields[37] = ((TransactionBase)this).tax1Total;
            ((QbxmlComponent)this).fields[38] = tax2Total;
            ((QbxmlComponent)this).fields[39] = fbb;
            ((QbxmlComponent)this).fields[7] = base.t;
            ((QbxmlComponent)this).fields[35] = ((TransactionBase)this).V;
            ((QbxmlComponent)this).fields[34] = other;
            ((QbxmlComponent)this).fields[29] = this.isToBeEmailed;
            ((QbxmlComponent)this).fields[30] = isTaxIncluded;
        }

        public SalesReceipt(object parent, object owner) : base(owner)
        {
            // events is taken from parent only when it is a SalesReceiptEvents. BuildFields then
            // runs once, after base(owner).
            if (parent is SalesReceiptEvents)
            {
                events = (SalesReceiptEvents)parent;
            }
            BuildFields();
        }

        public string GetTotalAmount()
        {
            string result = totalAmount.GetValue();
            return result;
        }

        public string GetDepositToAccountName()
        {
            string result = depositToAccountRef.GetFullName();
            return result;
        }

        public string GetDepositToAccountId()
        {
            string result = depositToAccountRef.GetListId();
            return result;
        }

        public string GetCheckNumber()
        {
            string result = checkNumber.GetValue();
            return result;
        }

        /// <summary>
        /// Ufq and UfX read the payment method's full name and ListId; SetPaymentMethodName and u
        /// write them.
        /// </summary>
        public string Ufq()
        {
            string result = paymentMethodRef.GetFullName();
            return result;
        }

        public string UfX()
        {
            string result = paymentMethodRef.GetListId();
            return result;
        }

        public bool IsPending()
        {
            bool result = isPending.GetValue();
            return result;
        }

        public string GetCreditCardTxnInfo()
        {
            // The credit-card info comes back as one text block through GetText. r writes a whole
            // block through K, and Config reaches single sub-fields.
            string result = creditCardTxnInfo.GetText();
            return result;
        }

        public override ItemList UfP()
        {
            // UfP overrides the base and hands out the receipt line collection, the same list that
            // Config indexes into.
            ItemList result = salesReceiptLines.GetItems();
            return result;
        }

        public void SetDepositToAccountName(string value)
        {
            depositToAccountRef.SetFullName(value);
        }

        public void SetDepositToAccountId(string value)
        {
            depositToAccountRef.SetListId(value);
        }

        public void T(string value)
        {
            // The check number is written through the field's V method rather than ChangeValue.
            checkNumber.V(value);
        }

        public void SetPaymentMethodName(string value)
        {
            paymentMethodRef.SetFullName(value);
        }

        public void u(string value)
        {
            paymentMethodRef.SetListId(value);
        }

        public void e(bool value)
        {
            isPending.M(value);
        }

        public void r(string value)
        {
            creditCardTxnInfo.K(value);
        }

        protected internal override string Config(ConfigLine request)
        {
            //  If the XMLForType is specified to be CCAggregate or CreditCardTxnInfo then always return the CreditCardTxnInfo parameters
            if (request.IsNamed("CreditCardTxnInfo") || request.IsNamed("CCAggregate"))
            {
                // A write stores the whole block through r and then falls through to return an
                // empty string; a read returns the block.
                if (!request.IsRead())
                {
                    r(request.GetValue());
                }
                else
                {
                    return GetCreditCardTxnInfo();
                }
            }
            else if (request.GetName().StartsWith("CreditCardTxnInfo/CreditCardTxnInputInfo/", StringComparison.Ordinal))
            {
                if (!request.IsRead())
                {
                    // 41 is the length of "CreditCardTxnInfo/CreditCardTxnInputInfo/", so the
                    // offset points to the first character after that prefix.
                    creditCardTxnInfo.SetFieldText(StringHelpers.SliceFrom(request.GetName(), 41), request.GetValue());
                }
                else
                {
                    return creditCardTxnInfo.GetFieldText(StringHelpers.SliceFrom(request.GetName(), 41));
                }
            }
            else if (request.GetName().StartsWith("CreditCardTxnInfo/CreditCardTxnResultInfo/", StringComparison.Ordinal))
            {
                if (!request.IsRead())
                {
                    // 42 is the length of the result-info prefix, one more than the input-info
                    // prefix because "Result" has one more letter than "Input".
                    creditCardTxnInfo.SetFieldText(StringHelpers.SliceFrom(request.GetName(), 42), request.GetValue());
                }
                else
                {
                    return creditCardTxnInfo.GetFieldText(StringHelpers.SliceFrom(request.GetName(), 42));
                }
            }
            else if (request.IsNamed("LineItems.InventorySiteId"))
            {
                // The line branches index straight into the item list with request.GetIndex and
                // cast the entry to SalesReceiptLine. The cast holds because
                // SalesReceiptLineList.AddItem adds only SalesReceiptLine objects.
                int index = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index]).XE(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index]).Ufo();
                }
            }
            else if (request.IsNamed("LineItems.InventorySiteName"))
            {
                int index2 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index2]).XH(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index2]).Ufa();
                }
            }
            else if (request.IsNamed("LineItems.SerialNumber"))
            {
                int index3 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index3]).An(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index3]).iE();
                }
            }
            else if (request.IsNamed("LineItems.LotNumber"))
            {
                int index4 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index4]).Ap(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index4]).iW();
                }
            }
            else if (request.IsNamed("LineItems.OverrideUOMSetName"))
            {
                int index5 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index5]).SetOverrideUOMSetName(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index5]).GetOverrideUOMSetName();
                }
            }
            else if (request.IsNamed("LineItems.OverrideUOMSetId"))
            {
                int index6 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index6]).SetOverrideUOMSetId(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index6]).GetOverrideUOMSetId();
                }
            }
            else if (request.IsNamed("LineItems.RateAlteredByUser") && !request.IsRead())
            {
                // RateAlteredByUser is handled only on writes, and one bool sets both the
                // rate-modified and rate-percent-modified flags; a read of this name isn't taken
                // by this branch.
                int index7 = request.GetIndex();
                ((SalesReceiptLine)salesReceiptLines.GetItems()[index7]).SetRateModified(request.GetBool());
                ((SalesReceiptLine)salesReceiptLines.GetItems()[index7]).SetRatePercentModified(request.GetBool());
            }
            else if (request.IsNamed("LineItems.ResetRate") && request.IsRead())
            {
                // ResetRate and ResetRatePercent act on a read, not a write: reading the name
                // clears the line's rate and returns an empty string, and a write isn't taken by
                // these branches.
                int index8 = request.GetIndex();
                ((SalesReceiptLine)salesReceiptLines.GetItems()[index8]).ClearRate();
            }
            else if (request.IsNamed("LineItems.ResetRatePercent") && request.IsRead())
            {
                int index9 = request.GetIndex();
                ((SalesReceiptLine)salesReceiptLines.GetItems()[index9]).ClearRatePercent();
            }
            else if (request.IsNamed("LineItems.Rate"))
            {
                int index10 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index10]).SetRate(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index10]).GetRate();
                }
            }
            else if (request.IsNamed("LineItems.RatePercent"))
            {
                int index11 = request.GetIndex();
                if (!request.IsRead())
                {
                    ((SalesReceiptLine)salesReceiptLines.GetItems()[index11]).SetRatePercent(request.GetValue());
                }
                else
                {
                    return ((SalesReceiptLine)salesReceiptLines.GetItems()[index11]).GetRatePercent();
                }
            }
            else
            {
                // Names not matched above, including reads of RateAlteredByUser and writes of the
                // two reset names, are handed to the base Config.
                return base.Config(request);
            }
            // Every handled write, and the two reset reads, end here with an empty string.
            return "";
        }

        protected internal override void CheckUpdateSupported()
        {
            // Modifying a receipt needs the session at 5.0 or higher, which is a higher bar than
            // the 3.0 Charge requires, and the error code is 752.
            if (!((QbxmlSession)this).IsVersionAtLeast("5.0"))
            {
                throw new QbxmlException(752, "QBXMLVersion must be 5.0 or higher to modify Sales Receipts.");
            }
        }
    }
}
