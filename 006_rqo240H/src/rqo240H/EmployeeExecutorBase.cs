namespace rqo240H {
	/// <summary>
	/// The base of the Employee operations (add, get, update, delete): N copies the inputs to the employee (first and
	/// last name — from name, split at its last space, when neither is given —, active flag, phone, e-mail, address*,
	/// account number, notes; only inputs that are given), b/C/Q send the add/update/delete, IY/Im get one by ID/full
	/// name, y writes the custom fields of the response, O writes the employee as a row.
	/// </summary>
	internal class EmployeeExecutorBase : lSy {

		protected internal void N(llT request, lPo employee) {
			string firstName = request.Wo("firstname");
			string lastName = request.Wo("lastname");
			string name = request.Wo("name");
			if (firstName == null && lastName == null && Hg() == 0 && !Ro.bo(name)) {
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
			if (!Ro.bo(request.Wo("isactive"))) {
				employee.M(GuD.b(request.Wo("isactive")));
			}
			if (request.Wo("phone") != null) {
				employee.A(request.Wo("phone"));
			}
			if (request.Wo("email") != null) {
				employee.y(request.Wo("email"));
			}
			if (request.SR().Wg("address*").Length > 0) {
				employee.w(F(request, "address", employee.gi()));
			}
			if (request.Wo("accountnumber") != null) {
				employee.z(request.Wo("accountnumber"));
			}
			if (request.Wo("notes") != null) {
				employee.TP(request.Wo("notes"));
			}
		}

		protected internal void b(llT request, lPo employee) {
			employee.gV();
			lay.Ij(employee, request, null);
		}

		protected internal void C(llT request, lPo employee) {
			employee.gz();
			lay.Ij(employee, request, null);
		}

		protected internal void Q(llT request, lPo employee) {
			employee.gD();
			lay.Ij(employee, request, null);
		}

		protected internal void IY(llT request, lPo employee, string id) {
			employee.Tb(id);
			lay.Ij(employee, request, null);
		}

		protected internal void Im(llT request, lPo employee, string name) {
			employee.Tl(name);
			lay.Ij(employee, request, null);
		}

		protected internal void y(llT request, lPo employee) {
			F(request, employee.HX());
		}

		protected internal void O(llT request, lPo employee) {
			request.aZ("id", employee.gp());
			request.aZ("name", employee.gT());
			request.aZ("fullname", employee.gT());
			request.aZ("isactive", employee.z() ? "true" : "false");
			request.aZ("firstname", employee.i());
			request.aZ("lastname", employee.J());
			request.aZ("phone", employee.T());
			request.aZ("email", employee.r());
			Q(request, "address", employee.gi());
			request.aZ("accountnumber", employee.gc());
			request.aZ("notes", employee.gJ());
			request.SY();
		}
	}
}
