/*
 * Maps account requests onto an AccountWrapper and maps its results back into output rows. l
 * copies the caller's inputs into the wrapper, and SubmitAdd, T and V each run one wrapper action
 * followed by ExchangeSteps.AfterExchange. G then writes the wrapper's fields to the
 * OperationContext as one row. The add path shown calls these in that order: l, SubmitAdd, then G,
 * with one OperationContext and one AccountWrapper passed through every step. The two static
 * strings describe the input and output names that l and G use.
 */
using System;

namespace rqo240H
{
	internal class AccountExecutorBase : OperationBase
	{
		/// <summary>
		/// Sets a wrapper property only when its input is present, so an omitted input leaves that
		/// property as the wrapper already had it. Any exception from a setter, the boolean parser,
		/// TrimDecimals or FormatDate is rethrown at the catch below as an
		/// OperationFailedException.
		/// </summary>
		protected internal void l(OperationContext com, AccountWrapper account)
		{
			try
			{

				// Most inputs are tested against null rather than emptiness, so an input supplied
				// as an empty string is still passed to its setter.
				if (com.GetInput("bankaccount") != null)
				{
					account.SetBankNumber(com.GetInput("bankaccount"));
				}
				if (com.GetInput("name") != null)
				{
					account.SetAccountName(com.GetInput("name"));
				}
				if (com.GetInput("number") != null)
				{
					account.SetAccountNumber(com.GetInput("number"));
				}
				if (com.GetInput("description") != null)
				{
					account.SetDescription(com.GetInput("description"));
				}
				// isactive is checked with TextHelper.IsEmpty rather than a null test, so a value that check
				// rejects leaves the active flag unset instead of being parsed.
				if (!TextHelper.IsEmpty(com.GetInput("isactive")))
				{
					account.SetIsActive(InputParser.ToBoolean(com.GetInput("isactive")));
				}

				if (com.GetInput("openingbalance") != null)
				{
					// The opening balance text goes through TrimDecimals with 2 and the opening
					// date through FormatDate before they reach the wrapper.
					account.SetOpeningBalance(OperationBase.TrimDecimals(com.GetInput("openingbalance"), 2));
				}
				if (com.GetInput("openingdate") != null)
				{
					account.SetOpeningBalanceDate(OperationBase.FormatDate(com.GetInput("openingdate")));
				}
				if (com.GetInput("parentid") != null)
				{
					account.SetParentId(com.GetInput("parentid"));
				}
				if (com.GetInput("parentname") != null)
				{
					account.SetParentName(com.GetInput("parentname"));
				}

				//#region Set AccountType
				string aType = com.GetInput("type");
				// The type name is lowercased before matching, so "Bank", "BANK" and "bank" all
				// select code 3. A name that matches none of the branches sets no type and raises
				// no error.
				if (!TextHelper.IsEmpty(aType))
				{
					aType = aType.ToLower();
					if (aType.Equals("accountspayable"))
					{
						account.SetAccountType(1);
					}
					else if (aType.Equals("accountsreceivable"))
					{
						account.SetAccountType(2);
					}
					else if (aType.Equals("bank"))
					{
						account.SetAccountType(3);
					}
					else if (aType.Equals("costofgoodssold"))
					{
						account.SetAccountType(4);
					}
					else if (aType.Equals("creditcard"))
					{
						account.SetAccountType(5);
					}
					else if (aType.Equals("equity"))
					{
						account.SetAccountType(6);
					}
					else if (aType.Equals("expense"))
					{
						account.SetAccountType(7);
					}
					else if (aType.Equals("fixedasset"))
					{
						account.SetAccountType(8);
					}
					else if (aType.Equals("income"))
					{
						account.SetAccountType(9);
					}
					else if (aType.Equals("longtermliability"))
					{
						account.SetAccountType(10);
					}
					else if (aType.Equals("nonposting"))
					{
						// The codes are not in alphabetical order: nonposting maps to 16, while
						// otherasset through otherincome take 11 to 15. The reverse table in
						// G (the outputs) must use the same pairs.
						account.SetAccountType(16);
					}
					else if (aType.Equals("otherasset"))
					{
						account.SetAccountType(11);
					}
					else if (aType.Equals("othercurrentasset"))
					{
						account.SetAccountType(12);
					}
					else if (aType.Equals("othercurrentliability"))
					{
						account.SetAccountType(13);
					}
					else if (aType.Equals("otherexpense"))
					{
						account.SetAccountType(14);
					}
					else if (aType.Equals("otherincome"))
					{
						account.SetAccountType(15);
					}

					// specialaccounttype is read only inside this block, so it is dropped whenever
					// type is empty.
					if (com.GetInput("specialaccounttype") != null)
					{
						account.Sk("SpecialAccountType=" + com.GetInput("specialaccounttype"));
					}
				}

				// Currency and tax line values have no typed setters here and go to the wrapper
				// through Sk as "Name=value" text.
				if (com.GetInput("currencyname") != null)
				{
					account.Sk("CurrencyName=" + com.GetInput("currencyname"));
				}
				if (com.GetInput("currencyid") != null)
				{
					account.Sk("CurrencyId=" + com.GetInput("currencyid"));
				}
				if (com.GetInput("taxlineid") != null)
				{
					account.Sk("TaxLineID=" + com.GetInput("taxlineid"));
				}
			}
			catch (Exception e)
			{
				// Wraps any failure from the copying above, so callers see one exception type.
				throw new OperationFailedException(e);
			}
		}

