/*
 * Wraps a single ItemSalesTaxRef ReferenceField that has a null owner. M and N set its full name
 * and ListId, Q and w read them back, and y returns the field's XML. The string constructor first
 * builds the field, then passes the prefix to its SetText.
 */
using System;

namespace rqo240H
{
    internal sealed class GPD : ICloneable
    {
        private ReferenceField salesTaxItem;

        public GPD()
        {
            salesTaxItem = new ReferenceField(null, "", "ItemSalesTax", "ItemSalesTaxRef", 0, 0, 2);
        }

        public GPD(string exceptionPrefix)
            : this()
        {
            salesTaxItem.SetText(exceptionPrefix);
        }

        public object Clone()
        {
            // MemberwiseClone is shallow, so the clone and the original share one salesTaxItem,
            // and a set on either one shows in both.
            object result = MemberwiseClone();
            return result;
        }

        public void M(string value)
        {
            salesTaxItem.SetFullName(value);
        }

        public void N(string value)
        {
            salesTaxItem.SetListId(value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>Full name of the ItemSalesTaxRef</returns>
        public string Q()
        {
            string result = salesTaxItem.GetFullName();
            return result;
        }

        public string w()
        {
            string result = salesTaxItem.GetListId();
            return result;
        }

        public string y()
        {
            string result = salesTaxItem.ToXml();
            return result;
        }
    }
}
