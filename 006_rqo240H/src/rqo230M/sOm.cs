/*
 * Updates an employee: it loads the employee by id, applies the request's values with e, submits
 * with i, and builds the reply with base.S and A. The query and the modify step are each framed by
 * C with the step name before the try and C with null and rz() in finally, then followed by P on
 * success.
 */
using System;
using System.Security;
using System.Transactions;
namespace rqo230M
{
	internal class sOm : gPX, dR
	{
		/// <see cref="dR.sr" />
		public void sr(mdY request)
		{
			gNl employee = new gNl(request);
			try
			{
				ModifyEmployee(request, employee);
			}
			catch (System.Exception e)
			{
				throw new QH(e);
			}
		}
		/// <see cref="dR.kW" />
		public string kW()
		{
			string result = "";
			return result;
		}
		private void ModifyEmployee(mdY request, gNl employee)
		{
			string id = request.yO("id");
			// The id is tested before IncludeRetElements is read, so a missing id throws the "500"
			// error with "Employee" filling {0}, and no query is started.
			if (eV.Kc(id))
			{
				string code = "500";
				string message = "Please enter the ID of the {0} you want to update.";
				object[] args = new object[]
				{
					"Employee"
				};
				throw gHd.b(code, message, args);
			}
			else
			{
			}
			if (!eV.Kc(request.yO("includeretelements")))
			{
				employee.LG("IncludeRetElements=" + request.yO("includeretelements"));
			}
			else
			{
			}
			// Query the specified Employee
			this.C(request, "EmployeeQuery", null);
			try
			{
				R(request, employee, id);
			}
			catch (System.Exception ex)
			{
				throw new QH(ex);
			}
			finally
			{
				this.C(request, null, employee.rz());
			}
			this.P(request, "EmployeeQuery", employee.JQ());

			// Update values of old Employee with new values of specified attributes
			this.e(request, employee);

			this.C(request, "EmployeeMod", null);
			try
			{
				// Modify the Employee with the modified values
				i(request, employee);
			}
			catch (System.Exception ex2)
			{
				throw new QH(ex2);
			}
			finally
			{
				this.C(request, null, employee.rz());
			}
			this.P(request, "EmployeeMod", null);

			base.S(request, employee);
			this.A(request, employee);
		}

		protected internal override int JE()
		{
			int result = 1;
			return result;
		}
	}
}
