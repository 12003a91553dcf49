/*
 * Turns request inputs into filter settings on a query wrapper and writes each returned XML record
 * out as one result row. SetSearchFilters reads the inputs in a fixed order and calls setters on
 * the component, so later steps override earlier ones: isactive overrides activestatus, and the
 * specialquerytype block overrides both. SetSearchFilters also calls h for the query type and
 * SetNameFilter for the name. WriteRecord and i take one record's XML, optionally write its
 * elements into the row, store the next-page marker and close the row. x and T return XML
 * fragments built from inputs as plain strings.
 */
namespace rqo240H
{
	using System;

	internal class SearchExecutorBase : OperationBase
	{
		/// <summary>
		/// Delegates to i with an empty next-page marker and with element parsing turned on.
		/// </summary>
		public void WriteRecord(OperationContext context, string xml)
		{
			this.i(context, xml, "", true);
		}

		/// <summary>
		/// Each call ends with EndRow, so one call produces one output row. The raw XML is logged
		/// and kept under xmlentry. Its elements are written only when parse is true, and next is
		/// stored under rows@next just before the row is closed.
		/// </summary>
		public void i(OperationContext context, string xml, string next, bool parse)
		{
			LogResponse(context, null, xml);
			context.SetValue("xmlentry", xml);
			PathXmlReader parser;
			bool flag = !parse;
			if (!flag)
			{
				parser = new PathXmlReader();
				parser.KeepDocument(true);
				parser.Load(xml);
				parser.MoveTo("/");
				// Writing starts at the root, with a path prefix built from the root element name,
				// so a document whose root is ItemRet is written under /ItemRet.
				this.WriteElements(context, parser, "/" + parser.ElementName());
			}
			// ComponentItemLineRet elements are copied only when IncludeLineItems converts to true
			// through TextHelper.ToBoolean, with false as the fallback argument, and the XML is
			// not empty. xml.Length is read only when that conversion gave true.
			flag = !TextHelper.ToBoolean(context.GetInput("IncludeLineItems"), false) || !(xml.Length > 0);
			if (!flag)
			{
				context.SetValue("BuildAssemblyLineAggregate", ExtractElements(xml, "ComponentItemLineRet"));
			}
			context.SetValue("rows@next", next);
			context.EndRow();
		}

		/// <summary>
		/// Nothing is set when name is empty. The namematch keyword picks the setter: ENDSWITH,
		/// RANGEEND, STARTSWITH and RANGESTART each have their own call, and an empty or
		/// unrecognised keyword falls back to xU. Matching is case-sensitive, so endswith also
		/// falls back to xU.
		/// </summary>
		public static void SetNameFilter(OperationContext context, QbxmlQueryWrapperBase component)
		{
			string value = context.GetInput("name");
			string value2 = context.GetInput("namematch");
			if (!TextHelper.IsEmpty(value))
			{
				if (!TextHelper.IsEmpty(value2) && value2.Equals("ENDSWITH"))
				{
					component.xM(value);
					return;
				}
				if (!TextHelper.IsEmpty(value2) && value2.Equals("RANGEEND"))
				{
					component.xK(value);
					return;
				}
				if (!TextHelper.IsEmpty(value2) && value2.Equals("STARTSWITH"))
				{
					component.xP(value);
					return;
				}
				if (!TextHelper.IsEmpty(value2) && value2.Equals("RANGESTART"))
				{
					component.xC(value);
					return;
				}
				component.xU(value);
			}
		}