		/// <summary>
		/// Passes an empty column list, which the overload below treats as "write every column".
		/// </summary>
		protected internal void G(OperationContext com, AccountWrapper account)
		{
			G(com, account, new SimpleList<string>());
		}

		/// <summary>
		/// When onlyCols is empty, every output is written. Otherwise only the outputs whose source
		/// field name is in the list are written. The list holds wrapper field names, not output
		/// names; for example "Desc" selects description and "TotalBalance" selects balance.
		/// </summary>
		protected internal void G(OperationContext com, AccountWrapper account, SimpleList<string> onlyCols)
		{
			// Logs the raw response text from HX before any field is read from the wrapper.
			LogResponse(com, null, account.HX());
			int cnt = onlyCols.Size();

			//#region Get out columns
			if (cnt == 0 || onlyCols.Contains("BankNumber"))
			{
				com.SetValue("bankaccount", account.GetBankNumber());
			}
			if (cnt == 0 || onlyCols.Contains("ListID"))
			{
				com.SetValue("id", account.GetId());
			}
			if (cnt == 0 || onlyCols.Contains("Name"))
			{
				com.SetValue("name", account.GetAccountName());
			}
			if (cnt == 0 || onlyCols.Contains("FullName"))
			{
				com.SetValue("fullname", account.Sk("FullName"));
			}
			if (cnt == 0 || onlyCols.Contains("AccountNumber"))
			{
				com.SetValue("number", account.GetAccountNumber());
			}
			if (cnt == 0 || onlyCols.Contains("Desc"))
			{
				com.SetValue("description", account.GetDescription());
			}
			if (cnt == 0 || onlyCols.Contains("Sublevel"))
			{
				com.SetValue("sublevel", account.Sk("Sublevel"));
			}
			// editsequence is written whatever onlyCols holds, and so is rss:guid below.
			com.SetValue("editsequence", account.Sk("EditSequence"));
			if (cnt == 0 || onlyCols.Contains("TotalBalance"))
			{
				com.SetValue("balance", account.GetBalance());
			}
			// "Balance" fills accountbalance from NonInclusiveBalance, while "TotalBalance" above
			// fills balance from GetBalance.
			if (cnt == 0 || onlyCols.Contains("Balance"))
			{
				com.SetValue("accountbalance", account.Sk("NonInclusiveBalance"));
			}
			if (cnt == 0 || onlyCols.Contains("IsActive"))
			{
				// string.Concat turns the boolean into "True" or "False".
				com.SetValue("isactive", string.Concat(account.GetIsActive()));
			}
			if (cnt == 0 || onlyCols.Contains("ParentRef"))
			{
				com.SetValue("parentid", account.GetParentId());
				com.SetValue("parentname", account.GetParentName());
			}
			// The guid is fixed text followed by the account name, so two accounts with the same
			// name get the same guid.
			com.SetValue("rss:guid", "QuickBoooks Account: " + account.GetAccountName());
			// The timestamps are written only when non-empty, so a row may lack timecreated or
			// timemodified entirely.
			if ((cnt == 0 || onlyCols.Contains("TimeCreated")) && !TextHelper.IsEmpty(account.Sk("TimeCreated")))
			{
				com.SetValue("timecreated", account.Sk("TimeCreated"));
			}
			if ((cnt == 0 || onlyCols.Contains("TimeModified")) && !TextHelper.IsEmpty(account.Sk("TimeModified")))
			{
				com.SetValue("timemodified", account.Sk("TimeModified"));
			}

			//#region Get AccountType
			if (cnt == 0 || onlyCols.Contains("AccountType"))
			{
				// Reverses the code table in l and writes the names in upper case. For example,
				// code 16 gives "NONPOSTING". Any code not listed, including an unset type, is
				// output as "UNSPECIFIED".
				String aType = "UNSPECIFIED";
				if (account.GetAccountType() == 1)
				{
					aType = "ACCOUNTSPAYABLE";
				}
				else if (account.GetAccountType() == 2)
				{
					aType = "ACCOUNTSRECEIVABLE";
				}
				else if (account.GetAccountType() == 3)
				{
					aType = "BANK";
				}
				else if (account.GetAccountType() == 4)
				{
					aType = "COSTOFGOODSSOLD";
				}
				else if (account.GetAccountType() == 5)
				{
					aType = "CREDITCARD";
				}
				else if (account.GetAccountType() == 6)
				{
					aType = "EQUITY";
				}
				else if (account.GetAccountType() == 7)
				{
					aType = "EXPENSE";
				}
				else if (account.GetAccountType() == 8)
				{
					aType = "FIXEDASSET";
				}
				else if (account.GetAccountType() == 9)
				{
					aType = "INCOME";
				}
				else if (account.GetAccountType() == 10)
				{
					aType = "LONGTERMLIABILITY";
				}
				else if (account.GetAccountType() == 16)
				{
					aType = "NONPOSTING";
				}
				else if (account.GetAccountType() == 11)
				{
					aType = "OTHERASSET";
				}
				else if (account.GetAccountType() == 12)
				{
					aType = "OTHERCURRENTASSET";
				}
				else if (account.GetAccountType() == 13)
				{
					aType = "OTHERCURRENTLIABILITY";
				}
				else if (account.GetAccountType() == 14)
				{
					aType = "OTHEREXPENSE";
				}
				else if (account.GetAccountType() == 15)
				{
					aType = "OTHERINCOME";
				}

				com.SetValue("type", aType);
			}
			if (cnt == 0 || onlyCols.Contains("SpecialAccountType"))
			{
				com.SetValue("specialtype", account.Sk("SpecialAccountType"));
			}
			if (cnt == 0 || onlyCols.Contains("CashFlowClassification"))
			{
				com.SetValue("cashflowclassification", account.Sk("CashFlowClassification"));
			}
			if (cnt == 0 || onlyCols.Contains("CurrencyRef"))
			{
				com.SetValue("currencyname", account.Sk("CurrencyName"));
				com.SetValue("currencyid", account.Sk("CurrencyId"));
			}

			//#region Get TaxLineInfoRet
			if (!TextHelper.IsEmpty(account.Sk("TaxLineInfo")) &&
			(cnt == 0 || onlyCols.Contains("TaxLineInfoRet")))
			{
				// TaxLineInfo is XML text, and the values are cut out between tags. 11 is the
				// length of "<TaxLineID>" and 13 is the length of "<TaxLineName>". For
				// "<TaxLineID>5</TaxLineID>", the start is 0+11=11, the closing tag is at 12, and
				// the length is 12-11=1, giving "5". Only the closing tag's presence is checked
				// before cutting.
				string taxLineInfo = account.Sk("TaxLineInfo");
				if (taxLineInfo.IndexOf("</TaxLineID>") > -1)
				{
					com.SetValue("taxlineid", taxLineInfo.Substring(taxLineInfo.IndexOf("<TaxLineID>") + 11, taxLineInfo.IndexOf("</TaxLineID>") - (taxLineInfo.IndexOf("<TaxLineID>") + 11)));
				}
				if (taxLineInfo.IndexOf("</TaxLineName>") > -1)
				{
					com.SetValue("taxlinename", taxLineInfo.Substring(taxLineInfo.IndexOf("<TaxLineName>") + 13, taxLineInfo.IndexOf("</TaxLineName>") - (taxLineInfo.IndexOf("<TaxLineName>") + 13)));
				}
			}
			//#endregion
			com.EndRow();
		}

