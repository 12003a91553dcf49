namespace rqo240H {
	/// <summary>
	/// The base of the Employee operations (add, get, update, delete): N copies the inputs to the employee (first and
	/// last name — from name, split at its last space, when neither is given —, active flag, phone, e-mail, address*,
	/// account number, notes; only inputs that are given), b/C/Q send the add/update/delete, IY/Im get one by ID/full
	/// name, y writes the custom fields of the response, O writes the employee as a row.
	/// </summary>
	internal class EmployeeExecutorBase : OperationBase {

		protected internal void N(OperationContext request, EmployeeWrapper employee) {
			string firstName = request.GetInput("firstname");
			string lastName = request.GetInput("lastname");
			string name = request.GetInput("name");
			if (firstName == null && lastName == null && EditMode() == 0 && !TextHelper.IsEmpty(name)) {
				int space = name.Trim().LastIndexOf(' ');
				firstName = space == -1 ? null : name.Trim().Substring(0, space);
				lastName = space == -1 ? name.Trim() : name.Trim().Substring(space + 1);
			}
			if (firstName != null) {
				employee.SetFirstName(firstName);
			}
			if (lastName != null) {
				employee.SetLastName(lastName);
			}
			if (!TextHelper.IsEmpty(request.GetInput("isactive"))) {
				employee.SetActive(InputParser.ToBoolean(request.GetInput("isactive")));
			}
			if (request.GetInput("phone") != null) {
				employee.SetPhone(request.GetInput("phone"));
			}
			if (request.GetInput("email") != null) {
				employee.SetEmail(request.GetInput("email"));
			}
			if (request.Inputs().FindNames("address*").Length > 0) {
				employee.w(BuildAddress(request, "address", employee.gi()));
			}
			if (request.GetInput("accountnumber") != null) {
				employee.SetAccountNumber(request.GetInput("accountnumber"));
			}
			if (request.GetInput("notes") != null) {
				employee.SetNotes(request.GetInput("notes"));
			}
		}

		protected internal void b(OperationContext request, EmployeeWrapper employee) {
			employee.Add();
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void C(OperationContext request, EmployeeWrapper employee) {
			employee.Update();
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void Q(OperationContext request, EmployeeWrapper employee) {
			employee.Delete();
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void IY(OperationContext request, EmployeeWrapper employee, string id) {
			employee.Get(id);
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void Im(OperationContext request, EmployeeWrapper employee, string name) {
			employee.GetByName(name);
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void y(OperationContext request, EmployeeWrapper employee) {
			WriteCustomFields(request, employee.HX());
		}

		protected internal void O(OperationContext request, EmployeeWrapper employee) {
			request.SetValue("id", employee.GetId());
			request.SetValue("name", employee.GetName());
			request.SetValue("fullname", employee.GetName());
			request.SetValue("isactive", employee.IsActive() ? "true" : "false");
			request.SetValue("firstname", employee.GetFirstName());
			request.SetValue("lastname", employee.GetLastName());
			request.SetValue("phone", employee.GetPhone());
			request.SetValue("email", employee.GetEmail());
			WriteAddress(request, "address", employee.gi());
			request.SetValue("accountnumber", employee.GetAccountNumber());
			request.SetValue("notes", employee.GetNotes());
			request.EndRow();
		}
	}
}