		/// <summary>
		/// Maps a query type name to a numeric code by exact, case-sensitive comparison. The named
		/// types get 1 to 43 in order, and no name maps to 9. OtherTransaction gets 100, OtherList
		/// gets 101, and anything else, including a different casing such as bill, gives -1. The
		/// argument must not be null, because Equals is called on it.
		/// </summary>
		public static int h(string queryType)
		{
			string value = queryType;
			if (value.Equals("Vendor"))
			{
				return 1;
			}
			if (value.Equals("Employee"))
			{
				return 2;
			}
			if (value.Equals("Bill"))
			{
				return 3;
			}
			if (value.Equals("Invoice"))
			{
				return 4;
			}
			if (value.Equals("CreditMemo"))
			{
				return 5;
			}
			if (value.Equals("VendorCredit"))
			{
				return 6;
			}
			if (value.Equals("SalesReceipt"))
			{
				return 7;
			}
			if (value.Equals("PurchaseOrder"))
			{
				return 8;
			}
			if (value.Equals("CCCredit"))
			{
				return 10;
			}
			if (value.Equals("CCCharge"))
			{
				return 11;
			}
			if (value.Equals("Customer"))
			{
				return 12;
			}
			if (value.Equals("Estimate"))
			{
				return 13;
			}
			if (value.Equals("SalesOrder"))
			{
				return 14;
			}
			if (value.Equals("TimeTracking"))
			{
				return 15;
			}
			if (value.Equals("ReceivePayment"))
			{
				return 16;
			}
			if (value.Equals("JournalEntry"))
			{
				return 17;
			}
			if (value.Equals("Item"))
			{
				return 18;
			}
			if (value.Equals("Account"))
			{
				return 19;
			}
			if (value.Equals("Deposit"))
			{
				return 20;
			}
			if (value.Equals("InventoryAdjustment"))
			{
				return 21;
			}
			if (value.Equals("PriceLevel"))
			{
				return 22;
			}
			if (value.Equals("Class"))
			{
				return 23;
			}
			if (value.Equals("CustomerType"))
			{
				return 24;
			}
			if (value.Equals("JobType"))
			{
				return 25;
			}
			if (value.Equals("PaymentMethod"))
			{
				return 26;
			}
			if (value.Equals("PayrollItemWage"))
			{
				return 27;
			}
			if (value.Equals("SalesTaxCode"))
			{
				return 28;
			}
			if (value.Equals("ShipMethod"))
			{
				return 29;
			}
			if (value.Equals("SalesRep"))
			{
				return 30;
			}
			if (value.Equals("VendorType"))
			{
				return 31;
			}
			if (value.Equals("BillToPay"))
			{
				return 32;
			}
			if (value.Equals("ItemAssembliesCanBuild"))
			{
				return 33;
			}
			if (value.Equals("ListDeleted"))
			{
				return 34;
			}
			if (value.Equals("Preferences"))
			{
				return 35;
			}
			if (value.Equals("ReceivePaymentToDeposit"))
			{
				return 36;
			}
			if (value.Equals("SalesTaxPaymentCheck"))
			{
				return 37;
			}
			if (value.Equals("TxnDeleted"))
			{
				return 38;
			}
			if (value.Equals("ItemReceipt"))
			{
				return 39;
			}
			if (value.Equals("BillPaymentCheck"))
			{
				return 40;
			}
			if (value.Equals("BillPaymentCharge"))
			{
				return 41;
			}
			if (value.Equals("StatementCharge"))
			{
				return 42;
			}
			if (value.Equals("VehicleMileage"))
			{
				return 43;
			}
			if (value.Equals("OtherTransaction"))
			{
				return 100;
			}
			if (value.Equals("OtherList"))
			{
				return 101;
			}
			return -1;
		}