		/// <summary>
		/// Runs the wrapper's Add and then AfterExchange with no raw response text.
		/// AccountAddExecutor calls it both for a real submit and, after Sd(1), for the
		/// write-to-file path.
		/// </summary>
		protected internal void SubmitAdd(OperationContext com, AccountWrapper account)
		{
			account.Add();
			ExchangeSteps.AfterExchange(account, com, null);
		}

		/// <summary>
		/// Same pattern as SubmitAdd, using the wrapper's Delete.
		/// </summary>
		protected internal void T(OperationContext com, AccountWrapper account)
		{
			account.Delete();
			ExchangeSteps.AfterExchange(account, com, null);
		}

		/// <summary>
		/// Same pattern as SubmitAdd, using the wrapper's Update.
		/// </summary>
		protected internal void V(OperationContext com, AccountWrapper account)
		{
			account.Update();
			ExchangeSteps.AfterExchange(account, com, null);
		}


		/// <summary>
		/// Describes the accepted inputs as markup-like text. Each name here corresponds to a key
		/// read by GetInput in l, and the type values list the names that l recognises in upper
		/// case.
		/// </summary>
		public static string InputDescriptions = "<input name=name           \t\t    desc='The name of the Account.'/>" +
			"<input name=number                 desc='The number of the account.'/>" +
			"<input name=bankaccount            desc='The bank account number for the account (or an identifying note).'/>" +
			"<input name=description            desc='A textual description for the account.'/>" +
			"<input name=isactive               desc='This property indicates whether the account is currently enabled for use by QuickBooks.'/>" +
			"<input name=openingbalance         desc='The opening balance of the account (by default zero). Note that this property is only used when adding new accounts to QuickBooks.'/>" +
			"<input name=openingdate            desc='The opening balance date of the account. Note that this property is only used when adding new accounts to QuickBooks.'/>" +
			"<input name=parentid               desc='This is a reference to a parent Account. If Parent is set to a nonempty string, then this Account is a sub-account or job of its Parent.'/>" +
			"<input name=parentname             desc='This is a reference to a parent Account. If Parent is set to a nonempty string, then this Account is a sub-account of its Parent.'/>" +
			"<input name=currencyname           desc='The name of the type of currency being used.'/>" +
			"<input name=currencyid             desc='The unique id of the type of currency being used.'/>" +
			"<input name=type     \t\t\t\t      desc='The type of account. You must set this property before adding an account to QuickBooks.' values='ACCOUNTSPAYABLE,ACCOUNTSRECEIVABLE,BANK,COSTOFGOODSSOLD,CREDITCARD,EQUITY,EXPENSE,FIXEDASSET,INCOME,LONGTERMLIABILITY,OTHERASSET,OTHERCURRENTASSET,OTHERCURRENTLIABILITY,OTHEREXPENSE,OTHERINCOME,NONPOSTING' />" +
			"<input name=taxlineid     \t\t\t\t  desc='The id of the line on the tax form this account is associated with, if any. Check the CompanyInfo to see which tax form is associated with the company file.' />" +
			"<input name=specialaccounttype     desc='The special account type in QuickBooks if applicable.' values='AccountsPayable, AccountsReceivable, CondenseItemAdjustmentExpenses, CostOfGoodsSold, DirectDepositLiabilities, Estimates, ExchangeGainLoss, InventoryAssets, ItemReceiptAccount, OpeningBalanceEquity, PayrollExpenses, PayrollLiabilities, PettyCash, PurchaseOrders, ReconciliationDifferences, RetainedEarnings, SalesOrders, SalesTaxPayable, UncategorizedExpenses, UncategorizedIncome, UndepositedFunds' />";


