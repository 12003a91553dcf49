namespace MiveRa.cs.EVDEFEN.Custom_QuickBooks_Data_Provider
{
	internal class QbAggregateField : QbFieldGroup
	{
		protected internal string assignedXml = "";

		protected internal string defaultXml = "";

		internal QbAggregateField(object owner, string fieldName, string xmlName, int addMode, int modMode, int filterMode) : base(owner, fieldName, xmlName, addMode, modMode, filterMode)
		{
			this.InitializeFields();
		}

		internal QbAggregateField()
		{
			this.Configure("", 1, 1, 2);
		}

		public void Configure(string name, int addMode, int modMode, int filterMode)
		{
			this.inclusion = 1;
			this.alternateName = "";
			this.secondaryName = "";
			this.minVersion = "";
			this.maxVersion = "";
			this.SetXmlName(name);
			this.fieldName = name;
			this.addMode = addMode;
			this.modMode = modMode;
			this.filterMode = filterMode;
			this.isModified = false;
			this.InitializeFields();
		}

		/// <summary>
		/// The owner is attached to the group and its children only for this render. The finally
		/// block detaches them again even when ToXml throws.
		/// </summary>
		public virtual string ToXmlFor(object owner)
		{
			this.SetOwner(owner);
			for (int i = 0; i < this.fieldCount; i++)
			{
				this.fields[i].SetOwner(owner);
			}
			string str = "";
			try
			{
				str = this.ToXml();
			}
			finally
			{
				for (int j = 0; j < this.fieldCount; j++)
				{
					this.fields[j].SetOwner(null);
				}
				this.SetOwner(null);
			}
			string str1 = str;
			return str1;
		}

		protected internal virtual void InitializeFields()
		{
		}

		internal override bool IsModified()
		{
			int i = 0;
			while (i < this.fieldCount)
			{
				if (!this.fields[i].IsModified())
				{
					i++;
				}
				else
				{
					bool flag = true;
					return flag;
				}
			}
			bool flag1 = false;
			return flag1;
		}

		/// <summary>
		/// Assigned XML wins until any child is modified, then the default XML is used, then the
		/// XML is rebuilt in mode 7.
		/// </summary>
		public virtual string GetXml()
		{
			string str;
			if (this.assignedXml.Length <= 0 || this.IsModified())
			{
				if (this.defaultXml.Length <= 0 || this.IsModified())
				{
					this.requestMode = 7;
					str = this.ToXml();
				}
				else
				{
					str = this.defaultXml;
				}
			}
			else
			{
				str = this.assignedXml;
			}
			return str;
		}

		public string GetXmlFor(object owner)
		{
			string str;
			if (this.assignedXml.Length <= 0 || this.IsModified())
			{
				if (this.defaultXml.Length <= 0 || this.IsModified())
				{
					this.requestMode = 7;
					str = this.ToXmlFor(owner);
				}
				else
				{
					str = this.defaultXml;
				}
			}
			else
			{
				str = this.assignedXml;
			}
			return str;
		}

		/// <summary>
		/// The raw XML is kept, so GetXml returns it verbatim until a child is changed. Any default
		/// XML is dropped.
		/// </summary>
		public virtual void Assign(string xml)
		{
			this.SetValueText(xml);
			this.assignedXml = xml;
			this.defaultXml = "";
		}
	}
}
