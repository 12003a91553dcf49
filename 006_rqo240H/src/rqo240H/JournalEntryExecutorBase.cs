/*
 * Maps journal-entry inputs from an OperationContext onto a JournalEntryWrapper, and reads a
 * wrapper back into output rows. F copies header inputs; A validates line inputs and applies them
 * according to EditMode(); p writes custom fields between two calls to T. D and its overloads emit
 * either one summary row or one row per line. The static t and the method i describe the output
 * and input columns, and i adds lineid# and linebehavior# only when EditMode() is 1. The methods
 * h, T, b and V each run one wrapper action (Add, Get, Delete or Update) followed by
 * ExchangeSteps.AfterExchange; line type 0 is handled as debit and 1 as credit.
 */
using System;
using System.Data.Common;

namespace rqo240H
{
	/// <summary>
	/// JournalEntry related.
	/// </summary>
	internal class JournalEntryExecutorBase : OperationBase
	{
		#region GJX Schema related
		/// <summary>
		/// Output column list: header fields, per-line columns marked with a trailing '#', the
		/// first* shortcut columns, then the shared custom-field outputs appended from
		/// OperationBase. It is a public static field, so any code that assigns to it changes the
		/// column list for every user of the class.
		/// </summary>
		public static String t = "<output name=id                         desc='The journal entry ID.'/><output name=referencenumber          desc='The reference number of the journal entry.'/><output name=date                     desc='The transaction date.'/><output name=adjustment               desc='Indicates whether this Journal Entry is an adjustment or not.'/><output name=debitlinecount           desc='Number of debit lines.'/><output name=creditlinecount          desc='Number of credit lines.'/><output name=lineid#                  desc='Line Id of a credit line or debit line.'/><output name=linetype#                desc='Type of line. Credit or Debit.'/><output name=lineaccount#             desc='Account name of a credit line or debit line.'/><output name=lineaccountid#           desc='Account id of a credit line or debit line.'/><output name=lineamount#              desc='Amount of a credit line or debit line.'/><output name=lineentityname#          desc='Entity name of a credit line or debit line.'/><output name=lineentityid#            desc='Entity id of a credit line or debit line.'/><output name=linememo#                desc='Memo for a credit line or debit line.'/><output name=lineclass#               desc='Class name of a credit line or debit line.'/><output name=lineclassid#             desc='Class id of a credit line or debit line.'/><output name=linetaxitem#             desc='A sales-tax item is used to calculate a single sales tax that is collected at a specified rate and paid to a single agency.'/><output name=linetaxitemid#           desc='A sales-tax item is used to calculate a single sales tax that is collected at a specified rate and paid to a single agency.'/><output name=linestatus#              desc='Billing status of a credit line or debit line.'/><output name=firstcreditaccount       desc='The first credit account in the JournalEntry lines.'/><output name=firstcreditamount        desc='The first credit amount in the JournalEntry lines.'/><output name=firstcreditmemo          desc='The first credit memo in the JournalEntry lines.'/><output name=firstcreditentityname    desc='The first credit entity name in the JournalEntry lines.'/><output name=firstcreditentityid      desc='The first credit entity Id in the JournalEntry lines.'/><output name=firstdebitaccount        desc='The first debit account in the JournalEntry lines.'/><output name=firstdebitamount         desc='The first debit account in the JournalEntry lines.'/><output name=firstdebitmemo           desc='The first debit memo in the JournalEntry lines.'/><output name=firstdebitentityname     desc='The first debit entity name in the JournalEntry lines.'/><output name=firstdebitentityid       desc='The first debit entity id in the JournalEntry lines.'/><output name=timecreated              desc='The time the JournalEntry was created.'/><output name=timemodified             desc='The time the JournalEntry was modified.'/><output name=currencyname             desc='The name of the type of currency being used.'/><output name=currencyid               desc='The unique id of the type of currency being used.'/><output name=exchangerate             desc='Indicates the exchange rate for the transaction.' /><output name=ishomecurrencyadjustment desc='Whether this Journal Entry is a home currency adjustment.' /><output name=txnnumber                desc='The transaction number.'/><output name=editsequence             desc='An identifier for this copy of the object, used for versioning.'/>" + OperationBase.CustomFieldOutputs;

