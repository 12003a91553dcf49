using System.Xml;

namespace rqo240H
{
	/// <summary>
	/// The Employee list entity (qbXML EmployeeAdd/EmployeeMod/EmployeeQuery, ListDel): the fields the employee wrapper
	/// EmployeeWrapperBase reads and writes, in qbXML order (name parts, address, print-as, phones, e-mail, employee type, gender,
	/// hired date, account number, notes, SSN and the payroll info: pay period, earnings lines (GMD), time data use,
	/// sick (VQ) and vacation (VL) hours).
	/// </summary>
	internal sealed class Employee : QbListEntity
	{
		private StringField idField;

		private StringField timeCreatedField;

		private StringField timeModifiedField;

		private StringField editSequenceField;

		private StringField nameField;

		private BoolField isActiveField;

		private StringField salutationField;

		private StringField firstNameField;

		private StringField lastNameField;

		private AddressField addressField;

		private StringField printAsField;

		private StringField phoneField;

		private StringField mobileField;

		private StringField emailField;

		private EnumField employeeTypeField;

		private EnumField genderField;

		private DateField hiredDateField;

		private StringField accountNumberField;

		private StringField notesField;

		private StringField ssnField;

		private EmployeePayrollInfo payrollField;

		internal override string GetObjectName()
		{
			return "Employee";
		}

