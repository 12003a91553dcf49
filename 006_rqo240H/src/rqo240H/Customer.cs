namespace rqo240H
{
	/// <summary>
	/// The Customer list entity (qbXML CustomerAdd/CustomerMod/CustomerQuery, ListDel): the fields the customer
	/// operations (CustomerExecutorBase and the operations on it) read and write, in qbXML order. It is wrapped by CustomerWrapper.
	/// </summary>
	internal sealed class Customer : QbListEntity
	{
		private StringField idField;

		private StringField timeCreatedField;

		private StringField timeModifiedField;

		private StringField editSequenceField;

		private StringField nameField;

		private StringField fullNameField;

		private BoolField isActiveField;

		private ReferenceField parentField;

		private StringField companyNameField;

		private StringField firstNameField;

		private StringField lastNameField;

		private AddressField billAddressField;

		private AddressField shipAddressField;

		private StringField phoneField;

		private StringField emailField;

		private AmountField balanceField;

		private StringField notesField;

		internal override string GetObjectName()
		{
			return "Customer";
		}

		public Customer(object owner, object parent) : base(parent)
		{
			if (owner is lMD)
			{
				events = (lMD) owner;
			}
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			idField = new StringField(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new StringField(this, "", "Name", "Name", 0, 1, 2, 41);
			fullNameField = new StringField(this, "", "FullName", "FullName", 2, 2, 0);
			isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			parentField = new ReferenceField(this, "", "Parent", "ParentRef", 1, 1, 2);
			companyNameField = new StringField(this, "", "CompanyName", "CompanyName", 1, 1, 2, 41);
			firstNameField = new StringField(this, "", "FirstName", "FirstName", 1, 1, 2, 25);
			lastNameField = new StringField(this, "", "LastName", "LastName", 1, 1, 2, 25);
			billAddressField = new AddressField(this, "", "BillingAddress", "BillAddress", 1, 1, 2);
			shipAddressField = new AddressField(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
			phoneField = new StringField(this, "", "Phone", "Phone", 1, 1, 2, 21);
			emailField = new StringField(this, "", "Email", "Email", 1, 1, 2, 1023);
			balanceField = new AmountField(this, "", "Balance", "Balance", 2, 2, 0);
			notesField = new StringField(this, "", "Notes", "Notes", 1, 1, 2, 4095);
			base.fields = new QbField[] { idField, timeCreatedField, timeModifiedField, editSequenceField, nameField, fullNameField,
				isActiveField, parentField, companyNameField, firstNameField, lastNameField, billAddressField, shipAddressField,
				phoneField, emailField, balanceField, notesField };
			fieldCount = base.fields.Length;
		}

		public string GetId()
		{
			return idField.GetValue();
		}

		public void SetId(string id)
		{
			idField.ChangeValue(id);
		}

		public string GetName()
		{
			return nameField.GetValue();
		}

		public void SetName(string name)
		{
			nameField.ChangeValue(name);
		}

		public string GetFullName()
		{
			return fullNameField.GetValue();
		}

		public bool GetIsActive()
		{
			return isActiveField.GetValue();
		}

		public void SetIsActive(bool isActive)
		{
			isActiveField.ChangeValue(isActive);
		}

		public string GetParentName()
		{
			return parentField.GetFullName();
		}

		public void SetParentName(string parentName)
		{
			parentField.SetFullName(parentName);
		}

		public string GetParentId()
		{
			return parentField.GetListId();
		}

		public void SetParentId(string parentId)
		{
			parentField.SetListId(parentId);
		}

		public string GetCompanyName()
		{
			return companyNameField.GetValue();
		}

		public void SetCompanyName(string companyName)
		{
			companyNameField.ChangeValue(companyName);
		}

		public string GetFirstName()
		{
			return firstNameField.GetValue();
		}

		public void SetFirstName(string firstName)
		{
			firstNameField.ChangeValue(firstName);
		}

		public string GetLastName()
		{
			return lastNameField.GetValue();
		}

		public void SetLastName(string lastName)
		{
			lastNameField.ChangeValue(lastName);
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
			return phoneField.GetValue();
		}

		public void SetPhone(string phone)
		{
			phoneField.ChangeValue(phone);
		}

		public string GetEmail()
		{
			return emailField.GetValue();
		}

		public void SetEmail(string email)
		{
			emailField.ChangeValue(email);
		}

		public string GetBalance()
		{
			return balanceField.GetValue();
		}

		public string GetNotes()
		{
			return notesField.GetValue();
		}

		public void SetNotes(string notes)
		{
			notesField.ChangeValue(notes);
		}

		public string GetEditSequence()
		{
			return editSequenceField.GetValue();
		}

		public string GetTimeCreated()
		{
			return timeCreatedField.GetValue();
		}

		public string GetTimeModified()
		{
			return timeModifiedField.GetValue();
		}
	}
}