		 // Schema for journalentry.
		 protected internal virtual String i() 
		 {
		     string s;
		     // The input list is built in five fixed slots so that slots 1 and 3 can be left as
		     // empty strings outside edit mode while the remaining columns keep their order.
		     string[] strArray = new string[5];
		     strArray[0] = "<input name=date                desc='The transaction date.'/><input name=adjustment               desc='Indicates whether this Journal Entry is an adjustment or not.' values='NotSet,IsAdjustment,IsNotAdjustment'/><input name=referencenumber          desc='Reference number.'/><input name=currencyname             desc='The name of the type of currency being used.'/><input name=currencyid               desc='The unique id of the type of currency being used.'/><input name=exchangerate             desc='Indicates the exchange rate for the transaction.' /><input name=ishomecurrencyadjustment desc='Whether this Journal Entry is a home currency adjustment.' />";
		     // lineid# is only offered when EditMode() is 1, because A uses it only in that mode,
		     // to find the existing line to update or delete.
		     strArray[1] = (EditMode() == 1) ? "<input name=lineid#            desc='Line Id of a credit line. This lineId can be used to update this item.'/>" : "";
		     strArray[2] = "<input name=linetype#                desc='Type of line. Credit or Debit.' values='Credit,Debit' /><input name=lineaccount#             desc='Account name of a credit line or debit line. This must exist in QuickBooks (in Chart of Accounts).'/><input name=lineaccountid#           desc='Account id of a credit line or debit line. This must exist in QuickBooks (in Chart of Accounts).'/><input name=lineamount#              desc='Amount of a credit line or debit line. Total amount of the Debit lines should be equal to the total amount of the Credit lines. Enter in the form of dollars and cents (i.e. 1.00).' /><input name=lineentityname#          desc='Entity name of a credit line or debit line. This must exist in QuickBooks.'/><input name=lineentityid#            desc='Entity id of a credit line or debit line. This must exist in QuickBooks.'/><input name=linememo#                desc='Memo for a credit line or debit line.'/><input name=lineclass#               desc='Class name of a credit line or debit line.'/><input name=lineclassid#             desc='Class id of a credit line or debit line.'/><input name=linetaxitem#             desc='A sales-tax item is used to calculate a single sales tax that is collected at a specified rate and paid to a single agency.'/><input name=linetaxitemid#           desc='A sales-tax item is used to calculate a single sales tax that is collected at a specified rate and paid to a single agency.'/>";
		     // linebehavior# is also edit-mode only. In A, ADD appends a line, DELETE removes one,
		     // and any other value updates the line that matches lineid.
		     strArray[3] = (EditMode() == 1) ? "<input name=linebehavior#          desc='The behavior for the item. This is required for updating items. There are three behaviors: Add, Delete and Update.' values='ADD,DELETE,UPDATE'/>" : "";
		     strArray[4] = "<input name=linestatus#              desc='Billing status of a credit line or debit line.' values='EMPTY,BILLABLE,NOTBILLABLE,HASBEENBILLED' /><input name=firstcreditaccount       desc='The first credit account in the JournalEntry lines.'/><input name=firstcreditamount        desc='The first credit amount in the JournalEntry lines.'/><input name=firstcreditmemo          desc='The first credit memo in the JournalEntry lines.'/><input name=firstcreditentityname    desc='The first credit entity name in the JournalEntry lines.'/><input name=firstcreditentityid      desc='The first credit entity Id in the JournalEntry lines.'/><input name=firstdebitaccount        desc='The first debit account in the JournalEntry lines.'/><input name=firstdebitamount         desc='The first debit account in the JournalEntry lines.'/><input name=firstdebitmemo           desc='The first debit memo in the JournalEntry lines.'/><input name=firstdebitentityname     desc='The first debit entity name in the JournalEntry lines.'/><input name=firstdebitentityid       desc='The first debit entity id in the JournalEntry lines.'/>";
		     // String.Concat skips the empty slots. Outside edit mode the result is simply slots
		     // 0, 2 and 4 joined.
		     s = String.Concat(strArray);
		    return s;
		}
		
		//
		//	fill Non-Line items in the REQUEST from the values in SQL statement.
		//
		protected internal void F(OperationContext paramExecuteInfo, JournalEntryWrapper paramObject)
		{
			// Any failure while copying header inputs, including from FormatDate, reaches the
			// caller as an OperationFailedException.
			try
			{
				if (paramExecuteInfo.GetInput("referencenumber") != null)
				{
					paramObject.SetRefNumber(paramExecuteInfo.GetInput("referencenumber"));
				}
				// A null check alone decides whether a header input is applied, so an empty but
				// present input is still passed to the wrapper.
				if (paramExecuteInfo.GetInput("date") != null)
				{
					// The date is passed through FormatDate before it is stored.
					paramObject.SetTxnDate(FormatDate(paramExecuteInfo.GetInput("date")));
				}
				// The adjustment text is matched case-sensitively onto codes 0, 1 and 2. For
				// example, "IsAdjustment" becomes 1. Any other text, such as "isadjustment", sets
				// nothing.
				if (paramExecuteInfo.GetInput("adjustment") != null)
				{
					if (paramExecuteInfo.GetInput("adjustment").Equals("NotSet"))
					{
						paramObject.SetIsAdjustment(0);
					}
					else if (paramExecuteInfo.GetInput("adjustment").Equals("IsAdjustment"))
					{
						paramObject.SetIsAdjustment(1);
					}
					else if (paramExecuteInfo.GetInput("adjustment").Equals("IsNotAdjustment"))
					{
						paramObject.SetIsAdjustment(2);
					}
				}
				// When ishomecurrencyadjustment is given, currencyid, currencyname and
				// exchangerate are ignored entirely, because they are only read in the else
				// branch.
				if (paramExecuteInfo.GetInput("ishomecurrencyadjustment") != null)
				{
					// Each currency setting is handed to Sk as a single "Name=value" string, built
					// by plain concatenation with no escaping.
					paramObject.Sk("IsHomeCurrencyAdjustment="+paramExecuteInfo.GetInput("ishomecurrencyadjustment"));
				}
				else
				{
					if (paramExecuteInfo.GetInput("currencyid") != null)
					{
						paramObject.Sk("CurrencyId="+paramExecuteInfo.GetInput("currencyid"));								
					}
					if (paramExecuteInfo.GetInput("currencyname") != null)
					{
						paramObject.Sk("CurrencyName="+paramExecuteInfo.GetInput("currencyname"));						
					}
					if (paramExecuteInfo.GetInput("exchangerate") != null)
					{
						paramObject.Sk("ExchangeRate="+paramExecuteInfo.GetInput("exchangerate"));	
					}
				}			
			}
			catch (Exception exception)
			{
				// The original exception is kept as the inner cause, so callers only ever see the
				// wrapper type.
				throw new OperationFailedException (exception);
			}
		}
		
