namespace rqo240H
{
    // ****************************************************
    // class SalesReceiptLineList
    // ****************************************************
    internal sealed class SalesReceiptLineList : PricedItemLineList
    {
        internal SalesReceiptLineList(object owner, string lineName, string lineGroupName, string lineRetName, string lineGroupRetName, int option1, int option2, int option3) : base(owner, lineName, lineGroupName, lineRetName, lineGroupRetName, option1, option2, option3)
        {
        }

        /// <summary>
        /// The line collection is created lazily on the first added line, so T stays null for a
        /// record with no lines.
        /// </summary>
        public override void AddItem(string item)
        {
            if (T == null)
            {
                T = new ItemList();
            }
            // Each item string becomes a new sales receipt line, so the collection holds only SalesReceiptLine
            // objects; Hj casts its entries to SalesReceiptLine.
            T.Add(new SalesReceiptLine(item));
        }
    }
}
