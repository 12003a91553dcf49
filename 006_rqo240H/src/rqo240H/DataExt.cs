namespace rqo240H
{
	/// <summary>
	/// A custom field (DataExt) request: adds or changes the value of one custom field of a list
	/// object (T(1)) or of a transaction (T(2)), given by its object type (p) and ID (u).
	/// </summary>
	internal sealed class DataExt : QbxmlComponent
	{
		private StringField ownerId;
		private StringField dataExtName;
		private StringField listDataExtType;
		private ReferenceField listObjRef;
		private StringField txnDataExtType;
		private StringField txnId;
		private StringField dataExtValue;
		private int kind;

		public DataExt(object parent) : base(parent)
		{
			BuildFields();
		}

		protected internal override void BuildFields()
		{
			fields = new QbField[7];
			fieldCount = 0;
			ownerId = new StringField(this, "", "OwnerID", "OwnerID", 0, 0, 2);
			dataExtName = new StringField(this, "", "DataExtName", "DataExtName", 0, 0, 2);
			listDataExtType = new StringField(this, "", "ListDataExtType", "ListDataExtType", 1, 1, 2);
			listObjRef = new ReferenceField(this, "", "ListObj", "ListObjRef", 1, 1, 2);
			txnDataExtType = new StringField(this, "", "TxnDataExtType", "TxnDataExtType", 1, 1, 2);
			txnId = new StringField(this, "", "TxnID", "TxnID", 1, 1, 2);
			dataExtValue = new StringField(this, "", "DataExtValue", "DataExtValue", 0, 0, 2);
			ownerId.ChangeValue("0");
			fields[fieldCount++] = ownerId;
			fields[fieldCount++] = dataExtName;
			fields[fieldCount++] = listDataExtType;
			fields[fieldCount++] = listObjRef;
			fields[fieldCount++] = txnDataExtType;
			fields[fieldCount++] = txnId;
			fields[fieldCount++] = dataExtValue;
		}

		internal override string GetObjectName()
		{
			return "DataExt";
		}

		internal override string GetQueryStart()
		{
			return "<DataExtDefQueryRq>";
		}

		internal override string GetQueryEnd()
		{
			return "</DataExtDefQueryRq>";
		}

		internal override string GetDeleteStart()
		{
			return "<DataExtDelRq>";
		}

		internal override string GetDeleteEnd()
		{
			return "</DataExtDelRq>";
		}

		/// <summary>The custom field name.</summary>
		public void SetDataExtName(string name)
		{
			dataExtName.ChangeValue(name);
		}

		/// <summary>The custom field value.</summary>
		public new void J(string value)
		{
			dataExtValue.ChangeValue(value);
		}

		/// <summary>1: the owner is a list object; 2: a transaction.</summary>
		public void T(int ownerKind)
		{
			kind = ownerKind;
		}

		/// <summary>The type of the owner object (Customer, Invoice...).</summary>
		public void p(string objectType)
		{
			if (kind == 2)
			{
				txnDataExtType.ChangeValue(objectType);
			}
			else
			{
				listDataExtType.ChangeValue(objectType);
			}
		}

		/// <summary>The ID of the owner object.</summary>
		public new void u(string id)
		{
			if (kind == 2)
			{
				txnId.ChangeValue(id);
			}
			else
			{
				listObjRef.SetListId(id);
			}
		}
	}
}
