namespace rqo240H {
	/// <summary>
	/// The base of the Customer operations (add, get, search, update, delete): V, s, b and p copy the inputs to the
	/// customer (name and parent, person and company, phone and e-mail, notes; only inputs that are given),
	/// u/O/r send the add/update/delete, i sends the customfields input as DataExt requests, e/w write the customer as a row.
	/// </summary>
	internal class CustomerExecutorBase : OperationBase {

		protected internal void V(OperationContext request, CustomerWrapper customer) {
			if (request.GetInput("name") != null) {
				customer.SetName(request.GetInput("name"));
			}
			if (!TextHelper.IsEmpty(request.GetInput("isactive"))) {
				customer.SetIsActive(InputParser.ToBoolean(request.GetInput("isactive")));
			}
			if (IsGiven(request.GetInput("parentname"))) {
				customer.SetParentName(request.GetInput("parentname"));
			}
			if (IsGiven(request.GetInput("parentid"))) {
				customer.SetParentId(request.GetInput("parentid"));
			}
		}

		protected internal void s(OperationContext request, CustomerWrapper customer) {
			if (request.GetInput("companyname") != null) {
				customer.SetCompanyName(request.GetInput("companyname"));
			}
			if (request.GetInput("firstname") != null) {
				customer.SetFirstName(request.GetInput("firstname"));
			}
			if (request.GetInput("lastname") != null) {
				customer.SetLastName(request.GetInput("lastname"));
			}
		}

		protected internal void b(OperationContext request, CustomerWrapper customer) {
			if (request.GetInput("phone") != null) {
				customer.SetPhone(request.GetInput("phone"));
			}
			if (request.GetInput("email") != null) {
				customer.SetEmail(request.GetInput("email"));
			}
		}

		protected internal void p(OperationContext request, CustomerWrapper customer) {
			if (request.GetInput("notes") != null) {
				customer.SetNotes(request.GetInput("notes"));
			}
		}

		protected internal void u(OperationContext request, CustomerWrapper customer) {
			customer.Add();
			ExchangeSteps.AfterExchange(customer, request, null);
		}

		protected internal void O(OperationContext request, CustomerWrapper customer) {
			customer.Update();
			ExchangeSteps.AfterExchange(customer, request, null);
		}

		protected internal void r(OperationContext request, CustomerWrapper customer) {
			customer.Delete();
			ExchangeSteps.AfterExchange(customer, request, null);
		}

		/// <summary>The customfields input (CustomField elements of Name and Value) as DataExt requests on the customer.</summary>
		protected internal void i(OperationContext request, CustomerWrapper customer) {
			SimpleList<string[]> fields = ParseNameValuePairs(request.GetInput("customfields"), "CustomFields", "CustomField");
			for (int n = 0; n < fields.Size(); n++) {
				string[] field = fields.Get(n);
				string action = EditMode() == 0 ? "Add" : TextHelper.IsEmpty(field[1]) ? "Del" : "Mod";
				string xml = string.Format("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n{1}", customer.GetQBXMLVersion(), BuildDataExtRequest(action, false, "Customer", customer.GetId(), "", field[0], field[1]));
				LogRequest(request, "DataExt" + action, xml);
				LogResponse(request, "DataExt" + action, SendRaw(request, xml, customer.GetConnectionString()));
			}
		}

		/// <summary>Writes the customer a get returned; a get QuickBooks answered with no match (no ID) writes no row.</summary>
		protected internal void e(OperationContext request, CustomerWrapper customer) {
			if (TextHelper.IsEmpty(customer.GetId())) return;
			w(request, customer, "", new SimpleList<string>());
		}

		/// <summary>
		/// Writes the customer as one row; an empty column list writes every column, else only those named (by their
		/// qbXML names). A non-empty next gives rows@next (the row to continue a paged search from).
		/// </summary>
		protected internal void w(OperationContext request, CustomerWrapper customer, string next, SimpleList<string> columns) {
			bool all = columns.Size() == 0;
			if (all || columns.Contains("ListID")) {
				request.SetValue("id", customer.GetId());
			}
			if (all || columns.Contains("EditSequence")) {
				request.SetValue("editsequence", customer.GetEditSequence());
			}
			if (all || columns.Contains("TimeCreated")) {
				request.SetValue("timecreated", customer.GetTimeCreated());
			}
			if (all || columns.Contains("TimeModified")) {
				request.SetValue("timemodified", customer.GetTimeModified());
			}
			if (all || columns.Contains("Name")) {
				request.SetValue("name", customer.GetName());
			}
			if (all || columns.Contains("FullName")) {
				request.SetValue("fullname", customer.GetFullName());
			}
			if (all || columns.Contains("IsActive")) {
				request.SetValue("isactive", customer.GetIsActive() ? "true" : "false");
			}
			if (all || columns.Contains("ParentRef")) {
				request.SetValue("parentname", customer.PO());
				request.SetValue("parentid", customer.GetParentId());
			}
			if (all || columns.Contains("CompanyName")) {
				request.SetValue("companyname", customer.GetCompanyName());
			}
			if (all || columns.Contains("FirstName")) {
				request.SetValue("firstname", customer.GetFirstName());
			}
			if (all || columns.Contains("LastName")) {
				request.SetValue("lastname", customer.GetLastName());
			}
			if (all || columns.Contains("BillAddress")) {
				WriteAddress(request, "billing", customer.GetBillAddress());
			}
			if (all || columns.Contains("ShipAddress")) {
				WriteAddress(request, "shipping", customer.GetShipAddress());
			}
			if (all || columns.Contains("Phone")) {
				request.SetValue("phone", customer.GetPhone());
			}
			if (all || columns.Contains("Email")) {
				request.SetValue("email", customer.GetEmail());
			}
			if (all || columns.Contains("Balance")) {
				request.SetValue("balance", customer.GetBalance());
			}
			if (all || columns.Contains("Notes")) {
				request.SetValue("notes", customer.GetNotes());
			}
			Lines(request, customer.HX());
			if (!TextHelper.IsEmpty(next)) {
				request.SetValue("rows@next", next);
			}
			request.EndRow();
		}
	}
}
