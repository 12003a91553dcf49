namespace rqo240H {
	/// <summary>
	/// The base of the Vendor operations (search, get, update, delete): Q copies the inputs to the vendor (only inputs
	/// that are given; the address from the address* inputs), O/e send the update/delete, w writes the custom fields of
	/// the response, y/i write the vendor as a row.
	/// </summary>
	internal class VendorExecutorBase : OperationBase {

		protected internal void Q(OperationContext request, VendorWrapper vendor) {
			if (request.GetInput("name") != null) {
				vendor.i(request.GetInput("name"));
			}
			if (!TextHelper.IsEmpty(request.GetInput("isactive"))) {
				vendor.D(InputParser.ToBoolean(request.GetInput("isactive")));
			}
			if (request.GetInput("companyname") != null) {
				vendor.J(request.GetInput("companyname"));
			}
			if (request.GetInput("firstname") != null) {
				vendor.T(request.GetInput("firstname"));
			}
			if (request.GetInput("lastname") != null) {
				vendor.p(request.GetInput("lastname"));
			}
			vendor.gg(BuildAddress(request, "address", vendor.HT()));
			if (request.GetInput("phone") != null) {
				vendor.u(request.GetInput("phone"));
			}
			if (request.GetInput("email") != null) {
				vendor.y(request.GetInput("email"));
			}
			if (request.GetInput("accountnumber") != null) {
				vendor.z(request.GetInput("accountnumber"));
			}
		}

		protected internal void O(OperationContext request, VendorWrapper vendor) {
			vendor.HM();
			ExchangeSteps.AfterExchange(vendor, request, null);
		}

		protected internal void e(OperationContext request, VendorWrapper vendor) {
			vendor.Hb();
			ExchangeSteps.AfterExchange(vendor, request, null);
		}

		protected internal void w(OperationContext request, VendorWrapper vendor) {
			WriteCustomFields(request, vendor.HX());
		}

		/// <summary>Writes the vendor QuickBooks returned; one it answered with no match (no ID) writes no row.</summary>
		protected internal void y(OperationContext request, VendorWrapper vendor) {
			if (TextHelper.IsEmpty(vendor.Hx())) return;
			i(request, vendor, new SimpleList<string>());
		}

		/// <summary>
		/// Writes the vendor as one row; an empty column list writes every column, else only those named (by their
		/// qbXML names).
		/// </summary>
		protected internal void i(OperationContext request, VendorWrapper vendor, SimpleList<string> columns) {
			bool all = columns.Size() == 0;
			if (all || columns.Contains("ListID")) {
				request.SetValue("id", vendor.Hx());
			}
			if (all || columns.Contains("Name")) {
				request.SetValue("name", vendor.T());
			}
			if (all || columns.Contains("IsActive")) {
				request.SetValue("isactive", vendor.M() ? "true" : "false");
			}
			if (all || columns.Contains("CompanyName")) {
				request.SetValue("companyname", vendor.x());
			}
			if (all || columns.Contains("FirstName")) {
				request.SetValue("firstname", vendor.F());
			}
			if (all || columns.Contains("LastName")) {
				request.SetValue("lastname", vendor.r());
			}
			if (all || columns.Contains("Phone")) {
				request.SetValue("phone", vendor.e());
			}
			if (all || columns.Contains("Email")) {
				request.SetValue("email", vendor.b());
			}
			if (all || columns.Contains("Balance")) {
				request.SetValue("balance", vendor.p());
			}
			if (all || columns.Contains("VendorAddress")) {
				WriteAddress(request, "address", vendor.HT());
			}
			if (all || columns.Contains("AccountNumber")) {
				request.SetValue("accountnumber", vendor.A());
			}
			WriteRecord(request, vendor.HX());
			request.EndRow();
		}
	}
}