		public Employee(object owner, object parent) : base(parent)
		{
			if (owner is EmployeeEvents)
			{
				events = (EmployeeEvents) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			idField = new StringField(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new StringField(this, "", "Name", "Name", 2, 2, 0);
			isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			salutationField = new StringField(this, "", "Salutation", "Salutation", 1, 1, 2, 15);
			firstNameField = new StringField(this, "", "FirstName", "FirstName", 1, 1, 2, 25);
			lastNameField = new StringField(this, "", "LastName", "LastName", 1, 1, 2, 25);
			addressField = new AddressField(this, "", "Address", "EmployeeAddress", 1, 1, 2);
			printAsField = new StringField(this, "", "PrintAs", "PrintAs", 1, 1, 2, 41);
			phoneField = new StringField(this, "", "Phone", "Phone", 1, 1, 2, 21);
			mobileField = new StringField(this, "", "Mobile", "Mobile", 1, 1, 2, 21);
			emailField = new StringField(this, "", "Email", "Email", 1, 1, 2, 1023);
			employeeTypeField = new EnumField(this, 0, "EmployeeType", "EmployeeType", 1, 1, 2, 4);
			employeeTypeField.e(false);
			employeeTypeField.F("Officer", 1);
			employeeTypeField.F("Owner", 2);
			employeeTypeField.F("Regular", 3);
			employeeTypeField.F("Statutory", 4);
			genderField = new EnumField(this, 0, "Gender", "Gender", 1, 1, 2, 2);
			genderField.e(false);
			genderField.F("Male", 1);
			genderField.F("Female", 2);
			hiredDateField = new DateField(this, "", "HiredDate", "HiredDate", 1, 1, 2);
			accountNumberField = new StringField(this, "", "AccountNumber", "AccountNumber", 1, 1, 2, 99);
			notesField = new StringField(this, "", "Notes", "Notes", 1, 1, 2, 4095);
			ssnField = new StringField(this, "", "SSN", "SSN", 1, 1, 2, 11);
			payrollField = new EmployeePayrollInfo(this);
			base.fields = new QbField[] { idField, timeCreatedField, timeModifiedField, editSequenceField, nameField, isActiveField,
				salutationField, firstNameField, lastNameField, addressField, printAsField, phoneField, mobileField, emailField,
				employeeTypeField, genderField, hiredDateField, accountNumberField, notesField, ssnField, payrollField };
			fieldCount = base.fields.Length;
		}

		public string GetId() { return idField.GetValue(); }

		public new string V() { return nameField.GetValue(); }

		public bool IsActive() { return isActiveField.GetValue(); }

		public void SetActive(bool value) { isActiveField.ChangeValue(value); }

		public void SetSalutation(string value) { salutationField.ChangeValue(value); }

		public string GetFirstName() { return firstNameField.GetValue(); }

		public void SetFirstName(string value) { firstNameField.ChangeValue(value); }

		public new string y() { return lastNameField.GetValue(); }

		public void SetLastName(string value) { lastNameField.ChangeValue(value); }

		public new string F() { return addressField.h(); }

		public void e(string value) { addressField.z(value); }

		public new string T() { return printAsField.GetValue(); }

		public void SetPrintAs(string value) { printAsField.ChangeValue(value); }

		public string GetPhone() { return phoneField.GetValue(); }

		public new void F(string value) { phoneField.ChangeValue(value); }

		public string GetMobile() { return mobileField.GetValue(); }

		public void SetMobile(string value) { mobileField.ChangeValue(value); }

		public string GetEmail() { return emailField.GetValue(); }

		public void SetEmail(string value) { emailField.ChangeValue(value); }

		public int GetEmployeeType() { return employeeTypeField.GetValue(); }

		public void SetEmployeeType(int value) { employeeTypeField.gc(value); }

		public new int r() { return genderField.GetValue(); }

		public void SetGender(int value) { genderField.gc(value); }

		public string GetHiredDate() { return hiredDateField.GetValue(); }

		public void SetHiredDate(string value) { hiredDateField.ChangeValue(value); }

		public string GetAccountNumber() { return accountNumberField.GetValue(); }

		public void SetAccountNumber(string value) { accountNumberField.ChangeValue(value); }

		public string GetNotes() { return notesField.GetValue(); }

		public void SetNotes(string value) { notesField.ChangeValue(value); }

		public string GetSsn() { return ssnField.GetValue(); }

		public void SetSsn(string value) { ssnField.ChangeValue(value); }

		public int @or() { return payrollField.PayPeriod; }

		public void mr(int value) { payrollField.PayPeriod = value; }

		public int Vo() { return payrollField.TimeData; }

		public void cw(int value) { payrollField.TimeData = value; }

		public ItemList VV() { return payrollField.Earnings; }

		public EmployeeHours VQ() { return payrollField.Sick; }

		public EmployeeHours VL() { return payrollField.Vacation; }
	}

	/// <summary>An earnings line of an employee's payroll info: the wage item (name, ID) and its rate or rate percent.</summary>
	internal sealed class GMD
	{
		private string itemName = "", itemId = "", rate = "", ratePercent = "";

		public string l() { return itemName; }

		public void h(string value) { itemName = value; }

		public string M() { return itemId; }

		public void p(string value) { itemId = value; }

		public string h() { return rate; }

		public void x(string value) { rate = value; }

		public string F() { return ratePercent; }

		public void C(string value) { ratePercent = value; }

		internal string Xml()
		{
			string xml = "<Earnings><PayrollItemWageRef>" + (itemId.Length > 0 ? "<ListID>" + ExpandedXmlStreamParser.b(itemId) + "</ListID>" : "")
				+ (itemName.Length > 0 ? "<FullName>" + ExpandedXmlStreamParser.b(itemName) + "</FullName>" : "") + "</PayrollItemWageRef>";
			if (rate.Length > 0)
			{
				xml += "<Rate>" + ExpandedXmlStreamParser.b(rate) + "</Rate>";
			}
			else if (ratePercent.Length > 0)
			{
				xml += "<RatePercent>" + ExpandedXmlStreamParser.b(ratePercent) + "</RatePercent>";
			}
			return xml + "</Earnings>";
		}
	}

	/// <summary>
	/// Sick or vacation hours of an employee's payroll info: hours available, accrual period (1 BeginningOfYear,
	/// 2 EveryHourOnPaycheck, 3 EveryPaycheck), hours accrued, maximum hours, reset each new year, hours used, accrual
	/// start date.
	/// </summary>
	internal sealed class EmployeeHours
	{
		private static readonly string[] Periods = { "", "BeginningOfYear", "EveryHourOnPaycheck", "EveryPaycheck" };

		private int period;

		private string available = "", accrued = "", maximum = "", used = "", start = "";

		private bool resetting, resettingSet;

		public int F() { return period; }

		public void D(int value) { period = value; }

		public string A() { return available; }

		public void M(string value) { available = value; }

		public string p() { return accrued; }

		public void r(string value) { accrued = value; }

		public string D() { return maximum; }

		public void y(string value) { maximum = value; }

		public string h() { return used; }

		public void T(string value) { used = value; }

		public bool b() { return resetting; }

		public void F(bool value) { resetting = value; resettingSet = true; }

		public string V() { return start; }

		public void C(string value) { start = value; }

		internal string Xml(string name)
		{
			string xml = Element("HoursAvailable", available) + Element("AccrualPeriod", period > 0 && period < Periods.Length ? Periods[period] : "")
				+ Element("HoursAccrued", accrued) + Element("MaximumHours", maximum)
				+ (resettingSet ? Element("IsResettingHoursEachNewYear", resetting ? "true" : "false") : "")
				+ Element("HoursUsed", used) + Element("AccrualStartDate", start);
			return xml.Length == 0 ? "" : "<" + name + ">" + xml + "</" + name + ">";
		}

		internal void Load(XmlNode node)
		{
			available = Text(node, "HoursAvailable");
			period = System.Array.IndexOf(Periods, Text(node, "AccrualPeriod"));
			if (period < 0)
			{
				period = 0;
			}
			accrued = Text(node, "HoursAccrued");
			maximum = Text(node, "MaximumHours");
			resettingSet = node != null && node["IsResettingHoursEachNewYear"] != null;
			resetting = Text(node, "IsResettingHoursEachNewYear") == "true";
			used = Text(node, "HoursUsed");
			start = Text(node, "AccrualStartDate");
		}

		internal static string Element(string name, string value)
		{
			return value.Length == 0 ? "" : "<" + name + ">" + ExpandedXmlStreamParser.b(value) + "</" + name + ">";
		}

		internal static string Text(XmlNode node, string name)
		{
			return node == null || node[name] == null ? "" : node[name].InnerText;
		}
	}

	/// <summary>
	/// The employee's EmployeePayrollInfo aggregate: pay period (1 Daily … 7 Yearly), earnings lines, time data use
	/// (1 NotSet, 2 UseTimeData, 3 DoNotUseTimeData), sick and vacation hours; written when any part is set, read back
	/// from a response.
	/// </summary>
	internal sealed class EmployeePayrollInfo : StringField
	{
		private static readonly string[] PayPeriods = { "", "Daily", "Weekly", "Biweekly", "Semimonthly", "Monthly", "Quarterly", "Yearly" };

		private static readonly string[] TimeDataUses = { "", "NotSet", "UseTimeData", "DoNotUseTimeData" };

		internal int PayPeriod;

		internal int TimeData;

		internal ItemList Earnings = new ItemList();

		internal EmployeeHours Sick = new EmployeeHours();

		internal EmployeeHours Vacation = new EmployeeHours();

		internal EmployeePayrollInfo(object owner) : base(owner, "", "PayrollInfo", "EmployeePayrollInfo", 1, 1, 2)
		{
		}

		private string Body()
		{
			string xml = EmployeeHours.Element("PayPeriod", PayPeriod > 0 && PayPeriod < PayPeriods.Length ? PayPeriods[PayPeriod] : "");
			for (int n = 0; n < Earnings.Count; n++)
			{
				xml += ((GMD) Earnings[n]).Xml();
			}
			xml += EmployeeHours.Element("UseTimeDataToCreatePaychecks", TimeData > 0 && TimeData < TimeDataUses.Length ? TimeDataUses[TimeData] : "");
			return xml + Sick.Xml("SickHours") + Vacation.Xml("VacationHours");
		}

		internal override bool HasValue()
		{
			return Body().Length > 0;
		}

		internal override string GetText()
		{
			return Body();
		}

		internal override string ToXml()
		{
			string body = Body();
			return body.Length == 0 ? "" : "<EmployeePayrollInfo>" + body + "</EmployeePayrollInfo>";
		}

		internal override void SetText(string value)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<EmployeePayrollInfo>" + value + "</EmployeePayrollInfo>");
			XmlNode root = document.DocumentElement;
			PayPeriod = System.Math.Max(0, System.Array.IndexOf(PayPeriods, EmployeeHours.Text(root, "PayPeriod")));
			TimeData = System.Math.Max(0, System.Array.IndexOf(TimeDataUses, EmployeeHours.Text(root, "UseTimeDataToCreatePaychecks")));
			Earnings = new ItemList();
			foreach (XmlNode earning in root.SelectNodes("Earnings"))
			{
				GMD line = new GMD();
				XmlNode item = earning["PayrollItemWageRef"];
				line.h(EmployeeHours.Text(item, "FullName"));
				line.p(EmployeeHours.Text(item, "ListID"));
				line.x(EmployeeHours.Text(earning, "Rate"));
				line.C(EmployeeHours.Text(earning, "RatePercent"));
				Earnings.Add(line);
			}
			Sick.Load(root["SickHours"]);
			Vacation.Load(root["VacationHours"]);
		}
	}
}
