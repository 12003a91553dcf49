namespace rqo240H
{
	/// <summary>
	/// The Customer list entity (qbXML CustomerAdd/CustomerMod/CustomerQuery, ListDel): the fields the customer
	/// operations (CustomerExecutorBase and the operations on it) read and write, in qbXML order. It is wrapped by lMS.
	/// </summary>
	internal sealed class GMV : GFM
	{
		private GZu idField;

		private GZu timeCreatedField;

		private GZu timeModifiedField;

		private GZu editSequenceField;

		private GZu nameField;

		private GZu fullNameField;

		private GZx isActiveField;

		private GZn parentField;

		private GZu companyNameField;

		private GZu firstNameField;

		private GZu lastNameField;

		private Gqu billAddressField;

		private Gqu shipAddressField;

		private GZu phoneField;

		private GZu emailField;

		private GPF balanceField;

		private GZu notesField;

		internal override string GetObjectName()
		{
			return "Customer";
		}

		public GMV(object owner, object parent) : base(parent)
		{
			if (owner is lMD)
			{
				events = (lMD) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			idField = new GZu(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new GZu(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new GZu(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new GZu(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new GZu(this, "", "Name", "Name", 0, 1, 2, 41);
			fullNameField = new GZu(this, "", "FullName", "FullName", 2, 2, 0);
			isActiveField = new GZx(this, true, "IsActive", "IsActive", 1, 1, 2);
			parentField = new GZn(this, "", "Parent", "ParentRef", 1, 1, 2);
			companyNameField = new GZu(this, "", "CompanyName", "CompanyName", 1, 1, 2, 41);
			firstNameField = new GZu(this, "", "FirstName", "FirstName", 1, 1, 2, 25);
			lastNameField = new GZu(this, "", "LastName", "LastName", 1, 1, 2, 25);
			billAddressField = new Gqu(this, "", "BillingAddress", "BillAddress", 1, 1, 2);
			shipAddressField = new Gqu(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
			phoneField = new GZu(this, "", "Phone", "Phone", 1, 1, 2, 21);
			emailField = new GZu(this, "", "Email", "Email", 1, 1, 2, 1023);
			balanceField = new GPF(this, "", "Balance", "Balance", 2, 2, 0);
			notesField = new GZu(this, "", "Notes", "Notes", 1, 1, 2, 4095);
			base.fields = new QbField[] { idField, timeCreatedField, timeModifiedField, editSequenceField, nameField, fullNameField,
				isActiveField, parentField, companyNameField, firstNameField, lastNameField, billAddressField, shipAddressField,
				phoneField, emailField, balanceField, notesField };
			fieldCount = base.fields.Length;
		}

		public string GetId()
		{
			return idField.r();
		}

		public void SetId(string id)
		{
			idField.gW(id);
		}

		public string GetName()
		{
			return nameField.r();
		}

		public void SetName(string name)
		{
			nameField.gW(name);
		}

		public string GetFullName()
		{
			return fullNameField.r();
		}

		public bool GetIsActive()
		{
			return isActiveField.F();
		}

		public void SetIsActive(bool isActive)
		{
			isActiveField.F(isActive);
		}

		public string GetParentName()
		{
			return parentField.A();
		}

		public void SetParentName(string parentName)
		{
			parentField.M(parentName);
		}

		public string GetParentId()
		{
			return parentField.F();
		}

		public void SetParentId(string parentId)
		{
			parentField.i(parentId);
		}

		public string GetCompanyName()
		{
			return companyNameField.r();
		}

		public void SetCompanyName(string companyName)
		{
			companyNameField.gW(companyName);
		}

		public string GetFirstName()
		{
			return firstNameField.r();
		}

		public void SetFirstName(string firstName)
		{
			firstNameField.gW(firstName);
		}

		public string GetLastName()
		{
			return lastNameField.r();
		}

		public void SetLastName(string lastName)
		{
			lastNameField.gW(lastName);
		}

		public string GetBillAddress()
		{
			return billAddressField.h();
		}

		public void SetBillAddress(string address)
		{
			billAddressField.z(address);
		}

		public string GetShipAddress()
		{
			return shipAddressField.h();
		}

		public void SetShipAddress(string address)
		{
			shipAddressField.z(address);
		}

		public string GetPhone()
		{
			return phoneField.r();
		}

		public void SetPhone(string phone)
		{
			phoneField.gW(phone);
		}

		public string GetEmail()
		{
			return emailField.r();
		}

		public void SetEmail(string email)
		{
			emailField.gW(email);
		}

		public string GetBalance()
		{
			return balanceField.T();
		}

		public string GetNotes()
		{
			return notesField.r();
		}

		public void SetNotes(string notes)
		{
			notesField.gW(notes);
		}

		public string GetEditSequence()
		{
			return editSequenceField.r();
		}

		public string GetTimeCreated()
		{
			return timeCreatedField.r();
		}

		public string GetTimeModified()
		{
			return timeModifiedField.r();
		}
	}
}