		//
		//	check and fill Line items in the REQUEST from the values in SQL statement.
		//
		protected internal void A(OperationContext paramExecuteInfo, JournalEntryWrapper paramObject)
		{
			// rowIndexArray holds indexes into the input rows, not wrapper line indexes.
			// itemLineCounter counts how many of its entries are filled, and the final loop
			// processes only that many.
			String[] oringinalLineIDs = null;
			int itemLineCounter = 0;
			int rowSize = 0;
			int[] rowIndexArray = null;
			// The line count is captured before any line is added or removed, so the final check
			// can tell whether this request removed every line that existed.
			int originalLineCount = paramObject.LineCount();
		
			// Check the amount of the firstdebitXXX and firstcreditXXX.
			bool behave;
			// noLine is true only when all ten first* inputs are empty. Any single non-empty
			// first* input makes it false.
			bool noLine = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditaccount")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditamount")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditmemo")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditentityname")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditentityid")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitentityid")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitaccount")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitamount")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitmemo")) &&
						 TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitentityname"));
			// Rejects a request that combines linebehavior rows with first* inputs. Insert mode
			// has its own, stricter check further down.
			behave = paramExecuteInfo.InputCount("linebehavior") <= 0 || noLine;
			if (!behave) 
			{
						throw CodedErrors.Create("500","Unable to process the request. Please specify either the LineAggregate or the FirstCredit and FirstDebit inputs, but not both.");
			}

			// Edit mode has two paths. With no linebehavior rows, the first* inputs patch existing
			// lines in place. Otherwise each linebehavior row is validated and queued for the
			// final loop.
			if (EditMode() == 1) 
			{ 
			    // Update or Add mode
			    rowSize = paramExecuteInfo.InputCount("linebehavior");
			    // In this path itemLineCounter stays 0, so the final loop does nothing, and only
			    // account, amount and memo can be changed. The first* entity inputs are not
			    // applied here.
			    behave = (rowSize == 0);
			    if (behave) 
			    { 
					// -1 means "not found yet". deletedRowIdx ends up as the first type-0 (debit)
					// line and addedRowIdx as the first type-1 (credit) line.
					int addedRowIdx = -1;
					int deletedRowIdx = -1;
			        for (int i = 0; i < paramObject.LineCount(); i++) 
			        { 
			            // Stops scanning once both indexes are found. For example, with types
			            // [1,0,0] the scan sets addedRowIdx=0 and deletedRowIdx=1, then breaks at
			            // i=2.
			            if (deletedRowIdx > -1 && addedRowIdx > -1) 
			            { 
			                break; 
			            }
			            // The && deletedRowIdx == -1 guard ensures only the first debit line is
			            // recorded.
			            behave = (paramObject.GetLineType(i) == 0 && deletedRowIdx == -1);
			            if (behave) 
			            { 
			                deletedRowIdx = i;
			            }
			            else if (paramObject.GetLineType(i) == 1 && addedRowIdx == -1) 
			            { 
			                addedRowIdx = i;
			            }
			        }
			        // the first added
					behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditaccount")) && (addedRowIdx > -1);
					// Each first-credit value is applied only if it is non-empty and a credit line
					// exists. Without a credit line, the values are silently dropped.
					if (behave) 
					{
						paramObject.SetLineAccountName(addedRowIdx,paramExecuteInfo.GetInput("firstcreditaccount"));
					}
					behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditamount")) && (addedRowIdx > -1);
					if (behave) 
					{
						// Amounts are passed through TrimDecimals with 2 as the second argument
						// before they are stored.
						paramObject.SetLineAmount(addedRowIdx,TrimDecimals(paramExecuteInfo.GetInput("firstcreditamount"),2));
					}
					behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditmemo")) && (addedRowIdx > -1);
					if (behave) 
					{				
						paramObject.SetLineMemo(addedRowIdx,paramExecuteInfo.GetInput("firstcreditmemo"));
					}

			        // the first deleted
					behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitaccount")) && (deletedRowIdx > -1);
					// The first-debit values go to deletedRowIdx, which is the first type-0 line
					// found above.
					if (behave) 
					{
						paramObject.SetLineAccountName(deletedRowIdx,paramExecuteInfo.GetInput("firstdebitaccount"));
					}
					behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitamount")) && (deletedRowIdx > -1);
					if (behave) 
					{
						paramObject.SetLineAmount(deletedRowIdx,TrimDecimals(paramExecuteInfo.GetInput("firstdebitamount"),2));
					}
					behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitmemo")) && (deletedRowIdx > -1);
					if (behave) 
					{				
						paramObject.SetLineMemo(deletedRowIdx,paramExecuteInfo.GetInput("firstdebitmemo"));
					}
			    }
			    else 
			    { 
			        
					// here is the code when this table has lineitems.
					rowIndexArray = new int[rowSize];
					// Snapshot of the existing line IDs. It is used only to check that each update
					// or delete row refers to a line that exists.
					oringinalLineIDs = new String[paramObject.LineCount()];
					for (int i = 0; i < paramObject.LineCount(); i++) 
					{ 
						oringinalLineIDs[i] = paramObject.GetLineId(i);
					}
					// This loop only validates and records rows. A single bad row throws before
					// any line is changed.
					for (int i = 0; i < rowSize; i++) 
					{ 
						String linebehavior = paramExecuteInfo.GetInputAt("linebehavior",i);
						// The behavior match is case-insensitive here and in the final loop, so
						// "add" and "Add" are both accepted.
						if (linebehavior.ToUpper().Equals("ADD")) 
						{ 
					    	String linetype = paramExecuteInfo.GetInputAt("linetype",i);
							behave = TextHelper.IsEmpty(linetype);
							if (behave)
							{ 
								throw CodedErrors.Create("500","The linetype must be specified to add line items.");
							} 
							// An added row needs no lineid. It is queued using its input row
							// index.
							rowIndexArray[itemLineCounter++] = i;
						}
						else 
						{ 
							// Any behavior other than ADD, including an unrecognized word, needs a
							// lineid that matches an existing line.
							String lineid = paramExecuteInfo.GetInputAt("lineid",i);
							behave = TextHelper.IsEmpty(lineid);
							if (behave) 
							{ 
								throw CodedErrors.Create("500","The {0} must be specified for update or delete line items.","lineid");
							}
							// Linear search over the snapshot. It assumes every existing line ID
							// is non-null, because Equals is called on each element.
							for(int searchIndex = 0; searchIndex < oringinalLineIDs.Length; searchIndex++) 
							{ 
								if (oringinalLineIDs[searchIndex].Equals(lineid)) 
								{ 
									rowIndexArray[itemLineCounter++] = i;
									// Clearing lineid marks the match as found, so the check below
									// does not throw.
									lineid = "";
									break;
								}
							}
							// If lineid is still non-empty, no existing line matched it. For
							// example, lineid "X-9" with existing IDs ["A-1","B-2"] throws here.
							behave = !(lineid.Equals(""));
							if (behave) 
							{
							    throw CodedErrors.Create("500","The line item of lineid {0} can not be found.",lineid);
							}
						}
					}
			    }
			}
			else 
			{ 
			    // only insert mode
			    behave = (EditMode() == 0); 
			    // Insert mode runs only when EditMode() is 0. For any other mode value, neither
			    // branch runs and no lines are touched.
			    if (behave) 
			    { 
			        // In insert mode the number of rows is taken from the linetype inputs, not
			        // from linebehavior.
			        rowSize = paramExecuteInfo.InputCount("linetype");
			        // focus only First* without ItemAggregate.
			        behave = (rowSize == 0 && !noLine);
			        // Shortcut path for an insert made only with first* inputs. It builds exactly
			        // two lines from them.
			        if (behave) 
			        { 
						// Two fresh lines are appended and then addressed by index 0 and 1. This
						// assumes the wrapper has no lines yet.
						paramObject.AddLine();
						paramObject.AddLine();
						paramObject.SetLineType(0,1); // linetype
						paramObject.SetLineType(1,0); // linetype
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditaccount"));
						if (!behave) 
						{
							paramObject.SetLineAccountName(0,paramExecuteInfo.GetInput("firstcreditaccount"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditmemo"));
						if (!behave) 
						{				
							paramObject.SetLineMemo(0,paramExecuteInfo.GetInput("firstcreditmemo"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditentityid"));				
						if (!behave) 
						{								
							paramObject.SetLineEntityId(0,paramExecuteInfo.GetInput("firstcreditentityid"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditentityname"));
						if (!behave) 
						{				
							paramObject.SetLineEntityName(0,paramExecuteInfo.GetInput("firstcreditentityname"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstcreditamount"));
						if (!behave) 
						{
							// Each first* value is written only when non-empty, so unset fields
							// stay at the wrapper's defaults.
							paramObject.SetLineAmount(0,TrimDecimals(paramExecuteInfo.GetInput("firstcreditamount"),2));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitaccount"));
						if (!behave) 
						{
							paramObject.SetLineAccountName(1,paramExecuteInfo.GetInput("firstdebitaccount"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitmemo"));
						if (!behave) 
						{				
							paramObject.SetLineMemo(1,paramExecuteInfo.GetInput("firstdebitmemo"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitentityid"));
						if (!behave) 
						{
							paramObject.SetLineEntityId(1,paramExecuteInfo.GetInput("firstdebitentityid"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitentityname"));
						if (!behave) 
						{			
							paramObject.SetLineEntityName(1,paramExecuteInfo.GetInput("firstdebitentityname"));
						}
						behave = TextHelper.IsEmpty(paramExecuteInfo.GetInput("firstdebitamount"));
						if (!behave) 
						{
							paramObject.SetLineAmount(1,TrimDecimals(paramExecuteInfo.GetInput("firstdebitamount"),2));
						}
			        } 
			        else 
			        {
			            // check the indesection of First column and Line items.
        			    behave = noLine;
			            // Reached when linetype rows exist, or when there are neither rows nor
			            // first* inputs. Combining both kinds of input is rejected here.
			            if (!behave) 
			            { 
							throw CodedErrors.Create("500","Unable to support the insert. Please specify either the ItemAggregate column or the First* columns, but not both.");
			            }
						behave = !(rowSize == 0);
						// If there are no linetype rows and no first* inputs, there is nothing to
						// insert, so the request fails.
						if (!behave) 
						{ 
							throw CodedErrors.Create("500","The line items must be specified.");
						}
						// Every row is validated before ClearLines runs, so any validation error
						// leaves the wrapper's lines as they were.
						rowIndexArray = new int[rowSize];
						for (int i = 0; i < rowSize; i++) 
						{
							String linetype = paramExecuteInfo.GetInputAt("linetype",i);
							behave = TextHelper.IsEmpty(linetype);
							if (behave) 
							{ 
								throw CodedErrors.Create("500","The linetype must be specified to add line items.");
							}
							rowIndexArray[itemLineCounter++] = i;
							// Each insert row needs an account name or an account id. Either one
							// is enough.
							behave = !TextHelper.IsEmpty(paramExecuteInfo.GetInputAt("lineaccount",i)) || !TextHelper.IsEmpty(paramExecuteInfo.GetInputAt("lineaccountid",i));
							if (!behave) 
							{
								throw CodedErrors.Create("500","Either the lineaccount or the lineaccountid must be provided.");
							}
						}
					// Existing lines are cleared so that the final loop's AddLine calls produce
					// line i for input row i.
					paramObject.ClearLines();
			        }
			    }
			}
			// Applies each queued input row to the wrapper. All of the row's column values are
			// read using its original input row index.
			for(int i = 0; i < itemLineCounter; i++) 
			{
			
				String lineaccount = paramExecuteInfo.GetInputAt("lineaccount",rowIndexArray[i]);
				// optype is 0 for "debit" and 1 for "credit", compared case-insensitively. Any
				// other non-empty text falls back to 0, the debit code.
				int optype = 0;
				if (!TextHelper.IsEmpty(paramExecuteInfo.GetInputAt("linetype",rowIndexArray[i]))) 
				{
					String rowLinetype = paramExecuteInfo.GetInputAt("linetype",rowIndexArray[i]);
					if (rowLinetype.ToLower().Equals("debit")) 
					{
						optype = 0;
					}
					else if (rowLinetype.ToLower().Equals("credit")) 
					{
						optype = 1;
					}
				}
				else
				{
					// In edit mode an empty linetype gives -1, which leaves the line's existing
					// type unchanged at the end of this loop.
					if (EditMode() == 1)
					{
						optype = -1;
					}
				}	
				String lineaccountid = paramExecuteInfo.GetInputAt("lineaccountid",rowIndexArray[i]);
				String lineamount = paramExecuteInfo.GetInputAt("lineamount",rowIndexArray[i]);
				String linememo = paramExecuteInfo.GetInputAt("linememo",rowIndexArray[i]);
				String lineclass = paramExecuteInfo.GetInputAt("lineclass",rowIndexArray[i]);
				String lineclassid = paramExecuteInfo.GetInputAt("lineclassid",rowIndexArray[i]);					
				String lineentityname = paramExecuteInfo.GetInputAt("lineentityname",rowIndexArray[i]);
				String lineentityid = paramExecuteInfo.GetInputAt("lineentityid",rowIndexArray[i]);
				String linetaxitem = paramExecuteInfo.GetInputAt("linetaxitem",rowIndexArray[i]);
				String linetaxitemid = paramExecuteInfo.GetInputAt("linetaxitemid",rowIndexArray[i]);
				String lineid = paramExecuteInfo.GetInputAt("lineid",rowIndexArray[i]);
				String linestatus = paramExecuteInfo.GetInputAt("linestatus",rowIndexArray[i]);
				String linebehavior = paramExecuteInfo.GetInputAt("linebehavior",rowIndexArray[i]);
				
				// Starts as i, which is the correct wrapper index in insert mode after ClearLines.
				// In edit mode it is replaced by the append position or the matched line.
				int lineItemIdx = i;
				if (EditMode() == 1) 
				{ 
					// An ADD row appends a line at the current end and gives it the ID "-1".
					behave = (linebehavior.ToUpper().Equals("ADD"));
					if (behave) 
					{ 
						lineid = "-1";
						lineItemIdx = paramObject.LineCount();
						paramObject.AddLine();
					}
					else 
					{ 
						behave = TextHelper.IsEmpty(lineid);
						if (!behave) 
						{ 
							for(int searchIndex = 0; searchIndex < paramObject.LineCount(); searchIndex++) 
							{ 
								if (lineid.Equals(paramObject.GetLineId(searchIndex))) 
								{ 
									lineItemIdx = searchIndex;
									break; 
								}
							}
						}
					}

					// A DELETE row removes the matched line and skips all field updates for it.
					behave = (linebehavior.ToUpper().Equals("DELETE"));
					if (behave) 
					{
						paramObject.RemoveLine(lineItemIdx);
						continue;
					}
					else 
					{
					    // An update row writes back the same ID it matched. An ADD row writes
					    // "-1".
					    paramObject.SetLineId(lineItemIdx,lineid);
					}
				}
				else
				{
					// In insert mode each queued row appends one line. Because of ClearLines, that
					// new line's index equals i.
					behave = (EditMode() == 0);
					if (behave) 
					{
						paramObject.AddLine();
					}
				}
				// Account, account id, amount and status are skipped when TextHelper.IsEmpty is
				// true, while the other fields use IsGiven. The two checks may treat empty inputs
				// differently.
				behave = TextHelper.IsEmpty(lineaccount);
				if (!behave)		{ paramObject.SetLineAccountName(lineItemIdx,lineaccount); }
				behave = TextHelper.IsEmpty(lineaccountid);
				if (!behave)		{ paramObject.SetLineAccountId(lineItemIdx,lineaccountid); }
				behave = !IsGiven(linememo);
				if (!behave)		{ paramObject.SetLineMemo(lineItemIdx,linememo); }
				behave = TextHelper.IsEmpty(lineamount);
				if (!behave)		{ paramObject.SetLineAmount(lineItemIdx,TrimDecimals(lineamount,2)); }
				behave = TextHelper.IsEmpty(linestatus);
				// The status text is converted with GoV.Sn before it is stored.
				if (!behave)		{ paramObject.SetLineBillableStatus(lineItemIdx,GoV.Sn(linestatus)); }
				behave = !IsGiven(lineentityname);
				if (!behave)		{ paramObject.SetLineEntityName(lineItemIdx,lineentityname); }
				behave = !IsGiven(lineentityid);
				if (!behave)		{ paramObject.SetLineEntityId(lineItemIdx,lineentityid); }
				behave = !IsGiven(lineclass);
				if (!behave)		{ paramObject.SetLineClassName(lineItemIdx,lineclass); }
				behave = !IsGiven(lineclassid);
				if (!behave)		{ paramObject.SetLineClassId(lineItemIdx,lineclassid); }
				behave = !IsGiven(linetaxitem);
				if (!behave)		{ paramObject.SetLineSalesTaxItemName(lineItemIdx,linetaxitem); }
				behave = !IsGiven(linetaxitemid);
				if (!behave)		{ paramObject.SetLineSalesTaxItemId(lineItemIdx,linetaxitemid); }
				// A type of -1 (edit mode with no linetype) leaves the type as it was. Every other
				// value is written.
				behave = (optype == -1);
				if (!behave)		{ paramObject.SetLineType(lineItemIdx,optype); }
			}
			// Runs after all changes. For example, one existing line plus a DELETE of its ID
			// leaves 0 lines, and the request fails. The lines have already been removed from the
			// wrapper by this point.
			behave = (EditMode() == 1 && paramObject.LineCount() == 0 && originalLineCount != 0);
			if (behave)
			{
				// In insert mode this check never applies, because originalLineCount is not
				// compared there.
				throw CodedErrors.Create("500","You may not delete the last Line Item in a Transaction. If you need to delete the transaction, perform a delete using the Transaction Id.");
			}
		}
		
		/// <summary>
		/// Writes custom fields from paired customfield_name and customfield_value rows, matched by
		/// index, and calls T with the wrapper's transaction ID before and after setting them.
		/// </summary>
		protected internal void p (OperationContext paramExecuteInfo, JournalEntryWrapper paramObject)
		{
			// Constructs the "Name" elements in the request
			//
			int rowSize = paramExecuteInfo.InputCount("customfield_name");
			bool hadValue = false;

			
			// Passes a fixed "IncludeRetElements=..." string to Sk. It is passed on every call,
			// even when there are no custom field rows.
			paramObject.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			// The transaction ID is read once, before any T call, and the same value is used for
			// both calls.
			String path = paramObject.GetTxnId();
			// The first T call happens only when at least one customfield_name row exists, even if
			// every name turns out to be empty.
			if ( rowSize > 0 )
			{		
				// kill all existing 
				T(paramExecuteInfo,paramObject,path);
			}
			// Rows with an empty name are skipped. For example, names ["a",""] set only "a".
			for (int i = 0; i < rowSize; i++)
			{
				String customFieldName	= paramExecuteInfo.GetInputAt("customfield_name",i);
				if (!(TextHelper.IsEmpty(customFieldName))) 
				{ 
					String customFieldValue = paramExecuteInfo.GetInputAt("customfield_value",i);
					// A missing value becomes an empty string, so a named field is always written.
					customFieldValue = (customFieldValue == null) ? "" : customFieldValue;
					paramObject.SetCustomField(customFieldName,customFieldValue);
					hadValue = true;
				}
			}
			// The second T call runs only if at least one field was actually set.
			if (hadValue) 
			{
				T(paramExecuteInfo,paramObject,path);
			}
		}
		#endregion GJX

    #region fill
    /// <summary>
    /// Entry point that treats all columns as selected, by passing an empty selection list.
    /// </summary>
    protected internal void D(OperationContext paramExecuteInfo, JournalEntryWrapper paramResponse) 
    { 
        h(paramExecuteInfo, paramResponse, new SimpleList<String>());
    }

    /// <summary>
    /// Supplies an empty next-row path to the four-argument D.
    /// </summary>
    protected internal void h (OperationContext paramExecuteInfo, JournalEntryWrapper paramResponse, SimpleList<String> paramSelectCols) 
    { 
        D(paramExecuteInfo, paramResponse, "", paramSelectCols);
    }

    /// <summary>
    /// Writes the wrapper into output rows. It logs the HX() value first, then chooses between one
    /// summary row or one row per line, based on the outputitem input.
    /// </summary>
    protected internal void D (OperationContext paramExecuteInfo, JournalEntryWrapper paramResponse, String nextPath, SimpleList<String> paramSelectCols) 
	{
		try
		{
            // add a pseudo row for header info.
			LogResponse(paramExecuteInfo,null,paramResponse.HX());			
			// Only the exact value "lineitem" selects one row per line. Any other or missing value
			// gives a single row.
			String outputItem = paramExecuteInfo.GetInput("outputitem");
			if (TextHelper.IsEmpty(outputItem) || (!outputItem.Equals("lineitem")))
			{			
				// fill a session.
				fillHeaderAttribute(paramExecuteInfo, paramResponse, paramSelectCols);				
				fill(paramExecuteInfo, paramResponse, false, nextPath, paramSelectCols);				
    			// In single-row mode, the header values, every line's indexed values and rows@next
    			// all belong to the one row closed by EndRow.
    			paramExecuteInfo.SetValue("rows@next", nextPath);
       	        paramExecuteInfo.EndRow();
			}
			else
			{
				// In per-line mode, fill writes the header values and closes a row for each line
				// itself. A wrapper with no lines therefore produces no rows.
				fill(paramExecuteInfo ,paramResponse, true, nextPath, paramSelectCols);
			}
		}
		catch(Exception exception)
		{
			// Failures while reading the wrapper into rows are also reported as
			// OperationFailedException.
			throw new OperationFailedException (exception);
		}
	}
	
	    /// <summary>
	    /// Writes header fields into the current row. An empty selection list means all fields.
	    /// Otherwise a field is written only if its element name appears in the list.
	    /// </summary>
	    private void fillHeaderAttribute(OperationContext paramExecuteInfo, JournalEntryWrapper paramResponse, SimpleList<String> paramSelectCols)
		{
		    // fill non-line items
		    bool isSelectAll = paramSelectCols.Size() == 0;
		    // 1. TxnID,
		    if (isSelectAll || paramSelectCols.Contains("TxnID"))
		    {
		       // Each header field is guarded by its element name in the selection list. For
		       // example, a list holding only "RefNumber" writes referencenumber and skips id.
		       paramExecuteInfo.SetValue("id",paramResponse.GetTxnId());
		    }
		    // 2. RefNumber,
		    if (isSelectAll || paramSelectCols.Contains("RefNumber"))
		    {
		       paramExecuteInfo.SetValue("referencenumber",paramResponse.GetRefNumber());
		    }
		    // The currency id and name share the single selector "CurrencyRef".
		    if (isSelectAll || paramSelectCols.Contains("CurrencyRef"))
		    { 
		        paramExecuteInfo.SetValue("currencyid", paramResponse.Sk("CurrencyId"));
		        paramExecuteInfo.SetValue("currencyname", paramResponse.Sk("CurrencyName"));
		    }
		    if (isSelectAll || paramSelectCols.Contains("ExchangeRate"))
		    { 
		        paramExecuteInfo.SetValue("exchangerate", paramResponse.Sk("ExchangeRate"));
		    }
		    if (isSelectAll || paramSelectCols.Contains("IsHomeCurrencyAdjustment"))
		    { 
		        paramExecuteInfo.SetValue("ishomecurrencyadjustment", paramResponse.Sk("IsHomeCurrencyAdjustment"));
		    }
		    if (isSelectAll || paramSelectCols.Contains("TxnNumber"))
		    {
		       paramExecuteInfo.SetValue("txnnumber",paramResponse.Sk("TransactionNumber"));
		    }
		    if (isSelectAll || paramSelectCols.Contains("EditSequence"))
		    {
		       paramExecuteInfo.SetValue("editsequence",paramResponse.Sk("EditSequence"));
		    }				
		    // Adjustment is written regardless of the selection list. Codes other than 0, 1 or 2
		    // write nothing.
		    if (paramResponse.GetIsAdjustment() == 0)
		    {
		       paramExecuteInfo.SetValue("adjustment","NotSet");
		    }
		    else if (paramResponse.GetIsAdjustment() == 1)
		    {
		       paramExecuteInfo.SetValue("adjustment","IsAdjustment");
		    }
		    else if (paramResponse.GetIsAdjustment() == 2)
		    {
		       paramExecuteInfo.SetValue("adjustment","IsNotAdjustment");
		    }
		    
		    // line type information.
		    if (isSelectAll || (paramSelectCols.Contains("JournalCreditLine") || paramSelectCols.Contains("JournalDebitLine")))
		    { 
		        // optional element
		        int creditLineCount = 0;
		        int debitLineCount = 0;
		        // Type 0 is counted as debit, and every other type, including unexpected values,
		        // is counted as credit. For example, types [0,1,1] give debitlinecount 1 and
		        // creditlinecount 2.
		        for (int i = 0; i < paramResponse.LineCount(); i++) 
		        {
			        if (paramResponse.GetLineType(i) == 0) 
			        {
				        debitLineCount++;
			        } 
			        else 
			        {
				        creditLineCount++;
			        }
			    }
		    	// The counts are written as strings by concatenating them with "".
		    	paramExecuteInfo.SetValue("creditlinecount",creditLineCount+"");
		    	paramExecuteInfo.SetValue("debitlinecount",debitLineCount+"");
		    }
		    // Dates and times are written only when non-empty, on top of the selection rule.
		    if ((isSelectAll || paramSelectCols.Contains("TxnDate")) && !TextHelper.IsEmpty(paramResponse.GetTxnDate()))
		    {
		       paramExecuteInfo.SetValue("date",paramResponse.GetTxnDate());
		    }
		    if ((isSelectAll || paramSelectCols.Contains("TimeCreated")) && !TextHelper.IsEmpty(paramResponse.Sk("TimeCreated")))
		    {
		       paramExecuteInfo.SetValue("timecreated",paramResponse.Sk("TimeCreated"));
		    }
		    if ((isSelectAll || paramSelectCols.Contains("TimeModified")) && !TextHelper.IsEmpty(paramResponse.Sk("TimeModified")))
		    {
		       paramExecuteInfo.SetValue("timemodified",paramResponse.Sk("TimeModified"));
		    }
		    // Custom fields are written from the HX() value with every header. They are not
		    // filtered by the selection list.
		    WriteCustomFields(paramExecuteInfo, paramResponse.HX());
		}
		
	    /// <summary>
	    /// Writes every line's values into indexed columns and fills the first* columns from the
	    /// first debit and first credit lines. When notUpdateRsFramework is true, each line also
	    /// gets the header values and its own row.
	    /// </summary>
	    private void fill(OperationContext paramExecuteInfo, JournalEntryWrapper paramResponse, bool notUpdateRsFramework, String nextPath, SimpleList<String> paramSelectCols)
		{ 
			// Each flag is cleared once its first* block has been written, so only the first debit
			// and first credit lines feed those columns.
			bool isFirstRowValid = true;
			bool isSecondRowValid = true;
			// Starts at -1 so that in single-row mode the first increment gives index 0. The lines
			// then fill indexes 0, 1, 2 and so on.
			int lineItemIndex = -1;
		
			for (int i = 0; i < paramResponse.LineCount(); i++) 
			{
				// set row index.
				if (notUpdateRsFramework) 
				{ 
					// In per-line mode every line is written at index 0, because each line is
					// closed into a separate row.
					lineItemIndex = 0;
				}
				else
				{
					lineItemIndex++; 
				}
				// A line with a type other than 0 or 1 updates neither first* block, but it is
				// still written to the indexed columns below.
				if (paramResponse.GetLineType(i) == 0 && isFirstRowValid) 
				{
				    paramExecuteInfo.SetValue("firstdebitaccount",paramResponse.GetLineAccountName(i));
				    if (!TextHelper.IsEmpty(paramResponse.GetLineAmount(i))) 
				    { 
				        paramExecuteInfo.SetValue("firstdebitamount",paramResponse.GetLineAmount(i));
				    }
				    paramExecuteInfo.SetValue("firstdebitmemo",paramResponse.GetLineMemo(i));
				    paramExecuteInfo.SetValue("firstdebitentityname",paramResponse.GetLineEntityName(i));
				    paramExecuteInfo.SetValue("firstdebitentityid",paramResponse.GetLineEntityId(i));
					isFirstRowValid = false;
				} 
				else if (paramResponse.GetLineType(i) == 1 && isSecondRowValid) 
				{
				    paramExecuteInfo.SetValue("firstcreditaccount",paramResponse.GetLineAccountName(i));
				    if (!TextHelper.IsEmpty(paramResponse.GetLineAmount(i))) 
				    { 
				        paramExecuteInfo.SetValue("firstcreditamount",paramResponse.GetLineAmount(i));
				    }
				    paramExecuteInfo.SetValue("firstcreditmemo",paramResponse.GetLineMemo(i));
				    paramExecuteInfo.SetValue("firstcreditentityname",paramResponse.GetLineEntityName(i));
				    paramExecuteInfo.SetValue("firstcreditentityid",paramResponse.GetLineEntityId(i));
					isSecondRowValid = false;
				}
				// The numeric type is converted to text with V(int).
				paramExecuteInfo.SetValueAt("linetype",V(paramResponse.GetLineType(i)),lineItemIndex);
				paramExecuteInfo.SetValueAt("lineid",paramResponse.GetLineId(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("lineentityname",paramResponse.GetLineEntityName(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("lineentityid",paramResponse.GetLineEntityId(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("linememo",paramResponse.GetLineMemo(i),lineItemIndex);
				if (!TextHelper.IsEmpty(paramResponse.GetLineAmount(i))) 
				{ 
    				paramExecuteInfo.SetValueAt("lineamount",paramResponse.GetLineAmount(i),lineItemIndex);
    			}
				paramExecuteInfo.SetValueAt("lineaccount",paramResponse.GetLineAccountName(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("lineaccountid",paramResponse.GetLineAccountId(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("lineclass",paramResponse.GetLineClassName(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("lineclassid",paramResponse.GetLineClassId(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("linetaxitem",paramResponse.GetLineSalesTaxItemName(i),lineItemIndex);
				paramExecuteInfo.SetValueAt("linetaxitemid",paramResponse.GetLineSalesTaxItemId(i),lineItemIndex);
				// The billable status is converted with GoV.SW before it is written.
				paramExecuteInfo.SetValueAt("linestatus",GoV.SW(paramResponse.GetLineBillableStatus(i)),lineItemIndex);
				// Per-line mode repeats the header values on every row, so each line row carries
				// its transaction's header fields.
				if (notUpdateRsFramework)
				{
					fillHeaderAttribute(paramExecuteInfo, paramResponse, paramSelectCols);
	    			paramExecuteInfo.SetValue("rows@next", nextPath);
	       	        paramExecuteInfo.EndRow();
				}
			}
		}
	
		/// <summary>
		/// Any value other than 0 maps to "Credit", so an unexpected code such as 2 is shown as a
		/// credit.
		/// </summary>
		protected internal String V (int v) 
		{
			String returnValue;
			if (v == 0) 
			{ 
				returnValue = "Debit";
			} 
			else 
			{
				returnValue = "Credit";
			}
			return returnValue;
		}
    #endregion

    #region call QBObjectSchemaHelpers methods
    /// <summary>
    /// Calls Add on the wrapper, then runs ExchangeSteps.AfterExchange with this context and null
    /// as the third argument.
    /// </summary>
    protected internal void h (OperationContext paramExecuteInfo, JournalEntryWrapper paramEditObject)
    {
        paramEditObject.Add();
        ExchangeSteps.AfterExchange(paramEditObject,paramExecuteInfo,null);
    }
    
    /// <summary>
    /// Calls Get with p2, the transaction ID passed in by p, then runs ExchangeSteps.AfterExchange.
    /// </summary>
    protected internal void T (OperationContext paramExecuteInfo, JournalEntryWrapper paramDeleteObject, String p2)
    {
        paramDeleteObject.Get(p2);
		ExchangeSteps.AfterExchange(paramDeleteObject,paramExecuteInfo,null);
    }
    
    /// <summary>
    /// Calls Delete on the wrapper, then runs ExchangeSteps.AfterExchange.
    /// </summary>
    protected internal void b (OperationContext paramExecuteInfo, JournalEntryWrapper paramQueryObject)
    {
        paramQueryObject.Delete();
		ExchangeSteps.AfterExchange(paramQueryObject,paramExecuteInfo,null);
    }
    /// <summary>
    /// Calls Update on the wrapper, then runs ExchangeSteps.AfterExchange. This is an overload of
    /// V(int), told apart by its parameters.
    /// </summary>
    protected internal void V (OperationContext paramExecuteInfo, JournalEntryWrapper paramVoidObject)
    {
        paramVoidObject.Update();
		ExchangeSteps.AfterExchange(paramVoidObject,paramExecuteInfo,null);
    }	
    #endregion
	}
}
