/*
 * A priced line for sales receipts. Its constructors call V with the line name, and the prefixed
 * one also passes the prefix to SetText and W. InitializeFields then sets the base, reference,
 * element and extra names.
 */
using System.ComponentModel;

namespace rqo240H
{
    // ****************************************************
    // class SalesReceiptLine
    // Description: Describes a SalesReceiptLine.
    // ****************************************************
    internal sealed class SalesReceiptLine : PricedItemLine
    {
        public SalesReceiptLine()
            : base()
        {
            V("SalesReceiptLine", 1, 1, 2);
        }
        
        public SalesReceiptLine(string exceptionprefix)
            : base()
        {
            V("SalesReceiptLine", 1, 1, 2);
            SetText(exceptionprefix);
            ((QbAggregateField)this).W = exceptionprefix;
        }

        protected internal override void InitializeFields()
        {
            // The names are set after base.InitializeFields so they replace whatever the base set
            // up.
            base.InitializeFields();
            ((QbRefAggregateField)this).SetBaseName("SalesReceiptLine");
            ((QbRefAggregateField)this).SetReferenceName("SalesReceiptLineGroup");
            SetElementName("SalesReceiptLineRet");
            SetExtraName("SalesReceiptLineGroupRet");
        }
    }
}
