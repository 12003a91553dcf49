using System.ComponentModel;

namespace rqo240H
{
    // ****************************************************
    // class GPe
    // Description: Describes a SalesReceiptLine.
    // ****************************************************
    internal sealed class GPe : GqG
    {
        public GPe()
            : base()
        {
            V("SalesReceiptLine", 1, 1, 2);
        }
        
        public GPe(string exceptionprefix)
            : base()
        {
            V("SalesReceiptLine", 1, 1, 2);
            SetText(exceptionprefix);
            ((QbAggregateField)this).W = exceptionprefix;
        }

        /// <summary>
        /// Reuses the shared line setup and renames the request and response elements for sales
        /// receipt lines.
        /// </summary>
        protected internal override void InitializeFields()
        {
            base.InitializeFields();
            ((QbRefAggregateField)this).i("SalesReceiptLine");
            ((QbRefAggregateField)this).p("SalesReceiptLineGroup");
            u("SalesReceiptLineRet");
            K("SalesReceiptLineGroupRet");
        }
    }
}
