/*
 * Runs a deleted-entities search. Run reads maxresults, pagesize and the modified-date bounds into
 * one QbxmlQueryWrapper, then passes each deletion type to processQuery. processQuery issues the
 * query and writes records, and it fetches further pages through cN while paging is on. The
 * iEnteredRows field is shared by every processQuery call in a run, so a single maxresults limit
 * covers all types together. CloseQuery runs in a finally block whether the search succeeds or
 * throws.
 */
using System;
using System.Data.Odbc;

namespace rqo240H
{
	internal class GlG: SearchExecutorBase,Operation
	{
        /// <summary>
        /// Used only when deltype is "item": each of these twelve types is queried in turn, in this
        /// order.
        /// </summary>
        private string [] itemDeletionTypes = new string[]{"ItemDiscount", "ItemFixedAsset", "ItemGroup", "ItemInventory", "ItemInventoryAssembly", "ItemNonInventory", "ItemOtherCharge", "ItemPayment", "ItemSalesTax", "ItemSalesTaxGroup", "ItemService", "ItemSubtotal"};
		/// <summary>
		/// Zero means no row limit, because every check in processQuery first tests maxResultsLimit
		/// &gt; 0.
		/// </summary>
		internal int maxResultsLimit;
		// Rows written so far over all the deletion types queried, so maxresults holds for the whole search.
		internal int iEnteredRows;
		public string mj()
		{
			string rs="";
			return rs ;
		}
		public void Run(OperationContext rsMetaData)
		{
			QbxmlQueryWrapper rrMD4=new QbxmlQueryWrapper(rsMetaData);
			try 
			{
				rrMD4.Sk("WarningCodes=500");
				rrMD4.h(true);
				string maxResults=rsMetaData.GetInput("maxresults");
				// An empty maxresults leaves the limit at zero. Text that InputParser.ToNumber
				// cannot parse is reported as an OperationFailedException instead of the parser's
				// own error.
				if (TextHelper.IsEmpty(maxResults))
				{
					maxResultsLimit=0;
				}
				else
				{
					try
					{
						maxResultsLimit=(int)InputParser.ToNumber(maxResults);
					}
					catch(System.Exception e)
					{
						throw new OperationFailedException("A non-integral value was specified for MaxResults, which must be an integer.");
					}
				}
				rrMD4.F(maxResultsLimit);
				// Set the Modified Qualifiers
				rrMD4.M(34);
				string sStartModifiedDate=FormatDateTime(rsMetaData.GetInput("startmodifieddate"));
				string sEndModifiedDate=FormatDateTime(rsMetaData.GetInput("endmodifieddate"));
				if (!TextHelper.IsEmpty(sStartModifiedDate))
				{
					rrMD4.Sk("TransactionDateStart="+sStartModifiedDate);
				}
				if (!TextHelper.IsEmpty(sEndModifiedDate))
				{
					rrMD4.Sk("TransactionDateEnd="+sEndModifiedDate);
				}
				int iPageSize=0;
				string pageSize=rsMetaData.GetInput("pagesize");
				if (!TextHelper.IsEmpty(pageSize))
				{
					try
					{
						iPageSize=(int)InputParser.ToNumber(pageSize);
					}
					catch (System.Exception e)
					{
						
						throw CodedErrors.Create("500","A non-integral value was specified for {0}, which must be an integer.","PageSize");
					}
				}
				// With a qbxmlversion below 5 the page size is forced to zero, so processQuery
				// never enters its paging loop.
				double dfmdver=ParseNumber(rrMD4.GetQbxmlVersion());
				if (dfmdver<5)
				{
					iPageSize=0;
				}
				// The page size replaces the F value only when h() returns true and the limit is
				// unset or larger. For example, maxresults 10 with pagesize 4 ends at F(4), while
				// maxresults 3 with pagesize 4 keeps F(3).
				if (iPageSize > 0 && rrMD4.h())
				{
					if (maxResultsLimit <= 0 || maxResultsLimit > iPageSize) 
					{
						rrMD4.F(iPageSize);
					}
				}
				this.ce(rsMetaData,rrMD4);
                string delType = rsMetaData.GetInput("deltype");
                if (TextHelper.IsEmpty(delType))
                {
                    throw new OperationFailedException("The ListDelType must be specified to query DeletedEntities.  Valid values are Account, BillingRate, Class, Currency, Customer, CustomerMsg, CustomerType, DateDrivenTerms, Employee, InventorySite, ItemDiscount, ItemFixedAsset, ItemGroup, ItemInventory, ItemInventoryAssembly, ItemNonInventory, ItemOtherCharge, ItemPayment, ItemSalesTax, ItemSalesTaxGroup, ItemService, ItemSubtotal, JobType, OtherName, PaymentMethod, PayrollItemNonWage, PayrollItemWage, PriceLevel, SalesRep, SalesTaxCode, ShipMethod, StandardTerms, ToDo, UnitOfMeasureSet, Vehicle, Vendor, VendorType, WorkersCompCode");
                }
                // Compared in lower case, so "Item" and "ITEM" also expand to the twelve item
                // types; any other value goes to processQuery unchanged.
                if (delType.ToLower().Equals("item"))
                {
                    for (int indexP = 0; indexP < itemDeletionTypes.Length; indexP++)
                    {
                        String type = itemDeletionTypes[indexP];
                        processQuery(rsMetaData, rrMD4, type, iPageSize);
                    }
                }
                else
                {
                    processQuery(rsMetaData, rrMD4, delType, iPageSize);
                }
			}
			finally
			{
				this.CloseQuery(rsMetaData,rrMD4);
			}
      		
		}
        /// <summary>
        /// Runs one query for delType, then writes rows with indices from zero up to K() until the
        /// shared limit is met. The second loop reads more pages with cN while iPageSize is
        /// positive and M() stays above zero.
        /// </summary>
        private void processQuery(OperationContext rsMetaData, QbxmlQueryWrapper rrMD4, String delType, int iPageSize)
        {
            rrMD4.Sk("DeletionType=" + delType);
            this.LogQueryRequest(rsMetaData, rrMD4);
            this.cB(rsMetaData, rrMD4);
            LogResponse(rsMetaData, rsMetaData.GetInput("entityname") + "Query", null);
            int i = 0;
            while (i < rrMD4.K())
            {
                // Example: with maxresults 5 and the item expansion, if the first type yields 3
                // rows, the second type writes at most 2. Every later type is still queried but
                // writes nothing.
                if (maxResultsLimit > 0 && iEnteredRows >= maxResultsLimit)
                {
                    break;
                }
                WriteRecord(rsMetaData, rrMD4.K(i));
                iEnteredRows++;
                i++;
            }
            while (iPageSize > 0 && rrMD4.M() > 0)
            {
                // Checked before cN as well, so no further page is requested once the limit has
                // been reached.
                if (maxResultsLimit > 0 && iEnteredRows >= maxResultsLimit)
                {
                    break;
                }
                cN(rrMD4, rsMetaData);
                i = 0;
                while (i < rrMD4.K())
                {
                    if (maxResultsLimit > 0 && iEnteredRows >= maxResultsLimit)
                    {
                        break;
                    }
                    WriteRecord(rsMetaData, rrMD4.K(i));
                    iEnteredRows++;
                    i++;
                }
            
            }
        }

	}
}
