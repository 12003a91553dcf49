using System;
namespace rqo240H {
	/// The base class for stored procedures accessing time tracking data.
	internal class TimeTrackingExecutorBase : OperationBase {
		#region Request building functions

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> Used for building the request.</param>
		protected internal void T(OperationContext Arguments, TimeTrackingWrapper rq) {
			// The status is matched after ToLower, so case does not matter. Each bs-prefixed
			// spelling maps to the same code as its plain form: empty 0, billable 1, notbillable
			// 2, hasbeenbilled 3. An empty value sets no status at all.
			if(!TextHelper.IsEmpty(Arguments.GetInput("billablestatus"))) {
				string stat = Arguments.GetInput("billablestatus").ToLower();

				if(stat.Equals("empty")) {
					rq.SetBillableStatus(0);
				}
				else if(stat.Equals("billable")) {
					rq.SetBillableStatus(1);
				}
				else if(stat.Equals("notbillable")) {
					rq.SetBillableStatus(2);
				}
				else if(stat.Equals("hasbeenbilled")) {
					rq.SetBillableStatus(3);
				}
				else if(stat.Equals("bsempty")) {
					rq.SetBillableStatus(0);
				}
				else if(stat.Equals("bsbillable")) {
					rq.SetBillableStatus(1);
				}
				else if(stat.Equals("bsnotbillable")) {
					rq.SetBillableStatus(2);
				}
				else if(stat.Equals("bshasbeenbilled")) {
					rq.SetBillableStatus(3);
				}
				else {
					// Any other status text stops the procedure before further fields are set.
					throw CodedErrors.Create("500", "Unknown {0}. Please set one of the following: {1}.", new object[] { "BillableStatus", "Empty, Billable, NotBillable, HasBeenBilled" });
				}
			}

			if(this.IsGiven(Arguments.GetInput("customername"))) {
				rq.SetCustomerName(Arguments.GetInput("customername"));
			}

			// The key is spelled customerId here, in InputParams and in WriteFields. Changing one
			// spelling means changing all of them.
			if(this.IsGiven(Arguments.GetInput("customerId"))) {
				rq.SetCustomerId(Arguments.GetInput("customerId"));
			}

			if(this.IsGiven(Arguments.GetInput("duration"))) {
				rq.SetDuration(Arguments.GetInput("duration"));
			}

			if(this.IsGiven(Arguments.GetInput("employeeid"))) {
				rq.SetEntityId(Arguments.GetInput("employeeid"));
			}

			if(this.IsGiven(Arguments.GetInput("employeename"))) {
				rq.SetEntityName(Arguments.GetInput("employeename"));
			}

			if(this.IsGiven(Arguments.GetInput("notes"))) {
				rq.SetNotes(Arguments.GetInput("notes"));
			}

			if(this.IsGiven(Arguments.GetInput("class"))) {
				// Class name and class id go through the generic Sk setter as "name=value" pairs.
				// WriteFields reads them back under the same names.
				rq.Sk("ClassName=" + Arguments.GetInput("class"));
			}

			if(this.IsGiven(Arguments.GetInput("classid"))) {
				rq.Sk("ClassId=" + Arguments.GetInput("classid"));
			}

			if(this.IsGiven(Arguments.GetInput("payrollwageitemid"))) {
				rq.SetPayrollItemWageId(Arguments.GetInput("payrollwageitemid"));
			}

			if(this.IsGiven(Arguments.GetInput("payrollwageitemname"))) {
				rq.SetPayrollItemWageName(Arguments.GetInput("payrollwageitemname"));
			}

			if(this.IsGiven(Arguments.GetInput("serviceitemid"))) {
				rq.SetServiceItemId(Arguments.GetInput("serviceitemid"));
			}

			if(this.IsGiven(Arguments.GetInput("serviceitemname"))) {
				rq.SetServiceItemName(Arguments.GetInput("serviceitemname"));
			}

			if(this.IsGiven(Arguments.GetInput("date"))) {
				// The date is converted by OperationBase.FormatDate before being set.
				rq.SetTxnDate(OperationBase.FormatDate(Arguments.GetInput("date")));
			}
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> Used for building the request.</param>
		protected internal void p(OperationContext Arguments, TimeTrackingWrapper rq) {
			int count = Arguments.InputCount("customfield_name");
			bool AddOrUp = false;
			
          	// Only TxnID, EditSequence and DataExtRet are asked back. The id read next keys the
          	// custom-field requests.
          	rq.Sk("IncludeRetElements=TxnID,EditSequence,DataExtRet");
			string TxnID = rq.GetTxnId();
			// One request is sent before staging when any custom field names exist, and another
			// after the loop only when a non-empty name was staged.
			if(count > 0) {
  				A(Arguments, rq, TxnID);
			}
			
          	for(int i = 0; i<count; i++) {
    			string DataExtName = Arguments.GetInputAt("customfield_name", i);
    			
				if(!TextHelper.IsEmpty(DataExtName)) {
      				string DataExtValue = Arguments.GetInputAt("customfield_value", i);
      				// A null value becomes an empty string, so the named field is still written.
      				DataExtValue = (DataExtValue == null) ? "" : DataExtValue;
      				rq.SetCustomField(DataExtName, DataExtValue);
      				AddOrUp = true;
    			}
  			}

  			if(AddOrUp) {
          		A(Arguments, rq, TxnID);
			}
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq">The request holding the response.</param>
		protected internal void C(OperationContext Arguments, TimeTrackingWrapper rq) {
			// An empty selection list means every field is written.
			this.WriteFields(Arguments, rq, new SimpleList<string>());
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rs"> The request holding the response.</param>
		/// <param name="fieldsToRetrieve">A list of selected fields to retrieve.</param>
		protected internal void WriteFields(OperationContext Arguments, TimeTrackingWrapper rs, SimpleList<string> fieldsToRetrieve) {
			int fieldCount = fieldsToRetrieve.Size();
			LogResponse(Arguments, null, rs.HX());

						bool fieldOption;
						fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("BillableStatus");
						if(!fieldOption) {
				// Only codes 0 to 3 are mapped back to names. Any other code leaves billablestatus
				// unset.
				switch(rs.GetBillableStatus()) {
					case 0:
						Arguments.SetValue("billablestatus", "Empty");
					break;
					case 1:
						Arguments.SetValue("billablestatus", "Billable");
					break;
					case 2:
						Arguments.SetValue("billablestatus", "NotBillable");
					break;
					case 3:
						Arguments.SetValue("billablestatus", "HasBeenBilled");
					break;
				}
					}

							fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("CustomerRef");
						if(!fieldOption) {
				// The customer id is written under customerId, matching the key T (set fields) reads.
				Arguments.SetValue("customerId", rs.GetCustomerId());
				Arguments.SetValue("customername", rs.GetCustomerName());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("EntityRef");
						if(!fieldOption) {
				Arguments.SetValue("employeename", rs.GetEntityName());
				Arguments.SetValue("employeeid", rs.GetEntityId());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("ClassRef");
						if(!fieldOption) {
				Arguments.SetValue("classid", rs.Sk("ClassId"));
				Arguments.SetValue("class", rs.Sk("ClassName"));
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("PayrollItemWageRef");
						if(!fieldOption) {
				Arguments.SetValue("payrollwageitemname", rs.GetPayrollItemWageName());
				Arguments.SetValue("payrollwageitemid", rs.GetPayrollItemWageId());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("ItemServiceRef");
						if(!fieldOption) {
				Arguments.SetValue("serviceitemname", rs.GetServiceItemName());
				Arguments.SetValue("serviceitemid", rs.GetServiceItemId());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("Duration");
						if(!fieldOption) {
				Arguments.SetValue("duration", rs.GetDuration());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("Notes");
						if(!fieldOption) {
				Arguments.SetValue("notes", rs.GetNotes());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TxnID");
						if(!fieldOption) {
				Arguments.SetValue("id", rs.GetTxnId());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TxnDate") || TextHelper.IsEmpty(rs.GetTxnDate());
						if(!fieldOption) {
				Arguments.SetValue("date", rs.GetTxnDate());
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TimeCreated") || TextHelper.IsEmpty(rs.Sk("TimeCreated"));
						if(!fieldOption) {
				Arguments.SetValue("timecreated", rs.Sk("TimeCreated"));
					}

				fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("TimeModified") || TextHelper.IsEmpty(rs.Sk("TimeModified"));
						if(!fieldOption) {
				Arguments.SetValue("timemodified", rs.Sk("TimeModified"));
					}

			fieldOption = (fieldCount != 0) && !fieldsToRetrieve.Contains("EditSequence");
						if(!fieldOption) {
				// The edit sequence is read under the lower-case name "editsequence".
				Arguments.SetValue("editsequence", rs.Sk("editsequence"));
					}
					
			// Custom field values are written last, and then the row is finished with SY.
			this.WriteCustomFields(Arguments, rs.HX());
			Arguments.EndRow();
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		protected internal void SendRequest(OperationContext Arguments, TimeTrackingWrapper rq) {
			// The send helpers each prepare the request for their own kind of call before ExchangeSteps.AfterExchange:
			// gg for the main send, M with the transaction id for custom fields, and gS and gc for
			// the secondary and tertiary requests.
			rq.Add();
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		/// <param name="txnId"> The transaction identifier.</param>
		protected internal void A(OperationContext Arguments, TimeTrackingWrapper rq, string txnId) {
			rq.Get(txnId);
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		protected internal void D(OperationContext Arguments, TimeTrackingWrapper rq) {
			rq.Delete();
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="rq"> The request to send.</param>
		protected internal void h(OperationContext Arguments, TimeTrackingWrapper rq) {
			rq.Update();
			ExchangeSteps.AfterExchange(rq, Arguments, null);
		}

		#endregion

		public static string InputParams = "<input name='billablestatus'           desc='The billing status of this line item. If the billing status is empty (that is, if no billing status appears in QuickBooks), then no BillableStatus value will be returned.' value='Empty,Billable,NotBillable,HasBeenBilled' /><input name='customername'             desc='The Customer property indicates the Customer who has purchased goods or services from the company. Either CustomerId or CustomerName is required if BillableStatus is not bsNotBillable.' /><input name='customerId'               desc='The Customer property indicates the Customer who has purchased goods or services from the company. Either CustomerId or CustomerName is required if BillableStatus is not bsNotBillable.' /><input name='employeeid'               desc='A reference to the employee or subcontractor whose time is being tracked. The person is typically an Employee but may be a Vendor or an \"Other Name\" as well. Name/Id Reference Properties. Either EmployeeId or EmployeeName is required.' /><input name='employeename'             desc='A reference to the employee or subcontractor whose time is being tracked. The person is typically an Employee but may be a Vendor or an \"Other Name\" as well. Name/Id Reference Properties. Either EmployeeId or EmployeeName is required.' /><input name='notes'                    desc='Notes about this transaction.' /><input name='class'                    desc='A reference to the class of transaction.'/><input name='classid'                  desc='A reference to the class of transaction.'/><input name='payrollwageitemid'        desc='A payment scheme, such as \"Regular Pay\", \"Overtime Pay\", etc. This property may only be specified if (1) Employee in fact refers to an employee, and not a vendor or subcontractor, and (2) the \"Use time data to create paychecks\" option is selected for this employee (from within the QuickBooks UI.)' /><input name='payrollwageitemname'      desc='A payment scheme, such as \"Regular Pay\", \"Overtime Pay\", etc. This property may only be specified if (1) Employee in fact refers to an employee, and not a vendor or subcontractor, and (2) the \"Use time data to create paychecks\" option is selected for this employee (from within the QuickBooks UI.)' /><input name='serviceitemid'            desc='The type of work being performed. If a Customer is not specified, ServiceItem is not needed. If BillableStatus is set to bsBillable, then both ServiceItem and Customer are required.' /><input name='serviceitemname'          desc='The type of work being performed. If a Customer is not specified, ServiceItem is not needed. If BillableStatus is set to bsBillable, then both ServiceItem and Customer are required.' />";

		/// <summary>
		/// Output names must match the keys written in WriteFields. The list ends with the shared
		/// outputs from OperationBase.CustomFieldOutputs.
		/// </summary>
		public static string OutputParams = "<output name='billablestatus'          desc='The billing status of this line item. If the billing status is empty (that is, if no billing status appears in QuickBooks), then no BillableStatus value will be returned.' /><output name='customername'            desc='The name of the customer who has purchased goods or services from the company.' /><output name='customerId'              desc='The ID of the customer who has purchased goods or services from the company.' /><output name='duration'                desc='The duration of time being tracked.Time is represented in hours followed by minutes, with the character \":\" (colon) separating them. For instance, two hours and thirty minutes is represented as \"2:30\".' /><output name='employeeid'              desc='A reference to the employee or subcontractor whose time is being tracked. The person is typically an Employee but may be a Vendor or an \"Other Name\" as well. Name/Id Reference Properties.' /><output name='employeename'            desc='A reference to the employee or subcontractor whose time is being tracked. The person is typically an Employee but may be a Vendor or an \"Other Name\" as well. Name/Id Reference Properties.' /><output name='notes'                   desc='Notes about this transaction.' /><output name='class'                   desc='A reference to the class of transaction.'/><output name='classid'                 desc='A reference to the class of transaction.'/><output name='payrollwageitemid'       desc='A payment scheme, such as \"Regular Pay\", \"Overtime Pay\", etc. This property may only be specified if (1) Employee in fact refers to an employee, and not a vendor or subcontractor, and (2) the \"Use time data to create paychecks\" option is selected for this employee (from within the QuickBooks UI.)' /><output name='payrollwageitemname'     desc='A payment scheme, such as \"Regular Pay\", \"Overtime Pay\", etc. This property may only be specified if (1) Employee in fact refers to an employee, and not a vendor or subcontractor, and (2) the \"Use time data to create paychecks\" option is selected for this employee (from within the QuickBooks UI.)' /><output name='id'                      desc='An Id is an alphanumerical identifier assigned by the server whenever an object is added to QuickBooks. It is guaranteed to be unique across all objects of the same type.' /><output name='serviceitemid'           desc='The type of work being performed. If a Customer is not specified, ServiceItem is not needed. If BillableStatus is set to bsBillable, then both ServiceItem and Customer are required.' /><output name='serviceitemname'         desc='The type of work being performed. If a Customer is not specified, ServiceItem is not needed. If BillableStatus is set to bsBillable, then both ServiceItem and Customer are required.' /><output name='timecreated'             desc='The time the entry was created.' /><output name='timemodified'            desc='The time the entry was modified.' /><output name='date'                    desc='The date of the transaction. The standard formatting for dates is YYYY-MM-DD; i.e., September 2, 2002 is formatted as 2002-09-02. When getting the value of a date property, the date will always be in this format.' />" + OperationBase.CustomFieldOutputs;
	}

	/// Stored procedure that adds time tracking entries.
	internal class TimeTrackingAdd : TimeTrackingExecutorBase, Operation {
		#region Public member functions

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		public void Run(OperationContext Arguments) {

			TimeTrackingWrapper rq = new TimeTrackingWrapper(Arguments);

			try {
				this.InternalExecute(Arguments, rq);
			}

			catch(Exception ex) {
				throw new OperationFailedException(ex);
			}

		}

		/// Returns a string of metadata that can be optionally appended to the configuration string and used to create data source based resource defaults.
		/// <returns>A string of metadata</returns>
        public string mj() {
			string metadata = "";
			return metadata;
		}
		#endregion 

		#region private member functions

		/// <param name="Arguments"> Parameters for the stored procedure.</param>
		/// <param name="requestProcessor"> The time tracking request.</param>
		private void InternalExecute(OperationContext Arguments, TimeTrackingWrapper requestProcessor) {
			// All fields, including the billable status check that may throw, are set before batch
			// mode is flagged and before anything is sent.
			this.T(Arguments, requestProcessor);
			
			if(TextHelper.EqualsIgnoreCase(Arguments.GetInput("isBatchRequest"), "true"))
			{
				requestProcessor.Sd(1);
			}					
			
			LogRequest(Arguments, "TimeTrackingAdd", null);
			
			if(TextHelper.IsEmpty(Arguments.GetInput("writetofile"))) {
				try {
					SendRequest(Arguments, requestProcessor);
				}
				catch(Exception ex) {
					throw new OperationFailedException(ex);
				}
				finally
				{
					// The request text is recorded even if sending throws.
					LogRequest(Arguments, null, requestProcessor.Hq());
				}
				LogResponse(Arguments, "TimeTrackingAdd", null);
				// Custom fields follow the add, since their requests use the returned transaction
				// id.
				p(Arguments, requestProcessor);
				if(TextHelper.EqualsIgnoreCase(Arguments.GetInput("isBatchRequest"), "true"))
				{
					// Update Aggregate return value
					string xml = requestProcessor.Hq();
					// The aggregate slice runs from the first TimeTrackingAddRq element to the
					// closing QBXMLMsgsRq tag. A missing marker gives -1 from IndexOf.
					int startIndex = xml.IndexOf("<TimeTrackingAddRq>");
					int endIndex = xml.IndexOf("</QBXMLMsgsRq>");
					string parsedAggXml = StringParts.Between(xml, startIndex, endIndex);
					Arguments.SetValue("QBBatchRequestAggregate", parsedAggXml);					
					Arguments.EndRow();
				}
				else
				{
					C(Arguments, requestProcessor);
				}				
			}
			else {
				// When the writetofile check fails, the entry is not sent. It is built unsent
				// (Sd(1)) and its full request text written to that file instead.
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
			int Addi = 0;
			return Addi;
		}
		#endregion
	}
}
