using System;

namespace rqo240H {
	/// The base class for stored procedures accessing statement charge data.
	internal class StatementChargeExecutorBase : OperationBase {
		#region Request building functions

		/// <returns>A string of metadata.</returns>
		protected internal virtual string GetInputParams() 
		{
			// Each input named here is read by name in SetFields. A renamed entry must be renamed
			// in both places.
			string metadata = @"<input name=referencenumber             desc='The transaction reference number.'/><input name=customername                desc='The name of the customer on the statement charge.'/><input name=customerid                  desc='The id of the customer on the statement charge.'/><input name=date                        desc='The date of the transaction.'/><input name=itemname                    desc='The item name.'/><input name=itemid                      desc='The item identifier.'/><input name=quantity                    desc='Quantity in stock for this inventory item.'/><input name=unitofmeasure               desc='Unit of measure describing the Quantity.'/><input name=rate                        desc='The unit rate charged for this item.'/><input name=amount                      desc='Total amount for this item.'/><input name=description                 desc='A textual description for the statement charge.'/><input name=accountsreceivable          desc='A reference to the Accounts Receivable account where the money received from this transaction will go.'/><input name=accountsreceivableid        desc='A reference to the Accounts Receivable account where the money received from this transaction will go.'/><input name=class                       desc='A reference to the class of transaction.'/><input name=classid                     desc='A reference to the class of transaction.'/><input name=billeddate                  desc='Date when the customer was billed.'/><input name=duedate                     desc='Date when the payment is due.'/>";
			return metadata;
		}
			/// Sets the request fields from the stored procedure parameters.
			/// <param name="Arguments"> Parameters for the stored procedure.</param>
			/// <param name="rq"> Used for building the request.</param>
		protected internal void V(OperationContext Arguments, ChargeWrapper rq) {

			// An argument that is absent (null) leaves its request field untouched. An empty
			// string is still passed on.
			try {
				if(Arguments.GetInput("referencenumber") != null) {
					rq.SetRefNumber(Arguments.GetInput("referencenumber"));
				}

				if(Arguments.GetInput("customername") != null) {
					rq.SetCustomerName(Arguments.GetInput("customername"));
				}

				if(Arguments.GetInput("customerid") != null) {
					rq.SetCustomerId(Arguments.GetInput("customerid"));
				}

				if(Arguments.GetInput("date") != null) {
					rq.SetTxnDate(OperationBase.FormatDate(Arguments.GetInput("date")));
				}

				if(Arguments.GetInput("itemname") != null) {
					rq.SetItemName(Arguments.GetInput("itemname"));
				}

				if(Arguments.GetInput("itemid") != null) {
					rq.SetItemId(Arguments.GetInput("itemid"));
				}

				if(Arguments.GetInput("quantity") != null) {
					// Quantity and rate are converted with 5 as the second argument of cT, and
					// amount with 2.
					rq.SetQuantity(OperationBase.TrimDecimals(Arguments.GetInput("quantity"), 5));
				}

				if(Arguments.GetInput("customerid") != null) {
					rq.SetCustomerId(Arguments.GetInput("customerid"));
				}

				if(Arguments.GetInput("unitofmeasure") != null) {
					// Unit of measure is set through the generic Sk setter as a "name=value" pair.
					rq.Sk("UnitOfMeasure=" + Arguments.GetInput("unitofmeasure"));
				}

				if(Arguments.GetInput("rate") != null) {
					rq.SetRate(OperationBase.TrimDecimals(Arguments.GetInput("rate"), 5));
				}

				if(Arguments.GetInput("amount") != null) {
					rq.SetAmount(OperationBase.TrimDecimals(Arguments.GetInput("amount"), 2));
				}

				if(Arguments.GetInput("description") != null) {
					rq.SetDesc(Arguments.GetInput("description"));
				}

				if(Arguments.GetInput("accountsreceivable") != null) {
					rq.SetArAccountName(Arguments.GetInput("accountsreceivable"));
				}

				if(Arguments.GetInput("accountsreceivableid") != null) {
					rq.SetArAccountId(Arguments.GetInput("accountsreceivableid"));
				}

				if(Arguments.GetInput("class") != null) {
					rq.SetClassName(Arguments.GetInput("class"));
				}

				if(Arguments.GetInput("classid") != null) {
					rq.SetClassId(Arguments.GetInput("classid"));
				}

				if(Arguments.GetInput("billeddate") != null) {
					rq.SetBilledDate(Arguments.GetInput("billeddate"));
				}

				if(Arguments.GetInput("duedate") != null) {
					rq.SetDueDate(Arguments.GetInput("duedate"));
				}
			}
			catch(Exception ex) {
				// Any failure while copying fields is rethrown wrapped in iG, so callers see one
				// exception type.
				throw new OperationFailedException(ex);
			}
		}

		
		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> Used for building the request.</param>
		protected internal void b(OperationContext Arguments, ChargeWrapper rq) {
			int count = Arguments.InputCount("customfield_name");
			
			bool AddOrUp = false;
			
			// Only TxnID, EditSequence and DataExtRet are asked back. The transaction id taken
			// next feeds the custom-field requests.
			rq.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string TxnID = rq.GetTxnId();
			// When custom field names are supplied, one request keyed by the transaction id is
			// sent before the fields are staged. A second request is sent after the loop only if
			// at least one non-empty name was staged.
			if(count > 0) {
                i(Arguments, rq, TxnID);
			}
			
			for(int i = 0;i < count;i++) {
				string DataExtName = Arguments.GetInputAt("customfield_name", i);

				// Entries with an empty name are skipped. Their values are ignored even if
				// present.
				if(!TextHelper.IsEmpty(DataExtName)) {
					string DataExtValue = Arguments.GetInputAt("customfield_value", i);
					// A missing value becomes an empty string, so the named field is still
					// written.
					DataExtValue = DataExtValue == null ? "" : DataExtValue;
					rq.SetCustomField(DataExtName, DataExtValue);
					AddOrUp = true;
				}
			}
			
			if(AddOrUp) {
                i(Arguments, rq, TxnID);
			}
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq">The request holding the response.</param>
		protected internal void p(OperationContext Arguments, ChargeWrapper rq) {
			// An empty selection list means every field is written.
			this.GetFields(Arguments, rq, new SimpleList<string>());
		}

		/// Retrieves a set of user specified fields from the response.
		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq">The request holding the response.</param>
		/// <param name="fieldsToRetrieve">A list of desired fields.</param>
		protected internal void GetFields(OperationContext Arguments, ChargeWrapper rq, SimpleList<string> fieldsToRetrieve) {
			this.GetFields(Arguments, rq, "", fieldsToRetrieve);
		}
		
		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq">The request holding the response.</param>
		/// <param name="nextRequest">The value returned as the next rows request.</param>
		/// <param name="fieldsToRetrieve">A list of desired fields.</param>
		protected internal void GetFields(OperationContext Arguments, ChargeWrapper rq, string nextRequest, SimpleList<string> fieldsToRetrieve) {
			try {
				WriteFields(Arguments, rq, fieldsToRetrieve);

				// If there are more outputs to be returned from another request, send AdditionalRequests
				Arguments.SetValue("rows@next", nextRequest);
				Arguments.EndRow();

			}
			catch(Exception ex) {
				throw new OperationFailedException(ex);
			}
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rs"> The request holding the response.</param>
		/// <param name="fieldsToRetrieve">A list of selected fields to retrieve.</param>
		protected internal void WriteFields(OperationContext Arguments, ChargeWrapper rs, SimpleList<string> fieldsToRetrieve) {
			int fieldCount = fieldsToRetrieve.Size();

			LogResponse(Arguments, null, rs.HX());
					bool fieldOption;
						// With an empty list every output is written. With a non-empty list only
						// the fields the list names are written. The same rule repeats for each
						// field below.
						fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TxnID");
						if(!fieldOption) {
				Arguments.SetValue("id", rs.GetTxnId());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TxnNumber");
						if(!fieldOption) {
				Arguments.SetValue("txnnumber", rs.Sk("TransactionNumber"));
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("RefNumber");
						if(!fieldOption) {
				Arguments.SetValue("referencenumber", rs.GetRefNumber());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("CustomerRef");
						if(!fieldOption) {
				Arguments.SetValue("customerid", rs.GetCustomerId());
				Arguments.SetValue("customername", rs.GetCustomerName());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TxnDate");
						if(!fieldOption) {
				Arguments.SetValue("date", rs.GetTxnDate());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("ItemRef");
						if(!fieldOption) {
				Arguments.SetValue("itemid", rs.GetItemId());
				Arguments.SetValue("itemname", rs.GetItemName());
				}

			// With a selection list present, quantity is also left out when its response value
			// fails the TextHelper.IsEmpty check. Rate, amount and balance follow the same rule.
			fieldOption = (fieldCount != 0) && (!fieldsToRetrieve.Contains("Quantity") || TextHelper.IsEmpty(rs.GetQuantity()));
						if(!fieldOption) {
				Arguments.SetValue("quantity", rs.GetQuantity());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("UnitOfMeasure");
						if(!fieldOption) {
				Arguments.SetValue("unitofmeasure", rs.Sk("UnitOfMeasure"));
				}

			fieldOption = (fieldCount != 0) && (!fieldsToRetrieve.Contains("Rate") || TextHelper.IsEmpty(rs.GetRate()));
						if(!fieldOption) {
				Arguments.SetValue("rate", rs.GetRate());
				}

			fieldOption = (fieldCount != 0) && (!fieldsToRetrieve.Contains("Amount") || TextHelper.IsEmpty(rs.GetAmount()));
						if(!fieldOption) {
				Arguments.SetValue("amount", rs.GetAmount());
				}

			fieldOption = (fieldCount != 0) && (!fieldsToRetrieve.Contains("BalanceRemaining") || TextHelper.IsEmpty(rs.GetBalanceRemaining()));
						if(!fieldOption) {
				Arguments.SetValue("balance", rs.GetBalanceRemaining());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("Desc");
						if(!fieldOption) {
				Arguments.SetValue("description", rs.GetDesc());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("ARAccountRef");
						if(!fieldOption) {
				Arguments.SetValue("accountsreceivableid", rs.GetArAccountId());
				Arguments.SetValue("accountsreceivable", rs.GetArAccountName());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("ClassRef");
						if(!fieldOption) {
				Arguments.SetValue("classid", rs.GetClassId());
				Arguments.SetValue("class", rs.GetClassName());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("BilledDate");
						if(!fieldOption) {
				Arguments.SetValue("billeddate", rs.GetBilledDate());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("DueDate");
						if(!fieldOption) {
				Arguments.SetValue("duedate", rs.GetDueDate());
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("IsPaid");
						if(!fieldOption) {
				// Concatenating the bool with "" turns it into its text form, "True" or "False".
				Arguments.SetValue("ispaid", rs.IsPaid() + "");
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("EditSequence");
						if(!fieldOption) {
				Arguments.SetValue("editsequence", rs.Sk("EditSequence"));
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TimeCreated");
						if(!fieldOption) {
				Arguments.SetValue("timecreated", rs.Sk("TimeCreated"));
				}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TimeModified");
						if(!fieldOption) {
				Arguments.SetValue("timemodified", rs.Sk("TimeModified"));
				}

			
			// Custom field values from the response are written after the fixed fields.
			this.WriteCustomFields(Arguments, rs.HX());
		}

		#endregion
		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		protected internal void SendRequest(OperationContext Arguments, ChargeWrapper rq) {
			// Each send helper first prepares the request for its own kind of call and then hands
			// it to ExchangeSteps.AfterExchange: Wh for the add, Rp with a transaction id for the get (i), Wy for the delete (l)
			// and Wx for the update (M).
			rq.Add();
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		/// <param name="txnId"> The transaction identifier.</param>
		protected internal void i(OperationContext Arguments, ChargeWrapper rq, string txnId) {
			rq.Get(txnId);
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		protected internal void l(OperationContext Arguments, ChargeWrapper rq) {
			rq.Delete();
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}
				 
		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		protected internal void M(OperationContext Arguments, ChargeWrapper rq) {
			rq.Update();
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		/// <summary>
		/// Output names here must match the keys written in WriteFields. The list ends with the
		/// shared outputs from OperationBase.CustomFieldOutputs.
		/// </summary>
		public static string OutputParams = "<output name=id                          desc='The unique identifier for this statement charge.'/><output name=txnnumber                   desc='The transaction number.'/><output name=referencenumber             desc='The transaction reference number.'/><output name=customername                desc='The name of the customer on the statement charge.'/><output name=customerid                  desc='The id of the customer on the statement charge.'/><output name=date                        desc='The date of the transaction.'/><output name=itemname                    desc='The item name.'/><output name=itemid                      desc='The item identifier.'/><output name=quantity                    desc='Quantity in stock for this inventory item.'/><output name=unitofmeasure               desc='Unit of measure describing the Quantity.'/><output name=rate                        desc='The unit rate charged for this item.'/><output name=amount                      desc='Total amount for this item.'/><output name=balance                     desc='The unpaid amount for this statement charge.'/><output name=description                 desc='A textual description for the statement charge.'/><output name=accountsreceivable          desc='A reference to the Accounts Receivable account where the money received from this transaction will go.'/><output name=accountsreceivableid        desc='A reference to the Accounts Receivable account where the money received from this transaction will go.'/><output name=class                       desc='A reference to the class of transaction.'/><output name=classid                     desc='A reference to the class of transaction.'/><output name=billeddate                  desc='Date when the customer was billed.'/><output name=duedate                     desc='Date when the payment is due.'/><output name=ispaid                      desc='Indicates whether this statement charge has been paid.'/><output name=timecreated                 desc='The time the statement charge was created.'/><output name=timemodified                desc='The time the statement charge was modified.'/>" + OperationBase.CustomFieldOutputs;
	}


	/// <summary>Stored procedure that adds statement charges.</summary>
	internal class StatementChargeAdd : StatementChargeExecutorBase, Operation {
		/// Adds a Statement Charge (Charge) to the QuickBooks Application
		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		public void Run(OperationContext Arguments) {
			// The request is built outside the try block, so a failure while building it is not
			// wrapped in iG.
			ChargeWrapper rq = new ChargeWrapper(Arguments);
				try {
					this.InternalExecute(Arguments, rq);
				}
				catch(Exception ex) {
					throw new OperationFailedException(ex);
				}
			}

				/// Returns a string of metadata that can be optionally appended to the configuration string and used to create data source based resource defaults.
				/// <returns>A string of metadata.</returns>
            public string mj() {
				string metadata = "";return metadata;
			}

			/// <param name="Arguments"> Parameters for the stored procedure.</param>
			/// <param name="requestProcessor"> The statement charge request.</param>
			private void InternalExecute(OperationContext Arguments, ChargeWrapper requestProcessor) {

				string customerName = Arguments.GetInput("customername");
				string customerId   = Arguments.GetInput("customerid");
				string itemName     = Arguments.GetInput("itemname");
				string itemId       = Arguments.GetInput("itemid");

				// Each charge needs either a customer name or id, and either an item name or id.
				// The check runs before any request field is set.
				if(!IsGiven(customerName) && !IsGiven(customerId) ) {
					throw CodedErrors.Create("500", "Customer name or id is missing.", new object[0]);
				}
				if( !IsGiven(itemName) && !IsGiven(itemId)) {
					throw CodedErrors.Create("500", "Item name or id is missing.", new object[0]);
				}
				base.V(Arguments, requestProcessor);
				
				// Batch mode is flagged before sending, so the aggregate slice below can find its
				// markers.
				if(TextHelper.EqualsIgnoreCase(Arguments.GetInput("isBatchRequest"), "true"))
				{
					requestProcessor.Sd(1);
				}					
				
				LogRequest(Arguments, "ChargeAdd", null);
				
				if(TextHelper.IsEmpty(Arguments.GetInput("writetofile"))) {
					try {
						SendRequest(Arguments, requestProcessor);
					}
					catch(Exception ex) {
						throw new OperationFailedException(ex);
					}
					finally
					{
						// The request text is recorded whether the send succeeded or not.
						LogRequest(Arguments, null, requestProcessor.Hq());
					}
					LogResponse(Arguments, "ChargeAdd", null);
					// Custom fields are handled after the charge is added, because their requests
					// need the new transaction id.
					b(Arguments, requestProcessor);
					if(TextHelper.EqualsIgnoreCase(Arguments.GetInput("isBatchRequest"), "true"))
					{
						// Update Aggregate return value
						string xml = requestProcessor.Hq();
						// The slice runs from the first ChargeAddRq element to the closing
						// QBXMLMsgsRq tag. A missing marker gives -1 from IndexOf.
						int startIndex = xml.IndexOf("<ChargeAddRq>");
						int endIndex = xml.IndexOf("</QBXMLMsgsRq>");
						string parsedAggXml = StringParts.Between(xml, startIndex, endIndex);
						Arguments.SetValue("QBBatchRequestAggregate", parsedAggXml);
						Arguments.EndRow();
					}
					else
					{
						p(Arguments, requestProcessor);
					}
				}
							else {
								// When the writetofile check fails, the charge is not sent. It is
								// built unsent (Sd(1)) and its full request text written to that file instead.
								requestProcessor.Sk("FullRequest=True");
								requestProcessor.Sd(1);
								SendRequest(Arguments, requestProcessor);
								WriteRequestToFile(Arguments, requestProcessor.Hq());
							}
							
			}

			/// Used to retrieve the number of additional requests that have been added to the request.
			/// <returns> An integer representing the number of additional requests.</returns>
			protected internal override int EditMode() {
				// No follow-up requests are ever added.
				int addrequest = 0;
				return addrequest; 
			}
		}
}