		public static void SetSearchFilters(OperationContext context, QbxmlQueryWrapperBase component)
		{
			// When includelineitems is false in any casing, h gets false, and any other non-empty
			// value gives true. When it is empty, h is not called here. The buildassembly and
			// transfer cases below call h(false) later and win.
			bool flag = TextHelper.IsEmpty(context.GetInput("includelineitems"));
			if (!flag)
			{
				flag = !context.GetInput("includelineitems").ToLower().Equals("false");
				if (!flag)
				{
					component.h(false);
				}
				else
				{
					component.h(true);
				}
			}
			// activestatus is compared case-sensitively: empty gives N(0), ALL gives 3, ACTIVE
			// gives 1 and INACTIVE gives 2. Any other text leaves N untouched.
			string value = context.GetInput("activestatus");
			flag = !TextHelper.IsEmpty(value);
			if (!flag)
			{
				component.N(0);
			}
			else
			{
				flag = !value.Equals("ALL");
				if (!flag)
				{
					component.N(3);
				}
				else
				{
					flag = !value.Equals("ACTIVE");
					if (!flag)
					{
						component.N(1);
					}
					else
					{
						flag = !value.Equals("INACTIVE");
						if (!flag)
						{
							component.N(2);
						}
					}
				}
			}
			// isactive runs after activestatus and so overrides it: true, t or 1 in any casing
			// give N(1), and false, f or 0 give N(2). For example, activestatus=ALL with
			// isactive=0 ends as N(2).
			flag = TextHelper.IsEmpty(context.GetInput("isactive"));
			if (!flag)
			{
				string text = context.GetInput("isactive").ToLower();
				flag = !text.Equals("true") && !text.Equals("t") && !text.Equals("1");
				if (!flag)
				{
					component.N(1);
				}
				else
				{
					flag = !text.Equals("false") && !text.Equals("f") && !text.Equals("0");
					if (!flag)
					{
						component.N(2);
					}
				}
			}
			// referencenumber is applied only when a match type is also given. The type is
			// upper-cased, so exact and EXACT behave the same.
			string value2 = context.GetInput("referencenumber");
			flag = TextHelper.IsEmpty(value2);
			if (!flag)
			{
				string text2 = context.GetInput("referencenumbermatchtype");
				flag = TextHelper.IsEmpty(text2);
				if (!flag)
				{
					text2 = text2.ToUpper();
					flag = !text2.Equals("EXACT");
					if (!flag)
					{
						component.xg(value2);
					}
					else
					{
						flag = !text2.Equals("STARTSWITH");
						if (!flag)
						{
							component.xO(value2);
						}
						else
						{
							flag = !text2.Equals("ENDSWITH");
							if (!flag)
							{
								component.xj(value2);
							}
							else
							{
								flag = !text2.Equals("CONTAINS");
								if (!flag)
								{
									component.xS(value2);
								}
								else
								{
									flag = !text2.Equals("RANGE");
									if (!flag)
									{
										try
										{
											// RANGE expects start:end, so 100:250 passes 100 to xN
											// and 250 to xV. A value with no colon, or with more
											// than one, sets neither bound and raises no error.
											// Any exception thrown inside becomes a coded 500
											// error naming the value.
											string[] array = value2.Split(':');
											flag = (array.Length == 2);
											if (flag)
											{
												component.xN(array[0]);
												component.xV(array[1]);
											}
										}
										catch (Exception)
										{
											throw CodedErrors.Create("500", "A matchtype of RANGE was specified, but an invalid range was specified in referencenumber: {0}", new object[]
											{
												value2
											});
										}
									}
									else
									{
										// Any other non-empty match type is rejected with a coded
										// 500 error.
										throw CodedErrors.Create("500", "An unknown matchtype was specified: {0}.", new object[]
										{
											text2
										});
									}
								}
							}
						}
					}
				}
			}
			string value3 = context.GetInput("querytype");
			flag = TextHelper.IsEmpty(value3);
			if (!flag)
			{
				// The code from h is passed to M even when it is -1 for an unrecognised name.
				int num = h(value3);
				component.M(num);
				// Only for code 100 (OtherTransaction) is objectname read. Unless it is
				// BuildAssembly or Transfer, three filter-name mappings are passed to Sk.
				flag = (num != 100 || context.GetInput("objectname").Equals("BuildAssembly") || context.GetInput("objectname").Equals("Transfer"));
				if (!flag)
				{
					component.Sk("ModifiedDateRangeFilterName=TransactionModifiedDateRangeFilter");
					component.Sk("TxnDateRangeFilterName=TransactionDateRangeFilter");
					component.Sk("AccountFilter=TransactionAccountFilter");
				}
			}
			// Dates go through FormatDate first, while the balance, account and special-type
			// inputs are used as given.
			string value4 = OperationBase.FormatDate(context.GetInput("endmodifieddate"));
			string value5 = OperationBase.FormatDate(context.GetInput("startmodifieddate"));
			string value6 = OperationBase.FormatDate(context.GetInput("starttxndate"));
			string value7 = OperationBase.FormatDate(context.GetInput("endtxndate"));
			string value8 = context.GetInput("maxtotalbalance");
			string value9 = context.GetInput("mintotalbalance");
			string value10 = context.GetInput("specialquerytype");
			string value11 = OperationBase.FormatDate(context.GetInput("date"));
			string value12 = context.GetInput("accountid");
			string value13 = context.GetInput("accountname");
			// With specialquerytype ItemSites in any casing, the date, balance and account filters
			// below are skipped.
			flag = TextHelper.EqualsIgnoreCase(value10, "ItemSites");
			if (!flag)
			{
				// date fills both xW and xa only when neither starttxndate nor endtxndate is
				// given. For example, date alone sets both to that day, while date plus endtxndate
				// ignores date and sets only xa.
				flag = (TextHelper.IsEmpty(value11) || !TextHelper.IsEmpty(value6) || !TextHelper.IsEmpty(value7));
				if (!flag)
				{
					component.xW(value11);
					component.xa(value11);
				}
				flag = TextHelper.IsEmpty(value5);
				if (!flag)
				{
					component.xF(value5);
				}
				flag = TextHelper.IsEmpty(value4);
				if (!flag)
				{
					component.xT(value4);
				}
				flag = TextHelper.IsEmpty(value6);
				if (!flag)
				{
					component.xW(value6);
				}
				flag = TextHelper.IsEmpty(value7);
				if (!flag)
				{
					component.xa(value7);
				}
				flag = TextHelper.IsEmpty(value8);
				if (!flag)
				{
					component.xE(value8);
				}
				flag = TextHelper.IsEmpty(value9);
				if (!flag)
				{
					component.xB(value9);
				}
				flag = TextHelper.IsEmpty(value12);
				if (!flag)
				{
					component.C(value12);
				}
				flag = TextHelper.IsEmpty(value13);
				if (!flag)
				{
					component.y(value13);
				}
			}
			// The name filter is applied for every special query type, including ItemSites.
			SetNameFilter(context, component);
			flag = TextHelper.IsEmpty(value10);
			if (!flag)
			{
				// The raw specialquerytype is passed here; only the checks below use the
				// lower-cased copy.
				component.xr(value10);
			}
			string text3 = context.GetInput("specialquerytype");
			flag = TextHelper.IsEmpty(text3);
			if (!flag)
			{
				text3 = text3.ToLower();
				// T(false) and F(0) are called only for the listed types. Any other value, such as
				// transaction or buildassembly, skips them.
				flag = (!text3.Equals("account") && !text3.Equals("accounttaxlineinfo") && !text3.Equals("arrefundcreditcard") && !text3.Equals("billtopay") && !text3.Equals("billingrate") && !text3.Equals("class") && !text3.Equals("companyactivity") && !text3.Equals("company") && !text3.Equals("currency") && !text3.Equals("customermsg") && !text3.Equals("customertype") && !text3.Equals("dataeventrecoveryinfo") && !text3.Equals("dataextdef") && !text3.Equals("datedriventerms") && !text3.Equals("employee") && !text3.Equals("form1099categoryaccountmapping") && !text3.Equals("host") && !text3.Equals("inventorysite") && !text3.Equals("itemassembliescanbuild") && !text3.Equals("listdeleted") && !text3.Equals("jobtype") && !text3.Equals("othername") && !text3.Equals("paymentmethod") && !text3.Equals("payrollitemnonwage") && !text3.Equals("payrollitemwage") && !text3.Equals("preferences") && !text3.Equals("pricelevel") && !text3.Equals("receivepaymenttodeposit") && !text3.Equals("salesrep") && !text3.Equals("salestaxcode") && !text3.Equals("salestaxpayable") && !text3.Equals("shipmethod") && !text3.Equals("standardterms") && !text3.Equals("template") && !text3.Equals("terms") && !text3.Equals("todo") && !text3.Equals("txndeleted") && !text3.Equals("unitofmeasureset") && !text3.Equals("vehicle") && !text3.Equals("vendortype") && !text3.Equals("workerscompcode"));
				if (!flag)
				{
					component.T(false);
					component.F(0);
				}
				string value14 = context.GetInput("includeretelements");
				flag = TextHelper.IsEmpty(value14);
				if (!flag)
				{
					component.Sk("IncludeRetElements=" + value14);
				}
				// buildassembly calls h(false) whatever the earlier includelineitems handling set,
				// and maps includelineitems to IncludeComponentLineItems instead. Only false or
				// true in any casing produce that setting.
				flag = !text3.Equals("buildassembly");
				if (!flag)
				{
					component.h(false);
					flag = TextHelper.IsEmpty(context.GetInput("includelineitems"));
					if (!flag)
					{
						flag = !context.GetInput("includelineitems").ToLower().Equals("false");
						if (!flag)
						{
							component.Sk("IncludeComponentLineItems=False");
						}
						else
						{
							flag = !context.GetInput("includelineitems").ToLower().Equals("true");
							if (!flag)
							{
								component.Sk("IncludeComponentLineItems=True");
							}
						}
					}
				}
				flag = !text3.Equals("transfer");
				if (!flag)
				{
					component.h(false);
				}
				// template, preferences and host reset N to 0, overriding both activestatus and
				// isactive.
				flag = (!text3.Equals("template") && !text3.Equals("preferences") && !text3.Equals("host"));
				if (!flag)
				{
					component.N(0);
				}
				// The deletion type comes from ListDelType for listdeleted and from TxnDelType for
				// txndeleted.
				flag = !text3.Equals("listdeleted");
				if (!flag)
				{
					component.Sk("DeletionType=" + context.GetInput("ListDelType"));
				}
				flag = !text3.Equals("txndeleted");
				if (!flag)
				{
					component.Sk("DeletionType=" + context.GetInput("TxnDelType"));
				}
				// transaction gets a detail-level setting only when DetailLevel is given.
				flag = (!text3.Equals("transaction") || TextHelper.IsEmpty(context.GetInput("DetailLevel")));
				if (!flag)
				{
					component.Sk("TransactionDetailLevelFilter=" + context.GetInput("DetailLevel"));
				}
			}
		}

