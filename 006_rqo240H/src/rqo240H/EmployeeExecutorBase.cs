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
				employee.T(firstName);
			}
			if (lastName != null) {
				employee.D(lastName);
			}
			if (!TextHelper.IsEmpty(request.GetInput("isactive"))) {
				employee.M(InputParser.ToBoolean(request.GetInput("isactive")));
			}
			if (request.GetInput("phone") != null) {
				employee.A(request.GetInput("phone"));
			}
			if (request.GetInput("email") != null) {
				employee.y(request.GetInput("email"));
			}
			if (request.Inputs().FindNames("address*").Length > 0) {
				employee.w(BuildAddress(request, "address", employee.gi()));
			}
			if (request.GetInput("accountnumber") != null) {
				employee.z(request.GetInput("accountnumber"));
			}
			if (request.GetInput("notes") != null) {
				employee.TP(request.GetInput("notes"));
			}
		}

		protected internal void b(OperationContext request, EmployeeWrapper employee) {
			employee.gV();
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void C(OperationContext request, EmployeeWrapper employee) {
			employee.gz();
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void Q(OperationContext request, EmployeeWrapper employee) {
			employee.gD();
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void IY(OperationContext request, EmployeeWrapper employee, string id) {
			employee.Tb(id);
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void Im(OperationContext request, EmployeeWrapper employee, string name) {
			employee.Tl(name);
			ExchangeSteps.AfterExchange(employee, request, null);
		}

		protected internal void y(OperationContext request, EmployeeWrapper employee) {
			WriteCustomFields(request, employee.HX());
		}

		protected internal void O(OperationContext request, EmployeeWrapper employee) {
			request.SetValue("id", employee.gp());
			request.SetValue("name", employee.gT());
			request.SetValue("fullname", employee.gT());
			request.SetValue("isactive", employee.z() ? "true" : "false");
			request.SetValue("firstname", employee.i());
			request.SetValue("lastname", employee.J());
			request.SetValue("phone", employee.T());
			request.SetValue("email", employee.r());
			WriteAddress(request, "address", employee.gi());
			request.SetValue("accountnumber", employee.gc());
			request.SetValue("notes", employee.gJ());
			request.EndRow();
		}
	}
}
