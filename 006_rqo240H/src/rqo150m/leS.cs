/*
 * Searches deleted records of the type named by querytype. oi reads maxresults, modified dates and
 * pagesize into a zm query set up with J(true) and type 34. It then calls SearchDeleted once, or
 * once for each entry of itemTypes when querytype is item. SearchDeleted adds a DeletionType
 * entry, runs the query with E and writes each row through E(page, row); when paging is on, it
 * keeps calling O for further pages while query.I() is above zero. The finally block hands page
 * and query to ke even when a step throws.
 */
using System;

namespace rqo150m
{
    class leS : leu, Tyi
    {
        /// <summary>
        /// The limit parsed in oi and read by every SearchDeleted call; 0 means no limit in those
        /// checks.
        /// </summary>
        int maxResults;
        // Rows written so far over all the deletion types searched, so maxresults holds for the whole search.
        int count;

        public string eM()
        {
            TBe builder = new TBe();
            builder.NU("<rsb:info                   desc='Searches deleted entities in QuickBooks.'>");
            builder.NU(lup.cwx);
            builder.NU(lup.e);
            builder.NU("<input name='querytype'              desc='The type of search to perform. Available inputs include: Vendor,Employee,Bill,Invoice,CreditMemo,DateDrivenTerms,VendorCredit,SalesReceipt,PurchaseOrder,CCCredit,CCCharge,Customer,Currency,CustomerMsg,Estimate,SalesOrder,TimeTracking,ReceivePayment,JournalEntry,Item,Account,Deposit,InventoryAdjustment,PriceLevel,Class,CustomerType,JobType,PaymentMethod,PayrollItemWage,SalesTaxCode,ShipMethod,SalesRep,StandardTerms,VendorType,BillToPay,ItemAssembliesCanBuild,ListDeleted,Preferences,ReceivePaymentToDeposit,SalesTaxPaymentCheck,TxnDeleted,ItemReceipt,BillPaymentCheck,BillPaymentCharge,StatementCharge,VehicleMileage,UnitOfMeasureSet,InventorySite,OtherName,PayrollItemNonWage,PayrollItemWage,ItemSalesTax' />");
            builder.NU("<input name='maxresults'             desc='Maximum number of results to be returned from this search.'/>");
            builder.NU("<input name='endmodifieddate'        desc='Latest modified date to search for. Limits the search to records modified on or before this date.  When setting the value of a date property, the formats MM-DD-YY, MM-DD-YYYY, MM/DD/YY, and MM/DD/YYYY are also acceptable. Dates in these formats will be automatically parsed and stored in YYYY-MM-DD format.'/>");
            builder.NU("<input name='startmodifieddate'      desc='Earliest modified date to search for. Limits the search to records modified on or after this date. When setting the value of a date property, the formats MM-DD-YY, MM-DD-YYYY, MM/DD/YY, and MM/DD/YYYY are also acceptable. Dates in these formats will be automatically parsed and stored in YYYY-MM-DD format.'/>");
            builder.NU("<output name='xmlentry'              desc='A entry in the result collection encoded in XML from QuickBooks.'/>");
            builder.NU("<output name='qb:*'                  desc='Output varies based upon the type of entity queried.'/>");
            builder.NU("</rsb:info>");
            string info = builder.ToString();
            return info;
        }

        public void oi(Tfl page)
        {
            zm query = new zm();

            try
            {
                query.J(true);

                // An empty maxresults means no limit; any exception from lff.u becomes a Tar
                // naming MaxResults.
                string maxResultsValue = page.KQ("maxresults");

                if (TaO.LG(maxResultsValue))
                {
                    maxResults = 0;
                }
                else
                {
                    try
                    {
                        maxResults = (int)lff.u(maxResultsValue);
                    }
                    catch (Exception)
                    {
                        throw new Tar("A non-integral value was specified for MaxResults, which must be an integer.");
                    }
                }

                // b first gets the limit itself, even 0; the page-size step below can replace it.
                query.b(maxResults);
                query.v(34);

                // Both dates pass through n and then become TransactionDateStart and
                // TransactionDateEnd entries; an empty result adds nothing.
                string startModified = n(page.KQ("startmodifieddate"));
                string endModified = n(page.KQ("endmodifieddate"));
                if (!TaO.LG(startModified))
                {
                    query.om("TransactionDateStart=" + startModified);
                }

                if (!TaO.LG(endModified))
                {
                    query.om("TransactionDateEnd=" + endModified);
                }

                int pageSize = 0;
                string pageSizeValue = page.KQ("pagesize");
                if (!TaO.LG(pageSizeValue))
                {
                    try
                    {
                        pageSize = (int)lff.u(pageSizeValue);
                    }
                    catch (Exception)
                    {
                        throw new Tar("A non-integral value was specified for PageSize, which must be an integer.");
                    }
                }

                // A version from query.n() below 5 sets pageSize to 0, which also stops
                // SearchDeleted from fetching further pages.
                double version = m(query.n());
                if (version < 5) {
                    pageSize = 0;
                }

                // b is replaced only when query.a() holds: pagesize=100 with maxresults=500
                // replaces b(500) with b(100), while maxresults=20 keeps b(20).
                if (pageSize > 0 && query.a())
                {
                    if (maxResults <= 0 || maxResults > pageSize) {
                        query.b(pageSize);
                    }
                }

                Ut(page, query);

                string queryType = page.KQ("querytype");

                // querytype item, in any letter case, expands to each item type in turn, all
                // sharing one count. With maxresults=30, if ItemDiscount yields 20 rows then
                // ItemFixedAsset can add only 10, and later types write none.
                if (queryType.ToLower().Equals("item")) {
                    for (int index = 0; index < itemTypes.Length; index++) {
                        SearchDeleted(page, query, itemTypes[index], pageSize);
                    }
                } else {
                    SearchDeleted(page, query, queryType, pageSize);
                }
            }
            finally
            {
                // ke runs whether the search completes or throws.
                this.ke(page, query);
            }
        }

        /// <summary>
        /// Writes the rows for one deletion type onto page, stopping as soon as the shared count
        /// reaches maxResults.
        /// </summary>
        private void SearchDeleted(Tfl page, zm query, string deletionType, int pageSize) {
            query.om("DeletionType=" + deletionType);
            query.E();
            for (int row = 0; row < query.C(); row++)
            {
                if (maxResults > 0 && count >= maxResults)
                {
                    break;
                }

                E(page, query.t(row));
                count++;
            }

            // Further pages are fetched only when pageSize is positive, and the limit is checked
            // before each O, so no extra page is requested once it is met.
            while (pageSize > 0 && query.I() > 0) {
                if (maxResults > 0 && count >= maxResults)
                {
                    break;
                }

                query.O();
                for (int row = 0; row < query.C(); row++)
                {
                    if (maxResults > 0 && count >= maxResults)
                    {
                        break;
                    }

                    E(page, query.t(row));
                    count++;
                }
            }
        }

        /// <summary>
        /// The item types searched one after another when querytype is item.
        /// </summary>
        private string[] itemTypes = new string[] {
            "ItemDiscount",
            "ItemFixedAsset",
            "ItemGroup",
            "ItemInventory",
            "ItemInventoryAssembly",
            "ItemNonInventory",
            "ItemOtherCharge",
            "ItemPayment",
            "ItemSalesTax",
            "ItemSalesTaxGroup",
            "ItemService",
            "ItemSubtotal"
        };
    }
}