		/// <summary>
		/// When ItemType is given, it yields only an ItemTypeFilter, and the item and site inputs
		/// are ignored. Otherwise ListID wins over FullName for both the item and the site. The
		/// parts are wrapped in ItemSiteFilter only if at least one exists, and with no inputs the
		/// result is an empty string. For example, InventorySiteRef_ListID=80000001 alone gives
		/// &lt;ItemSiteFilter&gt;&lt;SiteFilter&gt;&lt;ListID&gt;80000001&lt;/ListID&gt;&lt;/SiteFilter&gt;&lt;/ItemSiteFilter&gt;.
		/// </summary>
		public static string x(OperationContext context)
		{
			string result = "";
			string text = "";
			bool flag = TextHelper.IsEmpty(context.GetInput("ItemType"));
			string result2;
			if (!flag)
			{
				result = result + "<ItemTypeFilter>" + context.GetInput("ItemType") + "</ItemTypeFilter>";
			}
			else
			{
				flag = TextHelper.IsEmpty(context.GetInput("ItemInventoryRef_ListID"));
				if (!flag)
				{
					text = text + "<ItemFilter><ListID>" + context.GetInput("ItemInventoryRef_ListID") + "</ListID></ItemFilter>";
				}
				else
				{
					flag = TextHelper.IsEmpty(context.GetInput("ItemInventoryRef_FullName"));
					if (!flag)
					{
						text = text + "<ItemFilter><FullName>" + context.GetInput("ItemInventoryRef_FullName") + "</FullName></ItemFilter>";
					}
				}
				flag = TextHelper.IsEmpty(context.GetInput("InventorySiteRef_ListID"));
				if (!flag)
				{
					text = text + "<SiteFilter><ListID>" + context.GetInput("InventorySiteRef_ListID") + "</ListID></SiteFilter>";
				}
				else
				{
					flag = TextHelper.IsEmpty(context.GetInput("InventorySiteRef_FullName"));
					if (!flag)
					{
						text = text + "<SiteFilter><FullName>" + context.GetInput("InventorySiteRef_FullName") + "</FullName></SiteFilter>";
					}
				}
				flag = TextHelper.IsEmpty(text);
				if (!flag)
				{
					result = result + "<ItemSiteFilter>" + text + "</ItemSiteFilter>";
				}
			}
			result2 = result;
			return result2;
		}

		/// <summary>
		/// Emits one IncludeRetElement per comma-separated includeretelements entry, in input
		/// order, and appends ListID when no entry equals it case-sensitively. For example,
		/// Name,Email gives Name, Email, then ListID, while Name,ListID keeps ListID in second
		/// place. With no entries, the result is an empty string.
		/// </summary>
		public static string T(OperationContext context)
		{
			string[] array = TextHelper.SplitAny(context.GetInput("includeretelements"), true, ",");
			string text = "";
			bool flag = array != null && array.Length > 0;
			string result;
			if (!flag)
			{
				result = text;
			}
			else
			{
				bool flag2 = false;
				for (int i = 0; i < array.Length; i++)
				{
					flag = (flag2 || !array[i].Equals("ListID"));
					if (!flag)
					{
						flag2 = true;
					}
					text = text + "<IncludeRetElement>" + array[i] + "</IncludeRetElement>";
				}
				flag = flag2;
				if (!flag)
				{
					text += "<IncludeRetElement>ListID</IncludeRetElement>";
				}
				result = text;
			}
			return result;
		}
	}
}
