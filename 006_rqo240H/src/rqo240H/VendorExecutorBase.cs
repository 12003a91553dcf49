namespace rqo240H {
	/// <summary>
	/// The base of the Vendor operations (search, get, update, delete): Q copies the inputs to the vendor (only inputs
	/// that are given; the address from the address* inputs), O/e send the update/delete, w writes the custom fields of
	/// the response, y/i write the vendor as a row.
	/// </summary>
	internal class VendorExecutorBase : OperationBase {

		protected internal void Q(OperationContext request, VendorWrapper vendor) {
			if (request.GetInput("name") != null) {
				vendor.SetName(request.GetInput("name"));
			}
			if (!TextHelper.IsEmpty(request.GetInput("isactive"))) {
				vendor.SetActive(InputParser.ToBoolean(request.GetInput("isactive")));
			}
			if (request.GetInput("companyname") != null) {
				vendor.SetCompanyName(request.GetInput("companyname"));
			}
			if (request.GetInput("firstname") != null) {
				vendor.SetFirstName(request.GetInput("firstname"));
			}
			if (request.GetInput("lastname") != null) {
				vendor.SetLastName(request.GetInput("lastname"));
			}
			vendor.SetAddress(BuildAddress(request, "address", vendor.GetAddress()));
			if (request.GetInput("phone") != null) {
				vendor.SetPhone(request.GetInput("phone"));
			}
			if (request.GetInput("email") != null) {
				vendor.SetEmail(request.GetInput("email"));
			}
			if (request.GetInput("accountnumber") != null) {
				vendor.SetAccountNumber(request.GetInput("accountnumber"));
			}
		}

		protected internal void O(OperationContext request, VendorWrapper vendor) {
			vendor.Update();
			ExchangeSteps.AfterExchange(vendor, request, null);
		}

		protected internal void e(OperationContext request, VendorWrapper vendor) {
			vendor.Delete();
			ExchangeSteps.AfterExchange(vendor, request, null);
		}

		protected internal void w(OperationContext request, VendorWrapper vendor) {
			WriteCustomFields(request, vendor.HX());
		}

		/// <summary>Writes the vendor QuickBooks returned; one it answered with no match (no ID) writes no row.</summary>
		protected internal void y(OperationContext request, VendorWrapper vendor) {
			if (TextHelper.IsEmpty(vendor.GetId())) return;
			i(request, vendor, new SimpleList<string>());
		}

		/// <summary>
		/// Writes the vendor as one row; an empty column list writes every column, else only those named (by their
		/// qbXML names).
		/// </summary>
		protected internal void i(OperationContext request, VendorWrapper vendor, SimpleList<string> columns) {
			bool all = columns.Size() == 0;
			if (all || columns.Contains("ListID")) {
				request.SetValue("id", vendor.GetId());
			}
			if (all || columns.Contains("Name")) {
				request.SetValue("name", vendor.GetName());
			}
			if (all || columns.Contains("IsActive")) {
				request.SetValue("isactive", vendor.IsActive() ? "true" : "false");
			}
			if (all || columns.Contains("CompanyName")) {
				request.SetValue("companyname", vendor.GetCompanyName());
			}
			if (all || columns.Contains("FirstName")) {
				request.SetValue("firstname", vendor.GetFirstName());
			}
			if (all || columns.Contains("LastName")) {
				request.SetValue("lastname", vendor.GetLastName());
			}
			if (all || columns.Contains("Phone")) {
				request.SetValue("phone", vendor.GetPhone());
			}
			if (all || columns.Contains("Email")) {
				request.SetValue("email", vendor.GetEmail());
			}
			if (all || columns.Contains("Balance")) {
				request.SetValue("balance", vendor.GetBalance());
			}
			if (all || columns.Contains("VendorAddress")) {
				WriteAddress(request, "address", vendor.GetAddress());
			}
			if (all || columns.Contains("AccountNumber")) {
				request.SetValue("accountnumber", vendor.GetAccountNumber());
			}
			WriteRecord(request, vendor.HX());
			request.EndRow();
		}
	}
}