		/// <summary>
		/// Describes the outputs. Each name corresponds to a SetValue key written in G, so a column
		/// renamed in G needs the same change here.
		/// </summary>
		public static string OutputDescriptions = "<output name=name           \t\t     desc='The name of the Account.'/>" +
			"<output name=fullname       \t\t     desc='The full name of the Account including parents.'/>" +
			"<output name=number                 desc='The number of the account.'/>" +
			"<output name=balance                desc='The balance of the account, including sub-accounts.'/>" +
			"<output name=accountbalance         desc='The balance of this account only. Does not include sub-accounts.'/>" +
			"<output name=bankaccount            desc='The bank account number for the account (or an identifying note).'/>" +
			"<output name=description            desc='A textual description for the account.'/>" +
			"<output name=isactive               desc='This property indicates whether the object is currently enabled for use by QuickBooks.'/>" +
			"<output name=parentid               desc='This is a reference to a parent Account. If parentid is set to a nonempty string, then this Account is a sub-account or job of its parent.'/>" +
			"<output name=parentname             desc='This is a reference to a parent Account. If parentname is set to a nonempty string, then this Account is a sub-account of its Parent.'/>" +
			"<output name=id                  \t desc='The unique identifier for the account.'/>" +
			"<output name=sublevel               desc='The number of ancestors this Account has.'/>" +
			"<output name=editsequence           desc='An identifier for this copy of the object, used for versioning.'/>" +
			"<output name=type     \t\t\t\t       desc='The type of account.'/>" +
			"<output name=specialaccounttype     desc='The special account type associated with this account, if applicable.'/>" +
			"<output name=currencyname           desc='The name of the type of currency being used.'/>" +
			"<output name=currencyid             desc='The unique id of the type of currency being used.'/>" +
			"<output name=cashflowclassification  desc='Indicates how the account is classified for cash flow reporting.' value='None, Operating, Investing, Financing, NotApplicable.'/>" +
			"<output name=taxlineid              desc='The id of the line on the tax form this account is associated with, if any. Check the CompanyInfo to see which tax form is associated with the company file.'/>" +
			"<output name=taxlinename            desc='The name of the line on the tax form this account is associated with, if any. Check the CompanyInfo to see which tax form is associated with the company file.'/>" +
			"<output name=timecreated            desc='The time the customer was created.'/>" +
			"<output name=timemodified           desc='The time the customer was modified.'/>";
	}
}
